/*
 * General Unity helpers: a child lookup by path, with null-tolerant component getters built on it.
 * It also holds angle and quadratic Bezier math, an inclusive random range, a seconds-to-clock
 * formatter, and a way to park a transform far off screen.
 */
using System;
using UnityEngine;

public static class util
{
    // path 가 비어있으면 자기 자신
    public static GameObject Find(GameObject go, string path)
    {
        if (go == null)
        {
            return null;
        }
        if (string.IsNullOrEmpty(path))
        {
            return go;
        }
        // Transform.Find follows a slash-separated path below go; a miss returns null rather than
        // throwing.
        Transform tr = go.transform.Find(path);
        if (tr == null)
        {
            return null;
        }
        return tr.gameObject;
    }

    public static T GetComponent<T>(GameObject go, string path = null) where T : Component
    {
        // A null go or a path that is not found yields null, so callers get no exception for a
        // missing object.
        GameObject goFind = Find(go, path);
        if (goFind == null)
        {
            return null;
        }
        return goFind.GetComponent<T>();
    }

    public static T GetOrAddComponent<T>(GameObject go, string path = null) where T : Component
    {
        GameObject goFind = Find(go, path);
        if (goFind == null)
        {
            return null;
        }
        T comp = goFind.GetComponent<T>();
        if (comp == null)
        {
            comp = goFind.AddComponent<T>();
        }
        return comp;
    }

    // from 에서 to 까지 반시계 방향 각도 (0~360)
    public static float GetAngle360(Vector2 from, Vector2 to)
    {
        // The difference of the two atan2 angles lies between −360 and 360 degrees, and one
        // correction maps it into [0, 360). From (1,0) to (0,−1) the difference is −90, which
        // becomes 270.
        double angle = (Math.Atan2(to.y, to.x) - Math.Atan2(from.y, from.x)) * 180.0 / Math.PI;
        if (angle < 0)
        {
            angle += 360.0;
        }
        if (angle >= 360.0)
        {
            angle -= 360.0;
        }
        return (float)angle;
    }

    // 2차 베지어
    public static Vector3 LerpBezier2(Vector3 p0, Vector3 p1, Vector3 p2, float t)
    {
        // t is clamped, so values outside 0..1 return the end points p0 or p2.
        t = Mathf.Clamp01(t);
        float u = 1f - t;
        return p0 * (u * u) + p1 * (2f * u * t) + p2 * (t * t);
    }

    // 화면 밖 멀리 보낸다
    public static void MoveToAndromeda(Transform tr)
    {
        tr.position = new Vector3(100000f, 100000f, 0f);
    }

    // min, max 포함
    public static int Random(int min, int max)
    {
        // Unity's integer Range excludes its upper bound, hence max + 1, so Random(1, 6) can
        // return 6.
        return UnityEngine.Random.Range(min, max + 1);
    }

    // m:ss, h:mm:ss
    public static string TimeToStr(float sec)
    {
        // Seconds are rounded up, so 59.2 shows as "1:00", and negative values clamp to "0:00".
        // 3725 gives "1:02:05".
        int total = (int)Math.Ceiling(sec);
        if (total < 0)
        {
            total = 0;
        }
        int h = total / 3600;
        int m = (total % 3600) / 60;
        int s = total % 60;
        if (h > 0)
        {
            return string.Format("{0}:{1:00}:{2:00}", h, m, s);
        }
        return string.Format("{0}:{1:00}", m, s);
    }
}
