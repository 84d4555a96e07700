/*
 * On Start, loads data and initialises popups, GameGlobal and RedBallHelper in that order. It then
 * instantiates the game scene prefab under this object and stores it on GameGlobal before calling
 * its Initialize.
 */
using UnityEngine;

public class IngameMain : MonoBehaviour
{
    void Start()
    {
        Initialize();
    }

    public void Initialize()
    {
        DataManager.Instance.Load();
        PopupManager.Initialize();
        GameGlobal.Instance.Initialize();
        RedBallHelper.Initialize();

        GameObject goScene = ResourceManager.Instantiate("Prefab/GameScene", gameObject);
        GameScene gameScene = util.GetOrAddComponent<GameScene>(goScene);
        GameGlobal.Instance._gameScene = gameScene;
        gameScene.Initialize();
    }
}
