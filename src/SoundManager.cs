/*
 * Plays sound effects and background music through child AudioSources, and keeps the effects and
 * music on/off choices in PlayerPrefs under "Sound" and "Music", with 1 meaning on and 0 meaning
 * off. Awake only stores the instance; Init must run before any play or toggle method, since until
 * then every AudioSource field is null. The settings toggles read and flip an "off" image plus the
 * matching flag, while SettingWindowSoundSet goes the other way and sets the images from the
 * flags. Each effect method plays only while isOnFx is true.
 */
using UnityEngine;
public class SoundManager : MonoBehaviour
{
    AudioSource music;
    AudioSource slide;
    AudioSource match;
    AudioSource noMatch;
    AudioSource uiTouch;
    AudioSource uiGold;
    AudioSource uiGoldSlot;

    //sound on or off
    public bool isOnFx = true;
    public bool isOnMusic = true;
    /// <summary>
    /// GoldSlot plays only while this is true; GoldSlotStop is the only place that changes it.
    /// </summary>
    private bool isGoldSlot = true;


    private static SoundManager _instance = null;

    public static SoundManager Instance
    {
        get
        {
            // Logs an error but still returns null when Awake has not run yet.
            if (_instance == null)
                Debug.LogError("Singleton null");
            return _instance;
        }
    }

    private void Awake()
    {
        _instance = this;
    }

    public void Init()
    {
        music = transform.Find("music").GetComponent<AudioSource>();
        slide = transform.Find("slide").GetComponent<AudioSource>();
        match = transform.Find("match").GetComponent<AudioSource>();
        noMatch = transform.Find("noMatch").GetComponent<AudioSource>();
        uiTouch = transform.Find("uiTouch").GetComponent<AudioSource>();
        uiGold = transform.Find("gold").GetComponent<AudioSource>();
        uiGoldSlot = transform.Find("goldslot").GetComponent<AudioSource>();

        //sound set
        if (PlayerPrefs.HasKey("Sound"))
        {
            int soundSetting = PlayerPrefs.GetInt("Sound");

            // Only a stored 0 turns effects off; any other stored value turns them on, and with no
            // key the field default stays.
            if (soundSetting == 0)
            {
                isOnFx = false;
            }
            //default value
            else
            {
                isOnFx = true;
            }
        }
        //music set
        if (PlayerPrefs.HasKey("Music"))
        {
            int musicSetting = PlayerPrefs.GetInt("Music");

            // With no "Music" key, Init neither starts nor stops the music.
            if (musicSetting == 0)
            {
                music.Stop();
                isOnMusic = false;
            }
            //default value
            else
            {
                // Play is delayed five seconds; Invoke finds the method by its name string, so
                // renaming DealayPlay silently breaks this.
                Invoke("DealayPlay", 5.0f);
                isOnMusic = true;
            }

        }
    }

    void DealayPlay()
    {
        music.Play();
    }

    #region AudioSource
    public void SoundSave()
    {
        Transform offImage = GameObject.Find("CanvasGameUI").transform.Find("SettingWindow").Find("Sound").Find("Image");
        int i = 1;
        // A visible off image means the setting is off now, so this toggles: hide the image, turn
        // effects on and store 1, or show it, turn them off and store 0.
        if (offImage.gameObject.activeSelf == true)
        {
            offImage.gameObject.SetActive(false);
            i = 1;

            isOnFx = true;
        }
        else
        {
            offImage.gameObject.SetActive(true);
            i = 0;

            isOnFx = false;
        }
        PlayerPrefs.SetInt("Sound", i);
    }

    public void MusicSave()
    {
        Transform offImage = GameObject.Find("CanvasGameUI").transform.Find("SettingWindow").Find("Music").Find("Image");
        int i = 1;
        if (offImage.gameObject.activeSelf == true)
        {
            offImage.gameObject.SetActive(false);
            i = 1;
            // Unlike effects, music starts or stops right away rather than waiting for the next
            // play call.
            music.Play();

            isOnMusic = true;
        }
        else
        {
            offImage.gameObject.SetActive(true);
            i = 0;
            music.Stop();

            isOnMusic = false;
        }
        PlayerPrefs.SetInt("Music", i);
    }

    /// <summary>
    /// Needed because the off images are not updated from the flags elsewhere; SoundSave and
    /// MusicSave read the image state, so it must match the flags first.
    /// </summary>
    public void SettingWindowSoundSet()
    {
        if (isOnFx)
        {
            GameObject.Find("CanvasGameUI").transform.Find("SettingWindow").Find("Sound").Find("Image").gameObject.SetActive(false);
        }
        else
        {
            GameObject.Find("CanvasGameUI").transform.Find("SettingWindow").Find("Sound").Find("Image").gameObject.SetActive(true);
        }
        if (isOnMusic)
        {
            GameObject.Find("CanvasGameUI").transform.Find("SettingWindow").Find("Music").Find("Image").gameObject.SetActive(false);
        }
        else
        {
            GameObject.Find("CanvasGameUI").transform.Find("SettingWindow").Find("Music").Find("Image").gameObject.SetActive(true);
        }
    }

    public void Slide()
    {
        if (isOnFx)
            slide.Play();
    }
    public void Match()
    {
        if (isOnFx)
            match.Play();
    }
    public void NoMatch()
    {
        if (isOnFx)
            noMatch.Play();
    }
    public void UiTouch()
    {
        if (isOnFx)
            uiTouch.Play();
    }
    public void UiGold()
    {
        if (isOnFx)
            uiGold.Play();
    }
    public void GoldSlot()
    {
        if (isOnFx && isGoldSlot)
            uiGoldSlot.Play();
    }
    public void GoldSlotStop(bool b)
    {
        // The current slot sound stops whatever b is; b only decides whether later GoldSlot calls
        // may play again.
        isGoldSlot = b;
        uiGoldSlot.Stop();
    }
    #endregion


}
