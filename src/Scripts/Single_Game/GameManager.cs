/*
 * Runs the game's state machine. Assigning the GameState property stores the value in m_State and
 * raises OnStateChanged. Game_OnStateChanged, subscribed in Start before GotoInit runs, then
 * switches UI screens, input and the player, TuLang and boss objects to match. Writing the public
 * m_State field directly skips all of that.
 */
using ObreFen;
using System;
using UnityEngine;
public class GameManager : SingletonMono<GameManager>
{

    #region singt

    // 当前游戏状态
    public GameState GameState
    {
        get { return m_State; }
        private set
        {
            m_State = value;

            if (OnStateChanged != null)
                OnStateChanged(m_State);
        }
    }

    public event Action<GameState> OnStateChanged;

    #endregion


    GameObject m_nPlayerObj;
    GameObject m_nTuLangObj;
    GameObject m_nBossObj;
    public GameState m_State;

    void Start()
    {
        // Subscribing before GotoInit ensures the first state change is handled. GameObject.Find
        // only returns active objects, so "TuLang" and "BossMonster" must be active when Start
        // runs.
        OnStateChanged += Game_OnStateChanged;
        m_nPlayerObj = GlobalConsts.GetControllerGameObject();
        m_nTuLangObj = GameObject.Find("TuLang");
        m_nBossObj = GameObject.Find("BossMonster");
        GotoInit();
    }

    public void GotoInit()
    {
        // When GetIsHelp(0) is 0 the game goes straight to Play. Otherwise it waits in Ready on
        // the home screen, unless m_nGameReStart is set; in that case the flag is reset to false
        // on the way to Play.
        int isHelp = ObreFen.Singleton<EntityMgr>.Instance.getPlayer().GetIsHelp(0);
        if (isHelp == 0)
        {
            GameState = GameState.Play;
            ObreFen.Singleton<EntityMgr>.Instance.getPlayer().m_nGameReStart = false;
            SingletonMono<SoundMgr>.Instance.BGMPlay("music_game");
        }
        else
        {
            if (!ObreFen.Singleton<EntityMgr>.Instance.getPlayer().m_nGameReStart)
                GameState = GameState.Ready;
            else
            {
                GameState = GameState.Play;
                ObreFen.Singleton<EntityMgr>.Instance.getPlayer().m_nGameReStart = false;
                SingletonMono<SoundMgr>.Instance.BGMPlay("music_game");
            }
        }
    }

    public void OnPlayGame()
    {
        GameState = GameState.Play;
    }
    public void OnPuaseGame()
    {
        GameState = GameState.Puase;
    }

    void Game_OnStateChanged(GameState state)
    {
        switch (state)
        {
            case GameState.Ready:
                InputMgr.Instance.CanTab = false;
                m_nPlayerObj.gameObject.SetActive(false);
                m_nTuLangObj.gameObject.SetActive(false);
                m_nBossObj.gameObject.SetActive(false);
                Time.timeScale = 1;
                Singleton<UIManager>.Instance.OpenUICloseOthers(EnumUIType.UIHome);
                break;
            case GameState.Play:
                Singleton<UIManager>.Instance.OpenUICloseOthers(EnumUIType.UIPlay);
                InputMgr.Instance.CanTab = true;
                m_nPlayerObj.gameObject.SetActive(true);
                m_nTuLangObj.gameObject.SetActive(true);
                // Entering Play while GameModel.IsPuase is still true does not call onStartGame,
                // and this case does not clear IsPuase.
                if (!Singleton<GameModel>.Instance.IsPuase)
                    LevelController.Instance.onStartGame();

                m_nBossObj.gameObject.SetActive(true);

                break;
            case GameState.Puase:
                Singleton<UIManager>.Instance.OpenUI(EnumUIType.UIPuase);
                InputMgr.Instance.CanTab = false;
                // Pausing opens UIPuase without closing other UI. It also sets the flag that
                // Bullet and CameraFollowTarget check at the top of FixedUpdate.
                Singleton<GameModel>.Instance.IsPuase = true;
                break;
            case GameState.Over:
                break;
            default:
                break;
        }
    }


    void Update()
    {


    }


}
