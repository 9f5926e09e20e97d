/*
 * Pauses gameplay while this panel is enabled by saving the current Time.timeScale into the shared
 * GameModel and then setting it to zero. The three click handlers leave the pause in different
 * ways. Resume restores the saved scale and tells GameManager to play. Restart and Home reset the
 * scale to 1 and stop the level before opening UIBlessing or UILoad. Each handler clears the
 * model's IsPuase flag.
 */
using ObreFen;
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;

public class UIPuase: UIBase
{
    GameModel _gameModel;

    // Use this for initialization
    void Start()
    {
        InitData();

        InitUI();
    }

    void InitCamera()
    {
        GameObject subCamer = null;

        subCamer = GlobalConsts.GetMainCameraGameObject();

        gameObject.GetComponent<Canvas>().worldCamera = subCamer .GetComponent<Camera>();

        gameObject.GetComponent<Canvas>().planeDistance = 10;
    }

    void OnEnable()
    {
        // The scale is saved before it is zeroed so that ClickResume can put back exactly the
        // scale that was running when the panel appeared. OnEnable runs on every show, so the save
        // is repeated each time.
        _gameModel = ObreFen.Singleton<GameModel>.Instance;
        _gameModel.GameScaleTime = Time.timeScale;
        Time.timeScale = 0.0f;
        _gameModel = Singleton<GameModel>.Instance;
    }

    IEnumerator UIScale()
    {
        yield return new WaitForSeconds(0.02f);

        GameObject obj = GameObject.Find("ImageBg");
        ScaleIn scale = obj.AddComponent(typeof(ScaleIn)) as ScaleIn;
        scale.ActionCall = delegate ()
        {
        };
    }

    protected override void OnLoadData()
    {
    }

    void onCloseBtn()
    {
        UIManager.Instance.CloseUI(EnumUIType.UIPuase);
    }

    /// <summary>
    /// 初始化数据
    /// </summary>
    void InitData()
    {

    }

    /// <summary>
    /// 初始化UI
    /// </summary>
    void InitUI()
    {
    }

    void FixedUpdate()
    {
        // Unity does not run FixedUpdate while timeScale is zero, so this logs only while time is
        // moving.
        Debug.Log(Time. timeScale);
    }

    // 重写
    public override EnumUIType GetUIType()
    {
        return EnumUIType.UIPuase;
    }


	public void ClickResume()
	{
        // Restores the saved scale rather than 1, so a slowed or sped-up game comes back at the
        // same speed.
        Time.timeScale = _gameModel.GameScaleTime;
        SoundMgr.Instance.SoundPlay("ui_close", false);
        GameManager.Instance.OnPlayGame();
        _gameModel.IsPuase = false;
	}

	public void ClickRestart()
	{
		SoundMgr.Instance.SoundPlay("ui_close", false);
            // Time restarts at normal speed, so the boss skeleton and the player body are frozen
            // individually. This keeps both still while UIBlessing is open.
            Time.timeScale = 1f;
            UIManager.Instance.CloseUI(EnumUIType.UIPuase);
        BossMonster.Instance._skBoss.state.TimeScale = 0;
        PlayerController player = GlobalConsts.GetController();
        player.GetComponent<Rigidbody2D>().constraints = RigidbodyConstraints2D.FreezeAll;
        LevelController.Instance.m_nStopGame = true;
        _gameModel.IsPuase = false;

        // Passes this panel's type as the caller of the panel being opened.
        UIManager.Instance.OpenUI(EnumUIType.UIBlessing, GetUIType());
	}

	public void ClickHome()
	{
            // Home also forces normal speed instead of the saved one, because the level is being
            // left through UILoad.
            Time.timeScale = 1f;
        SoundMgr.Instance.SoundPlay("ui_close", false);
        _gameModel.IsPuase = false;
        LevelController.Instance.isStopGame(true);
        EntityMgr.Instance.getPlayer().m_nGameReStart = false;
        UIManager.Instance.CloseUI(EnumUIType.UIPuase);
        UIManager.Instance.OpenUI(EnumUIType.UILoad);

	}

}
