/*
 * Shows a sequence of dialogue entries from the config's talk info, one entry per click. On Start
 * the canvas is bound to the main camera and entry 0 is shown. Each ClickDown either moves to the
 * next entry or, on the last one, closes this UI and resumes the player controller's game; both
 * cases play the click sound. SetContent uses each entry's "type": 0 shows the boss image
 * unmirrored, while any other value shows m_LanMaoLanMao and mirrors the backing image and text.
 */
using UnityEngine;
using UnityEngine.UI;
using ObreFen;
using LitJson;
public class UITalk : UIBase
{
	private PlayerController m_nPlayerCtr;
	public GameObject m_BossImage;
	public GameObject m_LanMaoLanMao;

	public Transform m_BankImage;
	public Text m_TalkContent;

	private JsonData m_JsonTalkInfo;
	private int m_TalkMacCount;

	private int m_SelectTalkID = 0;

	private void Start()
	{
		InitCamera ();
		InitData ();
	}

	private void InitCamera()
	{
		GameObject cur_main_camera = GlobalConsts.GetMainCameraGameObject();
		this.gameObject.GetComponent<Canvas>().worldCamera = cur_main_camera.GetComponent<Camera>();
		this.gameObject.GetComponent<Canvas>().planeDistance = 10;
	}

	private void OnEnable()
	{
	}

	void InitData()
	{
		m_nPlayerCtr = GlobalConsts.GetController ();
		m_JsonTalkInfo = Singleton<JsonConfigManager>.Instance.talkInfo ();
		// Number of entries; ClickDown uses it to detect the last entry.
		m_TalkMacCount = m_JsonTalkInfo.Count;

		SetContent (m_SelectTalkID);
	}

	public void ClickDown()
	{
		// With 3 entries, clicks at index 0 and 1 advance to 1 and 2, and the click at index 2
		// closes the dialogue instead.
		if (m_SelectTalkID < m_TalkMacCount-1) {
			m_SelectTalkID++;
			SetContent(m_SelectTalkID);
		}
		else {
			Singleton<UIManager>.Instance.CloseUI(EnumUIType.UITalk);
			m_nPlayerCtr.ContinueGame();
		}
		SingletonMono<SoundMgr>.Instance.SoundPlay("ui_click",false,1);
	}

	void SetContent(int index)
	{
		m_TalkContent.text = m_JsonTalkInfo [index] ["talkcontent"].ToString ();
		int type = int.Parse (m_JsonTalkInfo [index] ["type"].ToString ());
		bool isBoss;
		if (type == 0) {
			isBoss = true;
		} else {
			isBoss = false;
		}
		// An x scale of -1 flips the backing image horizontally so it faces the other speaker.
		int change_direction;
		if (type == 0) {
			change_direction = 1;
		} else {
			change_direction =  -1;
		}
		m_BankImage.localScale = new Vector3 (change_direction, m_BankImage.localScale.y, m_BankImage.localScale.z);
		// The text is given the same x sign so it keeps its on-screen orientation inside the
		// flipped layout; its y and z come from m_BankImage, not from the text's own scale.
		m_TalkContent.transform.localScale = new Vector3 (change_direction, m_BankImage.localScale.y, m_BankImage.localScale.z); 
		m_BossImage.SetActive (isBoss);
		m_LanMaoLanMao.SetActive (!isBoss);
	}

	public override EnumUIType GetUIType()
	{
		return EnumUIType.UITalk;
	}
}
