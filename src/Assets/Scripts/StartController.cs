/*
 * Boots the game: 60 fps cap, no screen sleep, player creation, and a cleared SDK flag. The logo
 * UI opens 0.02 seconds later and closes the others.
 */
using UnityEngine;
using System.Collections;
using ObreFen;
using Spine.Unity;

public class StartController : MonoBehaviour
{
    private GameModel _gameModel;

    // Use this for initialization
    void Start()
    {
        _gameModel = Singleton<GameModel>.Instance;
        Application.targetFrameRate = 60;
        Screen.sleepTimeout = -1;
        Singleton<EntityMgr>.Instance.createPlayer();
        _gameModel.IsInitSanWangSDK = false;
        StartCoroutine(gameLogic());

        // GetInt returns 0 when FIRSTGAME is missing, so the first launch turns sound and music on
        // and saves the flag.
        int first = PlayerPrefs.GetInt("FIRSTGAME");
        if (first == 0)
        {
            PlayerPrefs.SetInt("ISSOUNDON", 1);
            PlayerPrefs.SetInt("ISMUSICON", 1);
            PlayerPrefs.SetInt("FIRSTGAME", 1);
            PlayerPrefs.Save();
        }
    }

    IEnumerator gameLogic()
    {
        yield return new WaitForSeconds(0.02f);
        Singleton<UIManager>.Instance.OpenUICloseOthers(EnumUIType.UILogo);
    }
}
