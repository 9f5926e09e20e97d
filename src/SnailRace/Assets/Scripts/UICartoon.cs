/*
 * Runs a five-page comic viewer built from three slots cloned from one template and reused for
 * every page. Start connects the canvas to the main camera, finds the scene nodes, clones the
 * slots and lays them out once. Right and Left start a short iTween nudge, change m_CurrSelect at
 * once and set a busy flag. The completion callback, onMoveComplete, snaps the slots back to fixed
 * spots, reloads the previous, current and next page images and clears the flag. Reaching the last
 * page shows each slot's back button and marks the comic as seen on the player.
 */
using System.Collections.Generic;
using UnityEngine;

public class UICartoon : ObreFen.UIBase
{
	/// <summary>
	/// Template that ShowMapItem clones into the three slots.
	/// </summary>
	private GameObject m_nItem;
	private GameObject m_nScrollCount;
	private GameObject m_nLeftButton;
	private GameObject m_nRightButton;

	/// <summary>
	/// Number of comic pages. Page indices run 0 to 4 and wrap when the neighbouring pages are
	/// picked.
	/// </summary>
	private int m_nMaxMapCount;
	/// <summary>
	/// Current page index. Right and Left change it before their animation ends, so onMoveComplete
	/// lays out the new page.
	/// </summary>
	private int m_CurrSelect;

	private List<GameObject> m_nMapList = new List<GameObject>();
	/// <summary>
	/// Local y shared by every slot, both when it is created and on each relayout.
	/// </summary>
	private int m_nCurrMapHight = 380;

	/// <summary>
	/// True while a slide animation runs. Right and Left ignore presses until SetDepthAndPosition
	/// clears it.
	/// </summary>
	private bool m_nButtonLeftRightMove;

	void Start()
	{
		InitCamera();
		InitData();
		InitUI();

		ShowMapItem();
	}

	/// <summary>
	/// Points the canvas at the main camera with a plane distance of 10.
	/// </summary>
	private void InitCamera()
	{
		GameObject go = GlobalConsts.GetMainCameraGameObject();
		gameObject.GetComponent<Canvas>().worldCamera = go.GetComponent<Camera>();
		gameObject.GetComponent<Canvas>().planeDistance = 10;
	}


	void OnEnable()
	{
	}


	void InitData()
	{
		m_nItem = transform.Find("ImageBg/EnhanceScrollView/Item").gameObject;
		m_nScrollCount = transform.Find("ImageBg/ScrollCount/up").gameObject;

		m_nLeftButton = transform.Find("ImageBg/ButtonLeft").gameObject;
		m_nRightButton = transform.Find("ImageBg/ButtonRight").gameObject;

		m_nMaxMapCount = 5;
		m_CurrSelect = 0;
	}

	void InitUI()
	{
	}

	//创建地图
	private void ShowMapItem()
	{
		for (int i = 0; i < 3; i++)
		{
			GameObject go = GameObject.Instantiate(m_nItem);
			// The name doubles as the slot key that Right, Left and SetDepthAndPosition read back
			// with int.Parse, so it must stay 0, 1 or 2.
			go.name = i.ToString();
			go.transform.parent = m_nItem.transform.parent;  //所有地图s挂载到同一节点下
			go.transform.localEulerAngles = Vector3.zero;
			go.transform.localScale = Vector3.one;
			go.SetActive(true);

			m_nMapList.Add(go);

			go.transform.localPosition = new Vector3(0, m_nCurrMapHight, 0);
			// Back buttons start hidden and appear only on the last page.
			go.transform.Find("Back/ButtonBack").gameObject.SetActive(false);
		}

		ResetData();
	}

	/// <summary>
	/// Lays out from m_CurrSelect. Slots 0, 1 and 2 sit at x -1000, 0 and 1000 and show the
	/// previous, current and next page at half, full and half scale. For example, page 0 shows
	/// manhua5, manhua1 and manhua2, because the left index wraps to 4.
	/// </summary>
	void SetDepthAndPosition(int id)
	{
		foreach (var curr in m_nMapList)
		{
			int key = int.Parse(curr.name);
			curr.transform.localPosition = new Vector3(-1000 + key * 1000, m_nCurrMapHight, 0);

			string imagePath = "Textures/manhua/manhua" + (key + 1);

			// Left neighbour wraps from -1 to the last page.
			int key_left = m_CurrSelect - 1;
			if (key_left == -1)
			{
				key_left = m_nMaxMapCount - 1;
			}
			int lockerID = ObreFen.Singleton<EntityMgr>.Instance.getPlayer().GetGameMapLocked(key_left, 0);
			var leftImage = m_nMapList[0].transform.Find("Back").GetComponent<UnityEngine.UI.Image>();
			string imageName = "Textures/manhua/manhua" + (key_left + 1);
			Sprite ss = new Sprite();
			imagePath = "Textures/manhua/manhua" + (key_left + 1);
			ss = Resources.Load(imagePath, ss.GetType()) as Sprite;
			leftImage.sprite = ss;
			m_nMapList[0].transform.localScale = new Vector3(0.5f, 0.5f, 1);

			int key_center = m_CurrSelect;
			int centerLockerID = ObreFen.Singleton<EntityMgr>.Instance.getPlayer().GetGameMapLocked(key_center, 0);
			var centerImage = m_nMapList[1].transform.Find("Back").GetComponent<UnityEngine.UI.Image>();
			string centerImageName = "Textures/manhua/manhua" + (key_center + 1);
			imagePath = "Textures/manhua/manhua" + (key_center + 1);
			centerImage.sprite = Resources.Load(imagePath, ss.GetType()) as Sprite;
			m_nMapList[1].transform.localScale = new Vector3(1, 1, 1);

			// Right neighbour wraps with modulo, so page 4 gives index 0.
			int key_right = (m_CurrSelect + 1) % m_nMaxMapCount;
			int rightLockerID = ObreFen.Singleton<EntityMgr>.Instance.getPlayer().GetGameMapLocked(key_right, 0);
			var rightImage = m_nMapList[2].transform.Find("Back").GetComponent<UnityEngine.UI.Image>();
			string rightImageName = "Textures/manhua/manhua" + (key_right + 1);
			imagePath = "Textures/manhua/manhua" + (key_right + 1);
			rightImage.sprite = Resources.Load(imagePath, ss.GetType()) as Sprite;
			m_nMapList[2].transform.localScale = new Vector3(0.5f, 0.5f, 1);
		}

		// The page dot moves 30 units per page from -60, so it sits at -60 on page 0 and at 60 on
		// page 4.
		m_nScrollCount.transform.localPosition = new Vector3(-60 + m_CurrSelect * 30, m_nScrollCount.transform.localPosition.y, m_nScrollCount.transform.localPosition.z);

		// Clearing the flag here lets Right and Left act again once the relayout is done.
		m_nButtonLeftRightMove = false;

		// On the last page every slot's back button shows, the player is marked as having seen the
		// comic, and the right arrow hides.
		if (m_CurrSelect >= m_nMaxMapCount - 1)
		{
			foreach (var curr in m_nMapList)
			{
				curr.transform.Find("Back/ButtonBack").gameObject.SetActive(true);
			}

			ObreFen.Singleton<EntityMgr>.Instance.getPlayer().SetCartoonLooked(1);

			m_nRightButton.gameObject.SetActive(false);
		}
		else
		{
			m_nRightButton.gameObject.SetActive(true);
		}

		// The left arrow is hidden only on the first page.
		if (m_CurrSelect <= 0)
		{
			m_nLeftButton.gameObject.SetActive(false);
		}
		else
		{
			m_nLeftButton.gameObject.SetActive(true);
		}
	}

	/// <summary>
	/// Moves to the next page. It does nothing while an animation runs or on the last page.
	/// </summary>
	public void Right()
	{
		if (!m_nButtonLeftRightMove)
		{
			if (m_CurrSelect >= m_nMaxMapCount - 1)
			{
				return;
			}
			m_nButtonLeftRightMove = true;
			foreach (var curr in m_nMapList)
			{
				int key = int.Parse(curr.name);
				if (key == 0)
				{
					iTween.MoveBy(curr, iTween.Hash("x", -30, "time", 0.3, "easeType", "linear", "loopType", "none", "delay", 0.0));
					iTween.ScaleTo(curr, iTween.Hash("scale", new Vector3(0.5f, 0.5f, 1f), "time", 0.2));
				}

				if (key == 1)
				{
					iTween.MoveBy(curr, iTween.Hash("x", -30, "time", 0.3, "easeType", "linear", "loopType", "none", "delay", 0.0));
					iTween.ScaleTo(curr, iTween.Hash("scale", new Vector3(0.5f, 0.5f, 1f), "time", 0.2));
				}

				if (key == 2)
				{
					// Only slot 2's tween carries the completion callback, so onMoveComplete fires
					// once per move.
					iTween.MoveBy(curr, iTween.Hash("x", -30, "time", 0.3, "easeType", "linear", "oncomplete", "onMoveComplete", "oncompletetarget", gameObject));
					iTween.ScaleTo(curr, iTween.Hash("scale", new Vector3(1f, 1f, 1f), "time", 0.2));
				}
			}

			// Incremented now, before the tween ends, so the callback lays out the new page.
			m_CurrSelect += 1;

			ObreFen.SingletonMono<ObreFen.SoundMgr>.Instance.SoundPlay("ui_click", false, 1);
		}
	}
	void onMoveComplete()
	{
		SetDepthAndPosition(m_CurrSelect);
	}

	/// <summary>
	/// Mirror of Right: nudges the slots the other way and steps back one page. It does nothing on
	/// page 0 or during an animation.
	/// </summary>
	public void Left()
	{
		if (!m_nButtonLeftRightMove)
		{
			if (m_CurrSelect <= 0)
			{
				return;
			}
			m_nButtonLeftRightMove = true;
			foreach (var curr in m_nMapList)
			{
				int key = int.Parse(curr.name);
				if (key == 0)
				{
					iTween.MoveBy(curr, iTween.Hash("x", 30, "time", 0.3, "easeType", "linear", "loopType", "none", "delay", 0.0));
					iTween.ScaleTo(curr, iTween.Hash("scale", new Vector3(1f, 1f, 1f), "time", 0.2));
				}

				if (key == 1)
				{
					iTween.MoveBy(curr, iTween.Hash("x", 30, "time", 0.3, "easeType", "linear", "loopType", "none", "delay", 0.0));
					iTween.ScaleTo(curr, iTween.Hash("scale", new Vector3(0.5f, 0.5f, 1f), "time", 0.2));
				}

				if (key == 2)
				{
					iTween.MoveBy(curr, iTween.Hash("x", 30, "time", 0.3, "easeType", "linear", "oncomplete", "onMoveComplete", "oncompletetarget", gameObject));
					iTween.ScaleTo(curr, iTween.Hash("scale", new Vector3(0.5f, 0.5f, 1f), "time", 0.2));
				}
			}
			m_CurrSelect -= 1;

			ObreFen.SingletonMono<ObreFen.SoundMgr>.Instance.SoundPlay("ui_click", false, 1);
		}
	}

	/// <summary>
	/// Plays the click sound and opens the loading screen, closing all other UI.
	/// </summary>
	public void GoToLoading()
	{
		ObreFen.SingletonMono<ObreFen.SoundMgr>.Instance.SoundPlay("ui_click", false, 1);
		ObreFen.Singleton<ObreFen.UIManager>.Instance.OpenUICloseOthers(ObreFen.EnumUIType.UILoad, new object[] { });
	}

	/// <summary>
	/// The first layout takes the same path as an animation's completion, which also clears the
	/// busy flag.
	/// </summary>
	private void ResetData()
	{
		onMoveComplete();
	}

	public override ObreFen.EnumUIType GetUIType()
	{
		return ObreFen.EnumUIType.UICartoon;
	}
}
