/*
 * Thin wrappers over Resources.Load; Instantiate clones a loaded prefab under the parent's
 * transform, or at the scene root when parent is null, and logs and returns null when the path
 * loads nothing.
 */
using UnityEngine;

public static class ResourceManager
{
    public static Object Load(string path)
    {
        return Resources.Load(path);
    }

    public static T Load<T>(string path) where T : Object
    {
        return Resources.Load<T>(path);
    }

    // 프리팹을 parent 밑에 생성 (parent 가 null 이면 루트)
    public static GameObject Instantiate(string path, GameObject parent)
    {
        GameObject prefab = Load<GameObject>(path);
        if (prefab == null)
        {
            WTLog.LogError("ResourceManager.Instantiate failed:" + path);
            return null;
        }
        Transform trParent = parent != null ? parent.transform : null;
        return Object.Instantiate(prefab, trParent);
    }
}
