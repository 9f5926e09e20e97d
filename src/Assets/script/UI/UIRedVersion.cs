/*
 * Shows one gift-pack offer chosen by an index passed through UIManager's parameter list, and
 * pauses the game while it is open. OnEnable parses the first parameter, then SetData saves and
 * zeroes the time scale, picks a background sprite and button label for that index, and clears the
 * parameters. BuyThings maps the index to a payment ID and calls SDKMgr.Pay. On success it grants
 * content according to the ID returned in the callback, records the purchase on the player, and
 * closes through onCloseBtn, which restores the saved time scale.
 */
using ObreFen;
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using LitJson;

public class UIRedVersion : UIBase
{
    public Text _buyBtnText;
	string m_nCallFunUI;
	/// <summary>
	/// Offer index parsed from the first UI parameter. It selects the sprite and label and is the
	/// position read from the payment ID array.
	/// </summary>
	int m_nIndex;

    private GameModel _gameModel;
    // Use this for initialization
    void Start()
    {
    }


    void InitCamera()
    {
        GameObject subCamer = null;

        subCamer = GlobalConsts.GetMainCameraGameObject();

        gameObject.GetComponent<Canvas>().worldCamera = subCamer.GetComponent<Camera>();

        gameObject.GetComponent<Canvas>().planeDistance = 10;
    }

    void OnEnable()
    {
		List<string> list = GetCallFunUI();
		// The first parameter must exist and be numeric; otherwise the list index or int.Parse
		// throws before SetData runs.
		m_nIndex = int.Parse(list[0]);
        SetData();
        Debug.Log("BuyID  = " + m_nIndex.ToString());
    }

	void SetData()
	{
        _gameModel = Singleton<GameModel>.Instance;
        _gameModel.GameScaleTime = Time.timeScale;
        Time.timeScale = 0.0f;
        // Indexes without a branch below keep this default sprite, and the button label stays at
        // whatever it held before.
        string path = "xinzeng_huanbandemengxiang";
        if (m_nIndex == 0){
            path = "xinzeng_huanbandemengxiang";
            _buyBtnText.text = "立即使用";
        }  
		else if (m_nIndex == 3){
			path = "xinzeng_galizhuanshulibao";
            _buyBtnText.text = "确定";
		} 
        else if (m_nIndex == 4){
            path = "xinzeng_zijingyun";
            _buyBtnText.text = "限时领取";
        }  
        else if (m_nIndex == 5){
            path = "xinzeng_caifudalibao";
            _buyBtnText.text = "立即拥有";
        }
        else if (m_nIndex == 6){
            path = "xinzeng_ditudalibao";
            _buyBtnText.text = "立即体验";
        } 
        else if (m_nIndex == 7){
            path = "xinzeng_longqituanlibao";
            _buyBtnText.text = "立即拥有";
        }

		Sprite sprite = new Sprite();
		sprite = Resources.Load("Textures/xinzeng/" + path, sprite.GetType()) as Sprite;
		Image image = gameObject.transform.Find("ImageBg").GetComponent<Image>();
		image.sprite = sprite;
		// Parameters are cleared only after OnEnable has read them, so they do not leak into the
		// next panel opened.
		UIManager.Instance.ClearParams();
	}

    protected override void OnLoadData()
    {
        SoundMgr.Instance.SoundPlay("ui_show", false);
    }

    public void onCloseBtn()
    {
        SoundMgr.Instance.SoundPlay("ui_close", false);
        UIManager.Instance.CloseUI(EnumUIType.UIRedVersion);
        // Closing restores the scale that SetData saved, undoing the pause.
        Time.timeScale = _gameModel.GameScaleTime;

    }

    public void BuyThings()
    {
        Debug.Log("BuyID  = " + m_nIndex.ToString());
        //根据选择的礼包id 读取礼包表 获取 到数据 到走下面的回调里面去激活
        string[] strIDList = { "15", "NA", "NA", "13", "8", "12", "14", "10", "NA", "NA" };
        SDKMgr.Instance.Pay(strIDList[m_nIndex], delegate (string strID, bool bSucc)
        {
            Debug.Log("BillingResult = " + bSucc.ToString());
            if (bSucc)
            {
                // Branches on the ID handed back by the payment callback, not on m_nIndex.
                switch (strID)
                {
                    case "15":
                        {
                            BuyAllSkid();
                            Singleton<EntityMgr>.Instance.getPlayer().SetRedVersionBought(0);
                            Singleton<EntityMgr>.Instance.getPlayer().SetBigGiftLockID(5);
                        }
                        break;
                    case "13":
                        {
                            BuyGaLi();
                            Singleton<EntityMgr>.Instance.getPlayer().SetRedVersionBought(3);
                            Singleton<EntityMgr>.Instance.getPlayer().SetBigGiftLockID(3);
                        }
                        break;
                    case "8":
                        {
                            Singleton<EntityMgr>.Instance.getPlayer().SetGameMechaLocked(4, 1);
                            Singleton<EntityMgr>.Instance.getPlayer().SetRedVersionBought(4);
                        } 
                        break;
                    case "12":
                        {
                            BuyGold();
                            Singleton<EntityMgr>.Instance.getPlayer().SetRedVersionBought(5);
                        }
                        break;
                    case "14":
                        {
                            BuyAllMap();
                            Singleton<EntityMgr>.Instance.getPlayer().SetRedVersionBought(6);
                            Singleton<EntityMgr>.Instance.getPlayer().SetBigGiftLockID(4);
                        }
                        break;
                    case "10":
                        {
                            BuyAllRole();
                            Singleton<EntityMgr>.Instance.getPlayer().SetRedVersionBought(1);
                            // Pack "10" marks both offer 1 and offer 7 as bought.
                            Singleton<EntityMgr>.Instance.getPlayer().SetRedVersionBought(7);
                            Singleton<EntityMgr>.Instance.getPlayer().SetBigGiftLockID(0);
                        } 
                        break;
                    default:
                        break;
                }

                // Only a successful payment closes the panel. On failure it stays open and time
                // stays paused.
                onCloseBtn();
                SoundMgr.Instance.SoundPlay("effect_buyDiamonds", false);
            }
        });
    }

    #region 购买了礼包后回调处理

    void BuyAllSkid()
    {
        // Unlocks every skid listed in the config, one per index from 0 to Count-1.
        for (int i = 0; i < JsonConfigManager.Instance.skidsInfo().Count; ++i)
        {
			Singleton<EntityMgr>.Instance.getPlayer().SetSkidsLocked(i,1);
        }
    }

    void BuyGaLi()
    {
        Singleton<EntityMgr>.Instance.getPlayer().SetGameRoleLocked(3, 1);
        Singleton<EntityMgr>.Instance.getPlayer().SetGameMechaLocked(4, 1);
        Singleton<EntityMgr>.Instance.getPlayer().SetSkidsLocked(8, 1);
    }

    void BuyGold()
    {
        Singleton<EntityMgr>.Instance.getPlayer().SetGameGoldCount(20000);
        Singleton<EntityMgr>.Instance.getPlayer().SetGameJewelCount(500);
        // The UIStore object must be active in the scene, because GameObject.Find does not return
        // inactive objects and GetComponent would then be called on null.
        UIStore quickStoreUI = GameObject.Find("UIStore").GetComponent<UIStore>();
        quickStoreUI.initGoldJewelData();
    }
    void BuyAllMap()
    {
        for (int i = 0; i < JsonConfigManager.Instance.mapsInfo().Count; ++i)
        {
			Singleton<EntityMgr>.Instance.getPlayer().SetGameMapLocked(i,1);
        }

        // Refreshes the map panel after unlocking, which needs an active UIMap object.
        UIMap tempRole = GameObject.Find("UIMap").GetComponent<UIMap>();
        tempRole.ResetData();
    }

    void BuyAllRole()
    {
        for (int i = 0; i < JsonConfigManager.Instance.roleInfo().Count; ++i)
        {
			Singleton<EntityMgr>.Instance.getPlayer().SetGameRoleLocked(i,1);

        }
        Singleton<EntityMgr>.Instance.getPlayer().SetGameGoldCount(2000);
        Singleton<EntityMgr>.Instance.getPlayer().SetGameJewelCount(100);

        // Needs an active UIRoleSelect object to refresh its currency text and role list.
        UIRoleSelect tempRole = GameObject.Find("UIRoleSelect").GetComponent<UIRoleSelect>();
        tempRole.initGoldJewelData();
        tempRole.ResetData();

    }

    #endregion

    // 重写
    public override EnumUIType GetUIType()
    {
        return EnumUIType.UIRedVersion;
    }

	private List<string> GetCallFunUI()
	{
		return UIManager.Instance.GetParamsList();
	}
}
