/*
 * Runs a number-grid puzzle on a pool of 11x11 block UI objects, of which only the top-left square
 * matching the current level size is in use. Init must run first. Level data then comes from a
 * JSON text asset keyed by the number in the Level label, which serves as the shared record of the
 * current level. CheckWaveOder on an empty cell sorts the grid into square rings around it and
 * flips them outward. It then clears groups of equal or consecutive numbers on the nearest ring
 * holding any, and steps that ring's other numbers up or down. Clearing every number saves
 * progress and plays the next-stage transition.
 */
using System.Collections;
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.UI;

using LitJson;

/// <summary>
/// Singleton MonoBehaviour whose coroutines run side by side on shared state: block, gameSize,
/// firstEventWave and isPlus. A level load during an animation therefore changes what later frames
/// of that animation read.
/// </summary>
public class BlockController : MonoBehaviour
{
    /// <summary>
    /// Assigned in Awake. The Instance getter logs an error but still returns null when read before
    /// any instance has woken, and a later Awake replaces an earlier instance.
    /// </summary>
    static BlockController _instance = null;

    /// <summary>
    /// Edge of the block pool. Level sizes 5, 7, 9 and 11 fit inside it, and reset loops walk all
    /// 11x11 cells so that leftovers from a larger previous level are cleared too.
    /// </summary>
    private const int gameSizeMax = 11;

    /// <summary>
    /// Prefab cloned 121 times in Init. It must have children named Text, Block (with a mask
    /// child), BlockFront, hint1 to hint3 and t, b, l, r, plus a BlockHandler component, because
    /// Init looks them up by name.
    /// </summary>
    public GameObject blockOrigin;
    /// <summary>
    /// Prefab for the particle pool; it needs a ParticleSystem component, which UseParticle
    /// queries.
    /// </summary>
    public GameObject particleBlockOrigin;
    /// <summary>
    /// JSON object keyed by level number as a string. Each entry holds size plus type, num and hint
    /// arrays of size*size values in row-major order.
    /// </summary>
    public TextAsset mapData;

    GameObject canvasGame = null;
    /// <summary>
    /// Optional. When the scene has a CanvasTest whose LoadLevelText input is filled, LoadMapData
    /// loads that level instead of the one in the Level label.
    /// </summary>
    GameObject canvasTest = null;
    GameObject canvasGameUI = null;


    /// <summary>
    /// SBlock is a struct, so every change is written through block[y, x].field on the array
    /// element itself. Copying an element into a local and editing it would leave the grid
    /// unchanged.
    /// </summary>
    SBlock[,] block = new SBlock[gameSizeMax, gameSizeMax];
    /// <summary>
    /// Pool of 30 particle objects reused by UseParticle; while all 30 are still playing, a new
    /// match shows no particle.
    /// </summary>
    GameObject[] particleBlock = new GameObject[30];

    /// <summary>
    /// Holds the running HintHighlight so HintSort can stop it before starting another, since every
    /// highlight moves the same HintImageHigh object.
    /// </summary>
    IEnumerator coHint;
    /// <summary>
    /// Level number parsed from the key LoadMapData actually loaded, after any fallback to level 1.
    /// It selects tutorials and decides whether unmatched numbers change.
    /// </summary>
    int tmpNowLevel = 0;

    //Setting
    public int plusMinusStartLevel = 15;
    /// <summary>
    /// Level at which tutorial window 5 opens. plusMinusStartLevel both opens tutorial 4 and marks
    /// the first level where WaveEventAction steps unmatched numbers.
    /// </summary>
    public int sequenceStartLevel = 40;

    /// <summary>
    /// Cleared by RunWave, AnswerCheckWait and LevelSelectORRestart while their animations run, and
    /// set back to true when they end.
    /// </summary>
    public bool isGameTouch = true;

    /// <summary>
    /// Direction for EventWaveNumberPM: true adds one, false subtracts one. InitLevel resets it to
    /// true, SetEtc sets it false while the best level is below plusMinusStartLevel, and each
    /// unmatched-number pass flips it. PlusMotion turns the indicator to match.
    /// </summary>
    bool isPlus = true;

    /// <summary>
    /// Edge length of the current level; every per-level loop is bounded by it while the array
    /// stays 11x11.
    /// </summary>
    int gameSize = gameSizeMax;

    /// <summary>
    /// Ordinal of the next hint ShowHint looks for. It starts at 1 for each level and rises by one
    /// for each hint shown.
    /// </summary>
    int hintCount = 1;

    /// <summary>
    /// Both wave values are overwritten by SetGameSize for each level size, so the inspector values
    /// hold only until Init calls SetGameSize.
    /// </summary>
    public float waveMoveRotateSpeed = 40f;
    public float waveMoveInterval = 0.1f;

    /// <summary>
    /// Counter for interstitials after first clears. Starting at 2, the first eligible clear shows
    /// an ad and sets it to 1; the next only raises it back to 2. Ads therefore appear on every
    /// other eligible clear.
    /// </summary>
    int adCount = 2;

    public static BlockController Instance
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

    /// <summary>
    /// For objects present when the scene loads, Unity runs every Awake before any Start, so Start
    /// methods elsewhere already find Instance set.
    /// </summary>
    void Awake()
    {
        // Singleton
        _instance = this;
    }

    /// <summary>
    /// Init is not called here. It is public and must be called before LoadMode, CheckWaveOder or
    /// any other member that touches the pooled blocks.
    /// </summary>
    void Start()
    {
        TestFun();
    }

    void TestFun()
    {
    }

    /// <summary>
    /// Finds the canvases by name, so CanvasGame and CanvasGameUI must exist in the scene. Builds
    /// the block and particle pools once and caches each block's components in its SBlock. It then
    /// lays out all 121 blocks at size 11 and ends by loading save data, which resets the level
    /// state.
    /// </summary>
    public void Init()
    {
        //canvas
        canvasGame = GameObject.Find("CanvasGame");
        canvasGameUI = GameObject.Find("CanvasGameUI");
        canvasTest = null;
        if (GameObject.Find("CanvasTest") != null)
        {
            canvasTest = GameObject.Find("CanvasTest");
        }

        //make block
        for (int y = 0; y < gameSizeMax; y++)
        {
            for (int x = 0; x < gameSizeMax; x++)
            {
                // Each clone is parented under CanvasGame and then given a zero local position and
                // unit scale. Parenting this way keeps the world transform, which would otherwise
                // leave arbitrary local values.
                block[y, x].block = Instantiate(blockOrigin);
                block[y, x].block.transform.SetParent(canvasGame.transform);
                block[y, x].csRect = block[y, x].block.GetComponent<RectTransform>();

                block[y, x].csRect.localPosition = new Vector3(0f, 0f, 0f);
                block[y, x].csRect.localScale = new Vector3(1f, 1f, 1f);
                block[y, x].csText = block[y, x].block.transform.Find("Text").GetComponent<Text>();
                block[y, x].csTextRect = block[y, x].block.transform.Find("Text").GetComponent<RectTransform>();

                block[y, x].csImage = block[y, x].block.transform.Find("Block").GetComponent<Image>();
                block[y, x].csImageFront = block[y, x].block.transform.Find("BlockFront").GetComponent<Image>();
                block[y, x].csMaskRect = block[y, x].block.transform.Find("Block").Find("mask").GetComponent<RectTransform>();

                block[y, x].csBlockHandler = block[y, x].block.GetComponent<BlockHandler>();
                // BlockHandler receives its own grid coordinates so the block object knows which
                // cell it stands for.
                block[y, x].csBlockHandler.Y = y;
                block[y, x].csBlockHandler.X = x;

                // Up to three hint markers per cell, filled in order by HintSort.
                block[y, x].csHint1 = block[y, x].block.transform.Find("hint1");
                block[y, x].csHint2 = block[y, x].block.transform.Find("hint2");
                block[y, x].csHint3 = block[y, x].block.transform.Find("hint3");

                // Edge highlight sprites for the four sides, shown by ShowNewsHightlight on the
                // event ring and faded by HideNewsHighlight.
                block[y, x].csTop = block[y, x].block.transform.Find("t");
                block[y, x].csBot = block[y, x].block.transform.Find("b");
                block[y, x].csLeft = block[y, x].block.transform.Find("l");
                block[y, x].csRight = block[y, x].block.transform.Find("r");
                block[y, x].csTopImage = block[y, x].csTop.GetComponent<SpriteRenderer>();
                block[y, x].csBotImage = block[y, x].csBot.GetComponent<SpriteRenderer>();
                block[y, x].csLeftImage = block[y, x].csLeft.GetComponent<SpriteRenderer>();
                block[y, x].csRightImage = block[y, x].csRight.GetComponent<SpriteRenderer>();
            }
        }

        //particle
        for (int i = 0; i < particleBlock.Length; i++)
        {
            // Particles are created inactive and unparented; UseParticle places them in world
            // space at a block's position.
            particleBlock[i] = Instantiate(particleBlockOrigin);
            particleBlock[i].SetActive(false);
        }

        // Lays out every block for the full 11x11 grid before any level size is known.
        SetGameSize(gameSizeMax);
        LoadSaveData();
    }

    /// <summary>
    /// Lays out the grid for size 5, 7, 9 or 11 and sets the matching wave speeds and particle
    /// scale; any other size logs and returns without touching gameSize. With setY at -1 every cell
    /// of the size is placed; otherwise only cell (setY, setX) is placed, as the per-cell entry
    /// effects need. Cells outside the size keep their old positions.
    /// </summary>
    protected void SetGameSize(int size, int setY = -1, int setX = -1)
    {
        float distance = 0f;
        float scale = 0f;
        float particleScale = 0;

        // Larger grids get tighter spacing, smaller blocks and faster, shorter-interval flips.
        // Across all rings the intervals add up to 1.0 s at size 5, 0.9 s at 7 and 0.8 s at 9 and
        // 11.
        switch (size)
        {
            case 5:
                distance = 143f;
                scale = 1.84f;
                particleScale = 6.2f;
                waveMoveRotateSpeed = 15f;
                waveMoveInterval = 0.25f;
                break;

            case 7:
                distance = 102.4f;
                scale = 1.315f;
                particleScale = 5f;
                waveMoveRotateSpeed = 25f;
                waveMoveInterval = 0.15f;
                break;

            case 9:
                distance = 79.6f;
                scale = 1.024f;
                particleScale = 4f;
                waveMoveRotateSpeed = 40f;
                waveMoveInterval = 0.1f;
                break;

            case 11:
                distance = 64.8f;
                scale = 0.834f;
                particleScale = 3.4f;
                waveMoveRotateSpeed = 50f;
                waveMoveInterval = 0.08f;
                break;

            default:
                Debug.Log("SetGameSize...out of range");
                return;
        }

        gameSize = size;

        for (int y = 0; y < gameSize; y++)
        {
            for (int x = 0; x < gameSize; x++)
            {
                if (setY == -1)
                {
                    // Cells are centred on the canvas origin and shifted down 60 units, and
                    // (gameSize - 1) / 2 is integer division, exact for the odd sizes allowed.
                    // Example size 5: distance 143 and half-span 2, so x = 0 gives -286, x = 4
                    // gives 286, y = 0 gives 226 and y = 4 gives -346.
                    block[y, x].csRect.localPosition = new Vector3(-distance * ((gameSize - 1) / 2) + distance * x, distance * ((gameSize - 1) / 2) - distance * y - 60f, 0f);
                    block[y, x].csRect.localScale = new Vector2(scale, scale);
                }
                else if (setY == y && setX == x)
                {
                    block[y, x].csRect.localPosition = new Vector3(-distance * ((gameSize - 1) / 2) + distance * x, distance * ((gameSize - 1) / 2) - distance * y - 60f, 0f);
                    block[y, x].csRect.localScale = new Vector2(scale, scale);
                }
            }
        }

        // Only the first particle's scale is compared, which holds because this loop always gives
        // every particle the same scale.
        if (particleBlock[0].transform.localScale.x != particleScale)
        {
            for (int i = 0; i < particleBlock.Length; i++)
            {
                particleBlock[i].transform.localScale = new Vector3(particleScale, particleScale, particleScale);
            }
        }
    }

    /// <summary>
    /// Puts the best level into the Level label, so the next LoadMapData starts from the furthest
    /// level reached.
    /// </summary>
    void LoadSaveData()
    {
        canvasGameUI.transform.Find("Level").Find("Text").GetComponent<Text>().text = SaveData.bestLevel.ToString();
        InitLevel();
    }

    /// <summary>
    /// Resets per-level state: plus direction with its indicator animation, hint ordinal, hint
    /// markers and edge highlights.
    /// </summary>
    protected void InitLevel()
    {
        InitLevelValue();
        HintNewsReset();

    }

    private void HintNewsReset()
    {
        hintCount = 1;
        // Walks the full 11x11 pool so that markers from a larger previous level do not remain on
        // cells outside the new size.
        for (int y = 0; y < gameSizeMax; y++)
        {
            for (int x = 0; x < gameSizeMax; x++)
            {
                block[y, x].csHint1.gameObject.SetActive(false);
                block[y, x].csHint2.gameObject.SetActive(false);
                block[y, x].csHint3.gameObject.SetActive(false);

                block[y, x].csTop.gameObject.SetActive(false);
                block[y, x].csBot.gameObject.SetActive(false);
                block[y, x].csLeft.gameObject.SetActive(false);
                block[y, x].csRight.gameObject.SetActive(false);
            }
        }
    }

    private void InitLevelValue()
    {
        isPlus = true;
        // PlusMotion is started by name so that the string StopCoroutine can stop a running copy
        // first. A copy started from an IEnumerator is not stopped by the string overload.
        StopCoroutine("PlusMotion");
        StartCoroutine("PlusMotion");
    }

    /// <summary>
    /// Instant level load without a transition. It resets state, reads the level from the label or
    /// test input, redoes layout only if the size changed, then shows the level's blocks and
    /// numbers.
    /// </summary>
    public void LoadLevel()
    {
        InitLevel();

        //사이즈가 변경되는지 체크
        int bkGameSize = gameSize;
        //로드 데이터
        LoadMapData();

        //변경되면 적용
        if (bkGameSize != gameSize)
        {
            // LoadMapData writes gameSize directly without any layout, so positions and scales are
            // refreshed here only when the size changed.
            SetGameSize(gameSize);
        }

        SetActiveBlock();
        ShowLoadData();
    }

    /// <summary>
    /// Hides all 121 blocks first, so that blocks of a larger previous level disappear, then shows
    /// the top-left gameSize square.
    /// </summary>
    void SetActiveBlock()
    {
        for (int y = 0; y < gameSizeMax; y++)
        {
            for (int x = 0; x < gameSizeMax; x++)
            {
                block[y, x].block.SetActive(false);
            }
        }

        for (int y = 0; y < gameSize; y++)
        {
            for (int x = 0; x < gameSize; x++)
            {
                block[y, x].block.SetActive(true);
            }
        }
    }

    /// <summary>
    /// Chooses the level key, parses the whole JSON asset on each call and copies size, type, num
    /// and hint into the grid. A missing key logs an error and loads level 1 instead, so the map
    /// must contain key 1; the label is not changed on this fallback.
    /// </summary>
    public void LoadMapData()
    {
        string level = "1";
        if (canvasTest != null)
        {
            // An empty test input means no override. A filled one wins and is copied into the
            // Level label so that later reads of the label agree.
            if (canvasTest.transform.Find("LoadLevelText").GetComponent<InputField>().text == string.Empty)
            {
                level = canvasGameUI.transform.Find("Level").Find("Text").GetComponent<Text>().text;
            }
            else
            {
                level = canvasTest.transform.Find("LoadLevelText").GetComponent<InputField>().text;
                canvasGameUI.transform.Find("Level").Find("Text").GetComponent<Text>().text = canvasTest.transform.Find("LoadLevelText").GetComponent<InputField>().text;
            }
        }
        else
        {
            level = canvasGameUI.transform.Find("Level").Find("Text").GetComponent<Text>().text;
        }

        JsonData map = JsonMapper.ToObject(mapData.text);

        if (!map.Keys.Contains(level))
        {
            Debug.LogError("this level key not found");
            level = "1";
        }

        int t = 0;
        // Size is taken from the data as it stands and bypasses SetGameSize, so callers handle
        // layout. The value must be a size SetGameSize accepts, which also keeps it within the
        // 11x11 array.
        gameSize = (int)map[level]["size"];
        for (int y = 0; y < gameSize; y++)
        {
            for (int x = 0; x < gameSize; x++)
            {
                // Flat arrays are read row-major with index t = y * gameSize + x; for size 5, cell
                // (1, 2) reads index 7. A num of -1 marks an empty cell and a hint of -1 a cell
                // with no hint.
                block[y, x].type = (SpecialType)(int)map[level]["type"][t];
                block[y, x].num = (int)map[level]["num"][t];
                block[y, x].hint = (int)map[level]["hint"][t];

                t++;
            }
        }

        // int.Parse throws for a key that is not an integer, so level keys must be plain numbers.
        tmpNowLevel = int.Parse(level);

        SetEtc();
    }

    /// <summary>
    /// Applies per-level extras after loading. It sets the minus direction while the best level is
    /// below plusMinusStartLevel, and requests the tutorial window for level 1, plusMinusStartLevel
    /// or sequenceStartLevel on every load of those levels.
    /// </summary>
    void SetEtc()
    {
        if (SaveData.bestLevel < plusMinusStartLevel)
        {
            isPlus = false;
            StopCoroutine("PlusMotion");
            StartCoroutine("PlusMotion");
        }

        if(tmpNowLevel == 1)
        {
            Manager.Instance.TutorialsWindowOpen(1);
        }
        else if(tmpNowLevel == plusMinusStartLevel)
        {
            Manager.Instance.TutorialsWindowOpen(4);
        }
        else if (tmpNowLevel == sequenceStartLevel)
        {
            Manager.Instance.TutorialsWindowOpen(5);
        }
    }

    /// <summary>
    /// Shows the game UI and loads the level named in the Level label; Init must already have run.
    /// </summary>
    public void LoadMode()
    {
        canvasGameUI.SetActive(true);
        LoadLevel();
    }

    /// <summary>
    /// Hides the game UI and all 121 blocks while the level data stays in the grid.
    /// </summary>
    public void UnLoadMode()
    {
        canvasGameUI.SetActive(false);
        for (int y = 0; y < gameSizeMax; y++)
        {
            for (int x = 0; x < gameSizeMax; x++)
            {
                block[y, x].block.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Clears ripple ordering and event marks on all 11x11 cells before a new tap is processed,
    /// because the previous level may have been larger.
    /// </summary>
    private void ResetWaveData()
    {
        // -1 means no ring holds a match or sequence, which WaveEventAction treats as nothing to
        // resolve.
        firstEventWave = -1;

        for (int i = 0; i < isEventWave.Length; i++)
        {
            isEventWave[i] = false;
        }
        for (int y = 0; y < gameSizeMax; y++)
        {
            for (int x = 0; x < gameSizeMax; x++)
            {
                // Cells outside the current size keep waveOrder -1, so later scans of the full
                // pool by ring number never pick them up.
                block[y, x].eventNum = -1;
                block[y, x].waveOrder = -1;
            }
        }
    }

    /// <summary>
    /// Ignores cells that hold a number. Otherwise it gives every in-grid cell its ring number, the
    /// Chebyshev distance max(|dy|, |dx|) from the tapped cell, and a direction in news, then marks
    /// events and starts the wave. Example: tapping (2, 2) on a 5x5 grid gives (0, 0) ring 2 with
    /// TL, (0, 3) ring 2 with Top, and (1, 4) ring 2 with Right.
    /// </summary>
    public void CheckWaveOder(int y, int x)
    {
        if (block[y, x].num != -1)
        {
            return;
        }

        ResetWaveData();

        int i = 1;
        // The tapped cell gets ring 0, which RunWave never animates, and its news is left as it
        // was.
        block[y, x].waveOrder = 0;

        //top
        i = 1;
        // Rows above: in row y - i, the cells from x - i to x + i all belong to ring i. The two
        // end cells are diagonals (TL, TR) and the rest flip Top.
        while (y - i > -1)
        {
            block[y - i, x].waveOrder = i;
            block[y - i, x].news = News.Top;
            //left
            for (int ii = 1; ii < i + 1; ii++)
            {
                if (x - ii > -1)
                {
                    block[y - i, x - ii].waveOrder = i;
                    if (ii == i)
                        block[y - i, x - ii].news = News.TL;
                    else
                        block[y - i, x - ii].news = News.Top;
                }
            }
            //right
            for (int ii = 1; ii < i + 1; ii++)
            {
                if (x + ii < gameSize)
                {
                    block[y - i, x + ii].waveOrder = i;
                    if (ii == i)
                        block[y - i, x + ii].news = News.TR;
                    else
                        block[y - i, x + ii].news = News.Top;
                }
            }
            i++;
        }
        //bot
        i = 1;
        // Rows below mirror the rows above, using Bot, BL and BR.
        while (y + i < gameSize)
        {
            block[y + i, x].waveOrder = i;
            block[y + i, x].news = News.Bot;
            //left
            for (int ii = 1; ii < i + 1; ii++)
            {
                if (x - ii > -1)
                {
                    block[y + i, x - ii].waveOrder = i;
                    if (ii == i)
                        block[y + i, x - ii].news = News.BL;
                    else
                        block[y + i, x - ii].news = News.Bot;
                }
            }
            //right
            for (int ii = 1; ii < i + 1; ii++)
            {
                if (x + ii < gameSize)
                {
                    block[y + i, x + ii].waveOrder = i;
                    if (ii == i)
                        block[y + i, x + ii].news = News.BR;
                    else
                        block[y + i, x + ii].news = News.Bot;
                }
            }
            i++;
        }
        //left
        i = 1;
        // Side columns cover only rows with |dy| < i, because ii stays below i. The diagonal
        // corners were already set by the row loops, so no cell is written twice.
        while (x - i > -1)
        {
            block[y, x - i].waveOrder = i;
            block[y, x - i].news = News.Left;
            for (int ii = 1; ii < i; ii++)
            {
                //top
                if (y - ii > -1)
                {
                    block[y - ii, x - i].waveOrder = i;
                    block[y - ii, x - i].news = News.Left;
                }
            }
            for (int ii = 1; ii < i; ii++)
            {
                //bot
                if (y + ii < gameSize)
                {
                    block[y + ii, x - i].waveOrder = i;
                    block[y + ii, x - i].news = News.Left;
                }
            }
            i++;
        }
        //right
        i = 1;
        while (x + i < gameSize)
        {
            block[y, x + i].waveOrder = i;
            block[y, x + i].news = News.Right;
            for (int ii = 1; ii < i; ii++)
            {
                //top
                if (y - ii > -1)
                {
                    block[y - ii, x + i].waveOrder = i;
                    block[y - ii, x + i].news = News.Right;
                }
            }
            for (int ii = 1; ii < i; ii++)
            {
                //bot
                if (y + ii < gameSize)
                {
                    block[y + ii, x + i].waveOrder = i;
                    block[y + ii, x + i].news = News.Right;
                }
            }
            i++;
        }

        // Events are marked before the wave starts, so the flips already know which ring is
        // firstEventWave and can highlight it.
        MarkWaveEvent();

        //저장된 wave순으로 파동을 적용한다.
        StartCoroutine(RunWave());
    }

    /// <summary>
    /// Walks rings from 1 outward and stops at the first ring holding equal numbers or a run of
    /// consecutive numbers. It writes group ids into eventNum: 100 and up for equal numbers, 200
    /// and up for runs. Rings without any event are passed over, so firstEventWave ends as that
    /// ring or -1.
    /// </summary>
    void MarkWaveEvent()
    {
        //리셋
        firstEventWave = -1;
        for (int y = 0; y < gameSizeMax; y++)
        {
            for (int x = 0; x < gameSizeMax; x++)
            {
                block[y, x].eventNum = -1;
            }
        }

        // Parallel lists: yxList[k] is the cell and numList[k] its number, collected row by row.
        // numList entries are overwritten with group ids as groups are found.
        List<YX> yxList = new List<YX>();
        List<int> numList = new List<int>();

        //파동별 루프
        for (int waveOrder = 1; waveOrder < gameSize; waveOrder++)
        {
            //수집
            for (int y = 0; y < gameSize; y++)
            {
                for (int x = 0; x < gameSize; x++)
                {
                    if (block[y, x].waveOrder == waveOrder && block[y, x].num != -1)
                    {
                        yxList.Add(new YX(y, x));
                        numList.Add(block[y, x].num);
                    }
                }
            }

            //이벤트 체크
            if (yxList.Count != 0)
            {
                //수집된 같은 숫자 블록 체크와 기록 시작
                int eventNum = 100;
                bool isMatch = false;
                //탐색
                for (int i = 0; i < yxList.Count - 1; i++)
                {
                    // Entries already replaced by an id are skipped. Each remaining value replaces
                    // every later equal value, and itself, with the next id. Example: [3, 5, 3, 7,
                    // 5] becomes [100, 101, 100, 7, 101].
                    if (numList[i] >= 100)
                    {
                        continue;
                    }

                    for (int ii = i + 1; ii < yxList.Count; ii++)
                    {
                        if (numList[i] == numList[ii])
                        {
                            isMatch = true;
                            //이벤트 배열값을 다른 이벤트 값으로 변경 (이벤트 잠재려화)
                            numList[ii] = eventNum;
                        }
                    }

                    if (isMatch)
                    {
                        isMatch = false;
                        //자기 자신도 변경 후 +1로 만듦
                        numList[i] = eventNum;
                        eventNum++;
                    }
                }

                //순번 event
                eventNum = 200;
                // Run detection sees only values still below 100, which are all different after
                // the equal-number pass. For each start from 1 to 9 it follows start, start + 1
                // and so on, counting the numbers present until one is missing, for at most
                // yxList.Count steps.
                int eventNumTemp = -1;
                int listCount = 0;
                //탐색
                for (int i = 1; i < 10; i++)
                {
                    //값설정
                    eventNumTemp = i;
                    listCount = 0;

                    //if (num == numList[i]), listCount++ => 이 배열을 반복해서 확인하여 해당 배열내에 순차적으로 연결되는 배열이 하나라도 있는지 체크하고 개수확인
                    for (int ii = 0; ii < yxList.Count; ii++)
                    {
                        isMatch = false;
                        for (int iii = 0; iii < yxList.Count; iii++)
                        {
                            if (eventNumTemp == numList[iii])
                            {
                                isMatch = true;
                                // 9 is followed by 1, so runs can wrap, as in 8, 9, 1.
                                if (eventNumTemp == 9)
                                {
                                    eventNumTemp = 1;
                                }
                                else
                                {
                                    eventNumTemp++;
                                }

                                listCount++;
                                break;
                            }
                        }

                        if (isMatch == false)
                        {
                            break;
                        }
                    }

                    //9 8 7 이벤트가 있는지 파악
                    int special = -1;
                    //9 8 7 검사를 시작하면서 456789가 있다 =  912345678
                    if (i == 1 && listCount >= 3)
                    {
                        // When the run from 1 has at least three numbers, its start is moved back
                        // through 9, 8, 7 and so on while those are present, stopping at 4 at the
                        // latest. A wrapping run is therefore recorded from its real beginning.
                        // Example: ring values [1, 2, 3, 8, 9] count 3 from 1, special becomes 8,
                        // and all five receive id 200.
                        int checkNumber = 9;
                        for (int ii = 0; ii < yxList.Count; ii++)
                        {
                            isMatch = false;
                            for (int iii = 0; iii < yxList.Count; iii++)
                            {
                                if (checkNumber == numList[iii])
                                {
                                    isMatch = true;
                                    special = checkNumber;
                                    checkNumber -= 1;
                                    break;
                                }
                            }
                            if (isMatch == false || checkNumber == 3)
                            {
                                break;
                            }
                        }
                    }

                    // A run needs at least three numbers. Each run found gets the next id from
                    // 200, and its values become that id, so later starts cannot reuse them.
                    if (listCount >= 3)
                    {
                        eventNumTemp = i;
                        if (special != -1)
                        {
                            eventNumTemp = special;
                        }

                        //순차적 이벤트 기록
                        for (int ii = 0; ii < yxList.Count; ii++)
                        {
                            isMatch = false;
                            for (int iii = 0; iii < yxList.Count; iii++)
                            {
                                if (eventNumTemp == numList[iii])
                                {
                                    if (eventNumTemp == 9)
                                    {
                                        eventNumTemp = 1;
                                    }
                                    else
                                    {
                                        eventNumTemp++;
                                    }
                                    isMatch = true;
                                    numList[iii] = eventNum;
                                    break;
                                }
                            }
                            if (isMatch == false)
                            {
                                break;
                            }
                        }

                        eventNum++;
                    }
                }

                //블록 이벤트 마킹
                for (int i = 0; i < yxList.Count; i++)
                {
                    // Any cell whose entry became an id receives it in eventNum and the ring is
                    // recorded; once that happens the ring loop ends below.
                    if (numList[i] >= 100)
                    {
                        block[yxList[i].y, yxList[i].x].eventNum = numList[i];

                        isEventWave[waveOrder] = true;
                        firstEventWave = waveOrder;
                    }
                }

                // Lists are cleared per ring, so a ring without events leaves nothing behind for
                // the next one.
                yxList.Clear();
                numList.Clear();

                if (firstEventWave != -1)
                {
                    break;
                }
            }
        }
    }

    /// <summary>
    /// Turns the Plus/Minus indicator toward 0 degrees for plus or 270 for minus. At the target it
    /// stops; at any angle other than the two rest angles it spins back at 1500 degrees per second
    /// and snaps. From the opposite rest angle it plays a damped swing whose speed falls to 80
    /// percent each stage (500, 400, 320, 256, 204.8) before snapping.
    /// </summary>
    IEnumerator PlusMotion()
    {
        RectTransform plusOb = canvasGameUI.transform.Find("PlusMinus").Find("Plus").Find("rotation").GetComponent<RectTransform>();

        float speed = 500;

        if (isPlus)
        {
            if (plusOb.localRotation.eulerAngles.z == 0)
            {
                yield break;
            }
            else if (plusOb.localRotation.eulerAngles.z != 270)
            {
                speed = speed * 3f;
                // The stop point is widened by one frame's step so the fast spin halts near 0
                // instead of passing it and wrapping to 359.
                while (plusOb.localRotation.eulerAngles.z > 5f + (speed * Time.deltaTime))
                {
                    plusOb.Rotate(new Vector3(0, 0, -1) * (speed * Time.deltaTime));
                    yield return null;
                }
                plusOb.localRotation = Quaternion.Euler(0f, 0f, 0f);

                yield break;
            }

            // From 270 the indicator turns positive through 360 into the 40 to 70 band. It then
            // swings back past zero to 300–330, forward to 15–45, back to 315–345, and forward
            // until it wraps to 30 or below.
            while (plusOb.localRotation.eulerAngles.z > 70f || plusOb.localRotation.eulerAngles.z < 40f)
            {
                plusOb.Rotate(new Vector3(0, 0, 1) * (speed * Time.deltaTime));
                yield return null;
            }

            speed = speed / 100 * 80;
            while (plusOb.localRotation.eulerAngles.z > 330f || plusOb.localRotation.eulerAngles.z < 300f)
            {
                plusOb.Rotate(new Vector3(0, 0, -1) * (speed * Time.deltaTime));
                yield return null;
            }

            speed = speed / 100 * 80;
            while (plusOb.localRotation.eulerAngles.z > 45f || plusOb.localRotation.eulerAngles.z < 15f)
            {
                plusOb.Rotate(new Vector3(0, 0, 1) * (speed * Time.deltaTime));
                yield return null;
            }

            speed = speed / 100 * 80;
            while (plusOb.localRotation.eulerAngles.z > 345f || plusOb.localRotation.eulerAngles.z < 315f)
            {
                plusOb.Rotate(new Vector3(0, 0, -1) * (speed * Time.deltaTime));
                yield return null;
            }

            speed = speed / 100 * 80;
            while (plusOb.localRotation.eulerAngles.z > 30f)
            {
                plusOb.Rotate(new Vector3(0, 0, 1) * (speed * Time.deltaTime));
                yield return null;
            }

            plusOb.localRotation = Quaternion.Euler(0f, 0f, 0f);
        }
        else
        {
            if (plusOb.localRotation.eulerAngles.z == 270)
            {
                yield break;
            }
            else if (plusOb.localRotation.eulerAngles.z != 0)
            {
                speed = speed * 3f;
                // The 265 to 275 band is widened by one frame's step so the fast spin cannot skip
                // over it.
                while (plusOb.localRotation.eulerAngles.z > 275f + (speed * Time.deltaTime) || plusOb.localRotation.eulerAngles.z < 265f - (speed * Time.deltaTime))
                {
                    plusOb.Rotate(new Vector3(0, 0, -1) * (speed * Time.deltaTime));
                    yield return null;
                }
                plusOb.localRotation = Quaternion.Euler(0f, 0f, 270f);

                yield break;
            }

            // From 0 the indicator turns negative through 360 into 200–230, then rises to 300,
            // falls to 255, rises to 285 and falls to 270 before snapping.
            while (plusOb.localRotation.eulerAngles.z > 230f || plusOb.localRotation.eulerAngles.z < 200f)
            {
                plusOb.Rotate(new Vector3(0, 0, -1) * (speed * Time.deltaTime));
                yield return null;
            }

            speed = speed / 100 * 80;
            while (plusOb.localRotation.eulerAngles.z < 300f)
            {
                plusOb.Rotate(new Vector3(0, 0, 1) * (speed * Time.deltaTime));
                yield return null;
            }

            speed = speed / 100 * 80;
            while (plusOb.localRotation.eulerAngles.z > 255f)
            {
                plusOb.Rotate(new Vector3(0, 0, -1) * (speed * Time.deltaTime));
                yield return null;
            }

            speed = speed / 100 * 80;
            while (plusOb.localRotation.eulerAngles.z < 285f)
            {
                plusOb.Rotate(new Vector3(0, 0, 1) * (speed * Time.deltaTime));
                yield return null;
            }

            speed = speed / 100 * 80;
            while (plusOb.localRotation.eulerAngles.z > 270f)
            {
                plusOb.Rotate(new Vector3(0, 0, -1) * (speed * Time.deltaTime));
                yield return null;
            }

            plusOb.localRotation = Quaternion.Euler(0f, 0f, 270f);
        }
    }


    /// <summary>
    /// Indexed by ring number; MarkWaveEvent sets the entry for the ring it stops at.
    /// </summary>
    bool[] isEventWave = new bool[gameSizeMax];
    /// <summary>
    /// Nearest ring holding an event, or -1. MarkWaveEvent sets it before RunWave, so the flips and
    /// WaveEventAction use the same ring.
    /// </summary>
    int firstEventWave = -1;
    /// <summary>
    /// Flips the rings one after another without waiting for each flip to finish. Every cell of
    /// ring i starts the flip for its direction, one Slide sound plays per ring that has cells, and
    /// waveMoveInterval passes before the next ring. Rings run to gameSize - 1 even past the
    /// farthest cell, so a centre tap on a 9x9 grid waits 8 x 0.1 s plus 0.2 s before resolving.
    /// </summary>
    IEnumerator RunWave()
    {
        // Cleared on the same frame as the CheckWaveOder call, because a started coroutine runs up
        // to its first yield at once.
        isGameTouch = false;

        int bkWave = 0;
        //wave 순서대로 파동효과
        for (int iWave = 1; iWave < gameSize; iWave++)
        {
            //전체 배열 순회 하면서 같은 wave 순번 한꺼번에 처리
            for (int y = 0; y < gameSize; y++)
            {
                for (int x = 0; x < gameSize; x++)
                {
                    if (block[y, x].waveOrder == iWave)
                    {
                        switch (block[y, x].news)
                        {
                            case News.Top:
                                StartCoroutine(RunWaveTop(y, x));
                                break;
                            case News.Bot:
                                StartCoroutine(RunWaveBot(y, x));
                                break;
                            case News.Left:
                                StartCoroutine(RunWaveLeft(y, x));
                                break;
                            case News.Right:
                                StartCoroutine(RunWaveRight(y, x));
                                break;
                            case News.TL:
                                StartCoroutine(RunWaveTL(y, x));
                                break;
                            case News.TR:
                                StartCoroutine(RunWaveTR(y, x));
                                break;
                            case News.BL:
                                StartCoroutine(RunWaveBL(y, x));
                                break;
                            case News.BR:
                                StartCoroutine(RunWaveBR(y, x));
                                break;
                        }

                        if (bkWave != iWave)
                        {
                            bkWave = iWave;
                            SoundManager.Instance.Slide();
                        }
                    }
                }
            }
            yield return new WaitForSeconds(waveMoveInterval);
        }

        yield return new WaitForSeconds(0.2f);
        StartCoroutine(WaveEventAction());
    }


    /// <summary>
    /// Resolves events on firstEventWave by collecting that ring's matched cells and its other
    /// numbered cells, then awaiting every match animation. From plusMinusStartLevel on it steps
    /// the other numbers. It then restores the ring's colours, checks for a solved grid and turns
    /// the indicator to the new direction.
    /// </summary>
    IEnumerator WaveEventAction()
    {
        if (firstEventWave == -1)
        {
            isGameTouch = true;
            yield break;
        }

        isGameTouch = false;

        //이벤트가 실행되는 파동의 첫번째 블록찾아 이벤트 실행 
        List<YX> yxList = new List<YX>();

        List<YX> yxListNoMatch = new List<YX>();

        // The full pool can be scanned because cells outside the level keep waveOrder -1, which
        // never equals firstEventWave.
        for (int y = 0; y < gameSizeMax; y++)
        {
            for (int x = 0; x < gameSizeMax; x++)
            {
                if (block[y, x].waveOrder == firstEventWave)
                {
                    if (block[y, x].eventNum != -1)
                    {
                        yxList.Add(new YX(y, x));
                    }
                    else if (block[y, x].num > -1)
                    {
                        yxListNoMatch.Add(new YX(y, x));
                    }
                }
            }
        }

        yield return StartCoroutine(WaveEventAction_Match(yxList));

        // Below plusMinusStartLevel, unmatched numbers stay as they are and isPlus is not flipped.
        if (tmpNowLevel >= plusMinusStartLevel)
        {
            yield return StartCoroutine(WaveEventAction_NoneMatch(yxListNoMatch));
        }

        //색상 리셋
        for (int y = 0; y < gameSizeMax; y++)
        {
            for (int x = 0; x < gameSizeMax; x++)
            {
                if (block[y, x].waveOrder == firstEventWave)
                {
                    StartCoroutine(EventWaveChangeDefaultColor(y,x));
                }
            }
        }

        // Touch returns before AnswerCheck. When the grid is solved, AnswerCheckWait clears it
        // again on this same frame.
        isGameTouch = true;

        AnswerCheck();

        yield return new WaitForSeconds(0.2f);

        // Restarted after the unmatched pass has flipped isPlus, so the indicator turns to the new
        // direction.
        StopCoroutine("PlusMotion");
        StartCoroutine("PlusMotion");
    }


    /// <summary>
    /// Plays equal-number groups first (ids 100 to 199), then runs (200 and up), one group at a
    /// time with 1.5 s between groups. Each leader clears its own id before the partner scan, so it
    /// is not animated twice. The leader loop can stop one short of the end because every group has
    /// at least two cells, so the last cell is always reached as a partner.
    /// </summary>
    IEnumerator WaveEventAction_Match(List<YX> yxList)
    {
        int eventNumTemp = -1;
        //match이벤트
        for (int i = 0; i < yxList.Count - 1; i++)
        {
            if (block[yxList[i].y, yxList[i].x].eventNum == -1 || block[yxList[i].y, yxList[i].x].eventNum >= 200)
            {
                continue;
            }

            eventNumTemp = block[yxList[i].y, yxList[i].x].eventNum;
            block[yxList[i].y, yxList[i].x].eventNum = -1;
            StartCoroutine(EventWaveMatchAnimation(yxList[i].y, yxList[i].x));

            for (int ii = 1; ii < yxList.Count; ii++)
            {
                if (eventNumTemp == block[yxList[ii].y, yxList[ii].x].eventNum)
                {
                    block[yxList[ii].y, yxList[ii].x].eventNum = -1;
                    StartCoroutine(EventWaveMatchAnimation(yxList[ii].y, yxList[ii].x));
                    // The Match sound plays once per partner, so a group of three plays it twice.
                    SoundManager.Instance.Match();
                }
            }

            yield return new WaitForSeconds(1.5f);

            if (eventNumTemp != -1)
            {
                eventNumTemp = -1;
            }
        }

        //360 sequence
        for (int i = 0; i < yxList.Count - 1; i++)
        {
            if (block[yxList[i].y, yxList[i].x].eventNum < 200)
            {
                continue;
            }

            eventNumTemp = block[yxList[i].y, yxList[i].x].eventNum;
            block[yxList[i].y, yxList[i].x].eventNum = -1;
            StartCoroutine(EventWaveMatchAnimation(yxList[i].y, yxList[i].x));

            for (int ii = 1; ii < yxList.Count; ii++)
            {
                if (eventNumTemp == block[yxList[ii].y, yxList[ii].x].eventNum)
                {
                    block[yxList[ii].y, yxList[ii].x].eventNum = -1;
                    StartCoroutine(EventWaveMatchAnimation(yxList[ii].y, yxList[ii].x));
                    SoundManager.Instance.Match();
                }
            }

            yield return new WaitForSeconds(1.5f);
        }
    }

    /// <summary>
    /// Starts every animation but the last together and waits only on the last, with one NoMatch
    /// sound. The direction is flipped afterwards even when the list is empty.
    /// </summary>
    IEnumerator WaveEventAction_NoneMatch(List<YX> yxListNoMatch)
    {
        for (int i = 0; i < yxListNoMatch.Count; i++)
        {
            if (i < yxListNoMatch.Count - 1)
            {
                StartCoroutine(EventWaveNoneMatchAnimation(yxListNoMatch[i].y, yxListNoMatch[i].x));
            }
            else
            {
                SoundManager.Instance.NoMatch();
                yield return StartCoroutine(EventWaveNoneMatchAnimation(yxListNoMatch[i].y, yxListNoMatch[i].x));
            }

        }
        isPlus = !isPlus;
    }

    /// <summary>
    /// Sets num to -1 before the first yield, so AnswerCheck already treats the cell as cleared.
    /// The front image copies the current colour as an overlay while the back turns to both match
    /// colours. A particle and empty text follow, then the overlay fades out as the back settles on
    /// cEventWaveDefault.
    /// </summary>
    IEnumerator EventWaveMatchAnimation(int y, int x)
    {
        block[y, x].num = -1;
        block[y, x].csImageFront.color = block[y, x].csImage.color;

        Image ob = block[y, x].csImage;
        float speed = 0f;

        while (speed < 1f)
        {
            // The step grows with itself, so the blend speeds up. With deltaTime at 0.02, speed
            // goes 0.02, 0.045, 0.076, 0.115 and so on until it passes 1.
            speed += Time.deltaTime + (speed / 4f);
            ob.color = Color.Lerp(ob.color, ColorT.cEventWaveMatch1, speed);
            yield return new WaitForSeconds(0.02f);
        }
        ob.color = ColorT.cEventWaveMatch1;

        speed = 0;
        while (speed < 0.5f)
        {
            speed += Time.deltaTime + (speed / 30f);
            ob.color = Color.Lerp(ob.color, ColorT.cEventWaveMatch2, speed);
            yield return new WaitForSeconds(0.02f);
        }
        ob.color = ColorT.cEventWaveMatch2;

        UseParticle(y, x);

        block[y, x].csText.text = string.Empty;

        speed = 0f;
        while (speed < 1f)
        {
            speed += Time.deltaTime + (speed / 2f);
            block[y, x].csImageFront.color = Color.Lerp(block[y, x].csImageFront.color, new Color(0, 0, 0, 0), speed);
            ob.color = Color.Lerp(ob.color, ColorT.cEventWaveDefault, speed);
            yield return new WaitForSeconds(0.02f);
        }
        block[y, x].csImageFront.color = new Color(0, 0, 0, 0);
        ob.color = ColorT.cEventWaveDefault;
    }

    /// <summary>
    /// First frees pooled particles that have stopped playing, then places the first free one at
    /// the block's world position and activates it; if all 30 are busy, nothing is shown.
    /// </summary>
    private void UseParticle(int y, int x)
    {
        for (int i = 0; i < particleBlock.Length; i++)
        {
            if (particleBlock[i].activeSelf)
            {
                if (particleBlock[i].GetComponent<ParticleSystem>().isPlaying == false)
                {
                    particleBlock[i].SetActive(false);
                }
            }
        }
        for (int i = 0; i < particleBlock.Length; i++)
        {
            if (particleBlock[i].activeSelf == false)
            {
                particleBlock[i].transform.position = block[y, x].block.transform.position;
                particleBlock[i].SetActive(true);
                break;
            }
        }
    }

    /// <summary>
    /// Spins the block's mask until its z angle lies between 45 and 90, runs the number swap, then
    /// spins back through 0 until the angle is 315 or less and snaps to 315.
    /// </summary>
    IEnumerator EventWaveNoneMatchAnimation(int y, int x)
    {
        RectTransform rect = block[y, x].csMaskRect;

        float speed = 0;

        while (rect.localRotation.eulerAngles.z < 45f || rect.localRotation.eulerAngles.z > 90f)
        {
            // speed is applied as degrees per frame without deltaTime scaling, and grows by 14
            // times deltaTime each frame.
            rect.Rotate(new Vector3(0, 0, 1) * speed);
            speed += 14f * Time.deltaTime;
            yield return null;
        }

        yield return StartCoroutine(EventWaveNoneMatchAnimation_Number(y, x));

        speed = 0;

        while (rect.localRotation.eulerAngles.z < 90f || rect.localRotation.eulerAngles.z > 315f)
        {
            rect.Rotate(new Vector3(0, 0, 1) * -speed);
            speed += 20f * Time.deltaTime;
            yield return null;
        }

        rect.localRotation = Quaternion.Euler(0, 0, 315f);
    }

    /// <summary>
    /// Bounces the text around the digit change. It grows to 1.5 and 1.6 times its scale and
    /// shrinks to zero or just below. After the swap it grows back through 0.8 and 0.9 to its saved
    /// scale, each stage slower than the last.
    /// </summary>
    IEnumerator EventWaveNoneMatchAnimation_Number(int y, int x)
    {
        RectTransform rect = block[y, x].csTextRect;

        Vector2 bkScale = rect.localScale;
        float speed = 3f;

        while (rect.localScale.x < bkScale.x * 1.5f)
        {
            rect.localScale = new Vector2(rect.localScale.x + (speed * Time.deltaTime), rect.localScale.y + (speed * Time.deltaTime));
            yield return null;
        }

        speed = 0.2f;
        while (rect.localScale.x < bkScale.x * 1.6f)
        {
            rect.localScale = new Vector2(rect.localScale.x + (speed * Time.deltaTime), rect.localScale.y + (speed * Time.deltaTime));
            yield return null;
        }

        speed = 2f;
        while (rect.localScale.x > 0f)
        {
            rect.localScale = new Vector2(rect.localScale.x - (speed * Time.deltaTime), rect.localScale.y - (speed * Time.deltaTime));
            yield return null;
        }

        // The digit changes only while the text is shrunk to nothing, so the swap is not seen.
        EventWaveNumberPM(y, x);

        speed = 2.5f;
        while (rect.localScale.x < bkScale.x * 0.8f)
        {
            rect.localScale = new Vector2(rect.localScale.x + (speed * Time.deltaTime), rect.localScale.y + (speed * Time.deltaTime));
            yield return null;
        }

        speed = 0.7f;
        while (rect.localScale.x < bkScale.x * 0.9f)
        {
            rect.localScale = new Vector2(rect.localScale.x + (speed * Time.deltaTime), rect.localScale.y + (speed * Time.deltaTime));
            yield return null;
        }

        speed = 0.4f;
        while (rect.localScale.x < bkScale.x)
        {
            rect.localScale = new Vector2(rect.localScale.x + (speed * Time.deltaTime), rect.localScale.y + (speed * Time.deltaTime));
            yield return null;
        }

        rect.localScale = bkScale;
    }

    /// <summary>
    /// Steps a number one place around the cycle 1 to 9: plus turns 9 into 1 and minus turns 1 into
    /// 9. Text and colour follow.
    /// </summary>
    void EventWaveNumberPM(int y, int x)
    {
        if (isPlus)
        {
            if (block[y, x].num != 9)
            {
                block[y, x].num++;
            }
            else
            {
                block[y, x].num = 1;
            }
        }
        else
        {
            if (block[y, x].num != 1)
            {
                block[y, x].num--;
            }
            else
            {
                block[y, x].num = 9;
            }
        }

        block[y, x].csText.text = block[y, x].num.ToString();
        block[y, x].csImage.color = GetNumberBlockColor2(block[y, x].num);
    }

    /// <summary>
    /// Fades the four edge sprites to transparent with accelerating steps and hides them. It then
    /// restores full alpha so the next ShowNewsHightlight shows them opaque.
    /// </summary>
    IEnumerator HideNewsHighlight(int y, int x)
    {
        float speed = 0;
        while (speed < 1f)
        {
            speed += Time.deltaTime + (speed / 2.0f);

            block[y, x].csTopImage.color = Color.Lerp(block[y, x].csTopImage.color, new Color(block[y, x].csTopImage.color.r, block[y, x].csTopImage.color.g, block[y, x].csTopImage.color.b, 0), speed);
            block[y, x].csBotImage.color = Color.Lerp(block[y, x].csBotImage.color, new Color(block[y, x].csBotImage.color.r, block[y, x].csBotImage.color.g, block[y, x].csBotImage.color.b, 0), speed);
            block[y, x].csLeftImage.color = Color.Lerp(block[y, x].csLeftImage.color, new Color(block[y, x].csLeftImage.color.r, block[y, x].csLeftImage.color.g, block[y, x].csLeftImage.color.b, 0), speed);
            block[y, x].csRightImage.color = Color.Lerp(block[y, x].csRightImage.color, new Color(block[y, x].csRightImage.color.r, block[y, x].csRightImage.color.g, block[y, x].csRightImage.color.b, 0), speed);

            yield return new WaitForSeconds(0.02f);
        }


        block[y, x].csTop.gameObject.SetActive(false);
        block[y, x].csBot.gameObject.SetActive(false);
        block[y, x].csLeft.gameObject.SetActive(false);
        block[y, x].csRight.gameObject.SetActive(false);
        block[y, x].csTopImage.color = new Color(block[y, x].csTopImage.color.r, block[y, x].csTopImage.color.g, block[y, x].csTopImage.color.b, 1);
        block[y, x].csBotImage.color = new Color(block[y, x].csBotImage.color.r, block[y, x].csBotImage.color.g, block[y, x].csBotImage.color.b, 1);
        block[y, x].csLeftImage.color = new Color(block[y, x].csLeftImage.color.r, block[y, x].csLeftImage.color.g, block[y, x].csLeftImage.color.b, 1);
        block[y, x].csRightImage.color = new Color(block[y, x].csRightImage.color.r, block[y, x].csRightImage.color.g, block[y, x].csRightImage.color.b, 1);
    }

    /// <summary>
    /// Always fades the edge highlights. Numbered cells keep their colour, while emptied cells fade
    /// from the event colour back to c2Default.
    /// </summary>
    IEnumerator EventWaveChangeDefaultColor(int y, int x)
    {
        StartCoroutine(HideNewsHighlight(y, x));

        if (block[y, x].num > 0)
        {
            yield break;
        }

        Image ob = block[y, x].csImage;
        float speed = 0f;

        while (speed < 1f)
        {
            speed += Time.deltaTime + (speed / 2f);
            ob.color = Color.Lerp(ob.color, ColorT.c2Default, speed);
            yield return new WaitForSeconds(0.02f);
        }
        ob.color = ColorT.c2Default;
    }

    /// <summary>
    /// Runs when a flipping block is edge-on. It flashes the block to cHighlight in about 0.05 s,
    /// since speed gains 20 per second, then blends to the number colour or c2Default. On
    /// firstEventWave it also shows the edge highlight, and empty cells take cEventWaveDefault to
    /// mark the ring that will resolve.
    /// </summary>
    IEnumerator WaveColorNoneNumber(int y, int x)
    {
        Image ob = block[y, x].csImage;
        float speed = 0;
        float inc = 20f;

        while (speed < 1f)
        {
            speed += Time.deltaTime * inc;
            ob.color = Color.Lerp(ob.color, ColorT.cHighlight, speed);
            yield return null;
        }

        Color colorResult;
        if (block[y, x].num > 0)
        {
            colorResult = GetNumberBlockColor2(block[y, x].num);
        }
        else
        {
            colorResult = ColorT.c2Default;
        }

        if (block[y, x].waveOrder == firstEventWave)
        {
            ShowNewsHightlight(y, x);

            if (block[y, x].num <= 0)
            {
                colorResult = ColorT.cEventWaveDefault;
            }
        }

        speed = 0;
        while (speed < 1)
        {
            speed += Time.deltaTime * inc;
            ob.color = Color.Lerp(ob.color, colorResult, speed);
            yield return null;
        }
    }

    /// <summary>
    /// Shows two edge sprites per direction: top and bottom for Top and Bot, left and right for
    /// Left and Right, and the two named sides for a diagonal. Diagonals use length 29.6, and Top
    /// or Bot cells always use 30.9. Left or Right cells use 28.7 on the first and last rows and
    /// 30.9 elsewhere.
    /// </summary>
    void ShowNewsHightlight(int y, int x)
    {
        Vector2 vector30 = new Vector2(18.0f, 30.9f);
        Vector2 vector29 = new Vector2(18.0f, 29.6f);
        Vector2 vector28 = new Vector2(18.0f, 28.7f);
        switch (block[y, x].news)
        {
            case News.Top:
                block[y, x].csTop.localScale = vector30;
                block[y, x].csBot.localScale = vector30;

                block[y, x].csTop.gameObject.SetActive(true);
                block[y, x].csBot.gameObject.SetActive(true);
                break;

            case News.Bot:
                block[y, x].csTop.localScale = vector30;
                block[y, x].csBot.localScale = vector30;

                block[y, x].csTop.gameObject.SetActive(true);
                block[y, x].csBot.gameObject.SetActive(true);
                break;

            case News.Left:
                if (y == gameSize - 1 || y == 0)
                {
                    block[y, x].csLeft.localScale = vector28;
                    block[y, x].csRight.localScale = vector28;
                }
                else
                {
                    block[y, x].csLeft.localScale = vector30;
                    block[y, x].csRight.localScale = vector30;
                }

                block[y, x].csLeft.gameObject.SetActive(true);
                block[y, x].csRight.gameObject.SetActive(true);
                break;

            case News.Right:
                if (y == gameSize - 1 || y == 0)
                {
                    block[y, x].csLeft.localScale = vector28;
                    block[y, x].csRight.localScale = vector28;
                }
                else
                {
                    block[y, x].csLeft.localScale = vector30;
                    block[y, x].csRight.localScale = vector30;
                }

                block[y, x].csLeft.gameObject.SetActive(true);
                block[y, x].csRight.gameObject.SetActive(true);
                break;

            case News.TL:
                block[y, x].csTop.localScale = vector29;
                block[y, x].csLeft.localScale = vector29;

                block[y, x].csTop.gameObject.SetActive(true);
                block[y, x].csLeft.gameObject.SetActive(true);
                break;

            case News.TR:
                block[y, x].csTop.localScale = vector29;
                block[y, x].csRight.localScale = vector29;

                block[y, x].csTop.gameObject.SetActive(true);
                block[y, x].csRight.gameObject.SetActive(true);
                break;

            case News.BL:
                block[y, x].csBot.localScale = vector29;
                block[y, x].csLeft.localScale = vector29;

                block[y, x].csBot.gameObject.SetActive(true);
                block[y, x].csLeft.gameObject.SetActive(true);
                break;

            case News.BR:
                block[y, x].csBot.localScale = vector29;
                block[y, x].csRight.localScale = vector29;

                block[y, x].csBot.gameObject.SetActive(true);
                block[y, x].csRight.gameObject.SetActive(true);
                break;
        }

    }

    /// <summary>
    /// A level counts as solved when no cell inside gameSize holds a number; the first remaining
    /// number returns at once.
    /// </summary>
    void AnswerCheck()
    {
        for (int y = 0; y < gameSize; y++)
        {
            for (int x = 0; x < gameSize; x++)
            {
                if (block[y, x].num != -1)
                {
                    return;
                }
            }
        }

        StartCoroutine(AnswerCheckWait());
    }

    /// <summary>
    /// Advances after a solve, reading the Level label. A first clear beyond the best level waits,
    /// may show an interstitial and opens the clear window. It then saves the new best, turns the
    /// banner on at exactly 24 and waits 6 s. Replays of earlier levels go straight to the
    /// transition, while solving the last level opens the ending window and returns without one.
    /// </summary>
    IEnumerator AnswerCheckWait()
    {
        isGameTouch = false;
        int nextLevel = int.Parse(canvasGameUI.transform.Find("Level").Find("Text").GetComponent<Text>().text);

        // Example: with best 30, solving level 30 gives nextLevel 31, a first clear; solving level
        // 20 gives 21, which skips the save.
        if (nextLevel < Manager.Instance.GetMaxLevel())
        {
            nextLevel += 1;
            if (nextLevel > SaveData.bestLevel)
            {
                //클리어 한거 처음 저장함
                yield return new WaitForSeconds(0.6f);

                // Ads need the banner flag and a best level of at least 24, checked before the
                // best is raised; adCount then decides whether this clear shows one.
                if (SaveData.bannerAd)
                {
                    // Ads only apply once the best level is 24 or more.
                    if (SaveData.bestLevel >= 24)
                    {
                        if (adCount == 2)
                        {
                            adCount = 1;
                            GameObject.Find("ManagerAd").GetComponent<AdMopInterstitial>().ShowInterstitialAd();
                        }
                        else
                        {
                            adCount++;
                        }
                    }
                }

                //최대단계 저장
                Manager.Instance.ClearWindowOpen(SaveData.bestLevel);
                // The clear window receives the best level as it stood before this update.
                SaveData.bestLevel = nextLevel;
                SaveManager.Instance.SaveToConsole();

                // Reaching exactly 24 turns the banner on.
                if (SaveData.bestLevel == 24)
                {
                    //베너 켜기
                    Manager.Instance.BannerSet();
                }

                yield return new WaitForSeconds(6f);
            }
        }
        else if (nextLevel == Manager.Instance.GetMaxLevel())
        {
            yield return new WaitForSeconds(0.6f);
            Manager.Instance.EndingMsgWindowOpen();
            yield break;
        }


        StartCoroutine(LevelUiNumberAnimation());

        // The label must hold the next level before NextStageEffectOut starts, because that
        // coroutine runs LoadMapData, which reads the label, before its first yield.
        canvasGameUI.transform.Find("Level").Find("Text").GetComponent<Text>().text = nextLevel.ToString();
        StartCoroutine(NextStageEffectOut());
        // The fly-out runs alongside; only the fly-in is awaited, and it waits per cell for the
        // old block to finish leaving.
        yield return StartCoroutine(NextStageEffectIn());
        yield return new WaitForSeconds(1f);
        isGameTouch = true;
    }

    /// <summary>
    /// Bounces the level label around a fixed rest scale of 0.5. It goes up to 0.9, down to 0.7, up
    /// to 0.9, down to 0.7, up to 0.8, then down to 0.5 and snaps.
    /// </summary>
    IEnumerator LevelUiNumberAnimation()
    {
        RectTransform rect = canvasGameUI.transform.Find("Level").Find("Text").GetComponent<RectTransform>();

        Vector2 bkScale = new Vector2(0.5f, 0.5f);
        float speed = 2f;
        while (rect.localScale.x < bkScale.x * 1.8f)
        {
            rect.localScale = new Vector2(rect.localScale.x + (speed * Time.deltaTime), rect.localScale.y + (speed * Time.deltaTime));
            yield return null;
        }

        speed = 1.8f;
        while (rect.localScale.x > bkScale.x * 1.4f)
        {
            rect.localScale = new Vector2(rect.localScale.x - (speed * Time.deltaTime), rect.localScale.y - (speed * Time.deltaTime));
            yield return null;
        }

        speed = 1.7f;
        while (rect.localScale.x < bkScale.x * 1.8f)
        {
            rect.localScale = new Vector2(rect.localScale.x + (speed * Time.deltaTime), rect.localScale.y + (speed * Time.deltaTime));
            yield return null;
        }

        speed = 1.6f;
        while (rect.localScale.x > bkScale.x * 1.4f)
        {
            rect.localScale = new Vector2(rect.localScale.x - (speed * Time.deltaTime), rect.localScale.y - (speed * Time.deltaTime));
            yield return null;
        }

        speed = 1.5f;
        while (rect.localScale.x < bkScale.x * 1.6f)
        {
            rect.localScale = new Vector2(rect.localScale.x + (speed * Time.deltaTime), rect.localScale.y + (speed * Time.deltaTime));
            yield return null;
        }

        speed = 1.8f;
        while (rect.localScale.x > bkScale.x)
        {
            rect.localScale = new Vector2(rect.localScale.x - (speed * Time.deltaTime), rect.localScale.y - (speed * Time.deltaTime));
            yield return null;
        }

        rect.localScale = bkScale;
    }

    /// <summary>
    /// Flips a Top block about its x axis, stopping one step before 90. It then jumps to 270, which
    /// is also edge-on, starts the colour change, and keeps turning through 360 until the angle
    /// wraps below 100. The final snap to 0 completes a half-turn that ends facing forward.
    /// </summary>
    IEnumerator RunWaveTop(int y, int x)
    {
        RectTransform rect = block[y, x].csRect;

        float speed = 0;
        while (rect.localRotation.eulerAngles.x + speed < 90)
        {
            rect.Rotate(new Vector3(1, 0, 0) * speed);
            // speed gains waveMoveRotateSpeed per second each frame. With 40 at 60 frames per
            // second that is about 0.67 degrees per frame, so reaching 90 takes about 16 frames.
            speed += waveMoveRotateSpeed * Time.deltaTime;
            yield return null;
        }
        rect.localRotation = Quaternion.Euler(360 - 90, 0, 0);

        StartCoroutine(WaveColorNoneNumber(y, x));

        while (rect.localRotation.eulerAngles.x > 10 + 90)
        {
            rect.Rotate(new Vector3(1, 0, 0) * speed);
            speed += waveMoveRotateSpeed * Time.deltaTime;
            yield return null;
        }
        rect.localRotation = Quaternion.Euler(0, 0, 0);
    }

    /// <summary>
    /// Mirrors RunWaveTop in the other direction. It starts at 359 so the first check reads an
    /// angle above 270 rather than 0, falls to just above 270, jumps to 90 and turns down through 0
    /// until the angle wraps above 100.
    /// </summary>
    IEnumerator RunWaveBot(int y, int x)
    {
        RectTransform rect = block[y, x].csRect;

        float speed = 0;
        rect.localRotation = Quaternion.Euler(359, 0, 0);
        while (rect.localRotation.eulerAngles.x - speed > 270)
        {
            rect.Rotate(new Vector3(-1, 0, 0) * speed);
            speed += waveMoveRotateSpeed * Time.deltaTime;
            yield return null;
        }
        rect.localRotation = Quaternion.Euler(90, 0, 0);

        StartCoroutine(WaveColorNoneNumber(y, x));

        while (rect.localRotation.eulerAngles.x < 10 + 90)
        {
            rect.Rotate(new Vector3(-1, 0, 0) * speed);
            speed += waveMoveRotateSpeed * Time.deltaTime;
            yield return null;
        }

        rect.localRotation = Quaternion.Euler(0, 0, 0);
    }

    /// <summary>
    /// Left and Right flip about the y axis the same way Top and Bot flip about x.
    /// </summary>
    IEnumerator RunWaveLeft(int y, int x)
    {
        RectTransform rect = block[y, x].csRect;

        float speed = 0;
        while (rect.localRotation.eulerAngles.y + speed < 90)
        {
            rect.Rotate(new Vector3(0, 1, 0) * speed);
            speed += waveMoveRotateSpeed * Time.deltaTime;
            yield return null;
        }
        rect.localRotation = Quaternion.Euler(0, 360 - 90, 0);

        StartCoroutine(WaveColorNoneNumber(y, x));

        while (rect.localRotation.eulerAngles.y > 10 + 90)
        {
            rect.Rotate(new Vector3(0, 1, 0) * speed);
            speed += waveMoveRotateSpeed * Time.deltaTime;
            yield return null;
        }
        rect.localRotation = Quaternion.Euler(0, 0, 0);
    }

    IEnumerator RunWaveRight(int y, int x)
    {
        RectTransform rect = block[y, x].csRect;

        float speed = 0;
        // Starts at 359 for the same reason as RunWaveBot.
        rect.localRotation = Quaternion.Euler(0, 359, 0);
        while (rect.localRotation.eulerAngles.y - speed > 270)
        {
            rect.Rotate(new Vector3(0, -1, 0) * speed);
            speed += waveMoveRotateSpeed * Time.deltaTime;
            yield return null;
        }
        rect.localRotation = Quaternion.Euler(0, 90, 0);

        StartCoroutine(WaveColorNoneNumber(y, x));

        while (rect.localRotation.eulerAngles.y < 10 + 90)
        {
            rect.Rotate(new Vector3(0, -1, 0) * speed);
            speed += waveMoveRotateSpeed * Time.deltaTime;
            yield return null;
        }
        rect.localRotation = Quaternion.Euler(0, 0, 0);
    }

    /// <summary>
    /// Diagonal flips rotate about a tilted axis, (1, 1, 0) here, but track progress by the y angle
    /// only. The jump sets a fixed midway pose, and the end snaps to no rotation.
    /// </summary>
    IEnumerator RunWaveTL(int y, int x)
    {
        RectTransform rect = block[y, x].csRect;
        float speed = 0;
        while (rect.localRotation.eulerAngles.y + speed < 90)
        {
            rect.Rotate(new Vector3(1, 1, 0) * speed);
            speed += waveMoveRotateSpeed * Time.deltaTime;
            yield return null;
        }
        rect.localRotation = Quaternion.Euler(360 - 45, 360 - 90, 45);

        StartCoroutine(WaveColorNoneNumber(y, x));

        while (rect.localRotation.eulerAngles.y > 10 + 90)
        {
            rect.Rotate(new Vector3(1, 1, 0) * speed);
            speed += waveMoveRotateSpeed * Time.deltaTime;
            yield return null;
        }
        rect.localRotation = Quaternion.Euler(0, 0, 0);
    }

    /// <summary>
    /// Same pattern as RunWaveTL about axis (1, -1, 0), starting at 359 like RunWaveRight.
    /// </summary>
    IEnumerator RunWaveTR(int y, int x)
    {
        RectTransform rect = block[y, x].csRect;

        float speed = 0;
        rect.localRotation = Quaternion.Euler(0, 359, 0);
        while (rect.localRotation.eulerAngles.y - speed > 270)
        {
            rect.Rotate(new Vector3(1, -1, 0) * speed);
            speed += waveMoveRotateSpeed * Time.deltaTime;
            yield return null;
        }
        rect.localRotation = Quaternion.Euler(360 - 45, 90, 360 - 45);

        StartCoroutine(WaveColorNoneNumber(y, x));

        while (rect.localRotation.eulerAngles.y < 10 + 90)
        {
            rect.Rotate(new Vector3(1, -1, 0) * speed);
            speed += waveMoveRotateSpeed * Time.deltaTime;
            yield return null;
        }

        rect.localRotation = Quaternion.Euler(0, 0, 0);
    }

    /// <summary>
    /// Same pattern as RunWaveTL about axis (-1, 1, 0).
    /// </summary>
    IEnumerator RunWaveBL(int y, int x)
    {
        RectTransform rect = block[y, x].csRect;

        float speed = 0;
        while (rect.localRotation.eulerAngles.y + speed < 90)
        {
            rect.Rotate(new Vector3(-1, 1, 0) * speed);
            speed += waveMoveRotateSpeed * Time.deltaTime;

            yield return null;
        }
        rect.localRotation = Quaternion.Euler(45, 360 - 90, 360 - 45);

        StartCoroutine(WaveColorNoneNumber(y, x));

        while (rect.localRotation.eulerAngles.y > 10 + 90)
        {
            rect.Rotate(new Vector3(-1, 1, 0) * speed);
            speed += waveMoveRotateSpeed * Time.deltaTime;

            yield return null;
        }
        rect.localRotation = Quaternion.Euler(0, 0, 0);
    }

    /// <summary>
    /// Same pattern as RunWaveTR about axis (-1, -1, 0).
    /// </summary>
    IEnumerator RunWaveBR(int y, int x)
    {
        RectTransform rect = block[y, x].csRect;

        float speed = 0;
        rect.localRotation = Quaternion.Euler(0, 359, 0);
        while (rect.localRotation.eulerAngles.y - speed > 270)
        {
            rect.Rotate(new Vector3(-1, -1, 0) * speed);
            speed += waveMoveRotateSpeed * Time.deltaTime;
            yield return null;
        }
        rect.localRotation = Quaternion.Euler(45, 90, 45);

        StartCoroutine(WaveColorNoneNumber(y, x));

        while (rect.localRotation.eulerAngles.y < 10 + 90)
        {
            rect.Rotate(new Vector3(-1, -1, 0) * speed);
            speed += waveMoveRotateSpeed * Time.deltaTime;

            yield return null;
        }

        rect.localRotation = Quaternion.Euler(0, 0, 0);
    }


    //next stage
    IEnumerator NextStageEffectOut()
    {
        // The old size is kept because LoadMapData below replaces gameSize and the cell data while
        // the blocks on screen still belong to the old grid.
        int bkSize = gameSize;

        // The next level's data is loaded before any block leaves. Each block keeps its old text
        // and colour until ShowLoadDataOfOne runs during its fly-in.
        InitLevel();

        LoadMapData();

        int x = 0;
        int y = 0;
        // Sweeps anti-diagonals from the top-left corner: pass size visits the cells with y + x =
        // size from the bottom-left upward, and the loop below covers the diagonals past the main
        // one. One block starts every 0.02 s, so the 25 blocks of a 5x5 grid start over about 0.5
        // s.
        for (int size = 0; size < bkSize; size++)
        {
            x = 0;
            y = size;
            while (y >= 0)
            {
                StartCoroutine(NextStageEffectBlockOut(y, x));
                x++;
                yield return new WaitForSeconds(0.02f);
                y--;
            }
        }

        for (int i = 1; i < bkSize; i++)
        {
            y = bkSize - 1;
            x = i;
            while (x < bkSize)
            {
                StartCoroutine(NextStageEffectBlockOut(y, x));
                y--;
                yield return new WaitForSeconds(0.02f);
                x++;
            }
        }
    }

    /// <summary>
    /// Same diagonal sweep over the new size. Each cell waits until its block is inactive, so a
    /// block never flies in while its previous copy is still leaving; cells with no active block
    /// start at once.
    /// </summary>
    IEnumerator NextStageEffectIn()
    {
        int x = 0;
        int y = 0;
        for (int size = 0; size < gameSize; size++)
        {
            x = 0;
            y = size;
            while (y >= 0)
            {
                while (block[y, x].block.activeSelf)
                {
                    yield return null;
                }
                StartCoroutine(NextStageEffectBlockIn(y, x));
                x++;
                yield return new WaitForSeconds(0.02f);
                y--;
            }
        }

        for (int i = 1; i < gameSize; i++)
        {
            y = gameSize - 1;
            x = i;
            while (x < gameSize)
            {
                while (block[y, x].block.activeSelf)
                {
                    yield return null;
                }
                StartCoroutine(NextStageEffectBlockIn(y, x));
                y--;
                yield return new WaitForSeconds(0.02f);
                x++;
            }
        }

        Manager.Instance.LevelSelectHelpComent();
    }

    /// <summary>
    /// Flies a block toward a point 1000 units right and down, spinning and growing, with a blend
    /// factor that grows by 0.03 per second each frame. Once its x passes 450 it resets rotation
    /// and scale and hides. Its position stays off-grid until NextStageEffectBlockIn or
    /// LevelSelectEffectShowOne restores it through SetGameSize.
    /// </summary>
    IEnumerator NextStageEffectBlockOut(int y, int x)
    {
        RectTransform rect = block[y, x].csRect;

        float speedPos = 0f;
        float inc = 0.03f;

        Vector3 endPosition = new Vector3(rect.localPosition.x + 1000f, rect.localPosition.y - 1000f, rect.localPosition.z);
        Vector2 bkScale = new Vector2(rect.localScale.x, rect.localScale.y);

        // The target is always 1000 units further right, and no grid position starts beyond x =
        // 324, so x always passes 450.
        while (rect.localPosition.x < 450f)
        {
            speedPos += Time.deltaTime * inc;

            rect.Rotate(new Vector3(-1, -1, 0) * (Time.deltaTime * 200f));
            rect.localPosition = Vector3.Lerp(rect.localPosition, endPosition, speedPos);
            rect.localScale = new Vector2(rect.localScale.x + Time.deltaTime * 1f, rect.localScale.y + Time.deltaTime * 1f);
            yield return null;
        }

        rect.localRotation = Quaternion.Euler(0, 0, 0);
        rect.localScale = bkScale;
        block[y, x].block.SetActive(false);
    }

    /// <summary>
    /// Places the cell for the new size, then starts it 450 units up and left at 2.4 times its
    /// scale, already showing the new number. It eases back, spinning fast while far and slower
    /// near the target, and shrinks to normal scale. It ends within 10 units and snaps rotation,
    /// scale and position.
    /// </summary>
    IEnumerator NextStageEffectBlockIn(int y, int x)
    {
        SetGameSize(gameSize, y, x);
        RectTransform rect = block[y, x].csRect;

        Vector3 bkPosition = new Vector3(rect.localPosition.x, rect.localPosition.y, rect.localPosition.z);
        rect.localPosition = new Vector3(rect.localPosition.x - 450f, rect.localPosition.y + 450f, rect.localPosition.z);

        block[y, x].block.SetActive(true);
        ShowLoadDataOfOne(y, x);

        Vector2 bkScale = new Vector2(rect.localScale.x, rect.localScale.y);
        rect.localScale = new Vector2(rect.localScale.x * 2.4f, rect.localScale.y * 2.4f);

        float speedPos = 0f;
        float inc = 0.05f;

        while (rect.localPosition.x + 10 < bkPosition.x)
        {
            speedPos += Time.deltaTime * inc;

            // Within 24 units of the target the spin slows and stops once the y angle is near 5
            // degrees, so the block settles face-on before the snap.
            if (rect.localPosition.x < bkPosition.x - 24f)
            {
                rect.Rotate(new Vector3(-1, -1, 0) * (Time.deltaTime * 300f));
            }
            else
            {
                if (rect.localRotation.eulerAngles.y > 60f)
                    rect.Rotate(new Vector3(-1, -1, 0) * (Time.deltaTime * 600f));
                else if (rect.localRotation.eulerAngles.y > Time.deltaTime * 150f + 5)
                    rect.Rotate(new Vector3(-1, -1, 0) * (Time.deltaTime * 150f));
            }

            if (rect.localScale.x > bkScale.x)
            {
                rect.localScale = new Vector2(rect.localScale.x - Time.deltaTime * 1f, rect.localScale.y - Time.deltaTime * 1f);
            }

            if (rect.localPosition.x + 10 < bkPosition.x)
            {
                rect.localPosition = Vector3.Lerp(rect.localPosition, bkPosition, speedPos);
            }

            yield return null;
        }

        rect.localRotation = Quaternion.Euler(0, 0, 0);
        rect.localScale = bkScale;
        rect.localPosition = new Vector3(bkPosition.x, bkPosition.y, bkPosition.z);
    }

    //LevelSelectORRestartBT
    public void LevelSelectORRestartBT(int level = 0)
    {
        // Button entry that runs the select-or-restart transition as a coroutine.
        StartCoroutine(LevelSelectORRestart(level));
    }
    /// <summary>
    /// Makes level the current level with a column-by-column fade. A different level resets hints
    /// through InitLevel; the same level resets only the direction, so hint markers and hintCount
    /// survive a restart. Old columns fade out with random delays up to 0.6 s, and touch returns
    /// after a fixed 2 s.
    /// </summary>
    IEnumerator LevelSelectORRestart(int level = 0)
    {
        isGameTouch = false;

        if (level != int.Parse(canvasGameUI.transform.Find("Level").Find("Text").GetComponent<Text>().text))
        {
            canvasGameUI.transform.Find("Level").Find("Text").GetComponent<Text>().text = level.ToString();
            InitLevel();
        }
        else
        {
            InitLevelValue();
        }

        // Taken before LoadMapData changes gameSize, so the fade-out covers the old grid.
        int bkGameSize = gameSize;
        LoadMapData();

        float waitTime = 0f;
        for (int x = 0; x < bkGameSize; x++)
        {
            waitTime = Random.Range(0f, 0.6f);
            StartCoroutine(LevelSelectEffectHide(x, bkGameSize, waitTime));
        }

        yield return null;

        //50%기준 새로 시작
        float offset = (bkGameSize * 0.05f) + 0.6f;
        // Columns in both grids are shown by LevelSelectEffectHide after it starts on the fifth
        // row, and columns beyond a smaller new grid are only hidden. Only columns new to a larger
        // grid start here, after an offset of old size x 0.05 + 0.6 s: for an old 9x9 grid, 1.05
        // to 1.65 s.
        for (int x = 0; x < gameSize; x++)
        {
            if (x < bkGameSize)
            {
                continue;
            }

            waitTime = Random.Range(offset, 0.6f + offset);
            StartCoroutine(LevelSelectEffectShow(x, gameSize, waitTime));
        }

        yield return new WaitForSeconds(2f);
        isGameTouch = true;
    }

    /// <summary>
    /// Every level has at least five rows, so the y == 4 hand-off always happens. The last row's
    /// fade is awaited before this coroutine ends.
    /// </summary>
    IEnumerator LevelSelectEffectHide(int x, int size, float waitTime)
    {
        yield return new WaitForSeconds(waitTime);
        for (int y = 0; y < size; y++)
        {
            if (y == size - 1)
            {
                yield return StartCoroutine(LevelSelectEffectHideOne(y, x));
            }
            else
            {
                StartCoroutine(LevelSelectEffectHideOne(y, x));
            }

            yield return new WaitForSeconds(0.05f);

            if (y == 4)
            {
                if (x < gameSize)
                {
                    waitTime = Random.Range(0f, 0.6f);
                    StartCoroutine(LevelSelectEffectShow(x, gameSize, waitTime));
                }
            }
        }
    }

    /// <summary>
    /// Clears the text, fades the back image to transparent in about 0.25 s (speed gains 4 per
    /// second) and hides the block.
    /// </summary>
    IEnumerator LevelSelectEffectHideOne(int y, int x)
    {
        block[y, x].csText.text = string.Empty;
        Image ob = block[y, x].csImage;
        float speed = 0;
        float inc = 4;

        while (speed < 1)
        {
            speed += Time.deltaTime * inc;
            ob.color = Color.Lerp(ob.color, new Color(0, 0, 0, 0), speed);
            yield return null;
        }

        ob.color = new Color(0, 0, 0, 0);
        block[y, x].block.SetActive(false);
    }

    IEnumerator LevelSelectEffectShow(int x, int size, float waitTime)
    {
        yield return new WaitForSeconds(waitTime);
        for (int y = 0; y < size; y++)
        {
            StartCoroutine(LevelSelectEffectShowOne(y, x));
            yield return new WaitForSeconds(0.06f);
        }
    }

    /// <summary>
    /// Positions the cell for the new size and writes its new number and colour first. It keeps
    /// that colour as the target, then fades in from transparent.
    /// </summary>
    IEnumerator LevelSelectEffectShowOne(int y, int x)
    {
        SetGameSize(gameSize, y, x);
        ShowLoadDataOfOne(y, x);
        Color colorBk = block[y, x].csImage.color;

        Image ob = block[y, x].csImage;

        ob.color = new Color(0, 0, 0, 0);
        block[y, x].block.SetActive(true);

        float speed = 0;
        float inc = 4f;

        while (speed < 1)
        {
            speed += Time.deltaTime * inc;
            ob.color = Color.Lerp(ob.color, colorBk, speed);
            yield return null;
        }

        ob.color = colorBk;
    }

    /// <summary>
    /// Maps numbers 1 to 9 to the cNum colour set; anything else gives red.
    /// </summary>
    Color GetNumberBlockColor(int num)
    {
        switch (num)
        {
            case 1:
                return ColorT.cNum1;
            case 2:
                return ColorT.cNum2;
            case 3:
                return ColorT.cNum3;
            case 4:
                return ColorT.cNum4;
            case 5:
                return ColorT.cNum5;
            case 6:
                return ColorT.cNum6;
            case 7:
                return ColorT.cNum7;
            case 8:
                return ColorT.cNum8;
            case 9:
                return ColorT.cNum9;
            default:
                return Color.red;
        }
    }

    /// <summary>
    /// The c2 colour set used for numbered blocks in this class; values outside 1 to 9, such as -1,
    /// give red.
    /// </summary>
    Color GetNumberBlockColor2(int num)
    {
        switch (num)
        {
            case 1:
                return ColorT.c2Num1;
            case 2:
                return ColorT.c2Num2;
            case 3:
                return ColorT.c2Num3;
            case 4:
                return ColorT.c2Num4;
            case 5:
                return ColorT.c2Num5;
            case 6:
                return ColorT.c2Num6;
            case 7:
                return ColorT.c2Num7;
            case 8:
                return ColorT.c2Num8;
            case 9:
                return ColorT.c2Num9;
            default:
                return Color.red;
        }
    }

    //hint

    public void ShowHint()
    {
        // At zero the call only refills through HintRemainCheck, which returns false, and no
        // marker is placed.
        if (SaveData.hintRemain == 0)
        {
            HintRemainCheck();
            return;
        }

        // Scans cells row by row for the first whose hint digits include hintCount. A hint above
        // 100 holds three ordinals (hundreds, tens, units), one above 10 holds two, and any other
        // holds one. Example: 132 makes the cell the 1st, 3rd and 2nd hint; 25 the 2nd and 5th. A
        // match ends the call even if no hint could be paid for; if no cell has the ordinal,
        // nothing is spent.
        for (int y = 0; y < gameSize; y++)
        {
            for (int x = 0; x < gameSize; x++)
            {
                if (block[y, x].hint == -1)
                {
                    continue;
                }

                if (block[y, x].hint > 100)
                {
                    //hint 1
                    if (hintCount == block[y, x].hint / 100)
                    {
                        if (HintRemainCheck())
                        {
                            HintSort(y, x, (block[y, x].hint / 100).ToString());
                            hintCount++;
                        }
                        return;
                    }

                    //hint 2
                    if (hintCount == block[y, x].hint % 100 / 10)
                    {
                        if (HintRemainCheck())
                        {
                            HintSort(y, x, (block[y, x].hint % 100 / 10).ToString());
                            hintCount++;
                        }
                        return;
                    }

                    //hint 3
                    if (hintCount == block[y, x].hint % 100 % 10)
                    {
                        if (HintRemainCheck())
                        {
                            HintSort(y, x, (block[y, x].hint % 100 % 10).ToString());
                            hintCount++;
                        }
                        return;
                    }
                }
                else if (block[y, x].hint > 10)
                {
                    //hint 1
                    if (hintCount == block[y, x].hint / 10)
                    {
                        if (HintRemainCheck())
                        {
                            HintSort(y, x, (block[y, x].hint / 10).ToString());
                            hintCount++;
                        }
                        return;
                    }

                    //hint 2
                    if (hintCount == block[y, x].hint % 10)
                    {
                        if (HintRemainCheck())
                        {
                            HintSort(y, x, (block[y, x].hint % 10).ToString());
                            hintCount++;
                        }
                        return;
                    }
                }
                else
                {
                    //hint 
                    if (hintCount == block[y, x].hint)
                    {
                        if (HintRemainCheck())
                        {
                            HintSort(y, x, (block[y, x].hint).ToString());
                            hintCount++;
                        }
                        return;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Fills the first free marker of hint1 and hint2, or overwrites hint3 when both are in use,
    /// and flashes it. A running flash is stopped first because every flash moves the shared
    /// HintImageHigh.
    /// </summary>
    private void HintSort(int y, int x, string hint)
    {
        if (coHint != null)
        {
            StopCoroutine(coHint);
        }

        if (block[y, x].csHint1.gameObject.activeSelf == false)
        {
            block[y, x].csHint1.Find("Text").GetComponent<Text>().text = hint;
            block[y, x].csHint1.gameObject.SetActive(true);

            coHint = HintHighlight(block[y, x].csHint1.gameObject.transform);
            StartCoroutine(coHint);
            return;
        }

        if (block[y, x].csHint2.gameObject.activeSelf == false)
        {
            block[y, x].csHint2.Find("Text").GetComponent<Text>().text = hint;
            block[y, x].csHint2.gameObject.SetActive(true);

            coHint = HintHighlight(block[y, x].csHint2.gameObject.transform);
            StartCoroutine(coHint);
            return;
        }

        block[y, x].csHint3.Find("Text").GetComponent<Text>().text = hint;
        block[y, x].csHint3.gameObject.SetActive(true);

        coHint = HintHighlight(block[y, x].csHint3.gameObject.transform);
        StartCoroutine(coHint);
    }

    /// <summary>
    /// Moves the shared HintImageHigh onto the marker, fades it from clear to white and back (about
    /// 0.25 s each at 4 per second), then hides it.
    /// </summary>
    IEnumerator HintHighlight(Transform tran)
    {
        Transform tranImage = canvasGameUI.transform.Find("HintImageHigh");
        tranImage.position = tran.position;
        Image image = tranImage.GetComponent<Image>();
        Color colorA = new Color(1, 1, 1, 0);
        image.color = colorA;
        tranImage.gameObject.SetActive(true);

        float speed = 0;
        float inc = 4f;

        while (speed < 1)
        {
            speed += Time.deltaTime * inc;
            image.color = Color.Lerp(image.color, Color.white, speed);
            yield return null;
        }
        image.color = Color.white;

        speed = 0;
        while (speed < 1)
        {
            speed += Time.deltaTime * inc;
            image.color = Color.Lerp(image.color, colorA, speed);
            yield return null;
        }

        tranImage.gameObject.SetActive(false);
    }

    /// <summary>
    /// Pays for one hint. Below 1 it shows an interstitial, adds hintLevel to the stock, saves and
    /// returns false, so that call places no marker. Otherwise it takes one, resets the stock to 99
    /// whenever hintAd is off, saves, calls SetLanguegeHavePoint and returns true.
    /// </summary>
    bool HintRemainCheck()
    {
        if (SaveData.hintRemain < 1)//광고
        {
            GameObject.Find("ManagerAd").GetComponent<AdMopInterstitial>().ShowInterstitialAd();
            SaveData.hintRemain += SaveData.hintLevel;
            SaveManager.Instance.SaveToConsole();
            Manager.Instance.SetLanguegeHavePoint();
            return false;
        }
        else
        {
            SaveData.hintRemain -= 1;

            if(!SaveData.hintAd)
            {
                SaveData.hintRemain = 99;
            }

            SaveManager.Instance.SaveToConsole();
            Manager.Instance.SetLanguegeHavePoint();
            return true;
        }
    }

    /// <summary>
    /// Writes each cell's number and colour, or blank text and c2Default for -1; ShowLoadDataOfOne
    /// does the same for one cell during the entry effects.
    /// </summary>
    void ShowLoadData()
    {
        for (int y = 0; y < gameSize; y++)
        {
            for (int x = 0; x < gameSize; x++)
            {
                if (block[y, x].num != -1)
                {
                    block[y, x].csText.text = block[y, x].num.ToString();
                    block[y, x].csImage.color = GetNumberBlockColor2(block[y, x].num);
                }
                else
                {
                    block[y, x].csText.text = string.Empty;
                    block[y, x].csImage.color = ColorT.c2Default;
                }
            }
        }
    }

    void ShowLoadDataOfOne(int y, int x)
    {
        if (block[y, x].num != -1)
        {
            block[y, x].csText.text = block[y, x].num.ToString();
            block[y, x].csImage.color = GetNumberBlockColor2(block[y, x].num);
        }
        else
        {
            block[y, x].csText.text = string.Empty;
            block[y, x].csImage.color = ColorT.c2Default;
        }
    }

    /// <summary>
    /// Steps the current level by one. An i of 1 moves forward only while below the best level; any
    /// other value moves back only while above 1. The test input is cleared first because
    /// LoadMapData prefers a filled input over the label.
    /// </summary>
    public void LevelSelect(int i)
    {
        Text txt = canvasGameUI.transform.Find("Level").Find("Text").GetComponent<Text>();
        int num = int.Parse(txt.text);

        //레벨입력 초기화
        if(canvasTest != null)
        {
            canvasTest.transform.Find("LoadLevelText").GetComponent<InputField>().text = string.Empty;
        }

        if (i == 1)
        {
            if (num < SaveData.bestLevel)
            {
                txt.text = (num + 1).ToString();
                LoadLevel();
            }
        }
        else
        {
            if (num > 1)
            {
                txt.text = (num - 1).ToString();
                LoadLevel();
            }
        }

    }

    /// <summary>
    /// Grid coordinate pair, row first, used in the event lists.
    /// </summary>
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
    /// Side of the tapped cell that a ring cell lies on; it picks the flip in RunWave and the edges
    /// ShowNewsHightlight shows.
    /// </summary>
    public enum News
    {
        Top,
        Bot,
        Left,
        Right,
        TL,
        TR,
        BL,
        BR,
    }

    /// <summary>
    /// Cached components for one block, plus its level state. num is 1 to 9, or -1 for empty. hint
    /// packs up to three hint ordinals as digits, or -1. waveOrder is the ring number, 0 for the
    /// tapped cell and -1 when unset. eventNum is -1, a 100-range id for equal numbers or a
    /// 200-range id for a run.
    /// </summary>
    public struct SBlock
    {
        public GameObject block;
        public RectTransform csRect;
        public Text csText;
        public RectTransform csTextRect;
        public Image csImage;
        public Image csImageFront;
        public RectTransform csMaskRect;
        public BlockHandler csBlockHandler;
        public Transform csHint1;
        public Transform csHint2;
        public Transform csHint3;
        public Transform csTop;
        public Transform csBot;
        public Transform csLeft;
        public Transform csRight;
        public SpriteRenderer csTopImage;
        public SpriteRenderer csBotImage;
        public SpriteRenderer csLeftImage;
        public SpriteRenderer csRightImage;
        public int num;
        public SpecialType type;
        public int hint;
        public int waveOrder;
        public News news;
        public int eventNum;
    }
}
