/*
 * Shows a tutorial while time is paused, as child objects step1, step2 and so on. Each touch
 * advances one step, and when the next step is missing the object destroys itself and restores
 * time.
 */
using UnityEngine;

public class UI_TutorialTouch : MonoBehaviour {

    float _realTime;
    int _step = 1;

    void OnEnable()
    {
        UIEventListener.Get(util.Find(gameObject, "collider")).onClick = OnClick_Touch;

        GetStepGo(1).SetActive(true);
        Time.timeScale = 0f;

        _realTime = Time.realtimeSinceStartup;
    }

    void OnClick_Touch(GameObject go)
    {
        // Real time is used because timeScale is 0; touches in the first second after enabling are
        // ignored.
        if (_realTime + 1f > Time.realtimeSinceStartup)
            return;

        GetStepGo(_step).SetActive(false);

        ++_step;

        GameObject stepGo = GetStepGo(_step);

        if (stepGo == null)
        {
            Destroy(gameObject);
            Time.timeScale = 1f;
        }
        else
        {
            stepGo.SetActive(true);
        }
    }

    GameObject GetStepGo(int step)
    {
        Transform trStep = transform.Find(string.Format("step{0}", step));
        if (trStep == null)
            return null;
        return trStep.gameObject;
    }
}
