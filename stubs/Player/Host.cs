// Stand-in for the Unity player (the host program): it plays Unity's part for the game's one scene.
// It makes the scene's camera and root object with IngameMain, runs the engine stand-in's frame loop at a fixed
// step and carries out typed commands (wait, click, drag, slide, back, screen, quit).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using UnityEngine;

public class Host
{
    public const float STEP = 1f / 30f;

    public GameObject _root;
    public Action<string> _print = Console.WriteLine;
    Dictionary<int, string> _shownToast = new Dictionary<int, string>();

    public GameScene _gameScene { get { return GameGlobal.Instance._gameScene; } }

    public void Start(int seed)
    {
        EngineLoop.Reset();
        UnityEngine.Random.InitState(seed);
        new GameObject("Main Camera").AddComponent<Camera>();
        _root = new GameObject("IngameMain");
        _root.AddComponent<IngameMain>();
        Frame();
    }

    public void Frame()
    {
        EngineLoop.Frame(STEP);
        PrintToasts();
    }

    //S초 동안 (현재 시간 배율로) 진행
    public void Wait(float sec)
    {
        for (float t = 0f; t < sec; t += STEP)
        {
            Frame();
        }
    }

    public static string GetPath(GameObject go, GameObject from = null)
    {
        string path = go.name;
        for (Transform tr = go.transform.parent; tr != null && (from == null || tr.gameObject != from); tr = tr.parent)
        {
            path = tr.name + "/" + path;
        }
        return path;
    }

    public GameObject FindNode(string path, Func<GameObject, bool> match)
    {
        return EngineLoop.Objects
            .Where(go => go.activeInHierarchy && match(go))
            .Where(go => { string p = GetPath(go); return p == path || p.EndsWith("/" + path); })
            .OrderByDescending(go => go.GetInstanceID())
            .FirstOrDefault();
    }

    public bool Click(string path)
    {
        GameObject go = FindNode(path, x => x.GetComponent<UIEventListener>() != null && x.GetComponent<UIEventListener>().onClick != null);
        if (go == null)
        {
            _print("no button: " + path);
            return false;
        }
        // Calls onClick directly, with no press or release events as NGUI's own input would send.
        go.GetComponent<UIEventListener>().onClick(go);
        Frame();
        return true;
    }

    public bool Slide(string path, float value)
    {
        GameObject go = FindNode(path, x => x.GetComponent<UISlider>() != null);
        if (go == null)
        {
            _print("no slider: " + path);
            return false;
        }
        go.GetComponent<UISlider>().value = value;
        Frame();
        return true;
    }

    //블록 A의 유닛을 블록 B로 끌어다 놓는다
    public bool Drag(int from, int to)
    {
        Block blockFrom = _gameScene._map.GetBlock(from);
        Block blockTo = _gameScene._map.GetBlock(to);
        if (blockFrom == null || blockTo == null || blockFrom._unit == null)
        {
            _print("no unit on block " + from);
            return false;
        }
        if (InputManager.Instance._lock)
        {
            _print("touch locked: a popup is open");
            return false;
        }

        GameObject collider = blockFrom._unit.transform.Find("collider").gameObject;
        UIEventListener listener = UIEventListener.Get(collider);
        Input.SetMouseButton(0, true);
        Input.mousePosition = InputManager.Instance._camera.WorldToScreenPoint(blockFrom._tr.position);
        Frame();
        // Only drag start and end are sent. onDrag never fires, unlike NGUI, which reports each
        // move.
        listener.onDragStart(collider);
        Input.mousePosition = InputManager.Instance._camera.WorldToScreenPoint(blockTo._tr.position);
        Wait(0.3f);
        listener.onDragEnd(collider);
        Input.SetMouseButton(0, false);
        Wait(1f);
        return true;
    }

    public void Back()
    {
        Input.PressKey(KeyCode.Escape);
        Frame();
    }

    public void Quit()
    {
        // Sends only a pause, as Unity does when the app goes to the background. OnApplicationQuit
        // is not sent.
        EngineLoop.SendApplicationPause(true);
    }

    public string Screen()
    {
        StringBuilder sb = new StringBuilder();
        GameObject ui = _gameScene._ui.gameObject;
        foreach (Transform tr in ui.GetComponentsInChildren<Transform>(false))
        {
            if (Mathf.Abs(tr.position.x) > 10000f)
            {
                continue;
            }
            string path = GetPath(tr.gameObject, ui);
            UILabel label = tr.GetComponent<UILabel>();
            UISprite sprite = tr.GetComponent<UISprite>();
            UIProgressBar bar = tr.GetComponent<UIProgressBar>();
            if (label != null && string.IsNullOrEmpty(label.text) == false)
            {
                sb.AppendLine(path + " = " + label.text);
            }
            else if (bar != null)
            {
                sb.AppendLine(path + " [" + bar.value.ToString("0.00") + "]");
            }
            else if (sprite != null)
            {
                sb.AppendLine(path + " (" + sprite.spriteName + ")");
            }
        }
        sb.Append("board:");
        foreach (Block block in _gameScene._map._lstBlock)
        {
            if (block._unit != null)
            {
                sb.Append(" " + block._index + ":" + block._unit._level);
            }
        }
        sb.Append(" | enemies: " + _gameScene._lstEnemy.Count(x => _gameScene.IsAlive(x)));
        return sb.ToString();
    }

    void PrintToasts()
    {
        foreach (GameObject go in EngineLoop.Objects.ToList())
        {
            UILabel label = null;
            if (go.GetComponent<Popup_Toast>() != null)
            {
                label = go.transform.Find("label").GetComponent<UILabel>();
            }
            else if (go.GetComponent<Popup_Wallet>() != null)
            {
                label = go.transform.Find("AnchorTop/pivot/label").GetComponent<UILabel>();
            }
            if (label == null || go.activeInHierarchy == false)
            {
                continue;
            }
            string shown;
            if (_shownToast.TryGetValue(go.GetInstanceID(), out shown) && shown == label.text)
            {
                continue;
            }
            _shownToast[go.GetInstanceID()] = label.text;
            _print("[toast] " + label.text);
        }
    }

    //한 줄 명령. quit이면 false
    public bool Command(string line)
    {
        string[] words = line.Trim().Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0 || words[0].StartsWith("#"))
        {
            return true;
        }
        try
        {
            switch (words[0])
            {
                case "wait": Wait(float.Parse(words[1], System.Globalization.CultureInfo.InvariantCulture)); break;
                case "click": Click(words[1]); break;
                case "drag": Drag(int.Parse(words[1]), int.Parse(words[2])); break;
                case "slide": Slide(words[1], float.Parse(words[2], System.Globalization.CultureInfo.InvariantCulture)); break;
                case "back": Back(); break;
                case "screen": _print(Screen()); break;
                case "quit": return false;
                default: _print("commands: wait S | click PATH | drag A B | slide PATH V | back | screen | quit"); break;
            }
        }
        catch (IndexOutOfRangeException)
        {
            _print("missing argument: " + line);
        }
        catch (FormatException)
        {
            _print("bad number: " + line);
        }
        return true;
    }
}
