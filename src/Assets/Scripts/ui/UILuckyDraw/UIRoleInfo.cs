/*
 * Shows the description of one role or mecha. Each time the panel is enabled, it points its canvas
 * at the main camera and reads an entry index and a table selector from the UI manager's parameter
 * list. It then writes that entry's "info" text and a matching title. Close plays a sound and asks
 * the UI manager to close this panel type.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using ObreFen;
using LitJson;

public class UIRoleInfo : UIBase
{

	void Start()
	{
		InitData();
		InitUI();
		
	}

	private void InitCamera()
	{
		GameObject cameraGameObject = GlobalConsts.GetMainCameraGameObject();
		gameObject.GetComponent<Canvas>().worldCamera = cameraGameObject.GetComponent<Camera>();
		gameObject.GetComponent<Canvas>().planeDistance = 10;
	}
	void OnEnable()
	{
		InitCamera();
		// Parameters are read on every enable rather than once in Start, so a reopened panel shows
		// the newly requested entry.
		int nIndex = int.Parse(GetCallFunUI()[1]);
		int nSelect = int.Parse(GetCallFunUI()[2]);
		JsonData jsonRolesInfo = null;
		
		Text title = gameObject.transform.Find("ImageBg/Title").GetComponent<Text>();
		if(nSelect == 0)
		{
			jsonRolesInfo = Singleton<JsonConfigManager>.Instance.roleInfo();
			title.text = "角色描述";
		}
		else if (nSelect == 1)
		{
			jsonRolesInfo = Singleton<JsonConfigManager>.Instance.mechasInfo();
			title.text = "机甲描述";
		}
		
		Text text = gameObject.transform.Find("ImageBg/Info").GetComponent<Text>();
		
		// The selector must be 0 or 1 so that a table is loaded, and nIndex must fall inside that
		// table.
		text.text = jsonRolesInfo[nIndex]["info"].ToString();
		
	}
	
	protected override void OnLoadData()
	{
		SingletonMono<SoundMgr>.Instance.SoundPlay("ui_show", false);
	}
	public void onCloseBtn()
	{
		SingletonMono<SoundMgr>.Instance.SoundPlay("ui_close", false);
		Singleton<UIManager>.Instance.CloseUI(EnumUIType.UIRoleInfo);
	}
	void InitData()
	{
	}
	
	void InitUI()
	{
		
	}
	public override EnumUIType GetUIType()
	{
		return EnumUIType.UIRoleInfo;
	}
	private List<string> GetCallFunUI()
	{
		return Singleton<UIManager>.Instance.GetParamsList();
	}
}
