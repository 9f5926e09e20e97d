/*
 * Reacts when a trigger tagged "endPos" touches this object. The first contact only disables that
 * trigger and calls LevelController.mapUpDate. Later contacts also set the trigger parent's
 * FloorData _status to 1 and call mapUpDate 0.05 s later.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using ObreFen;
public class FloorUpdate : MonoBehaviour {

    //大本营的地板不更新
    private bool _bFirst = true;

    void Start () {
        _bFirst = true;
    }
	
	void OnTriggerEnter2D (Collider2D col) {

        if (col.tag != "endPos")//结束位置
            return;

        if(_bFirst == false)
        {
           StartCoroutine( floorUpdate(col));
        }
        else
        {
            _bFirst = false;
            col.GetComponent<Collider2D>().enabled = false;
            LevelController.Instance.mapUpDate();
        }
	}

    IEnumerator floorUpdate(Collider2D col)
    {
        col.GetComponent<Collider2D>().enabled = false;
        Transform prefab = col.transform.parent;
        FloorData data = prefab.GetComponent<FloorData>();
        data._status = 1;

        yield return new WaitForSeconds(0.05f);

        LevelController.Instance.mapUpDate();
    }
}
