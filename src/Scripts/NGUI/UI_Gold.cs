/*
 * Flies a gold amount label from one world point to another along a quadratic Bezier curve with a
 * random bend, over SINKING_TIME seconds. It then parks the object and passes the amount to _cb.
 * Create instantiates it, Initialize sets the endpoints and starts SINKING, and Update advances it
 * until SetState(NONE) disables it.
 */
using UnityEngine;

public class UI_Gold : MonoBehaviour 
{
    public enum STATE
    {
        NONE,
        DROP,
        WAIT,
        SINKING
    }

    public UILabel _lbl;
    public Animation _ani;
    public double _gold;

    Vector3 _from;
    Vector3 _to;
    Vector3 _bezierP1;

    float _elapsed;
    const float SINKING_TIME = 1f;

    public Transform _tr;
    bool _bindComponent;
    public System.Action<double> _cb;

    public STATE _state { get; private set; }

    public static UI_Gold Create(GameObject goParent)
    {
        string path = "Prefab/UI/UI_Gold";
        GameObject go = ResourceManager.Instantiate(path, goParent);
        UI_Gold item = go.AddComponent<UI_Gold>();
        item._tr = go.transform;
        return item;
    }

    void BindComponent()
    {
        _ani = util.GetComponent<Animation>(gameObject, "ani");
        _lbl = util.GetComponent<UILabel>(gameObject, "ani/label");
    }

    public void Initialize(double gold, Vector3 from, Vector3 to)
    {
        if (_bindComponent == false)
        {
            BindComponent();
            _bindComponent = true;
        }

        enabled = true;

        // World positions become local ones by placing the transform at each point and reading
        // localPosition; from is set last, so the object ends up there.
        _tr.position = to;
        _to = _tr.localPosition;

        _tr.position = from;
        _from = _tr.localPosition;

        _gold = gold;

        SetState(STATE.SINKING);
    }

    public void SetState(STATE state)
    {
        _state = state;

        if (state == STATE.SINKING)
        {
            _elapsed = 0f;
            SetRandomBezierPoint();
            _tr.localPosition = _bezierP1;
            enabled = true;
        }
        else if (state == STATE.NONE)
        {
            enabled = false;
            util.MoveToAndromeda(_tr);
        }
    }

    void SetRandomBezierPoint()
    {
        // The control point takes a height somewhere between the endpoints and an x offset of up
        // to one endpoint distance either side of from. Example: from (0,0) and to (0,100) give y
        // in 0..100 and x in -100..100.
        float earlyY = Vector3.Lerp(_from, _to, Random.Range(0f, 1f)).y;
        float between2Dist = Vector3.Distance(_from, _to);

        float x = _from.x + Random.Range(-1f, 1f) * between2Dist;
        _bezierP1 = new Vector3(x, earlyY, 0f);
    }

    void Update()
    {
        // The ratio uses the time before this frame is added, so the first frame is drawn at ratio
        // 0 and the last at ratio 1 or more.
        float ratio = _elapsed / SINKING_TIME;

        _tr.localPosition = util.LerpBezier2(_from, _bezierP1, _to, ratio);

        if (ratio >= 1f)
        {
            enabled = false;
            SetState(STATE.NONE);
            if (_cb != null)
                _cb(_gold);
        }
        _elapsed += Time.deltaTime;
    }
}
