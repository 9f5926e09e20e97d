/*
 * Shows a one-time purchase offer whose buy button requests SDK payment id 9. On success it sets
 * the first-charge flag, sets gold to 2000 and jewels to 100, closes itself, broadcasts a player
 * data update and opens the purchase success screen.
 */
using UnityEngine;
using UnityEngine.UI;
using LitJson;
using ObreFen;

public class UIFirstCharge : ObreFen.UIBase
{
	void Start()
	{

	}

	void InitCamera()
	{
		GameObject go = GlobalConsts.GetMainCameraGameObject();
		gameObject.GetComponent<Canvas>().worldCamera = go.GetComponent<Camera>();
		gameObject.GetComponent<Canvas>().planeDistance = 10;
	}

	/// <summary>
	/// The canvas camera is reassigned on every enable, not just the first.
	/// </summary>
	void OnEnable()
	{
		InitCamera();
	}


	protected override void OnLoadData()
	{
		ObreFen.SingletonMono<ObreFen.SoundMgr>.Instance.SoundPlay("ui_show", false, 1);
	}

	public void onCloseBtn()
	{
		ObreFen.SingletonMono<ObreFen.SoundMgr>.Instance.SoundPlay("ui_close", false, 1);
		ObreFen.Singleton<ObreFen.UIManager>.Instance.CloseUI(ObreFen.EnumUIType.UIFirstCharge);
	}


	public void onBuyBtn()
	{
		string payId = "9";
		// A failed payment only logs the result, and the panel stays open.
		SDKMgr.Instance.Pay(payId, delegate (string strID, bool bSucc)
			{
				Debug.Log("BillingResult = " + bSucc);
				if (bSucc == true)
				{
					ObreFen.SingletonMono<ObreFen.SoundMgr>.Instance.SoundPlay("effect_buyGems", false, 1);
					ObreFen.Singleton<EntityMgr>.Instance.getPlayer().SetFirstCharge(1);
					ObreFen.Singleton<EntityMgr>.Instance.getPlayer().SetGameGoldCount(2000);
					ObreFen.Singleton<EntityMgr>.Instance.getPlayer().SetGameJewelCount(100);
					onCloseBtn();
					//数据中心
					EventCenter mEventCenter = NotificationCenter.Get();
					// Posted after the player values change, so listeners read the new values.
					mEventCenter.PostDispatchEvent((uint)EventEnumEx.PlayerFeatureData_Update);

					ObreFen.Singleton<ObreFen.UIManager>.Instance.OpenUI(ObreFen.EnumUIType.UIBuySuc, new object[] { });
				}
			}
		);

	}

	public override ObreFen.EnumUIType GetUIType()
	{
		return ObreFen.EnumUIType.UIFirstCharge;
	}       
}
