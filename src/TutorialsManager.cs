/*
 * Shows a five-page tutorial whose pages are the children "1" to "5" of "Mask", with a mini bar of
 * matching indicators and left and right buttons. OpenDataSet must be called first to pick the
 * start page and reset state; ButtonLeft and ButtonRight then change the page index, start a slide
 * coroutine and refresh the bar. Pages 4 and 5 count as locked until SaveData.bestLevel reaches
 * the plusMinusStartLevel and sequenceStartLevel values read from BlockController. The isRun flag
 * keeps a new slide from starting while one is running.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class TutorialsManager : MonoBehaviour
{
    /// <summary>
    /// The shown page, 1 to 5; its text form is used as the child name, so other values make Find
    /// return null.
    /// </summary>
    private int countNow;
    /// <summary>
    /// The page being slid out, kept so the coroutine can move and then hide it.
    /// </summary>
    private int countBefore;
    private bool isRun;
    public void OpenDataSet(int openIndex)
    {
        countNow = openIndex;
        countBefore = openIndex;
        isRun = false;

        // All pages are hidden first so only the chosen one is left active and centred.
        transform.Find("Mask").Find("1").gameObject.SetActive(false);
        transform.Find("Mask").Find("2").gameObject.SetActive(false);
        transform.Find("Mask").Find("3").gameObject.SetActive(false);
        transform.Find("Mask").Find("4").gameObject.SetActive(false);
        transform.Find("Mask").Find("5").gameObject.SetActive(false);

        transform.Find("Mask").Find(countNow + "").gameObject.SetActive(true);
        transform.Find("Mask").Find(countNow + "").GetComponent<RectTransform>().localPosition = new Vector2(0f, 0f);

        MiniBarSet();
        MiniBarSelectSet();

    }
    /*  
    image info

    1. save,remove
    2. move and same count three then remove
    3. item; "+5", "-5", "="
    4. sequence move
    5. time day guide
    */

    private void MiniBarSet()
    {
        // Blue marks indicators 4 and 5 as unlocked, dark blue as locked; indicators 1 to 3 keep
        // their own colour.
        Color32 onColor = new Color32(41, 161, 178, 255);  //insert blue	
        Color32 offColor = new Color32(38, 62, 86, 255);  //basic darkblue
        //plus,minus guide, sequence event
        if (SaveData.bestLevel >= BlockController.Instance.plusMinusStartLevel)
        {
            transform.Find("miniBar").Find("4").GetComponent<Image>().color = onColor;
        }
        else
        {
            transform.Find("miniBar").Find("4").GetComponent<Image>().color = offColor;
        }
        if (SaveData.bestLevel >= BlockController.Instance.sequenceStartLevel)
        {
            transform.Find("miniBar").Find("5").GetComponent<Image>().color = onColor;
        }
        else
        {
            transform.Find("miniBar").Find("5").GetComponent<Image>().color = offColor;
        }

        //init image close
        transform.Find("miniBar").Find("1").Find("Image").gameObject.SetActive(false);
        transform.Find("miniBar").Find("2").Find("Image").gameObject.SetActive(false);
        transform.Find("miniBar").Find("3").Find("Image").gameObject.SetActive(false);
        transform.Find("miniBar").Find("4").Find("Image").gameObject.SetActive(false);
        transform.Find("miniBar").Find("5").Find("Image").gameObject.SetActive(false);

        //select image open
        transform.Find("miniBar").Find(countNow + "").Find("Image").gameObject.SetActive(true);
    }
    //button enable set
    private void MiniBarSelectSet()
    {
        //set left
        if (countNow == 1)
        {
            // Page 1 is the first page, so going left is disabled there.
            transform.Find("miniBar").Find("left").GetComponent<Button>().interactable = false;
        }
        else
        {
            transform.Find("miniBar").Find("left").GetComponent<Button>().interactable = true;
        }

        //set right
        if (countNow == 5)
        {
            transform.Find("miniBar").Find("right").GetComponent<Button>().interactable = false;
        }
        else if (countNow == 3 && SaveData.bestLevel < BlockController.Instance.plusMinusStartLevel)
        {
            transform.Find("miniBar").Find("right").GetComponent<Button>().interactable = false;
        }
        else if (countNow == 4 && SaveData.bestLevel < BlockController.Instance.sequenceStartLevel)
        {
            transform.Find("miniBar").Find("right").GetComponent<Button>().interactable = false;
        }
        else
        {
            transform.Find("miniBar").Find("right").GetComponent<Button>().interactable = true;
        }
    }

    public void ButtonLeft()
    {
        // StartCoroutine runs SlideAnimation up to its first yield at once, so isRun is already
        // true before a second click in the same frame.
        if (isRun)
            return;
        countBefore = countNow;
        countNow--;
        StartCoroutine(SlideAnimation(true));

        MiniBarSet();
        MiniBarSelectSet();
    }
    public void ButtonRight()
    {
        if (isRun)
            return;
        countBefore = countNow;
        countNow++;
        StartCoroutine(SlideAnimation(false));

        MiniBarSet();
        MiniBarSelectSet();
    }
    /// <summary>
    /// When isLeft is true the new page enters from -700 and the old one leaves to +700; otherwise
    /// the directions are swapped.
    /// </summary>
    IEnumerator SlideAnimation(bool isLeft)
    {
        isRun = true;

        transform.Find("Mask").Find(countBefore + "").gameObject.SetActive(true);
        transform.Find("Mask").Find(countNow + "").gameObject.SetActive(true);

        RectTransform obBefore = transform.Find("Mask").Find(countBefore + "").GetComponent<RectTransform>();
        RectTransform obNow = transform.Find("Mask").Find(countNow + "").GetComponent<RectTransform>();
        Vector2 endPos;
        float speed = 0f;
        if (isLeft)
        {
            obNow.localPosition = new Vector2(-700f, 0);
            endPos = new Vector2(700f, 0);
        }
        else
        {
            obNow.localPosition = new Vector2(700f, 0);
            endPos = new Vector2(-700f, 0);

        }
        transform.Find("Mask").Find(countNow + "").gameObject.SetActive(true);
        while (speed < 1.0f)
        {
            // At 1.2 per second the loop lasts about 0.83 seconds, and lerping from the current
            // position with a growing t slows the pages as they near their targets.
            speed += Time.deltaTime * 1.2f;
            obNow.localPosition = Vector2.Lerp(obNow.localPosition, new Vector2(0f, 0f), speed);
            obBefore.localPosition = Vector2.Lerp(obBefore.localPosition, endPos, speed);
            yield return null;
        }
        // The new page is snapped to the centre and the old one hidden, so both end in their final
        // state whatever the frame timing was.
        obNow.localPosition = new Vector2(0f, 0);
        transform.Find("Mask").Find(countBefore + "").gameObject.SetActive(false);

        isRun = false;
    }

}
