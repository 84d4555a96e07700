/*
 * Builds the prefab once, on the first Initialize call, and exposes the result through Instance;
 * later calls return at once.
 */
using UnityEngine;

// _path 프리팹을 자식으로 한번만 생성
public class PrefabInstance : MonoBehaviour
{
    public string _path;
    public GameObject Instance { get; private set; }

    bool _initialized = false;

    public void Initialize()
    {
        if (_initialized)
        {
            return;
        }
        _initialized = true;
        Instance = ResourceManager.Instantiate(_path, gameObject);
    }
}
