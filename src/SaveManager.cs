using System.Collections;
using UnityEngine;
using LitJson;

public class SaveManager : MonoBehaviour
{

    //cloud data loaded
    private bool isLoaded = false;

    //instanse reference
    private static SaveManager _instance = null;
    /// <summary>
    /// Logs an error but still returns null when no instance has run Awake yet.
    /// </summary>
    public static SaveManager Instance
    {
        get
        {
            if (_instance == null)
                Debug.LogError("Singleton null");
            return _instance;
        }
    }

    SaveData saveData = new SaveData();

    private void Awake()
    {
        // Whichever instance runs Awake last becomes the singleton.
        _instance = this;
    }
    public void InitSaveManager()
    {
        // Local data is loaded first. Cloud saves stay disabled until the login coroutine sets
        // isLoaded.
        LoadToConsole();
        StartCoroutine(ServerConnect());
    }

    //save game to local or server
    public void SaveToConsole()
    {
        //json convert
        string saveValue = JsonMapper.ToJson(saveData);

        //save to local storage
        PlayerPrefs.SetString("SDC", saveValue);

        //save to server data if sets
        if (isLoaded)
            ManagerGPGS.SaveToCloud();
    }
    //load game to local or server
    private void LoadToConsole()
    {
        string sTempValue = string.Empty;

        if (PlayerPrefs.HasKey("SDC"))
        {
            sTempValue = PlayerPrefs.GetString("SDC");
            saveData = JsonMapper.ToObject<SaveData>(sTempValue);
            ScreenDataReset();
        }
    }

    private void ScreenDataReset()
    {
        //language select set
        Manager.Instance.SetLanguegeHavePoint();

        //Level set
        BlockController.Instance.LevelSelectORRestartBT(SaveData.bestLevel);
    }

    //server save data check best stage
    public void CompareData(int serverData)
    {
        // The prompt opens only when the server level is strictly higher; an equal or lower level
        // does nothing.
        if (SaveData.bestLevel < serverData)
        {
            Manager.Instance.ServerMsgWindowOpen();
            Debug.Log("Server-side data is up-to-date");
        }

    }
    public void RestoreData()
    {
        ManagerGPGS.RestoreServerToConsole();
        // Server data is written locally first, and then reloaded so the screen refreshes from it.
        // Once isLoaded is set, this save also goes to the cloud.
        SaveToConsole();
        LoadToConsole();
        Manager.Instance.ServerMsgWindowClose();

    }
    //server connect action
    IEnumerator ServerConnect()
    {
        int count = 0;

        //log in action
        ManagerGPGS.Init();
        // In the worst case this is a 20 s wait, then 80 retries × 5 s = 400 s, then 10 s + 10 s,
        // so up to 440 s before isLoaded.
        yield return new WaitForSeconds(20f);

        //retry login a limited number of times
        while (ManagerGPGS.CheckLogin() == false && count < 80)
        {
            count++;
            ManagerGPGS.LoginGPGS();
            yield return new WaitForSeconds(5f);
        }

        //log in clear cancle
        if (ManagerGPGS.CheckLogin() == false)
            yield break;

        yield return new WaitForSeconds(10f);

        ManagerGPGS.LoadFromCloud();
        yield return new WaitForSeconds(10f);


        // From here on SaveToConsole also writes to the cloud.
        isLoaded = true;
    }
}
