/*
 * Shows gold amounts as rows of single-digit Text children, where child 0 is the rightmost digit
 * and places beyond the number's length show a faded '0'. GoldRandomCountDataSet writes the digits
 * at once. GoldRandomCount first fades a row's digits toward alpha 0.2, then rolls them one by one
 * from the right; each digit drops out, reappears from above and bounces into place with a slot
 * sound. In the gamble case both rows share the rec and text buffers, so their digit animations
 * run one after the other.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class GoldRandomCountDown : MonoBehaviour
{
    /// <summary>
    /// Scratch buffers that Animation refills from the row's children; a row may have at most ten
    /// children.
    /// </summary>
    RectTransform[] rec = new RectTransform[10];
    Text[] text = new Text[10];

    public void GoldRandomCount(Transform tran1, Transform tran2, bool isGamble, int clearGold = 0)
    {
        // Stops every coroutine on this component, including nested ones, so a new call replaces
        // any running animation.
        StopAllCoroutines();
        if (isGamble)
        {
            StartCoroutine(AnimationStar(tran1, tran2));
        }
        else
        {
            StartCoroutine(AnimationStarClearGold(tran1, clearGold));
        }
    }

    public void GoldRandomCountDataSet(Transform tran1, Transform tran2=null, int clearGold=0)
    {
        // Both colors keep child 0's current RGB; cE is the faded look for unused leading places.
        Color cE = new Color(tran1.GetChild(0).GetComponent<Text>().color.r, tran1.GetChild(0).GetComponent<Text>().color.g, tran1.GetChild(0).GetComponent<Text>().color.b, 0.2f);
        Color c = new Color(tran1.GetChild(0).GetComponent<Text>().color.r, tran1.GetChild(0).GetComponent<Text>().color.g, tran1.GetChild(0).GetComponent<Text>().color.b, 1f);
        string goldNumber = string.Empty;
        if (clearGold == 0)
        {
            goldNumber = SaveData.minGoldChance.ToString();
        }
        else
        {
            // With a clear-gold value the first row shows "0000" here rather than the amount; only
            // the animated path shows the amount.
            goldNumber = "0000";
        }

        for (int j = 0; j < 2; j++)
        {
            if (j == 1)
            {
                if (tran2 == null)
                {
                    return;
                }
                else
                {
                    tran1 = tran2;
                    goldNumber = SaveData.maxGoldChance.ToString();
                }
            }

            // Example: 35 on four children gives '5', '3', then two faded '0's.
            for (int i = 0; i < tran1.childCount; i++)
            {
                if (goldNumber.Length - 1 - i >= 0)
                {
                    tran1.GetChild(i).GetComponent<Text>().text = goldNumber[goldNumber.Length - 1 - i].ToString();
                    tran1.GetChild(i).GetComponent<Text>().color = c;
                }
                else
                {
                    tran1.GetChild(i).GetComponent<Text>().text = "0";
                    tran1.GetChild(i).GetComponent<Text>().color = cE;
                }
            }
        }
    }

    IEnumerator AnimationStar(Transform tran1, Transform tran2)
    {
        // Both rows fade together; only the second fade is awaited, and the two take the same
        // time.
        StartCoroutine(AlphaColor(tran1));
        yield return StartCoroutine(AlphaColor(tran2));

        yield return StartCoroutine(Animation(tran1, SaveData.minGoldChance));
        StartCoroutine(Animation(tran2, SaveData.maxGoldChance));
    }

    IEnumerator AnimationStarClearGold(Transform tran, int gold)
    {
        yield return StartCoroutine(AlphaColor(tran));
        StartCoroutine(Animation(tran, gold));
    }

    IEnumerator AlphaColor(Transform tran)
    {
        float speed = 0;
        float add = 1.2f;
        Color endColor = new Color(tran.GetChild(0).GetComponent<Text>().color.r, tran.GetChild(0).GetComponent<Text>().color.g, tran.GetChild(0).GetComponent<Text>().color.b, 0.2f);
        // t grows by 1.2 per second, so the fade lasts about 0.83 s; Lerp clamps t, so the last
        // frame lands exactly on alpha 0.2.
        while (speed < 1)
        {
            speed += Time.deltaTime * add;
            for (int i = 0; i < tran.childCount; i++)
            {
                tran.GetChild(i).GetComponent<Text>().color = Color.Lerp(tran.GetChild(i).GetComponent<Text>().color, endColor, speed);
            }
            yield return null;
        }
    }

    IEnumerator Animation(Transform tran, int num)
    {
        for (int i = 0; i < tran.childCount; i++)
        {
            rec[i] = tran.GetChild(i).GetComponent<RectTransform>();
            text[i] = tran.GetChild(i).GetComponent<Text>();
        }
        string s = num.ToString();
        char goldNumberChar = '0';
        for (int i = 0; i < tran.childCount; i++)
        {
            if (s.Length - 1 - i >= 0)
            {
                goldNumberChar = s[s.Length - 1 - i];
            }
            else
            {
                // 'a' marks a place past the number's leftmost digit; AnimationEach shows it as a
                // faded '0'.
                goldNumberChar = 'a';
            }
            SoundManager.Instance.GoldSlot();
            yield return StartCoroutine(AnimationEach(rec[i], text[i], goldNumberChar));
        }
    }

    IEnumerator AnimationEach(RectTransform rec, Text text, char goldNumberChar)
    {
        Color endColorAlpha = new Color(text.color.r, text.color.g, text.color.b, 0);
        Color endColor = new Color(text.color.r, text.color.g, text.color.b, 1);
        Vector2 endPosition = new Vector2(rec.localPosition.x, -40);
        float speed = 0;
        float add = 1.8f;
        // Phase one slides the digit toward y -40 and fades it out until it is below -35; the
        // rising t eases each step from the current position.
        while (rec.localPosition.y > -35)
        {
            speed += Time.deltaTime * add;
            text.color = Color.Lerp(text.color, endColorAlpha, speed * 2);
            rec.localPosition = Vector2.Lerp(rec.localPosition, endPosition, speed);
            yield return null;
        }

        text.color = endColorAlpha;
        if (goldNumberChar == 'a')
        {
            endColor = new Color(text.color.r, text.color.g, text.color.b, 0.2f);
            text.text = "0";
        }
        else
        {
            text.text = goldNumberChar.ToString();
        }

        // The new character enters from y 40 and falls toward -20 until below -8, then bounces up
        // past 5 and back down to 0.
        rec.localPosition = new Vector2(rec.localPosition.x, 40);
        speed = 0;
        endPosition = new Vector2(rec.localPosition.x, -20);
        while (rec.localPosition.y > -8)
        {
            speed += Time.deltaTime * add;
            text.color = Color.Lerp(text.color, endColor, speed * 2);
            rec.localPosition = Vector2.Lerp(rec.localPosition, endPosition, speed);
            yield return null;
        }
        text.color = endColor;

        speed = 0;
        endPosition = new Vector2(rec.localPosition.x, 20);
        while (rec.localPosition.y < 5)
        {
            speed += Time.deltaTime * add;
            rec.localPosition = Vector2.Lerp(rec.localPosition, endPosition, speed);
            yield return null;
        }
        speed = 0;
        endPosition = new Vector2(rec.localPosition.x, -10);
        while (rec.localPosition.y > 0)
        {
            speed += Time.deltaTime * add;
            rec.localPosition = Vector2.Lerp(rec.localPosition, endPosition, speed);
            yield return null;
        }
        rec.localPosition = new Vector2(rec.localPosition.x, 0);
    }
}
