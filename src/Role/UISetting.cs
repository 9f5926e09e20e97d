/*
 * Runs the settings panel that switches music and sound through SoundMgr. OnEnable sets each
 * switch's Off child to match the current setting.
 */
using UnityEngine;
using ObreFen;
using UnityEngine.UI;

public class UISetting : UIBase
{
	public Button _closeBtn;
	public Text _text;
	void Start () {
		if (null != _closeBtn){
			_closeBtn.onClick.AddListener(onCloseBtn);
		}
		// SendMessage calls every method named AddGold on this GameObject's components, including
		// the private one below, which logs 10.
		SendMessage("AddGold",10);
	}
	private void InitCamera(){
		GameObject go = GlobalConsts.GetMainCameraGameObject();
		this.gameObject.GetComponent<Canvas>().worldCamera = go.GetComponent<Camera>();
		
		this.gameObject.GetComponent<Canvas>().planeDistance = 10;
	}
	
	protected override void OnLoadData ()
	{
		SoundMgr.Instance.SoundPlay("ui_show",false,1);
	}
	
	private void AddGold(int count){
		Debug.Log(count);
	}
	
	void OnEnable()
	{
		InitCamera();
		GameObject off_mu = this.gameObject.transform.Find("ImageBg/Tex_Music/Switch/Off").gameObject;
		GameObject off_so = this.gameObject.transform.Find("ImageBg/Tex_Sound/Switch/Off").gameObject;
		// The Off child is shown when that channel is turned off.
		off_mu.SetActive(!SoundMgr.Instance.getIsMusicOn());
		off_so.SetActive(!SoundMgr.Instance.getIsSoundOn());
	}
	
	/// <summary>
	/// The click is played after sound is switched on. onSoundOff plays no click.
	/// </summary>
	public void onSoundOn(){
		SoundMgr.Instance.setSoundOn(true);
		SoundMgr.Instance.SoundPlay("ui_click",false,1);
	}
	
	public void onSoundOff(){
		SoundMgr.Instance.setSoundOn(false);
	}
	
	public void onMusicOn(){
		SoundMgr.Instance.setMusicOn(true);
		SoundMgr.Instance.SoundPlay("ui_click",false,1);
	}
	
	public void onMusicOff(){
		SoundMgr.Instance.setMusicOn(false);
	}
	
	private void onCloseBtn(){
		SoundMgr.Instance.SoundPlay("ui_close",false,1);
		UIManager.Instance.CloseUI(EnumUIType.UISetting);
	}

	public override EnumUIType GetUIType ()
	{
		return EnumUIType.UISetting;
	}
}
