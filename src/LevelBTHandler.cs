/*
 * Parses the child Text label as the level number for Manager.Instance.ButtonLevelSelect.
 */
using UnityEngine;
using UnityEngine.UI;

public class LevelBTHandler : MonoBehaviour {
	public void ButtonRun(){
		int level = int.Parse(transform.Find("Text").GetComponent<Text>().text);
		Manager.Instance.ButtonLevelSelect(level);
	}
}
