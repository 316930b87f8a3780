/*
 * Runs the level editor grid. Init builds one pool of 11×11 cell objects under CanvasMap, and the
 * other methods size, place and show only the top-left gameSize square of that pool. Clicks reach
 * SetNum, which edits a cell's number, type or hint depending on the Type dropdown and the hint
 * toggles. SaveMapData writes the grid to MapData.txt under a level key. LoadLevel reads levels
 * from the mapData asset and redraws them. Init must run first, because every other method uses
 * canvasMap and the cached cell components.
 */
using System.Linq;
using System.IO;
using LitJson;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using System.Collections.Generic;

public class MapCreate : MonoBehaviour
{
	public struct YX
	{
		public int y;
		public int x;
		public YX(int _y, int _x)
		{
			y = _y;
			x = _x;
		}
	}
	/// <summary>
	/// The pool is allocated at the largest supported size, so any of 5, 7, 9 or 11 fits without
	/// reallocating.
	/// </summary>
	const int gameSizeMax = 11;
	int gameSize = 9;

	public GameObject blockOrigin;
	public TextAsset mapData;

	GameObject canvasMap;
	/// <summary>
	/// The order number of the next hint that ShowHintData reveals; InitLevel sets it back to 1.
	/// </summary>
	int hintCount = 1;

	/// <summary>
	/// Cached components plus editable data. num is -1 for empty, otherwise 1 to 9. hint is -1 for
	/// none, otherwise the placed hint numbers joined as decimal digits in placement order, so 24
	/// means 2 was placed before 4.
	/// </summary>
	public struct SBlock
	{
		public GameObject block;
		public RectTransform csRect;
		public Text csText;
		public Image csImage;
		public MapBlockhandler csBlockHandler;
		public Transform csHint1;
		public Transform csHint2;
		public Transform csHint3;

		public int num;
		public SpecialType type;
		public int hint;
	}
	/// <summary>
	/// Indexed [row, column], matching the Y and X given to each cell's handler.
	/// </summary>
	SBlock[,] block = new SBlock[gameSizeMax,gameSizeMax];

	void Start ()
	{

	}

	public void Init()
	{
		canvasMap = GameObject.Find ("CanvasMap");
		canvasMap.transform.Find ("Type").GetComponent<Dropdown> ().ClearOptions ();
		List<string> matterstr = new List<string> ();
		{
			// Lists the first four SpecialType values, 0 to 3, so a dropdown index equals its enum
			// value; SetNum relies on this when it casts the dropdown value.
			for (int i = 0; i < 4; i++)
			{
				matterstr.Add ( ((SpecialType)i).ToString () );
			}
		}
		canvasMap.transform.Find ("Type").GetComponent<Dropdown> ().AddOptions (matterstr);

		for (int i = 0; i < gameSizeMax; i++)
		{
			for (int j = 0; j < gameSizeMax; j++)
			{
				block [i, j].block = Instantiate (blockOrigin);
				block[i,j].block.transform.SetParent (canvasMap.transform);
				block[i,j].csRect = block[i,j].block.GetComponent<RectTransform> ();
				block [i, j].csRect.localPosition = new Vector3 (0, 0, 0);
				block [i, j].csRect.localScale = new Vector3 (1, 1, 1);
				block[i,j].csText = block[i,j].block.transform.Find ("Text").GetComponent<Text> ();
				block [i, j].csImage = block[i,j].block.GetComponent<Image> ();
				block[i,j].csBlockHandler = block[i,j].block.GetComponent<MapBlockhandler> ();
				// Each cell's handler gets its own indices, so a click reports the cell's
				// position.
				block[i,j].csBlockHandler.Y = i;
				block[i,j].csBlockHandler.X = j;
				block [i, j].csHint1 = block [i, j].block.transform.Find ("hint1");
				block [i, j].csHint2 = block [i, j].block.transform.Find ("hint2");
				block [i, j].csHint3 = block [i, j].block.transform.Find ("hint3");
			}
		}
	}

	/// <summary>
	/// Lays out the visible square. padding is the spacing between cell centres and scale is the
	/// cell size. A size other than 5, 7, 9 or 11 logs a message and leaves gameSize and the layout
	/// unchanged.
	/// </summary>
	void SetGameSize(int size)
	{
		float padding = 0f;
		float scale = 0f;
		switch (size) {
		case 5:
			padding = 143;
			scale = 1.84f;
			break;
		case 7:
			padding = 102.4f;
			scale = 1.3f;
			break;
		case 9:
			padding = 79.6f;
			scale = 1;
			break;
		case 11:
			padding = 64.8f;
			scale = 0.81f;
			break;
		default:
			Debug.Log ("SetGameSize...out of range");
			return;
		}
		gameSize = size;
		for (int i = 0; i < gameSize; i++)
		{
			for (int j = 0; j < gameSize; j++)
			{
				// Centres the grid. For size 9, (9-1)/2 = 4, so column 0 sits at x = -4*79.6 =
				// -318.4 and column 8 at +318.4, while row 0 is at the top (y = +318.4).
				block[i,j].csRect.localPosition = new Vector3 (-padding * ((gameSize - 1)/2) + (padding * j), padding * ((gameSize-1)/2) - (padding * i), 0);
				block[i,j].csRect.localScale = new Vector2 (scale,scale);
			}
		}
	}

	/// <summary>
	/// Reads the whole file, replaces or adds the entry under the LevelText key, and writes the
	/// file back. Other levels in the file are kept.
	/// </summary>
	void SaveMapData()
	{
		if (canvasMap.transform.Find ("LevelText").GetComponent<InputField> ().text == string.Empty) {
			Debug.LogError ("empty level field");
			return;
		}
		string JsonString = File.ReadAllText (Application.dataPath + "/4.Etc/MapData.txt");
		JsonData jd = JsonMapper.ToObject (JsonString);
		string levelStr = canvasMap.transform.Find ("LevelText").GetComponent<InputField> ().text;
		jd [levelStr] = new JsonData ();
		jd [levelStr]["size"] = gameSize;
		jd [levelStr]["type"] = new JsonData ();
		jd [levelStr]["num"] = new JsonData ();
		jd [levelStr]["hint"] = new JsonData ();

		JsonData jd_type = new JsonData ();
		JsonData jd_num = new JsonData ();
		JsonData jd_hint = new JsonData ();
		// Stores the cells row by row as flat arrays, so cell (i, j) is at index i*gameSize + j;
		// size 5 gives 25 entries per array.
		for (int i = 0; i < gameSize; i++)
		{
			for (int j = 0; j < gameSize; j++)
			{
				jd_type.Add ((int)block[i,j].type);
				jd_num.Add (block[i,j].num);
				jd_hint.Add (block[i,j].hint);
			}
		}
		jd [levelStr]["type"] = jd_type;
		jd [levelStr]["num"] = jd_num;
		jd [levelStr]["hint"] = jd_hint;
			
		JsonString = JsonMapper.ToJson (jd);
		File.WriteAllText (Application.dataPath + "/4.Etc/MapData.txt", JsonString);
		print ("Level(" + levelStr + ") Save Done");
	}

	/// <summary>
	/// Reads from the mapData asset, not from the file that SaveMapData writes. It only fills cell
	/// data; LoadLevel does the layout and display.
	/// </summary>
	void LoadMapData()
	{
		if (canvasMap.transform.Find ("LoadLevelText").GetComponent<InputField> ().text == string.Empty) {
			Debug.LogError ("empty load level field");
			return;
		}
		string key = canvasMap.transform.Find ("LoadLevelText").GetComponent<InputField> ().text;
		JsonData jd = JsonMapper.ToObject (mapData.text);
		if (!jd.Keys.Contains (key))
		{
			Debug.LogError ("this level key not found");
			// A key that is not found falls back to level "1".
			key = "1";
		}
		int count = 0;
		gameSize = (int)jd [key] ["size"];

		for (int i = 0; i < gameSize; i++)
		{
			for (int j = 0; j < gameSize; j++)
			{
				// count walks the arrays in the same row-major order that SaveMapData writes.
				block [i, j].type = (SpecialType)((int)jd [key] ["type"] [count]);
				block [i, j].num= (int)jd [key] ["num"] [count];
				block [i, j].hint = (int)jd [key] ["hint"] [count];
				count++;
			}
		}
	}



	/// <summary>
	/// Copies levels 190 down to 116 (75 levels) from the mapData asset into the file under each
	/// key plus 30, so 190 becomes 220 and 116 becomes 146. Existing entries with those keys are
	/// replaced.
	/// </summary>
	public void SaveAsKey()
	{
		JsonData originJd = JsonMapper.ToObject (mapData.text);

		string JsonString = File.ReadAllText (Application.dataPath + "/4.Etc/MapData.txt");
		JsonData jd = JsonMapper.ToObject (JsonString);
		int padding = 30;
		int count = 0;
		string key_n = string.Empty;
		string key_origin = string.Empty;
		for (int k = 190; k > 115; k--)
		{
			key_n = (k + padding).ToString ();
			key_origin = k.ToString ();
			count = 0;
			// This overwrites the editor's gameSize, so afterwards it holds the size of level 116.
			gameSize = (int)originJd [key_origin] ["size"];
			jd [key_n] = new JsonData ();
			jd [key_n]["size"] = gameSize;
			jd [key_n]["type"] = new JsonData ();
			jd [key_n]["num"] = new JsonData ();
			jd [key_n]["hint"] = new JsonData ();

			JsonData jd_type = new JsonData ();
			JsonData jd_num = new JsonData ();
			JsonData jd_hint = new JsonData ();
			for (int i = 0; i < gameSize; i++)
			{
				for (int j = 0; j < gameSize; j++)
				{
					jd_type.Add ((int)originJd [key_origin]["type"][count]);
					jd_num.Add ((int)originJd [key_origin]["num"][count]);
					jd_hint.Add ((int)originJd [key_origin]["hint"][count]);

					count++;
				}
			}
			jd [key_n]["type"] = jd_type;
			jd [key_n]["num"] = jd_num;
			jd [key_n]["hint"] = jd_hint;
		}

		JsonString = JsonMapper.ToJson (jd);
		File.WriteAllText (Application.dataPath + "/4.Etc/MapData.txt", JsonString);

		print ("Save As Done");
	}

	public void SaveLevel()
	{
		SaveMapData ();
	}

	/// <summary>
	/// InitLevel clears all cells first. It resets LevelText, not LoadLevelText, so the key to load
	/// is still there. The size is compared before and after loading so that the grid is only laid
	/// out again when it changed.
	/// </summary>
	public void LoadLevel()
	{
		InitLevel ();
		int tmpSize = gameSize;
		LoadMapData ();
		if (tmpSize != gameSize)
		{
			SetGameSize (gameSize);
		}
		SetActiveBlock ();
		ShowLoadData ();
	}

	/// <summary>
	/// Hides all 121 cells, then shows only the top-left gameSize square.
	/// </summary>
	void SetActiveBlock()
	{
		for (int i = 0; i < gameSizeMax; i++)
		{
			for (int j = 0; j < gameSizeMax; j++)
			{
				block[i,j].block.SetActive (false);
			}
		}
		for (int i = 0; i < gameSize; i++)
		{
			for (int j = 0; j < gameSize; j++)
			{
				block[i,j].block.SetActive (true);
			}
		}
	}

	void ResetLevel(int size)
	{
		InitLevel ();
		gameSize = size;
		SetGameSize (gameSize);
		SetActiveBlock ();
	}

	/// <summary>
	/// Clears every pooled cell, not just the visible ones, and resets the editor controls and the
	/// hint counter.
	/// </summary>
	void InitLevel()
	{
		canvasMap.SetActive (true);
		canvasMap.transform.Find ("LevelText").GetComponent<InputField> ().text = string.Empty;
		canvasMap.transform.Find ("HintMode").GetComponent<Toggle> ().isOn = false;
		canvasMap.transform.Find ("Type").GetComponent<Dropdown> ().value = 0;
		canvasMap.transform.Find ("HintCount").Find ("Text").GetComponent<Text> ().text = "1";
		canvasMap.transform.Find ("HintDelete").GetComponent<Toggle> ().isOn = false;
		hintCount = 1;
		for (int i = 0; i < gameSizeMax; i++)
		{
			for (int j = 0; j < gameSizeMax; j++)
			{
				block [i, j].num = -1;
				block [i, j].csText.text = string.Empty;
				block [i, j].type = SpecialType.Default; 
				block [i, j].hint = -1;
				block [i, j].csHint1.gameObject.SetActive (false);
				block [i, j].csHint2.gameObject.SetActive (false);
				block [i, j].csHint3.gameObject.SetActive (false);
			}
		}
	}

	protected void ShowLoadData()
	{
		for (int i = 0; i < gameSize; i++)
		{
			for (int j = 0; j < gameSize; j++)
			{
				// -1 marks an empty cell and is shown as blank text.
				if (block [i, j].num != -1)
				{
					block[i,j].csText.text = block[i, j].num.ToString ();
				} else
				{
					block[i,j].csText.text = string.Empty;
				}
				ShowHint (i, j);
			}
		}
	}


	public void LoadMode(int size)
	{
		canvasMap.SetActive (true);
		ResetLevel (size);
	}

	public void UnLoadMode()
	{
		canvasMap.SetActive (false);
		for (int i = 0; i < gameSizeMax; i++)
		{
			for (int j = 0; j < gameSizeMax; j++)
			{
				block[i,j].block.SetActive (false);
			}
		}
	}

	/// <summary>
	/// Checks are made in priority order: a non-zero Type dropdown value, then HintDelete, then
	/// HintMode, then number cycling. Each earlier branch returns before the later ones run.
	/// Setting a type changes no visuals.
	/// </summary>
	public void SetNum(int y, int x)
	{
		if (canvasMap.transform.Find ("Type").GetComponent<Dropdown> ().value != 0) {
			block [y, x].type = (SpecialType)canvasMap.transform.Find ("Type").GetComponent<Dropdown> ().value;
			print ((SpecialType)canvasMap.transform.Find ("Type").GetComponent<Dropdown> ().value);
			return;
		}
		if (canvasMap.transform.Find ("HintDelete").GetComponent<Toggle> ().isOn) {
			block [y, x].hint = -1;
			block [y, x].csHint1.gameObject.SetActive (false);
			block [y, x].csHint2.gameObject.SetActive (false);
			block [y, x].csHint3.gameObject.SetActive (false);
			return;
		}
		if (canvasMap.transform.Find ("HintMode").GetComponent<Toggle> ().isOn) {
			SetHint (y, x);
			return;
		}
		// Numbers cycle from empty to 1, on up to 9, then back to empty.
		if (block [y, x].num == -1) {
			block [y, x].num = 1;
		} else if (block [y, x].num == 9) {
			block [y, x].num = -1;
		} else {
			block [y, x].num++;
		}
		if (block [y, x].num > -1) {
			block [y, x].csText.text = block [y, x].num.ToString ();
		} else {
			block [y, x].csText.text = string.Empty;
		}
	}

	public void DeleteNum(int y, int x)
	{
		block [y, x].num = -1;
		block [y, x].csText.text = string.Empty;
	}

	/// <summary>
	/// Takes the HintCount label as the number to place, appends it as the cell's last digit, then
	/// advances the label.
	/// </summary>
	void SetHint(int y, int x)
	{
		int count = int.Parse (canvasMap.transform.Find ("HintCount").Find ("Text").GetComponent<Text> ().text);
		// Counts go no higher than 9. After 9 is placed the label reads 10, so further placements
		// are refused until the counter is reset.
		if (count > 9) {
			Debug.LogError ("hint... max 9");
			return;
		}
		// Three digits is the limit. For example, placing 2, then 3, then 4 on one cell gives hint
		// 2, then 23, then 234; a fourth placement is refused.
		if (block [y, x].hint >= 100) {
			Debug.LogError ("hint... do not 4ea");
			return;
		}
		if (block [y, x].hint == -1) {
			block [y, x].hint = count;
			count++;
		} else {
			block [y, x].hint = block [y, x].hint * 10 + count;
			count++;
		}
		canvasMap.transform.Find ("HintCount").Find ("Text").GetComponent<Text> ().text = count.ToString ();
		ShowHint (y, x);
	}

	/// <summary>
	/// Counts range from 1 to 9, so no digit is 0. A three-digit hint is therefore always above 100
	/// and a two-digit hint above 10, which makes the magnitude tests select the number of slots to
	/// show.
	/// </summary>
	void ShowHint(int y, int x)
	{
		if (block [y, x].hint == -1) {
			return;
		}
		//hint1 : hint 240 -> 2
		//hint2 : hint 240 -> 4
		//hint3 : hint 240 -> 0
		if (block [y, x].hint > 100) {
			block[y,x].csHint1.Find ("Text").GetComponent<Text> ().text = (block[y,x].hint/100).ToString ();
			block[y,x].csHint2.Find ("Text").GetComponent<Text> ().text = (block[y,x].hint%100/10).ToString ();
			block[y,x].csHint3.Find ("Text").GetComponent<Text> ().text = (block[y,x].hint%100%10).ToString ();
			block [y, x].csHint1.gameObject.SetActive (true);
			block [y, x].csHint2.gameObject.SetActive (true);
			block [y, x].csHint3.gameObject.SetActive (true);
			return;
		}
		if (block [y, x].hint > 10) {
			block[y,x].csHint1.Find ("Text").GetComponent<Text> ().text = (block[y,x].hint/10).ToString ();
			block[y,x].csHint2.Find ("Text").GetComponent<Text> ().text = (block[y,x].hint%10).ToString ();
			block [y, x].csHint1.gameObject.SetActive (true);
			block [y, x].csHint2.gameObject.SetActive (true);
		} else {
			block[y,x].csHint1.Find ("Text").GetComponent<Text> ().text = block[y,x].hint.ToString();
			block [y, x].csHint1.gameObject.SetActive (true);
		}
	}

	/// <summary>
	/// Cycles the label through 1 to 9, wrapping from 9 back to 1.
	/// </summary>
	public void ButtonHintCount()
	{
		int count = int.Parse (canvasMap.transform.Find ("HintCount").Find ("Text").GetComponent<Text> ().text);
		if (count >= 9) {
			count = 1;
		} else {
			count++;
		}
		canvasMap.transform.Find ("HintCount").Find ("Text").GetComponent<Text> ().text = count.ToString ();
	}

	/// <summary>
	/// Clears hints only on visible cells, then resets the counter label and the HintDelete toggle.
	/// The hintCount field is not changed.
	/// </summary>
	public void DeleteAllHint()
	{
		for (int i = 0; i < gameSize; i++)
		{
			for (int j = 0; j < gameSize; j++)
			{
				block [i, j].hint = -1;
				block [i, j].csHint1.gameObject.SetActive (false);
				block [i, j].csHint2.gameObject.SetActive (false);
				block [i, j].csHint3.gameObject.SetActive (false);
			}
		}
		canvasMap.transform.Find ("HintCount").Find ("Text").GetComponent<Text> ().text = "1";
		canvasMap.transform.Find ("HintDelete").GetComponent<Toggle> ().isOn = false;
	}

	/// <summary>
	/// Scans row by row and reveals only the first hint slot whose digit equals hintCount, then
	/// advances hintCount and returns, so each call shows one hint. For example, with hintCount 1
	/// and a cell hint of 21, the digit 1 appears in the second slot. If nothing matches, nothing
	/// changes.
	/// </summary>
	public void ShowHintData()
	{
		for (int i = 0; i < gameSize; i++)
		{
			for (int j = 0; j < gameSize; j++)
			{
				if (block [i, j].hint != -1)
				{
					if (block [i, j].hint > 100)
					{
						if (block [i, j].hint / 100 == hintCount) {
							block [i, j].csHint1.Find ("Text").GetComponent<Text> ().text = (block[i,j].hint/100).ToString ();
							block [i, j].csHint1.gameObject.SetActive (true);
							hintCount++;
							return;
						}
						if (block [i, j].hint % 100 / 10 == hintCount) {
							block [i, j].csHint2.Find ("Text").GetComponent<Text> ().text = (block[i,j].hint%100/10).ToString ();
							block [i, j].csHint2.gameObject.SetActive (true);
							hintCount++;
							return;
						}
						if (block [i, j].hint % 100 % 10 == hintCount) {
							block [i, j].csHint3.Find ("Text").GetComponent<Text> ().text = (block[i,j].hint%100%10).ToString ();
							block [i, j].csHint3.gameObject.SetActive (true);
							hintCount++;
							return;
						}
					} else if (block [i, j].hint > 10)
					{
						if (block [i, j].hint / 10 == hintCount) {
							block [i, j].csHint1.Find ("Text").GetComponent<Text> ().text = (block[i,j].hint/10).ToString ();
							block [i, j].csHint1.gameObject.SetActive (true);
							hintCount++;
							return;
						}
						if (block [i, j].hint % 10 == hintCount) {
							block [i, j].csHint2.Find ("Text").GetComponent<Text> ().text = (block[i,j].hint%10).ToString ();
							block [i, j].csHint2.gameObject.SetActive (true);
							hintCount++;
							return;
						}
					} else
					{
						if (block [i, j].hint == hintCount) {
							block [i, j].csHint1.Find ("Text").GetComponent<Text> ().text = (block[i,j].hint).ToString ();
							block [i, j].csHint1.gameObject.SetActive (true);
							hintCount++;
							return;
						}
					}
				}
			}
		}
	}
}
