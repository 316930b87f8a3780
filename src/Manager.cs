/*
 * Runs the game's menus and popups from one scene object that other scripts reach through the
 * static Instance. Start wires up the ads banner, block controller, logo, level-select grid,
 * optional map editor, language labels, saves and sound, in that order. Each popup's open method
 * points the shared CancelCall delegate at its own close method, and each close sets it back to
 * CancelExit, so the Escape key in Update always closes the window opened last or starts the
 * double-press quit. Purchases, rewards and upgrades change the static SaveData fields, save them
 * through SaveManager and then redraw the counters with SetLanguegeHavePoint.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class Manager : MonoBehaviour
{
	/// <summary>
	/// Logs an error if read before Awake has run, but still returns null, so callers must not
	/// touch it from another object's Awake.
	/// </summary>
	public static Manager Instance
	{
		get
		{
			if (_instance == null)
			{
				Debug.LogError("Singleton null");
			}
			return _instance;
		}
	}
	static Manager _instance = null;

	void Awake ()
	{
		// Each new Manager overwrites the reference, so the most recently awakened one wins.
		_instance = this;
	}
	
	//--------------------------------------
	
	public GameObject levelBTOrigin;
	/// <summary>
	/// Sets the size of both button arrays and the upper bound of the third gold-event band.
	/// </summary>
	public const int maxLevel = 220;
	public string languegeReset;
	public string languegeHint;
	public string languegeUpgradeWindowPiece;

	/// <summary>
	/// Target of the Escape key; it holds the close method of whichever popup is open, or
	/// CancelExit when none is.
	/// </summary>
	delegate void CancelCallBack ();
	CancelCallBack CancelCall;
	/// <summary>
	/// Set to true for two seconds after a first Escape press; a second press inside that window
	/// quits.
	/// </summary>
	bool exitApp = false;
	bool isTutoOpen = false;
	bool isFreeGoldOpen = false;
	MapCreate mapCreate;
	InputField levelMapLoadText;
	InputField levelGameLoadText;
	InputField levelSaveText;
	GameObject canvasGameUI;
	/// <summary>
	/// Indexed by level minus one, so level 1 is slot 0 and level 220 is slot 219.
	/// </summary>
	GameObject[] levelBT = new GameObject[maxLevel];
	Image[] levelBTChasingImage = new Image[maxLevel];

	void Start ()
	{
		GameObject.Find ("ManagerAd").GetComponent<AdMopBanner> ().BannerInit ();		
		
		// BlockController is set up before Init, so Init and everything after it can rely on it.
		BlockController.Instance.Init();

		// Init must run before Logo starts, because the coroutine reads canvasGameUI on its first
		// step.
		Init();
		StartCoroutine(Logo());

		// The level buttons have to exist before anything reads levelBT or levelBTChasingImage,
		// such as LevelSelectEnableColor.
		CreateLevelBT ();
		InitMapCreate ();
	
		//--------------------------
		GetComponent<Language> ().LoadLanguage ();		
		SetLanguegeHavePoint ();
		SaveManager.Instance.InitSaveManager();
		SoundManager.Instance.Init();
		BlockController.Instance.LevelSelectORRestartBT(SaveData.bestLevel);
		BannerSet ();
	}

	//맥스레벨 리턴
	public int GetMaxLevel()
	{
		return 	maxLevel;
	}
	//배너 활성/비활성화
	public void BannerSet()
	{
		// The banner shows only while the banner ad has not been removed and the best level is at
		// least 24; for example a best level of 23 hides it.
		if (SaveData.bannerAd && SaveData.bestLevel >= 24) 
		{
			GameObject.Find ("ManagerAd").GetComponent<AdMopBanner> ().BannerShow ();			
		} 
		else 
		{
			GameObject.Find ("ManagerAd").GetComponent<AdMopBanner> ().BannerHide ();			
		}
	}
	//---------------save data  ------------------
	//테스트 리셋	
	public void TestResetSaveData()
	{
		// Writes fixed starting values into every save field, then saves and redraws the counters,
		// the level state and the banner so the screen matches at once.
		SaveData.bestLevel = 1;
		SaveData.gold = 100000;
		SaveData.minGoldChance = 1;
		SaveData.maxGoldChance = 100;
		SaveData.resetLevel = 1;
		SaveData.hintLevel = 1;
		SaveData.resetRemain = 20;
		SaveData.hintRemain = 20;
		SaveData.dayBefore = 0;
		SaveData.dayViewCount = 0;
		SaveData.resetAd = true;
		SaveData.hintAd = true;
		SaveData.bannerAd = true;

		SaveManager.Instance.SaveToConsole ();
		SetLanguegeHavePoint ();

		//레벨버튼 초기화		
		BlockController.Instance.LevelSelectORRestartBT(SaveData.bestLevel);

		BannerSet ();
	}
	//---------------------------------------------

#region init
	void Init ()
	{
		canvasGameUI = GameObject.Find ("CanvasGameUI");

		// Escape starts out on the quit path, since no popup is open yet.
		CancelCall = CancelExit;
	}
	
	void CreateLevelBT()
	{
		// Buttons are laid out in rows of five under the scroll view content, 84 units apart;
		// level 7 (index 6) sits at x = 1, y = 1, so at (146, -198).
		Transform content = GameObject.Find ("CanvasGameUI").transform.Find ("LevelSelectWindow").Find ("Viewport").Find ("Content");
		int levelnum = 0;
		// The 999 bound is never reached: the loop returns once levelnum reaches 220, after 44
		// full rows.
		for (int y = 0; y < 999; y++) 
		{
			for (int x = 0; x < 5; x++) 
			{
				levelBT [levelnum] = Instantiate (levelBTOrigin);
				levelBT [levelnum].transform.Find ("Text").GetComponent<Text> ().text = (levelnum + 1).ToString ();
				levelBT [levelnum].transform.SetParent (content);
				levelBT [levelnum].GetComponent<RectTransform> ().localScale = new Vector3 (1, 1, 1);				
				levelBT [levelnum].GetComponent<RectTransform> ().localPosition = new Vector3 (x * 84 + 62, y * -84 - 114, 0);	
				levelBTChasingImage [levelnum] = levelBT [levelnum].transform.Find ("Image").GetComponent<Image> ();
				levelnum++;
				// The colors are applied only here, after the last button exists, because
				// SetLevelBTBGColor indexes up to slot 219.
				if (levelnum >= (levelBT.Length))
				{
					SetLevelBTBGColor ();
					return;
				}
			}
		}
	}

	void SetLevelBTBGColor ()
	{
		Color32 colorSpecial = new Color32 (0, 213, 255, 255);
		Color32 colorGold = new Color32 (255, 206, 0, 255);

		// These indices are zero-based, so slot 14 is the button labelled 15.
		levelBT[14].GetComponent<Image> ().color = colorSpecial;
		levelBT[26].GetComponent<Image> ().color = colorSpecial;
		levelBT[39].GetComponent<Image> ().color = colorSpecial;
		levelBT[94].GetComponent<Image> ().color = colorSpecial;
		levelBT[180].GetComponent<Image> ().color = colorSpecial;

		levelBT[219].GetComponent<Image> ().color = Color.white;

		//event
		for (int i = 10; i < 81; i+=8) 
		{
			
			levelBT[i - 1].GetComponent<Image> ().color = colorGold;
		}

		//event
		for (int i = 83; i < 141; i+=7) 
		{
			
			levelBT[i - 1].GetComponent<Image> ().color = colorGold;
		}

		//event
		for (int i = 153; i < maxLevel; i+=6) 
		{
			
			levelBT[i - 1].GetComponent<Image> ().color = colorGold;
		}
	}

	/// <summary>
	/// Returns true for levels whose clear reward is tripled in ClearWindow. Levels 81, 82 and 141
	/// to 152 fall between the bands and return false. Example: level 26 gives (26 - 10) % 8 = 0,
	/// true; level 27 gives 1, false.
	/// </summary>
	public bool GoldEventCheck(int level)
	{
		if (level >= 10 && level < 81) 
		{
			if ((level - 10) % 8 == 0) 
			{
				return true;
			}
			else 
			{
				return false;
			}
		} 		
		else if (level >= 83 && level < 141) 
		{
			if ((level - 83) % 7 == 0) 
			{
				return true;
			}
			else 
			{
				return false;
			}
		} 		
		else if (level >= 153 && level < maxLevel) 
		{
			if ((level - 153) % 6 == 0) 
			{
				return true;
			}
			else 
			{
				return false;
			}
		} 		
		else 
		{
			return false;
		}
	}

	/// <summary>
	/// Skips all map editor setup when the scene has no CanvasMap, so the editor-only buttons below
	/// need that canvas to be present.
	/// </summary>
	void InitMapCreate ()
	{
		if (GameObject.Find ("CanvasMap") == null) 
		{
			return;
		}

		levelMapLoadText = GameObject.Find ("CanvasMap").transform.Find ("LoadLevelText").GetComponent<InputField> ();
		levelSaveText = GameObject.Find ("CanvasMap").transform.Find ("LevelText").GetComponent<InputField> ();
		// The game load field is optional, which is why ButtonMap checks it for null before
		// writing to it.
		if (GameObject.Find ("CanvasTest") != null) 
		{
			levelGameLoadText = GameObject.Find ("CanvasTest").transform.Find ("LoadLevelText").GetComponent<InputField> ();
		}
			mapCreate = GameObject.Find ("Manager").GetComponent<MapCreate> ();
			// Init runs before UnLoadMode so the editor starts initialized but inactive.
			mapCreate.Init ();
			mapCreate.UnLoadMode ();
	}
#endregion init

	public void SetMapBlockNumber (int y, int x)
	{
		mapCreate.SetNum (y, x);
	}
	public void SetMapBlockNumberDelete (int y, int x)
	{
		mapCreate.DeleteNum (y, x);
	}
	public void ButtonMapMode (int i)
	{
		#region buttonmap	
		// Modes 1, 2, 3 and 5 unload both editors first and then pass 5, 7, 9 or 11 to
		// mapCreate.LoadMode, so only one mode is active at a time; mode 4 hands control back to
		// BlockController.
		switch (i) 
		{
		case 1:
			BlockController.Instance.UnLoadMode ();
			mapCreate.UnLoadMode ();
			mapCreate.LoadMode (5);
			break;	
		case 2:			
			BlockController.Instance.UnLoadMode ();
			mapCreate.UnLoadMode ();
			mapCreate.LoadMode (7);
			break;	
		case 3:			
			BlockController.Instance.UnLoadMode ();
			mapCreate.UnLoadMode ();
			mapCreate.LoadMode (9);
			break;	
		case 4:
			mapCreate.UnLoadMode ();
			BlockController.Instance.LoadMode ();
			break;	
		case 5:			
			BlockController.Instance.UnLoadMode ();
			mapCreate.UnLoadMode ();
			mapCreate.LoadMode (11);
			break;	
		
		}
			 
		#endregion buttonmap
	}

	public void ButtonMap (int i)
	{
		#region buttonmap
		switch (i) 
		{
		case 1:
			// After saving, the saved level name is copied into the load field(s) so the level
			// just saved can be loaded straight away.
			mapCreate.SaveLevel();
			levelMapLoadText.text = levelSaveText.text;
			if (levelGameLoadText != null)
			{
				levelGameLoadText.text = levelSaveText.text;
			}
			break;	
		case 2:			
			mapCreate.LoadLevel ();	
			break;	
		case 3:			
			mapCreate.DeleteAllHint ();	
			break;	
		case 4:			
			BlockController.Instance.LoadLevel ();	
			break;	
		case 5:			
			mapCreate.SaveAsKey ();	
			break;	
		}
		
		#endregion buttonmap
	}	

	public void ButtonGame (int i)
	{
		#region buttongame
		// Only case 1 does anything; 2 and 3 are accepted and ignored.
		switch (i) 
		{
		case 1:
			BlockController.Instance.ShowHint ();	
			break;	
		case 2:
			break;	
		case 3:			
			break;	
		}
		
		#endregion buttongame

	}

	/// <summary>
	/// Levels above the best are locked and ignored, and lower levels restart for free. Replaying
	/// the best level spends one reset charge. With no charges left it shows an interstitial ad,
	/// adds resetLevel charges and returns without restarting, so the player must press again.
	/// </summary>
	public void ButtonLevelSelect (int level)
	{
		#region buttonlevelselect
		if (level == SaveData.bestLevel) 
		{
			if (SaveData.resetRemain > 0) 
			{
				SaveData.resetRemain--;
				// With the reset ad removed, the counter is pinned at 99 after each use, so it
				// never runs out.
				if (SaveData.resetAd == false) 
				{
					SaveData.resetRemain = 99;
				}
				SaveManager.Instance.SaveToConsole ();
				SetLanguegeHavePoint ();
			}
			else 
			{
				GameObject.Find ("ManagerAd").GetComponent<AdMopInterstitial> ().ShowInterstitialAd ();
				SaveData.resetRemain += SaveData.resetLevel;
				SaveManager.Instance.SaveToConsole ();
				SetLanguegeHavePoint ();
				return;
			}
		}
		else if (level > SaveData.bestLevel)
		{
			return;
		}
		
		ButtonLevelSelectClose ();
		BlockController.Instance.LevelSelectORRestartBT (level);
		#endregion buttonlevelselect
	}

	public void ButtonReset ()
	{
		if (BlockController.Instance.isGameTouch == false) 
		{
			return;
		}
		// The current level is read back from the on-screen level label, so that text must hold a
		// plain integer.
		int level = int.Parse (canvasGameUI.transform.Find ("Level").Find ("Text").GetComponent<Text> ().text);
		// The 3-second lock is applied only when ButtonLevelSelect actually restarted the level, so
		// the charges are read before it spends one, as its own check does.
		int resetRemain = SaveData.resetRemain;
		ButtonLevelSelect (level);
		if (level == SaveData.bestLevel) 
		{			
			if (resetRemain > 0) 
			{
				StartCoroutine (ButtonResetLock());
			}
		}
		else
		{
			StartCoroutine (ButtonResetLock());
		}
	}

	/// <summary>
	/// Blocks the reset button for three seconds so repeated taps cannot restart the level several
	/// times.
	/// </summary>
	IEnumerator ButtonResetLock ()
	{
		canvasGameUI.transform.Find ("Reset").GetComponent<Button> ().interactable = false;
		yield return new WaitForSeconds (3.0f);
		canvasGameUI.transform.Find ("Reset").GetComponent<Button> ().interactable = true;
	}

	public void ButtonLevelSelectOpen ()
	{
		if (BlockController.Instance.isGameTouch == false) 
		{
			return;
		}

		// Escape now closes this window instead of starting the quit timer.
		CancelCall = new CancelCallBack (ButtonLevelSelectClose);
		SoundManager.Instance.UiTouch();
		//level 강조 형광색
		StartCoroutine (LevelSelectOpenColorHighlight());

		// Scrolls so the best level's row is near the top: each row of five moves the normalized
		// position by 0.025. Example: best level 21 is row 4, so 1 - 0.1 + 0.05 = 0.95.
		GameObject.Find ("CanvasGameUI").transform.Find ("LevelSelectWindow").GetComponent<ScrollRect> ().verticalNormalizedPosition = 1 - ((SaveData.bestLevel - 1) / 5.0f) * 0.025f + 0.05f;

		PopupBG (true);
		LevelSelectEnableColor ();
		StartCoroutine (UIZoomInAnimation (canvasGameUI.transform.Find ("LevelSelectWindow")));
	}

	public void ButtonLevelSelectClose ()
	{
		CancelCall = new CancelCallBack (CancelExit);
		PopupBG (false);
		StartCoroutine (UIZoomOutAnimation(canvasGameUI.transform.Find ("LevelSelectWindow")));
	}
	
	/// <summary>
	/// Flashes the level label toward the highlight color and back. Because each Lerp starts from
	/// the current color and t grows by ten per second, each fade takes about a tenth of a second
	/// and ends on the target; the saved colors are then set exactly.
	/// </summary>
	IEnumerator LevelSelectOpenColorHighlight()
	{
		Image levelImage = canvasGameUI.transform.Find ("Level").Find ("Image").GetComponent<Image> ();
		Text levelText = canvasGameUI.transform.Find ("Level").Find ("Text").GetComponent<Text> ();
		Color colorImage = levelImage.color;
		Color colorText = levelText.color;
		Color hColor = new Color32 (99, 124, 180, 255);

		yield return new WaitForSeconds (0.2f);
		
		float speed = 0;
		float inc = 10f;
		while (speed < 1)
		{
			speed += Time.deltaTime * inc;

			levelImage.color = Color.Lerp (levelImage.color, hColor, speed);
			levelText.color = Color.Lerp (levelText.color, hColor, speed);
			yield return null;
		}

		yield return new WaitForSeconds (0.1f);

		speed = 0;
		while (speed < 1) {
			speed += Time.deltaTime * inc;
			
			levelImage.color = Color.Lerp (levelImage.color, colorImage, speed);
			levelText.color = Color.Lerp (levelText.color, colorText, speed);
			yield return null;
		}
		levelImage.color = colorImage;
		levelText.color = colorText;
	}
	
	/// <summary>
	/// Levels up to the best get the unlocked color and later ones the locked color, then the best
	/// level's own button is overridden. bestLevel must be between 1 and 220 or the last index is
	/// out of range.
	/// </summary>
	void LevelSelectEnableColor()
	{
		for (int i = 0; i < levelBT.Length; i++) 
		{
			if (i + 1 <= SaveData.bestLevel) 
			{
				levelBTChasingImage[i].color = new Color32(41, 68, 97, 255);
			}
			else 
			{
				levelBTChasingImage[i].color = new Color32(103, 130, 139, 255);
			}
		}
		//현재 최고레벨 버튼
		levelBTChasingImage[SaveData.bestLevel - 1].color = new Color32(29, 59, 92, 255);
	}

	public void LevelSelectHelpComent()
	{
		// The help bubble animates only at these four best levels.
		if (SaveData.bestLevel == 8 || SaveData.bestLevel == 22 || SaveData.bestLevel == 36 || SaveData.bestLevel == 60) 
		{
			// Started by name, so StopCoroutine with the same string could cancel it.
			StartCoroutine("LevelSelectHelpComentAnimation");
		}
		switch (SaveData.bestLevel) 
		{
		case 45:
		case 80:
		case 115:
		case 150:
		case 215:
			// At these best levels the rate window opens three seconds later through Invoke, which
			// looks up RateMsgWindowOpen by name.
			Invoke("RateMsgWindowOpen", 3.0f);			
			break;
		}
	}
		
	
	/// <summary>
	/// Shows the help bubble five seconds after the call and hides it eight seconds after that.
	/// </summary>
	IEnumerator LevelSelectHelpComentAnimation()
	{
		yield return new WaitForSeconds(5.0f);
		StartCoroutine(UIZoomInAnimation(canvasGameUI.transform.Find("Level").Find("help")));
	
		yield return new WaitForSeconds(8.0f);
		StartCoroutine(UIZoomOutAnimation(canvasGameUI.transform.Find("Level").Find("help")));
	}
	
	
	public void UpgradeWindowOpen()
	{
		CancelCall = new CancelCallBack (UpgradeWindowClose);
		SoundManager.Instance.UiTouch();
		// The gold slot sound is paused while this window is open and resumed in
		// UpgradeWindowClose.
		SoundManager.Instance.GoldSlotStop (true);
		UpgradeWindowDataSet();
		PopupBG (true);
		StartCoroutine (UIZoomInAnimationEx(canvasGameUI.transform.Find ("UpgradeWindow")));
	}
	public void UpgradeWindowClose()
	{
		CancelCall = new CancelCallBack (CancelExit);
		SoundManager.Instance.GoldSlotStop (false);
		PopupBG (false);
		StartCoroutine (UIZoomOutAnimation(canvasGameUI.transform.Find ("UpgradeWindow")));
	}

	public void UpgradeWindowReset()
	{
		// Cost comes from GetUpgradeGold for the current level. Example: resetLevel 1 with 2000
		// gold costs 1800, leaves 200, raises the level to 2 and shows the next cost, 5400.
		if (SaveData.gold >= GetUpgradeGold (SaveData.resetLevel))
		{
			SoundManager.Instance.UiGold();
			SaveData.gold -= GetUpgradeGold (SaveData.resetLevel);
			SaveData.resetLevel ++;

			SaveManager.Instance.SaveToConsole();
			SetLanguegeHavePoint();
			// The cost label is redrawn after the increment, so it shows the price of the next
			// upgrade.
			canvasGameUI.transform.Find("UpgradeWindow").Find("ButtonReset").Find("gold").Find("Text").GetComponent<Text>().text = GetUpgradeGold(SaveData.resetLevel).ToString();
			GameObject.Find ("ManagerETC").GetComponent<GoldChangeAnimation> ().GoldChange (canvasGameUI.transform.Find ("UpgradeWindow").Find ("Gold").Find ("Text").GetComponent<Text> ());
		}
		else
		{
			// Stopping by name before starting restarts the warning fade on repeated taps instead
			// of running two at once.
			StopCoroutine("GoldNotHave");
			StartCoroutine("GoldNotHave");
		}
	}

	public void UpgradeWindowHint()
	{
		// Hint upgrades cost three times the reset price at the same level; hintLevel 2 costs 5400
		// * 3 = 16200.
		if (SaveData.gold >= GetUpgradeGold (SaveData.hintLevel) * 3)
		{
			SoundManager.Instance.UiGold();
			SaveData.gold -= GetUpgradeGold (SaveData.hintLevel) * 3;
			SaveData.hintLevel ++;

			SaveManager.Instance.SaveToConsole();
			SetLanguegeHavePoint();
			canvasGameUI.transform.Find("UpgradeWindow").Find("ButtonHint").Find("gold").Find("Text").GetComponent<Text>().text = (GetUpgradeGold(SaveData.hintLevel) * 3).ToString();
			GameObject.Find ("ManagerETC").GetComponent<GoldChangeAnimation> ().GoldChange (canvasGameUI.transform.Find ("UpgradeWindow").Find ("Gold").Find ("Text").GetComponent<Text> ());
		}
		else
		{
			StopCoroutine("GoldNotHave");
			StartCoroutine("GoldNotHave");
		}
	}

	public void UpgradeWindowClearGold()
	{
		// A fixed 690 gold rerolls both ends of the clear reward range through DiceGold_Min, which
		// calls DiceGold_Max.
		if (SaveData.gold >= 690)
		{
			SaveData.gold -= 690;
			DiceGold_Min(); 
			SaveManager.Instance.SaveToConsole ();
			Transform ob = canvasGameUI.transform.Find ("UpgradeWindow").Find ("ButtonClearGold");
			// Saving happens before the count animation, so the new range is stored even if the
			// window closes mid-animation.
			GameObject.Find ("ManagerETC").GetComponent<GoldRandomCountDown> ().GoldRandomCount (ob.Find ("min_gold"), ob.Find ("max_gold"), true, 0);
			GameObject.Find ("ManagerETC").GetComponent<GoldChangeAnimation> ().GoldChange (canvasGameUI.transform.Find ("UpgradeWindow").Find ("Gold").Find ("Text").GetComponent<Text> ());
		}
		else
		{
			StopCoroutine("GoldNotHave");
			StartCoroutine("GoldNotHave");
		}
	}

	
	void UpgradeWindowDataSet()
	{
		Transform upgradeWindow = canvasGameUI.transform.Find ("UpgradeWindow");
		upgradeWindow.Find ("Gold").Find ("Text").GetComponent<Text> ().text = SaveData.gold.ToString ();
		// The last argument differs per caller: 0 here and in UpgradeWindowClearGold, -1 in
		// ClearWindow.
		GameObject.Find ("ManagerETC").GetComponent<GoldRandomCountDown> ().GoldRandomCountDataSet (upgradeWindow.Find ("ButtonClearGold").Find ("min_gold"), upgradeWindow.Find ("ButtonClearGold").Find ("max_gold"), 0);
		upgradeWindow.Find ("ButtonReset").Find ("gold").Find ("Text").GetComponent<Text> ().text = GetUpgradeGold(SaveData.resetLevel).ToString();
		upgradeWindow.Find ("ButtonHint").Find ("gold").Find ("Text").GetComponent<Text> ().text = (GetUpgradeGold(SaveData.hintLevel) * 3).ToString();
		// Matches the fixed cost checked in UpgradeWindowClearGold.
		upgradeWindow.Find ("ButtonClearGold").Find ("gold").Find ("Text").GetComponent<Text> ().text = "690";
		SetLanguegeHavePoint();
	}

	/// <summary>
	/// Fades the no-gold message in to alpha 204/255, holds half a second and fades it out. With
	/// inc at 1.2, each fade takes under a second, and the object is deactivated at the end.
	/// </summary>
	IEnumerator GoldNotHave()
	{
		float speed = 0;
		float inc = 1.2f;
		Image msgImage = canvasGameUI.transform.Find("UpgradeWindow").Find("NoGoldMSG").GetComponent<Image>();
		Text msgText = canvasGameUI.transform.Find("UpgradeWindow").Find("NoGoldMSG").Find("Text").GetComponent<Text>();
		
		Color msgImageAlpha0 = new Color(msgImage.color.r, msgImage.color.g, msgImage.color.b, 0);
		Color msgImageAlpha1 = new Color(msgImage.color.r, msgImage.color.g, msgImage.color.b, 204/255f);
		Color msgTextAlpha0 = new Color(msgText.color.r, msgText.color.g, msgText.color.b, 0);
		Color msgTextAlpha1 = new Color(msgText.color.r, msgText.color.g, msgText.color.b, 204/255f);

		canvasGameUI.transform.Find("UpgradeWindow").Find("NoGoldMSG").gameObject.SetActive(true);
		msgImage.color = msgImageAlpha0;
		msgText.color = msgTextAlpha0;
		
		while (speed < 1)
		{
			speed += Time.deltaTime * inc;
			msgImage.color = Color.Lerp(msgImage.color, msgImageAlpha1, speed);
			msgText.color = Color.Lerp(msgText.color, msgTextAlpha1, speed);
			yield return null;
		}
		
		speed = 0;
		yield return new WaitForSeconds(.5f);
		while (speed < 1)
		{
			speed += Time.deltaTime * inc;
			msgImage.color = Color.Lerp(msgImage.color, msgImageAlpha0, speed);
			msgText.color = Color.Lerp(msgText.color, msgTextAlpha0, speed);
			yield return null;
		}

		canvasGameUI.transform.Find("UpgradeWindow").Find("NoGoldMSG").gameObject.SetActive(false);
	}

	public void ShopWindowOpen()
	{
		CancelCall = new CancelCallBack (ShopWindowClose);
		SoundManager.Instance.UiTouch();
		GameObject.Find ("ManagerAd").GetComponent<Purchaser> ().SetPrice ();
		// Items already bought have their shop buttons disabled when the window opens.
		if (SaveData.resetAd == false)
		{
			canvasGameUI.transform.Find ("ShopWindow").Find ("ButtonReset").GetComponent<Button> ().interactable = false;
		}
		if (SaveData.hintAd == false)
		{
			canvasGameUI.transform.Find ("ShopWindow").Find ("ButtonHint").GetComponent<Button> ().interactable = false;
		}
		if (SaveData.bannerAd == false)
		{
			canvasGameUI.transform.Find ("ShopWindow").Find ("ButtonAD").GetComponent<Button> ().interactable = false;
		}
		PopupBG (true);
		StartCoroutine (UIZoomInAnimationEx(canvasGameUI.transform.Find ("ShopWindow")));
		// Runs after the zoom starts so the free gold button and timer reflect today's view count.
		ShopWindowFreeGoldSet();
	}
	
	public void ShopWindowClose()
	{
		CancelCall = new CancelCallBack (CancelExit);
		PopupBG (false);
		StartCoroutine (UIZoomOutAnimation(canvasGameUI.transform.Find ("ShopWindow")));
	}

	void ShopWindowFreeGoldSet ()
	{
		// The date is compared as a day number, so any change of date resets the 5 daily views.
		if (System.DateTime.Today.Ticks / System.TimeSpan.TicksPerDay != SaveData.dayBefore) 
		{
			SaveData.dayViewCount = 0;
			SaveData.dayBefore = (int)(System.DateTime.Today.Ticks / System.TimeSpan.TicksPerDay);
		}
		
		// Five views a day is the cap; at the cap the button is disabled and the countdown starts.
		if (SaveData.dayViewCount >= 5) 
		{
			StartCoroutine(ShopWindowFreeGoldTimerAnimation());
			canvasGameUI.transform.Find ("ShopWindow").Find ("ButtonFreeGold").GetComponent<Button> ().interactable = false;
			return;
		}
		canvasGameUI.transform.Find ("ShopWindow").Find ("ButtonFreeGold").GetComponent<Button> ().interactable = true;
	}
	
	/// <summary>
	/// Counts the view before the ad plays, and sets isFreeGoldOpen so that FreeGoldReward pays out
	/// for this view.
	/// </summary>
	public void ShopWindowFreeGold()
	{
		StopCoroutine("ShopWindowFreeGoldGetAnimation");
		StartCoroutine("ShopWindowFreeGoldGetAnimation");
		SaveData.dayViewCount++;
		
		isFreeGoldOpen = true;
		StartCoroutine (AdShowFreeGold ());
	}
	
	/// <summary>
	/// Refreshes the countdown text once a second for as long as the shop window stays active, then
	/// hides the text.
	/// </summary>
	IEnumerator ShopWindowFreeGoldTimerAnimation()
	{
		System.TimeSpan before = new System.TimeSpan (System.DateTime.Now.Day, System.DateTime.Now.Hour, System.DateTime.Now.Minute, System.DateTime.Now.Second);
		System.TimeSpan after = new System.TimeSpan (System.DateTime.Now.Day + 1, 0, 0, 0);
		Transform tran = canvasGameUI.transform.Find ("ShopWindow");
		Text text = tran.Find ("ButtonFreeGold").Find ("TextTime").GetComponent<Text> ();
		tran.Find ("ButtonFreeGold").Find ("TextTime").gameObject.SetActive (true);
		while (tran.gameObject.activeSelf) 
		{
			before = new System.TimeSpan (System.DateTime.Now.Day, System.DateTime.Now.Hour, System.DateTime.Now.Minute, System.DateTime.Now.Second);
			text.text = "-" + (after - before).ToString ();
			yield return new WaitForSeconds (1.0f);
		}
		tran.Find ("ButtonFreeGold").Find ("TextTime").gameObject.SetActive (false);
	}
	
	/// <summary>
	/// Floats the pop label from y = -2 toward y = 30 while fading it out; with inc 0.2 the move
	/// takes up to five seconds.
	/// </summary>
	IEnumerator ShopWindowFreeGoldGetAnimation()
	{
		RectTransform rec = canvasGameUI.transform.Find ("ShopWindow").Find ("ButtonFreeGold").Find ("pop").GetComponent<RectTransform> ();
		Text text = canvasGameUI.transform.Find ("ShopWindow").Find ("ButtonFreeGold").Find ("pop").GetComponent<Text> ();
		float speed = 0;
		float inc = 0.2f;

		Color endColor = new Color (text.color.r, text.color.g, text.color.b, 0);
		text.color = new Color (text.color.r, text.color.g, text.color.b, 1);
		Vector2 endPosition = new Vector2 (rec.localPosition.x, 30);
		rec.localPosition = new Vector2 (rec.localPosition.x, -2.0f);
		canvasGameUI.transform.Find ("ShopWindow").Find ("ButtonFreeGold").Find ("pop").gameObject.SetActive (true);
		while (speed < 1) 
		{
			speed += Time.deltaTime * inc;
			text.color = Color.Lerp (text.color, endColor, speed);
			rec.localPosition = Vector2.Lerp (rec.localPosition, endPosition, speed);
			yield return null;
		}
		canvasGameUI.transform.Find ("ShopWindow").Find ("ButtonFreeGold").Find ("pop").gameObject.SetActive (false);
	}

	IEnumerator AdShowFreeGold ()
	{
		yield return new WaitForSeconds (0.4f);
		// The button is disabled while the rewarded video is requested; ShopWindowFreeGoldSet then
		// re-enables it unless the daily cap is reached.
		canvasGameUI.transform.Find ("ShopWindow").Find ("ButtonFreeGold").GetComponent<Button> ().interactable = false;
		GameObject.Find("ManagerAd").GetComponent<AdMopReward>().ShowRewardBasedVideo();
		yield return new WaitForSeconds (0.8f);
		ShopWindowFreeGoldSet ();
		// Saving here stores the view count raised in ShopWindowFreeGold.
		SaveManager.Instance.SaveToConsole();
	}

	public void FreeGoldReward()
	{
		// The flag is cleared before paying, so repeated reward callbacks for one view add the
		// 1800 gold only once.
		if (isFreeGoldOpen) 
		{
			isFreeGoldOpen = false;
			SaveData.gold += 1800;
			SaveManager.Instance.SaveToConsole();
		}
	}

	public void SettingWindowOpen()
	{
		CancelCall = new CancelCallBack (SettingWindowClose);
		SoundManager.Instance.UiTouch();
		SoundManager.Instance.SettingWindowSoundSet();		
		SettingWindowLanguage ();
		PopupBG (true);
		StartCoroutine (UIZoomInAnimationEx(canvasGameUI.transform.Find ("SettingWindow")));
	}
	
	public void SettingWindowClose()
	{
		CancelCall = new CancelCallBack (CancelExit);
		PopupBG (false);
		StartCoroutine (UIZoomOutAnimation(canvasGameUI.transform.Find ("SettingWindow")));
	}

	/// <summary>
	/// A saved choice takes priority; without one, a Korean system language selects Korean and any
	/// other language selects English.
	/// </summary>
	void SettingWindowLanguage ()
	{
		string lan = string.Empty;
		if (PlayerPrefs.HasKey ("Language")) 
		{
			lan = PlayerPrefs.GetString ("Language");
		}
		if (lan == "Korean") 
		{
			canvasGameUI.transform.Find ("SettingWindow").Find ("ToggleGroup").Find ("ToggleKor").GetComponent<Toggle> ().isOn = true;
		}
		else if (lan == "English") 
		{
			canvasGameUI.transform.Find ("SettingWindow").Find ("ToggleGroup").Find ("ToggleEng").GetComponent<Toggle> ().isOn = true;
		}
		else if (Application.systemLanguage == SystemLanguage.Korean) 
		{
			canvasGameUI.transform.Find ("SettingWindow").Find ("ToggleGroup").Find ("ToggleKor").GetComponent<Toggle> ().isOn = true;
		}
		else 
		{
			canvasGameUI.transform.Find ("SettingWindow").Find ("ToggleGroup").Find ("ToggleEng").GetComponent<Toggle> ().isOn = true;
		}
	}

	/// <summary>
	/// The toggle value is ignored, so any change event on this toggle saves Korean and reloads the
	/// labels.
	/// </summary>
	public void SettingWindowKor (bool b)
	{
		PlayerPrefs.SetString ("Language", "Korean");
		GetComponent<Language>().LoadLanguage ();
		SetLanguegeHavePoint ();
	}
	public void SettingWindowEng (bool b)
	{
		PlayerPrefs.SetString ("Language", "English");
		GetComponent<Language>().LoadLanguage ();
		SetLanguegeHavePoint ();
	}

	public void SettingWindowRate()
	{
		// Opens this package's page in the platform's app store.
		string packageName = "com.example.match3wave";
		string url = "market://details?id=" + packageName;
		Application.OpenURL(url);
	}
	
	public void SettingWindowMoreGame()
	{
		string packageName = "com.example.brainoflegend";
		string url = "market://details?id=" + packageName;
		Application.OpenURL(url);
	}

	/// <summary>
	/// Unlike most popups, this window and the server, ending and clear windows leave CancelCall
	/// unchanged, so Escape keeps its previous target while they are open.
	/// </summary>
	public void RateMsgWindowOpen()
	{
		PopupBG (true);
		StartCoroutine (UIZoomInAnimation(canvasGameUI.transform.Find ("RateMsgWindow")));
	}
	public void RateMsgWindowClose()
	{
		PopupBG (false);
		StartCoroutine (UIZoomOutAnimation(canvasGameUI.transform.Find ("RateMsgWindow")));
	}
	
	public void TutorialsWindowOpen (int index)
	{
		// Guards against stacking tutorials while one is open or waiting on its two-second delay;
		// TutorialsWindowClose clears it.
		if (isTutoOpen == true) 
		{
			return;
		}
		isTutoOpen = true;
		CancelCall = new CancelCallBack (TutorialsWindowClose);
		StartCoroutine (TutorialsWindow (index));
	}

	/// <summary>
	/// Skips both the open guard and the delay, and always shows tutorial 1.
	/// </summary>
	public void TutorialsWindowOpenFast()
	{
		CancelCall = new CancelCallBack (TutorialsWindowClose);
		StartCoroutine (TutorialsWindow (1, 0.0f));
	}
	
	public void TutorialsWindowClose()
	{
		isTutoOpen = false;
		CancelCall = new CancelCallBack (CancelExit);
		PopupBG (false);
		StartCoroutine (UIZoomOutAnimation(canvasGameUI.transform.Find ("TutorialsWindow")));
	}
	
	/// <summary>
	/// The delay runs before the dim background appears, so nothing blocks input until the window
	/// opens.
	/// </summary>
	IEnumerator TutorialsWindow (int index, float wait = 2.0f)
	{			
		yield return new WaitForSeconds(wait);
		PopupBG (true);		
		canvasGameUI.transform.Find ("TutorialsWindow").GetComponent<TutorialsManager> ().OpenDataSet (index);
		StartCoroutine (UIZoomInAnimation(canvasGameUI.transform.Find ("TutorialsWindow")));
	}

	public void ClearWindowOpen(int level)
	{	
		SoundManager.Instance.GoldSlotStop (true);
		StartCoroutine (ClearWindow (level));
	}

	/// <summary>
	/// Picks the reward from minGoldChance to maxGoldChance inclusive, the +1 because
	/// Random.Range's int upper bound is exclusive. Gold event levels triple it: a roll of 40 on
	/// level 18 pays 120. Gold is added and saved before the window animates, then the window
	/// closes itself five seconds after the zoom ends.
	/// </summary>
	IEnumerator ClearWindow (int lv) 
	{		
		GameObject.Find ("ManagerETC").GetComponent<GoldRandomCountDown> ().GoldRandomCountDataSet (canvasGameUI.transform.Find ("ClearWindow").Find ("RandomGold"), null, -1);		
		canvasGameUI.transform.Find ("ClearWindow").Find ("gold").Find ("goldText").GetComponent<Text> ().text = SaveData.minGoldChance.ToString () + " ~ " + SaveData.maxGoldChance.ToString ();		
		int cGold = Random.Range (SaveData.minGoldChance, SaveData.maxGoldChance + 1);
		if (GoldEventCheck (lv))
		{
			cGold *= 3;
			canvasGameUI.transform.Find ("ClearWindow").Find ("Bonus").gameObject.SetActive (true);
		}
		else 
		{
			canvasGameUI.transform.Find ("ClearWindow").Find ("Bonus").gameObject.SetActive (false);
		}
		SaveData.gold += cGold;
		SaveManager.Instance.SaveToConsole ();
		
		PopupBG (true);		
		// Waiting on the zoom means the count animation starts only once the window is full size.
		yield return StartCoroutine (UIZoomInAnimation(canvasGameUI.transform.Find ("ClearWindow")));		
		GameObject.Find ("ManagerETC").GetComponent<GoldRandomCountDown> ().GoldRandomCount (canvasGameUI.transform.Find ("ClearWindow").Find ("RandomGold"), null, false, cGold);
		yield return new WaitForSeconds(5);
		PopupBG (false);
		StartCoroutine (UIZoomOutAnimation(canvasGameUI.transform.Find ("ClearWindow")));
	}
	
	public void ServerMsgWindowOpen()
	{
		PopupBG (true);
		StartCoroutine (UIZoomInAnimation(canvasGameUI.transform.Find ("ServerMsgWindow")));
	}
	public void ServerMsgWindowClose()
	{
		PopupBG (false);
		StartCoroutine (UIZoomOutAnimation(canvasGameUI.transform.Find ("ServerMsgWindow")));
	}
	
	public void EndingMsgWindowOpen()
	{
		PopupBG (true);
		StartCoroutine (UIZoomInAnimation(canvasGameUI.transform.Find ("EndingMsgWindow")));
	}
	public void EndingMsgWindowClose()
	{
		PopupBG (false);
		StartCoroutine (UIZoomOutAnimation(canvasGameUI.transform.Find ("EndingMsgWindow")));
	}

	/// <summary>
	/// Buying reset ad removal sets charges to 99, which ButtonLevelSelect keeps at 99 from then
	/// on.
	/// </summary>
	public void AdRemoveReset()
	{
		SaveData.resetAd = false;
		SaveData.resetRemain = 99;
		SaveManager.Instance.SaveToConsole ();
		canvasGameUI.transform.Find ("ShopWindow").Find ("ButtonReset").GetComponent<Button> ().interactable = false;
		SetLanguegeHavePoint ();
	}

	public void AdRemoveHint()
	{
		SaveData.hintAd = false;
		SaveData.hintRemain = 99;
		SaveManager.Instance.SaveToConsole ();
		canvasGameUI.transform.Find ("ShopWindow").Find ("ButtonHint").GetComponent<Button> ().interactable = false;
		SetLanguegeHavePoint ();
	}

	public void AdRemoveBanner()
	{
		SaveData.bannerAd = false;
		BannerSet ();
		canvasGameUI.transform.Find ("ShopWindow").Find ("ButtonAD").GetComponent<Button> ().interactable = false;
		SaveManager.Instance.SaveToConsole ();
	}
	
	
	//--------------------------------
	IEnumerator UIZoomInAnimation (Transform ob)
	{
		// Overshoots to 1.14, dips to 0.9, then grows back until reaching the scale it had on
		// entry, which is then set exactly. The entry scale is the target, so it relies on
		// UIZoomOutAnimation restoring the scale after each close.
		RectTransform rect = ob.GetComponent<RectTransform> ();
		Vector2 bkScale = rect.localScale;
		rect.localScale = new Vector2 (0.001f, 0.001f);
		ob.gameObject.SetActive (true);
		float speed = 3.4f;
		while (rect.localScale.x < 1.14f)
		{
			rect.localScale = new Vector2 (rect.localScale.x + speed * Time.deltaTime, rect.localScale.y + speed * Time.deltaTime); 
			yield return null;
		}
		
		speed = 2.2f;
		while (rect.localScale.x > 0.9f)
		{
			rect.localScale = new Vector2 (rect.localScale.x - speed * Time.deltaTime, rect.localScale.y - speed * Time.deltaTime); 
			yield return null;
		}
		speed = 1.6f;
		while (rect.localScale.x < bkScale.x) 
		{
			rect.localScale = new Vector2 (rect.localScale.x + speed * Time.deltaTime, rect.localScale.y + speed * Time.deltaTime); 
			yield return null;
		}
		rect.localScale = bkScale;
	}

	IEnumerator UIZoomOutAnimation (Transform ob)
	{
		RectTransform rect = ob.GetComponent<RectTransform> ();
		Vector2 bkScale = rect.localScale;	
		
		// Shrinks by 8 units per second until within one frame's step of 0.1, then hides the
		// object and restores its entry scale so the next zoom-in finds the right target.
		float speed = 8f * Time.deltaTime;
		while (rect.localScale.x > speed + .1f)
		{		
			speed = 8f * Time.deltaTime;
			rect.localScale = new Vector2 (rect.localScale.x - speed, rect.localScale.y - speed); 
			yield return null;
		}		
		ob.gameObject.SetActive (false);
		rect.localScale = bkScale;		
	}

	/// <summary>
	/// Same three stages as UIZoomInAnimation, with a larger bounce: up to 1.3, down to 1.1, then
	/// back to the entry scale.
	/// </summary>
	IEnumerator UIZoomInAnimationEx (Transform ob)
	{
		RectTransform rect = ob.GetComponent<RectTransform> ();
		Vector2 bkScale = rect.localScale;
		rect.localScale = new Vector2 (0.001f, 0.001f);		
		ob.gameObject.SetActive (true);
		float speed = 3.4f;
		while (rect.localScale.x < 1.3f)
		{
			rect.localScale = new Vector2 (rect.localScale.x + speed * Time.deltaTime, rect.localScale.y + speed * Time.deltaTime); 
			yield return null;
		}
		
		speed = 2.2f;
		while (rect.localScale.x > 1.1f)
		{
			rect.localScale = new Vector2 (rect.localScale.x - speed * Time.deltaTime, rect.localScale.y - speed * Time.deltaTime); 
			yield return null;
		}
		speed = 1.6f;
		while (rect.localScale.x < bkScale.x) 
		{
			rect.localScale = new Vector2 (rect.localScale.x + speed * Time.deltaTime, rect.localScale.y + speed * Time.deltaTime); 
			yield return null;
		}
		rect.localScale = bkScale;
	}

	//--------------------------------
	void PopupBG (bool b)
	{
		canvasGameUI.transform.Find ("PopupBG").gameObject.SetActive (b);
	}

	/// <summary>
	/// Rebuilds the counter labels from the localized strings and current save values; it is called
	/// after every change to the charges or upgrade levels and after each language change.
	/// </summary>
	public void SetLanguegeHavePoint ()
	{
		canvasGameUI.transform.Find("Reset").Find("Text").GetComponent<Text>().text = languegeReset + "(" + SaveData.resetRemain.ToString () + ")";
		canvasGameUI.transform.Find("Hint").Find("Text").GetComponent<Text>().text = languegeHint + "(" + SaveData.hintRemain.ToString () + ")";
		canvasGameUI.transform.Find("UpgradeWindow").Find("ButtonReset").Find("Text").GetComponent<Text>().text = SaveData.resetLevel.ToString () + languegeUpgradeWindowPiece;
		canvasGameUI.transform.Find("UpgradeWindow").Find("ButtonHint").Find("Text").GetComponent<Text>().text = SaveData.hintLevel.ToString () + languegeUpgradeWindowPiece;
	}
	
	/// <summary>
	/// Price of the next upgrade from a given level; any level from 7 up, and any value below 1,
	/// costs 34200.
	/// </summary>
	int GetUpgradeGold(int refillLevel)
	{
		switch (refillLevel) 
		{
		case 1:
			return 1800;
		case 2:
			return 5400;
		case 3:
			return 9000;
		case 4:
			return 14400;
		case 5:
			return 18000;
		case 6:
			return 23400;
		default:
			return 34200;
		}
	}

	/// <summary>
	/// Higher current minimums widen the rare tiers: eventRange is 1 up to a minimum of 400, then 2
	/// plus one per full 300 above it, so a minimum of 1000 gives 2 + 600 / 300 = 4.
	/// </summary>
	void DiceGold_Min()
	{
		int randomRange = 0;
		int eventRange = 1;
		if ((SaveData.minGoldChance - 400) > 0) 
		{
			eventRange++;
			eventRange += (SaveData.minGoldChance - 400) / 300;
		}

		// Each tier draws a fresh number, so the odds multiply down the chain. With eventRange 1,
		// the top tier (1701 to 2222) hits 2 times in 1000, and misses fall through to smaller
		// ranges, ending at 1 to 50.
		if (Random.Range (0, 1000) < 2 * eventRange)
		{
			randomRange = Random.Range (1701, 2223);
		} 
		else if (Random.Range (0, 1000) < 4 * eventRange)
		{
			randomRange = Random.Range (1201, 1701);
		}
		else if (Random.Range (0, 1000) < 8 * eventRange)
		{
			randomRange = Random.Range (801, 1201);
		}
		else if (Random.Range (0, 1000) < 16 * eventRange)
		{
			randomRange = Random.Range (501, 801);
		}
		else if (Random.Range (0, 1000) < 32 * eventRange)
		{
			randomRange = Random.Range (301, 501);
		}
		else if (Random.Range (0, 1000) < 64 * eventRange)
		{
			randomRange = Random.Range (201, 301);
		}
		else if (Random.Range (0, 1000) < 300) 
		{			
			randomRange = Random.Range (101, 201);
		}
		else if (Random.Range (0, 1000) < 400)
		{
			randomRange = Random.Range (1, 101);
		}
		else 
		{
			randomRange = Random.Range (1, 51);
		}
		
		SaveData.minGoldChance = randomRange;
		// The maximum is rerolled straight after, since it is drawn starting from the new minimum.
		DiceGold_Max ();
	}
	void DiceGold_Max()
	{
		int randomRange = 0;
		int maxRange = 200;
		int dealRange = 300;
		// Each try draws from minimum to 3333 and accepts it when within dealRange of the minimum;
		// every miss widens that window by 200. Example: minimum 100 accepts up to 400 on the
		// first try, 600 on the second. If all 100 tries miss, the last draw is kept.
		for (int i = 0; i < 100; i++) 
		{
			randomRange = Random.Range (SaveData.minGoldChance, 3334);		
			if (randomRange <= SaveData.minGoldChance + dealRange)
			{
				break;
			}	
			dealRange += maxRange;
		}
		
		SaveData.maxGoldChance = randomRange;
	}

	/// <summary>
	/// The first press only starts the two-second window; a second press inside it quits the app.
	/// </summary>
	void CancelExit()
	{
		if (exitApp) 
		{
			Application.Quit();
		}
		else 
		{
			StartCoroutine(ExitWait());
		}
	}
	IEnumerator ExitWait()
	{
		exitApp = true;
		yield return new WaitForSeconds(2.0f);
		exitApp = false;
	}

	void Update()
	{
		if (Input.GetKeyDown(KeyCode.Escape))
		{
			// Calls whichever close method the last opened popup stored, so every popup open must
			// set CancelCall before a frame passes.
			CancelCall();
		}
	}

	/// <summary>
	/// Shows the logo at full opacity for three seconds, then fades both images to transparent over
	/// under a second and hides the logo.
	/// </summary>
	IEnumerator Logo()
	{
		canvasGameUI.transform.Find("Logo").gameObject.SetActive(true);
		Image logo = canvasGameUI.transform.Find("Logo").GetComponent<Image>();
		Image logoImage = canvasGameUI.transform.Find("Logo").Find("Image").GetComponent<Image>();

		logo.color = new Color32(255, 255, 244, 255);
		logoImage.color = new Color32(255, 255, 255, 255);
		Color endColor = new Color(1, 1, 1, 0);
		yield return new WaitForSeconds(3.0f);
		float speed = 0;
		float inc = 1.2f;
		while (speed < 1)
		{
			speed += Time.deltaTime * inc;
			logo.color = Color.Lerp(logo.color, endColor, speed);
			logoImage.color = Color.Lerp(logoImage.color, endColor, speed);
			yield return null;
		}
		canvasGameUI.transform.Find("Logo").gameObject.SetActive(false);
	}
}
