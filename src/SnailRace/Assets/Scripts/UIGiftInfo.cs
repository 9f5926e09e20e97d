/*
 * Shows one gift pack, chosen by an index passed through UIManager's parameter list, and sells it
 * through the SDK. OnEnable reads the opening UI's GameObject name and the index. SetData then
 * loads the pack image, sets the buy button from the player's owned flag and clears the shared
 * parameters. On a successful payment, the id returned by the SDK picks which grant runs. The
 * panel then refreshes, notifies the opener through onYesCallBack, closes and opens the purchase
 * success screen.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using LitJson;
using ObreFen;

public class UIGiftInfo : ObreFen.UIBase
{
	/// <summary>
	/// Name of the GameObject of the UI that opened this panel; it is passed to GameObject.Find
	/// after a purchase.
	/// </summary>
	private string m_nCallFunUI;
	/// <summary>
	/// Gift index, 0 to 6, selecting both the pack image and the payment id.
	/// </summary>
	private int m_nIndex;

	void Start()
	{

	}

	void InitCamera()
	{
		GameObject go = GlobalConsts.GetMainCameraGameObject();
		gameObject.GetComponent<Canvas>().worldCamera = go.GetComponent<Camera>();
		gameObject.GetComponent<Canvas>().planeDistance = 10;
	}

	void OnEnable()
	{
		InitCamera();

		// Parameter 0 is the opener's name and parameter 1 the index, so both must be present;
		// int.Parse throws on a non-number. They are read before SetData clears the list.
		m_nCallFunUI = GetCallFunUI()[0];
		m_nIndex = int.Parse(GetCallFunUI()[1]);
		SetData();
	}


	protected override void OnLoadData()
	{
		ObreFen.SingletonMono<ObreFen.SoundMgr>.Instance.SoundPlay("ui_show", false, 1);
	}

	private void SetData()
	{
		// Index 2 loads libao_datu_3.
		string imagePath = "Textures/libao/libao_datu_" + (m_nIndex + 1);
		Sprite sp = new Sprite();
		sp = Resources.Load(imagePath, sp.GetType()) as Sprite;
		gameObject.transform.Find("ImageBg").GetComponent<Image>().sprite = sp;

		JsonData info = ObreFen.Singleton<ObreFen.JsonConfigManager>.Instance.bigGiftInfo();
	
		int itemid = ObreFen.Singleton<EntityMgr>.Instance.getPlayer().GetBigGiftLockID(m_nIndex, 0);
		// A lock id of 1 means owned: the button is disabled and reads "already owned". Any other
		// value leaves it enabled and reading "buy".
		if (itemid != 1)
		{
			gameObject.transform.Find("ImageBg/ButtonBuy").GetComponent<Button>().interactable = true;
			gameObject.transform.Find("ImageBg/ButtonBuy/Text").GetComponent<Text>().text = "购买";
		}
		else
		{
			gameObject.transform.Find("ImageBg/ButtonBuy").GetComponent<Button>().interactable = false;
			gameObject.transform.Find("ImageBg/ButtonBuy/Text").GetComponent<Text>().text = "已拥有";
		}
		
		// Clears the shared parameters once they are read, so the next panel opened does not see
		// them.
		ObreFen.Singleton<ObreFen.UIManager>.Instance.ClearParams();
	}

	public void BuyThings()
	{
		// Index i maps to payment id 10 plus i; for example, index 3 pays with "13". Indices
		// outside 0 to 6 throw.
		string[] payid = new string[] { "10", "11", "12", "13", "14", "15", "16" };   //字符串
		SDKMgr.Instance.Pay(payid[m_nIndex], delegate (string strID, bool bSucc)
			{
				Debug.Log("BillingResult = " + bSucc);
				if (bSucc == true)
				{
					// Switches on the id the SDK returns. Packs 11, 12 and 16 never set the owned
					// flag, so their button stays buyable.
					switch (strID)
					{
						case "10":   //红版迪吉
							BuyAllRole();   //所有车
												//1 红版包购买
							ObreFen.Singleton<EntityMgr>.Instance.getPlayer().SetBigGiftLockID(m_nIndex, 1);

							ObreFen.Singleton<EntityMgr>.Instance.getPlayer().SetRedVersionBought(REDVERSION.HONGBAODANJI, 1);
							ObreFen.Singleton<EntityMgr>.Instance.getPlayer().SetRedVersionBought(REDVERSION.UIGAMEPAUSE_DIJIHANGTIAN, 1);
							break;
						case "11":
							BuyProp();
							break;
						case "12":     //金币礼包
							BuyGold();
							ObreFen.Singleton<EntityMgr>.Instance.getPlayer().SetRedVersionBought(REDVERSION.UITASK, 1);
							break;
						case "13":
							BuyGaLi();
							ObreFen.Singleton<EntityMgr>.Instance.getPlayer().SetBigGiftLockID(m_nIndex, 1);
							ObreFen.Singleton<EntityMgr>.Instance.getPlayer().SetRedVersionBought(REDVERSION.UIGAMEPAUSE_GALI, 1);
							break;
						case "14":
							BuyMap();
							ObreFen.Singleton<EntityMgr>.Instance.getPlayer().SetBigGiftLockID(m_nIndex, 1);
							ObreFen.Singleton<EntityMgr>.Instance.getPlayer().SetRedVersionBought(REDVERSION.UIGAMEPAUSE_CHAOYUEJISU, 1);
							break;
						case "15":
							BuyAllSkid();
							ObreFen.Singleton<EntityMgr>.Instance.getPlayer().SetBigGiftLockID(m_nIndex, 1);
							ObreFen.Singleton<EntityMgr>.Instance.getPlayer().SetRedVersionBought(REDVERSION.UIGAMEPAUSE_JUELIE, 1);
							break;
                        case "16":
                            BuyProp_Gold();
                            break;
						default:
							break;
					}

					NotificationCenter.Get().PostDispatchEvent((uint)EventEnumEx.BuyRedVersion);

					// Re-run so an owned pack's button shows as owned at once.
					SetData();

					// The opener must still be active under that name, since GameObject.Find
					// returns null otherwise.
					GameObject.Find(m_nCallFunUI).SendMessageUpwards("onYesCallBack");
					onCloseBtn();
					ObreFen.Singleton<ObreFen.UIManager>.Instance.OpenUI(ObreFen.EnumUIType.UIBuySuc, new object[] { });

                    ObreFen.SingletonMono<ObreFen.SoundMgr>.Instance.SoundPlay("effect_buyDiamonds", false, 1);
                }
			}
		);
	}

	//购买所有car
	private void BuyAllRole()
	{
		// Unlocks every role listed in the role config, then sets gold to 2000 and jewels to 100.
		for (int i = 0; i < ObreFen.Singleton<ObreFen.JsonConfigManager>.Instance.roleInfo().Count; i++)
		{
			ObreFen.Singleton<EntityMgr>.Instance.getPlayer().SetGameRoleLocked(i, 1);
		}

		ObreFen.Singleton<EntityMgr>.Instance.getPlayer().SetGameGoldCount(2000);
		ObreFen.Singleton<EntityMgr>.Instance.getPlayer().SetGameJewelCount(100);
	}

	//购买三种道具
	private void BuyProp()
	{
		ObreFen.Singleton<EntityMgr>.Instance.getPlayer().SetPropDashCount(20);
		ObreFen.Singleton<EntityMgr>.Instance.getPlayer().SetRoleDaoDanCount(20);
		ObreFen.Singleton<EntityMgr>.Instance.getPlayer().SetRoleHuoLiYuanZhuCount(20);
	}

	private void BuyGold()
	{
		ObreFen.Singleton<EntityMgr>.Instance.getPlayer().SetGameGoldCount(20000);
		ObreFen.Singleton<EntityMgr>.Instance.getPlayer().SetGameJewelCount(500);
	}

	private void BuyGaLi()
	{
		ObreFen.Singleton<EntityMgr>.Instance.getPlayer().SetGameRoleLocked(3, 1);
		ObreFen.Singleton<EntityMgr>.Instance.getPlayer().SetGameMechaLocked(4, 1);
		ObreFen.Singleton<EntityMgr>.Instance.getPlayer().SetSkidsLocked(8, 1);
	}

	/// <summary>
	/// Unlocks maps 1 to 3 and leaves map 0 untouched.
	/// </summary>
	private void BuyMap()
	{
		ObreFen.Singleton<EntityMgr>.Instance.getPlayer().SetGameMapLocked(1, 1);
		ObreFen.Singleton<EntityMgr>.Instance.getPlayer().SetGameMapLocked(2, 1);
		ObreFen.Singleton<EntityMgr>.Instance.getPlayer().SetGameMapLocked(3, 1);
	}

	//购买所有skid
	private void BuyAllSkid()
	{
		// One unlock per entry in the skids config.
		for (int i = 0; i < ObreFen.Singleton<ObreFen.JsonConfigManager>.Instance.skidsInfo().Count; i++)
		{
			ObreFen.Singleton<EntityMgr>.Instance.getPlayer().SetSkidsLocked(i, 1);
		}
    }

    /// <summary>
    /// Grants the contents of both BuyProp and BuyGold.
    /// </summary>
    private void BuyProp_Gold()
    {
        BuyProp();
        BuyGold();
    }

	public void onCloseBtn()
	{
		ObreFen.SingletonMono<ObreFen.SoundMgr>.Instance.SoundPlay("ui_close", false, 1);
		ObreFen.Singleton<ObreFen.UIManager>.Instance.CloseUI(ObreFen.EnumUIType.UIGiftInfo);
	}

	public override ObreFen.EnumUIType GetUIType()
	{
		return ObreFen.EnumUIType.UIGiftInfo;
	}

	private List<string> GetCallFunUI()
	{
		return ObreFen.Singleton<ObreFen.UIManager>.Instance.GetParamsList();
	}
}
