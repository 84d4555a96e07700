/*
 * Lazily created singleton: the first read of Instance makes its own GameObject and takes
 * Camera.main at that moment. Each frame it records the pointer position while button 0 is held or
 * the pointer has moved.
 */
using UnityEngine;

public class InputManager : MonoBehaviour
{
    static InputManager _instance;
    public static InputManager Instance
    {
        get
        {
            if (_instance == null)
            {
                GameObject go = new GameObject("InputManager");
                _instance = go.AddComponent<InputManager>();
                _instance._camera = Camera.main;
            }
            return _instance;
        }
    }

    public bool _lock;
    public Vector3 _posScreenTouchLast;
    public Camera _camera;

    Vector3 _posMouseLast;

    void Update()
    {
        Vector3 pos = Input.mousePosition;
        if (Input.GetMouseButton(0) || pos != _posMouseLast)
        {
            _posScreenTouchLast = pos;
        }
        _posMouseLast = pos;
    }
}
