/*
 * Animates a Text from its current digits to SaveData.gold, rolling each changed digit through
 * random characters, starting at the rightmost digit and moving left.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using System.Text;

public class GoldChangeAnimation : MonoBehaviour {
	public void GoldChange(Text ob){
		// Stopping first means a second call abandons the previous roll, and whatever characters
		// it had reached become the new starting text.
		StopAllCoroutines();
		StartCoroutine(GoldChangeAnimationFun(ob));
	}
	
	IEnumerator GoldChangeAnimationFun(Text ob){
		string sBefore = ob.text;
		string sAfter = SaveData.gold.ToString();
		int idx = -1;
		// When the lengths are equal, only the digits from the first difference rightward roll;
		// identical strings roll nothing.
		if(sAfter.Length == sBefore.Length){
			for(int a=0;a<sAfter.Length;a++){
				if(sBefore[a] != sAfter[a]){
					idx = a;
					break;
				}
			}
		}
		
		for (int i = 0; i < 10; i++) {
			if(idx != -1){
				if(idx <= sBefore.Length-1-i){
					yield return StartCoroutine(GoldChangeAnimationEach(ob, sBefore.Length-1-i, sAfter[sAfter.Length-1-i]));
				}
			}
			else if(sBefore.Length>sAfter.Length){
				if(0<=sAfter.Length-1-i){
					yield return StartCoroutine(GoldChangeAnimationEach(ob, sBefore.Length-1-i, sAfter[sAfter.Length-1-i]));
				}
				else if(0<=sBefore.Length-1-i){
					StringBuilder s = new StringBuilder(ob.text);
					s.Remove(0, sBefore.Length-i);
					ob.text = s.ToString();
					break;
				}
			}
			else if(sBefore.Length<sAfter.Length){
				if(0<=sBefore.Length-1-i){
					yield return StartCoroutine(GoldChangeAnimationEach(ob, sBefore.Length-1-i, sAfter[sAfter.Length-1-i]));
				}
				else if(0<=sAfter.Length-1-i){
					// Growing: a '0' is prepended and rolled to the next new digit; the loop caps
					// the work at ten digits.
					StringBuilder s = new StringBuilder(ob.text);
					s.Insert(0,'0');
					ob.text = s.ToString();
					yield return StartCoroutine(GoldChangeAnimationEach(ob, 0, sAfter[sAfter.Length-1-i]));
				}
			}
		}
	}
	
	/// <summary>
	/// Shows six table characters, 0.06 s apart, starting at a random position, then writes the
	/// target character.
	/// </summary>
	IEnumerator GoldChangeAnimationEach(Text ob, int index, char cAfter){
		char[] c = new char[]{'1','3','5','7','9','2','4','6','8','0','1','3','4','7','9'};
		int cIndex = Random.Range(0, c.Length);
		StringBuilder s = new StringBuilder(ob.text);
		
		for(int i=0;i<6;i++){
			if(cIndex>=c.Length-1){
				cIndex = 0;
			}
			s[index] = c[cIndex];
			ob.text = s.ToString();
			yield return new WaitForSeconds(0.06f);
			cIndex++;
		}
		
		s[index] = cAfter;
		ob.text = s.ToString();
	}
}
