/*
 * Fills the game UI's labels from a JSON text asset. It picks the language column once, then
 * writes each entry into a child found by name under CanvasGameUI. The language is "Korean" when
 * the device reports Korean and "English" otherwise, unless a "Language" value is saved in
 * PlayerPrefs, which then wins and must match a column in the JSON. A few strings are also copied
 * into Manager.Instance fields.
 */
using UnityEngine;
using LitJson;
using UnityEngine.UI;

public class Language : MonoBehaviour {
	public TextAsset languageData;
	GameObject canvasGameUI;

	public void LoadLanguage(){
		Transform window = null;
		// GameObject.Find returns only active objects; if CanvasGameUI is missing or inactive, the
		// first Find chain below throws a NullReferenceException.
		canvasGameUI = GameObject.Find("CanvasGameUI");
		string findExtend = string.Empty;
		if(Application.systemLanguage == SystemLanguage.Korean){
			findExtend = "Korean";
		}
		else{
			findExtend = "English";
		}
		
		// Expected shape: a top-level object keyed by entry name, each entry holding one string
		// per language name, for example dataLanguage["Reset"]["English"].
		JsonData dataLanguage = JsonMapper.ToObject(languageData.text);
		
		// This is checked after parsing but before any lookup, so a saved choice overrides the
		// system language for every entry.
		if(PlayerPrefs.HasKey("Language")){
			findExtend = PlayerPrefs.GetString("Language");
		}

		// Each line needs both the UI path and the JSON entry to exist; one missing name stops the
		// method partway and leaves the later labels unchanged.
		canvasGameUI.transform.Find("Reset").Find("Text").GetComponent<Text>().text = dataLanguage["Reset"][findExtend].ToString();
		Manager.Instance.languegeReset = dataLanguage["Reset"][findExtend].ToString();
		canvasGameUI.transform.Find("Hint").Find("Text").GetComponent<Text>().text = dataLanguage["Hint"][findExtend].ToString();
		Manager.Instance.languegeHint = dataLanguage["Hint"][findExtend].ToString();
		canvasGameUI.transform.Find("Upgrade").Find("Text").GetComponent<Text>().text = dataLanguage["Upgrade"][findExtend].ToString();
		canvasGameUI.transform.Find("Shop").Find("Text").GetComponent<Text>().text = dataLanguage["Shop"][findExtend].ToString();
		canvasGameUI.transform.Find("LevelSelectWindow").Find("Text").GetComponent<Text>().text = dataLanguage["LevelSelectWindow"][findExtend].ToString();
		canvasGameUI.transform.Find("Level").Find("help").Find("TextHelp").GetComponent<Text>().text = dataLanguage["LevelSelectHelp"][findExtend].ToString();

		window = canvasGameUI.transform.Find("UpgradeWindow");
		window.Find("Text").GetComponent<Text>().text = dataLanguage["UpgradeWindowTitle"][findExtend].ToString();
		// Piece is stored on Manager only; no label here shows it.
		Manager.Instance.languegeUpgradeWindowPiece = dataLanguage["Piece"][findExtend].ToString();
		window.Find("ButtonReset").Find("Text_coment").GetComponent<Text>().text = dataLanguage["ResetComent"][findExtend].ToString();
		window.Find("ButtonHint").Find("Text_coment").GetComponent<Text>().text = dataLanguage["HintComent"][findExtend].ToString();
		window.Find("ButtonClearGold").Find("Text_coment").GetComponent<Text>().text = dataLanguage["ClearGoldComent"][findExtend].ToString();
		window.Find("NoGoldMSG").Find("Text").GetComponent<Text>().text = dataLanguage["NoGoldMSG"][findExtend].ToString();

		window =  canvasGameUI.transform.Find("ShopWindow");
		window.Find("Text").GetComponent<Text>().text = dataLanguage["ShopWindowTitle"][findExtend].ToString();
		window.Find("ButtonReset").Find("Text").GetComponent<Text>().text = dataLanguage["SWReset"][findExtend].ToString();
		window.Find("ButtonHint").Find("Text").GetComponent<Text>().text = dataLanguage["SWHint"][findExtend].ToString();
		window.Find("ButtonAD").Find("Text").GetComponent<Text>().text = dataLanguage["SWAD"][findExtend].ToString();
		window.Find("ButtonFreeGold").Find("Text").GetComponent<Text>().text = dataLanguage["SWFree"][findExtend].ToString();
		
		window =  canvasGameUI.transform.Find("SettingWindow");
		window.Find("Text").GetComponent<Text>().text = dataLanguage["SettingWindowTitle"][findExtend].ToString();
		window.Find("Rate").Find("Text").GetComponent<Text>().text = dataLanguage["Rate"][findExtend].ToString();

		window =  canvasGameUI.transform.Find("TutorialsWindow");
		window.Find("Text").GetComponent<Text>().text = dataLanguage["TutorialsWindowTitle"][findExtend].ToString();

		// The tutorial pages are children named "1" to "5" under the window's Mask.
		window = canvasGameUI.transform.Find("TutorialsWindow").Find("Mask");
		window.Find("1").Find("Text").GetComponent<Text>().text = dataLanguage["Tuto1"][findExtend].ToString();
		window.Find("2").Find("Text").GetComponent<Text>().text = dataLanguage["Tuto2"][findExtend].ToString();
		window.Find("3").Find("Text").GetComponent<Text>().text = dataLanguage["Tuto3"][findExtend].ToString();
		window.Find("4").Find("Text").GetComponent<Text>().text = dataLanguage["Tuto4"][findExtend].ToString();
		window.Find("5").Find("Text").GetComponent<Text>().text = dataLanguage["Tuto5"][findExtend].ToString();
		
		window = canvasGameUI.transform.Find("RateMsgWindow");
		window.Find("Text").GetComponent<Text>().text = dataLanguage["RateMsg"][findExtend].ToString();
		window.Find("OkButton").Find("Text").GetComponent<Text>().text = dataLanguage["RateMsgOk"][findExtend].ToString();
		
		// Message windows are found by name whether or not they are active, since transform.Find
		// also searches inactive children.
		window = canvasGameUI.transform.Find("ServerMsgWindow");
		window.Find("Text").GetComponent<Text>().text = dataLanguage["ServerMsg"][findExtend].ToString();
		
		window = canvasGameUI.transform.Find("EndingMsgWindow");
		window.Find("Text").GetComponent<Text>().text = dataLanguage["EndingMsg"][findExtend].ToString();
	}
}
