/*
 * Shows a pop-up tip whose sprite depends on the tip type and skill, then animates it with chained
 * iTween callbacks. The tip first scales to 1.2 and back to 1, is held for one second, and then
 * fades out. At the end of the fade it asks the UIPlay component to remove it. Each animation step
 * names the next step as its "oncomplete" method, so the order is enforced by iTween calling those
 * methods by name on this object.
 */
using UnityEngine;
using System.Collections;
using ObreFen;
using LitJson;
using UnityEngine.UI;

public class TipText : MonoBehaviour {

    public Text _text;
    public Image _image;
    /// <summary>
    /// Seconds passed since the scale-in finished. It only grows while _bStart is true.
    /// </summary>
    private float _countTime;
    private bool _bStart;

    public TipsType _tipsType;

    public PropSkill _propType;

	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
        if (_bStart)
        {
            // Once at least one second has built up, _bStart is cleared before the fade is issued,
            // so FadeTo is started only once per tip.
            if (_countTime < 1f)
            {
                _countTime += Time.deltaTime;
            }
            else
            {
                _bStart = false;
                Hashtable args = new Hashtable();
                args.Add("alpha", 0);
                args.Add("time", 1.5f);
                // After the 1.5 second fade to alpha 0, iTween calls disActive on this object by
                // name.
                args.Add("oncomplete", "disActive");
                args.Add("oncompletetarget", gameObject);

                iTween.FadeTo(gameObject, args);
            }
        }
	}

    public void setTipText(TipsType type,PropSkill skill)
    {
        _tipsType = type;
        _propType = skill;

        string imageUrl = string.Empty;
        // Prop tips read their image path from the prop config row indexed by the skill's integer
        // value. Rotation tips choose among three fixed textures by skill. A type that matches no
        // branch leaves imageUrl empty, so the sprite is left unchanged.
        if (_tipsType == TipsType.TipsType_prop)
        {
            JsonData data = JsonConfigManager.Instance.playProp();
            imageUrl = data[(int)skill]["tipImg"].ToString();
        }
        else if (_tipsType == TipsType.TipsType_revive)
        {
            imageUrl = "Textures/Play/piaozi_zhuangtai_3";
        }
        else if (_tipsType == TipsType.TipsType_rotation)
        {
            if (skill == PropSkill.PropSkill_guzhang)
            {
                imageUrl = "Textures/Play/piaozi_zhuangtai_4";
            }
            else if (skill == PropSkill.PropSkill_wenluan)
            {
                imageUrl = "Textures/Play/piaozi_zhuangtai_5";
            }
            else
            {
                imageUrl = "Textures/Play/piaozi_zhuangtai_6";
            }
        }
        else if (_tipsType == TipsType.TipsType_tulang)
        {
            imageUrl = "Textures/Play/piaozi_zhuangtai_2";
        }
        
        if (imageUrl != string.Empty)
        {
            Sprite s = new Sprite();
            // Resources.Load is given the Sprite type, so the path is loaded as a Sprite asset,
            // and the "as" cast gives null on a type mismatch.
            s = Resources.Load(imageUrl, s.GetType()) as Sprite;
            _image.sprite = s;
        }

        Hashtable args = new Hashtable();
        args.Add("x", 1.2f);
        args.Add("y", 1.2f);
        args.Add("time", 0.3f);
        // This starts the pop sequence: scale to 1.2 over 0.3 seconds, then scaleToOne scales back
        // to 1 over 0.2 seconds, then scaleToTwo starts the hold timer.
        args.Add("oncomplete", "scaleToOne");
        args.Add("oncompletetarget", gameObject);

        iTween.ScaleTo(gameObject, args);
    }

    void scaleToOne()
    {
        Hashtable args = new Hashtable();
        args.Add("x", 1f);
        args.Add("y", 1f);
        args.Add("time", 0.2f);
        args.Add("oncomplete", "scaleToTwo");
        args.Add("oncompletetarget", gameObject);

        iTween.ScaleTo(gameObject, args);
    }
    void scaleToTwo()
    {
        // The countdown is reset so that Update waits a full second from this point before fading.
        _bStart = true;
        _countTime = 0f;
    }
    /// <summary>
    /// A shorter pulse: scale to 1.1 over 0.1 seconds, then scaleTo4th returns to 1 over 0.05
    /// seconds, and it also ends in scaleToTwo.
    /// </summary>
    void scaleTo3th()
    {
        Hashtable args = new Hashtable();
        args.Add("x", 1.1f);
        args.Add("y", 1.1f);
        args.Add("time", 0.1f);
        args.Add("oncomplete", "scaleTo4th");
        args.Add("oncompletetarget", gameObject);

        iTween.ScaleTo(gameObject, args);
    }
    void scaleTo4th()
    {
        Hashtable args = new Hashtable();
        args.Add("x", 1f);
        args.Add("y", 1f);
        args.Add("time", 0.05f);
        args.Add("oncomplete", "scaleToTwo");
        args.Add("oncompletetarget", gameObject);

        iTween.ScaleTo(gameObject, args);
    }

    private void disActive()
    {
        // The tip hands its own removal to the UIPlay component, found by object name.
        UIPlay ui = GameObject.Find("UIPlay").GetComponent<UIPlay>();
        if (ui != null)
        {
            ui.removeTips(gameObject);
        }
    }
}
