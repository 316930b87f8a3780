// The host's part (what the engine and the scene file would do): builds the scene of
// shared/PLAN.md, runs its frames and carries out the player's commands.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using GooglePlayGames.BasicApi.SavedGame;

namespace Player
{
    public static class Host
    {
        static readonly string[] closedAtStart =
        {
            "LevelSelectWindow", "UpgradeWindow", "ShopWindow", "SettingWindow", "TutorialsWindow", "ClearWindow",
            "RateMsgWindow", "ServerMsgWindow", "EndingMsgWindow", "PopupBG", "HintImageHigh", "Level/help",
            "UpgradeWindow/NoGoldMSG", "ShopWindow/ButtonFreeGold/pop", "ShopWindow/ButtonFreeGold/TextTime", "ClearWindow/Bonus",
        };

        /// <summary>
        /// A fresh scene: the data folder (holding 4.Etc), the PlayerPrefs file and the saved-game
        /// folder, then Awake of every script and the first frame.
        /// </summary>
        public static void Build(bool editor, string dataPath, string prefsFile, string savesFolder)
        {
            EngineLoop.Reset();
            Application.dataPath = dataPath;
            PlayerPrefs.UseFile(prefsFile);
            SavedGameFolder.path = savesFolder;
            TextAsset mapData = new TextAsset(File.ReadAllText(Path.Combine(dataPath, "4.Etc", "MapData.txt")));
            TextAsset languageData = new TextAsset(File.ReadAllText(Path.Combine(dataPath, "4.Etc", "Language.txt")));

            GameObject canvasGameUI = new GameObject("CanvasGameUI");
            Transform ui = canvasGameUI.transform;
            ui.Find("TutorialsWindow").gameObject.AddComponent<TutorialsManager>();
            Digits(ui.Find("ClearWindow").Find("RandomGold"));
            Digits(ui.Find("UpgradeWindow").Find("ButtonClearGold").Find("min_gold"));
            Digits(ui.Find("UpgradeWindow").Find("ButtonClearGold").Find("max_gold"));
            foreach (string button in new[] { "Reset", "Hint", "Upgrade", "Shop" })
            {
                ui.Find(button).gameObject.AddComponent<ButtonAnimation>();
            }
            foreach (string button in new[] { "ShopWindow/ButtonReset", "ShopWindow/ButtonHint", "ShopWindow/ButtonAD", "ShopWindow/ButtonFreeGold", "UpgradeWindow/ButtonReset", "UpgradeWindow/ButtonHint", "UpgradeWindow/ButtonClearGold" })
            {
                Grow(ui, button).gameObject.AddComponent<ButtonNormalAnimation>();
            }
            Transform languages = ui.Find("SettingWindow").Find("ToggleGroup");
            ToggleGroup group = languages.gameObject.AddComponent<ToggleGroup>();
            languages.Find("ToggleKor").GetComponent<Toggle>().group = group;
            languages.Find("ToggleEng").GetComponent<Toggle>().group = group;
            foreach (string window in closedAtStart)
            {
                Grow(ui, window).gameObject.SetActive(false);
            }
            new GameObject("CanvasGame");
            if (editor)
            {
                new GameObject("CanvasMap").transform.Find("HintCount").Find("Text").GetComponent<Text>().text = "1";
                new GameObject("CanvasTest");
            }

            GameObject manager = new GameObject("Manager");
            manager.AddComponent<Manager>().levelBTOrigin = Prefab("LevelBT", typeof(LevelBTHandler), "Text", "Image");
            manager.AddComponent<Language>().languageData = languageData;
            MapCreate mapCreate = manager.AddComponent<MapCreate>();
            mapCreate.blockOrigin = Prefab("MapBlock", typeof(MapBlockhandler), "Text", "hint1/Text", "hint2/Text", "hint3/Text");
            mapCreate.mapData = mapData;

            BlockController blockController = new GameObject("BlockController").AddComponent<BlockController>();
            GameObject cell = Prefab("Block", typeof(BlockHandler), "Text", "Block/mask", "BlockFront", "hint1/Text", "hint2/Text", "hint3/Text", "t", "b", "l", "r");
            // The mask rests at 315 degrees in the scene.
            cell.transform.Find("Block").Find("mask").localRotation = Quaternion.Euler(0f, 0f, 315f);
            blockController.blockOrigin = cell;
            blockController.particleBlockOrigin = Prefab("Particle", typeof(ParticleSystem));
            blockController.mapData = mapData;

            new GameObject("SaveManager").AddComponent<SaveManager>();
            GameObject sound = new GameObject("SoundManager");
            foreach (string source in new[] { "music", "slide", "match", "noMatch", "uiTouch", "gold", "goldslot" })
            {
                sound.transform.Find(source).gameObject.AddComponent<AudioSource>();
            }
            // The music source plays on awake, as the scene's does.
            sound.transform.Find("music").GetComponent<AudioSource>().Play();
            sound.AddComponent<SoundManager>();

            GameObject ad = new GameObject("ManagerAd");
            ad.AddComponent<AdMopBanner>();
            ad.AddComponent<AdMopInterstitial>();
            ad.AddComponent<AdMopReward>();
            ad.AddComponent<Purchaser>();
            GameObject etc = new GameObject("ManagerETC");
            etc.AddComponent<GoldRandomCountDown>();
            etc.AddComponent<GoldChangeAnimation>();

            EngineLoop.Frame();
        }

        static void Digits(Transform display)
        {
            for (int i = 0; i < 4; i++)
            {
                display.Find("digit" + i).gameObject.AddComponent<Text>();
            }
        }

        static Transform Grow(Transform from, string path)
        {
            foreach (string part in path.Split('/'))
            {
                from = from.Find(part);
            }
            return from;
        }

        /// <summary>An object that scripts copy, kept out of the scene as a prefab is.</summary>
        static GameObject Prefab(string name, Type component, params string[] children)
        {
            GameObject go = new GameObject(name);
            foreach (string child in children)
            {
                Grow(go.transform, child);
            }
            go.AddComponent(component);
            // Taken off the roots, it is out of reach of Lookup, All and Board, as a prefab asset
            // is not in the scene, though its component was still added.
            GameObject.roots.Remove(go);
            return go;
        }

        public static void Frames(int count)
        {
            for (int i = 0; i < count; i++)
            {
                EngineLoop.Frame();
            }
        }

        public static void Wait(float seconds)
        {
            // Seconds become whole frames at 60 a second rather than real time passing: Wait(0.5f)
            // runs 30 frames, and a wait under 1/120 second rounds to no frame.
            Frames((int)Math.Round(seconds * 60f));
        }

        // ----------------------------------------------------------------- reading the scene

        /// <summary>The object at PATH (root/child/...), active or not, or null.</summary>
        public static GameObject Lookup(string path)
        {
            string[] parts = path.Split('/');
            GameObject go = GameObject.roots.Find(g => g.name == parts[0]);
            for (int i = 1; i < parts.Length && go != null; i++)
            {
                Transform t = go.transform.children.Find(c => c.gameObject.name == parts[i]);
                go = t == null ? null : t.gameObject;
            }
            return go;
        }

        public static IEnumerable<GameObject> All()
        {
            Stack<Transform> todo = new Stack<Transform>(GameObject.roots.Select(g => g.transform).Reverse());
            while (todo.Count > 0)
            {
                Transform t = todo.Pop();
                yield return t.gameObject;
                for (int i = t.childCount - 1; i >= 0; i--)
                {
                    todo.Push(t.GetChild(i));
                }
            }
        }

        /// <summary>The scene's first component of that type name.</summary>
        public static Component Find(string typeName)
        {
            // All walks inactive objects too, so this can return a component whose object is off,
            // which Object.FindObjectOfType skips by default.
            return All().SelectMany(g => g.components).FirstOrDefault(c => c.GetType().Name == typeName);
        }

        /// <summary>The board as shown: a row a line, numbers and '.' for empty cells.</summary>
        public static string[] Board()
        {
            return Cells<BlockHandler>("CanvasGame", h => h.Y, h => h.X);
        }

        static string[] Cells<T>(string canvas, Func<T, int> y, Func<T, int> x) where T : Component
        {
            List<T> cells = CellsOf<T>(canvas).ToList();
            int size = cells.Count == 0 ? 0 : cells.Max(c => Math.Max(y(c), x(c))) + 1;
            char[][] rows = Enumerable.Range(0, size).Select(i => Enumerable.Repeat('.', size).ToArray()).ToArray();
            foreach (T c in cells)
            {
                string text = c.transform.Find("Text").GetComponent<Text>().text;
                rows[y(c)][x(c)] = text.Length == 1 ? text[0] : '.';
            }
            return rows.Select(r => string.Join(" ", r)).ToArray();
        }

        static IEnumerable<T> CellsOf<T>(string canvas) where T : Component
        {
            GameObject root = Lookup(canvas);
            if (root == null)
            {
                return Enumerable.Empty<T>();
            }
            return root.transform.children.Where(t => t.gameObject.activeInHierarchy).Select(t => t.GetComponent<T>()).Where(c => c != null);
        }

        public static string Describe(GameObject go)
        {
            List<string> parts = new List<string> { go.name, go.activeSelf ? "active" : "inactive" };
            foreach (Component c in go.components)
            {
                switch (c)
                {
                    case Text t: parts.Add("text=\"" + t.text + "\" color=" + t.color); break;
                    case Image i: parts.Add("image=" + i.color); break;
                    case Button b: parts.Add("button.interactable=" + b.interactable); break;
                    case Toggle t: parts.Add("toggle.isOn=" + t.isOn); break;
                    case InputField f: parts.Add("input=\"" + f.text + "\""); break;
                    case Dropdown d: parts.Add("dropdown=" + d.value); break;
                    case ScrollRect s: parts.Add("scroll=" + s.verticalNormalizedPosition.ToString(CultureInfo.InvariantCulture)); break;
                    case AudioSource a: parts.Add("audio.playing=" + a.isPlaying); break;
                    case RectTransform r: parts.Add("scale=" + r.localScale); break;
                    case MonoBehaviour m: parts.Add(m.GetType().Name); break;
                }
            }
            return string.Join(" ", parts);
        }

        // ----------------------------------------------------------------- input

        static void Pointer(GameObject go, bool down)
        {
            foreach (Component c in go.components.ToArray())
            {
                if (down && c is IPointerDownHandler d)
                {
                    // Each pointer handler on this object gets an empty PointerEventData directly;
                    // Unity's event system would raycast from a screen position to pick the object
                    // and pass the event up to the nearest parent that handles it.
                    d.OnPointerDown(new PointerEventData());
                }
                if (!down && c is IPointerUpHandler u)
                {
                    u.OnPointerUp(new PointerEventData());
                }
            }
        }

        /// <summary>Press and release a board cell (or, with editor, a map editor cell).</summary>
        public static bool Tap(int y, int x, bool editor = false)
        {
            Component cell = editor
                ? (Component)CellsOf<MapBlockhandler>("CanvasMap").FirstOrDefault(h => h.Y == y && h.X == x)
                : CellsOf<BlockHandler>("CanvasGame").FirstOrDefault(h => h.Y == y && h.X == x);
            if (cell == null)
            {
                return false;
            }
            // Down and up fall in the same frame, before one frame runs, whereas a real touch
            // spans frames; Press puts a frame between them.
            Pointer(cell.gameObject, true);
            Pointer(cell.gameObject, false);
            EngineLoop.Frame();
            return true;
        }

        /// <summary>Press, a frame, release, a frame.</summary>
        public static bool Press(string path)
        {
            GameObject go = Lookup(path);
            if (go == null || !go.activeInHierarchy)
            {
                return false;
            }
            Pointer(go, true);
            EngineLoop.Frame();
            Pointer(go, false);
            EngineLoop.Frame();
            return true;
        }

        // The scene's buttons that the game switches off, by the method each is wired to.
        static readonly Dictionary<string, string> wiredButtons = new Dictionary<string, string>
        {
            { "Manager.ButtonReset", "CanvasGameUI/Reset" },
            { "Manager.ShopWindowFreeGold", "CanvasGameUI/ShopWindow/ButtonFreeGold" },
            { "Purchaser.BuyAdBlocReset", "CanvasGameUI/ShopWindow/ButtonReset" },
            { "Purchaser.BuyAdBlocHint", "CanvasGameUI/ShopWindow/ButtonHint" },
            { "Purchaser.BuyAdBlocBanner", "CanvasGameUI/ShopWindow/ButtonAD" },
            { "TutorialsManager.ButtonLeft", "CanvasGameUI/TutorialsWindow/miniBar/left" },
            { "TutorialsManager.ButtonRight", "CanvasGameUI/TutorialsWindow/miniBar/right" },
        };

        // Reached only through a paid purchase (Purchaser.ProcessPurchase), never by a button.
        static readonly string[] storeOnly = { "Manager.AdRemoveReset", "Manager.AdRemoveHint", "Manager.AdRemoveBanner" };

        /// <summary>
        /// What a click on the button wired to Type.Method does: call it on the scene's component,
        /// unless that button is off. Methods that only the store reaches are refused.
        /// </summary>
        public static object Call(string typeName, string methodName, params string[] args)
        {
            Component target = Find(typeName);
            if (target == null)
            {
                throw new ArgumentException("no " + typeName + " in the scene");
            }
            string name = typeName + "." + methodName;
            GameObject button = wiredButtons.TryGetValue(name, out string path) ? Lookup(path) : null;
            object result;
            if (storeOnly.Contains(name))
            {
                result = name + " is granted only by the store, after a paid purchase";
            }
            else if (button != null && !button.GetComponent<Button>().interactable)
            {
                result = "the button " + path + " is off: nothing happens";
            }
            else
            {
                // The first public method with that name and argument count is taken, inherited
                // ones included, and each word is converted with the invariant culture, so "call
                // Type.Method 2.5" passes 2.5 to a float parameter; a real button runs its onClick
                // listeners with their stored arguments instead.
                MethodInfo method = target.GetType().GetMethods().First(m => m.Name == methodName && m.GetParameters().Length == args.Length);
                object[] values = method.GetParameters().Select((p, i) => Convert.ChangeType(args[i], p.ParameterType, CultureInfo.InvariantCulture)).ToArray();
                result = method.Invoke(target, values);
            }
            EngineLoop.Frame();
            return result;
        }

        /// <summary>Click the level-select button of that level.</summary>
        public static bool ClickLevel(int level)
        {
            LevelBTHandler button = All().Select(g => g.GetComponent<LevelBTHandler>())
                .FirstOrDefault(b => b != null && b.gameObject.activeInHierarchy && b.transform.Find("Text").GetComponent<Text>().text == level.ToString());
            if (button == null)
            {
                return false;
            }
            button.ButtonRun();
            EngineLoop.Frame();
            return true;
        }

        /// <summary>The InputField text, Toggle isOn or Dropdown value at PATH.</summary>
        public static bool Set(string path, string value)
        {
            GameObject go = Lookup(path);
            if (go == null)
            {
                return false;
            }
            foreach (Component c in go.components)
            {
                switch (c)
                {
                    case InputField f: f.text = value; break;
                    case Toggle t: t.isOn = bool.Parse(value); break;
                    case Dropdown d: d.value = int.Parse(value); break;
                }
            }
            EngineLoop.Frame();
            return true;
        }

        public static void Key(KeyCode key, bool? pressed)
        {
            // With pressed null the key is down for exactly one frame and then released without a
            // further frame; hold and release set it and leave it so.
            Input.SetKey(key, pressed ?? true);
            EngineLoop.Frame();
            if (pressed == null)
            {
                Input.SetKey(key, false);
            }
        }

        // ----------------------------------------------------------------- commands

        /// <summary>Carries out one command line of the player; what it prints goes to output.</summary>
        public static void Execute(string line, TextWriter output)
        {
            string[] w = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
            if (w.Length == 0)
            {
                return;
            }
            bool ok = true;
            switch (w[0])
            {
                case "wait":
                    Wait(float.Parse(w[1], CultureInfo.InvariantCulture));
                    break;
                case "tap":
                case "edit":
                    ok = Tap(int.Parse(w[1]), int.Parse(w[2]), w[0] == "edit");
                    break;
                case "hold":
                case "release":
                case "key":
                    Key(Enum.Parse<KeyCode>(w[1]), w[0] == "key" ? (bool?)null : w[0] == "hold");
                    break;
                case "call":
                    string[] tm = w[1].Split('.');
                    object result = Call(tm[0], tm[1], w.Skip(2).ToArray());
                    if (result != null)
                    {
                        output.WriteLine(result);
                    }
                    break;
                case "level":
                    ok = ClickLevel(int.Parse(w[1]));
                    break;
                case "press":
                    ok = Press(w[1]);
                    break;
                case "set":
                    ok = Set(w[1], string.Join(" ", w.Skip(2)));
                    break;
                case "show":
                    GameObject go = Lookup(w[1]);
                    ok = go != null;
                    if (ok)
                    {
                        Show(go, 0, output);
                    }
                    break;
                case "board":
                    foreach (string row in Board())
                    {
                        output.WriteLine(row);
                    }
                    break;
                default:
                    output.WriteLine("unknown command: " + w[0]);
                    break;
            }
            if (!ok)
            {
                output.WriteLine("nothing at " + string.Join(" ", w.Skip(1)) + " (or not active)");
            }
        }

        static void Show(GameObject go, int depth, TextWriter output)
        {
            output.WriteLine(new string(' ', depth * 2) + Describe(go));
            foreach (Transform child in go.transform.children)
            {
                Show(child.gameObject, depth + 1, output);
            }
        }
    }
}
