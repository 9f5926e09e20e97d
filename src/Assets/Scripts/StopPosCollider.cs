/*
 * When a playerAni collider enters, the game stops and the help UI opens, unless GetIsHelp(0)
 * already returns 1.
 */
using UnityEngine;
using ObreFen;

public class StopPosCollider : MonoBehaviour 
{
    private PlayerController m_nPlayerCtr;

	// Use this for initialization
	void Start ()
    {
        this.m_nPlayerCtr = GlobalConsts.GetController();
	}

    private void OnTriggerEnter2D(Collider2D col)
    {
        int _isHelp = Singleton<EntityMgr>.Instance.getPlayer().GetIsHelp(0);
        if (_isHelp == 1)
        {
            return;
        }

        if (col.tag == "playerAni")
        {
            this.m_nPlayerCtr.StopGame();
            Singleton<UIManager>.Instance.OpenUI(EnumUIType.UIHelp);
        }
    }
}
