/*
 * Each frame moves the local position toward target by an exponentially shrinking step of at least
 * 0.1 units. Once close enough, it disables itself and calls onFinished once.
 */
using UnityEngine;

// target(로컬 좌표)으로 스프링 이동
public class WT_SpringPosition : MonoBehaviour
{
    const float MIN_STEP = 0.1f;

    public Vector3 target;
    /// <summary>
    /// When above zero, movement finishes within this squared distance and the object stays where
    /// it stopped. Otherwise it finishes only on arrival and snaps exactly onto target.
    /// </summary>
    public float _minSqrMagnitude;
    public System.Action onFinished;
    public float strength = 10f;

    void Update()
    {
        Transform tr = transform;
        Vector3 pos = tr.localPosition;
        Vector3 delta = target - pos;
        float dist = delta.magnitude;

        // 지수 감쇠, 최소 이동량 보장
        float step = dist * (1f - (float)System.Math.Exp(-strength * Time.deltaTime));
        step = Mathf.Max(step, MIN_STEP);

        // A step that covers the remaining distance lands on target, which also avoids dividing by
        // a zero dist.
        bool arrived = step >= dist;
        Vector3 next = arrived ? target : pos + delta * (step / dist);

        bool finished;
        if (_minSqrMagnitude > 0f)
        {
            finished = (target - next).sqrMagnitude <= _minSqrMagnitude;
        }
        else
        {
            finished = arrived;
        }

        tr.localPosition = next;

        if (finished)
        {
            if (_minSqrMagnitude <= 0f)
            {
                tr.localPosition = target;
            }
            enabled = false;
            if (onFinished != null)
            {
                onFinished();
            }
        }
    }
}
