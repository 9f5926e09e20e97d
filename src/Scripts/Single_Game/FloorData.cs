using UnityEngine;

/// <summary>
/// Per-floor-segment status: 0 empty, 1 destroyed, 2 present. New segments start as present.
/// </summary>
public class FloorData : MonoBehaviour {
    //0:空   1:销毁  2:存在

    public int _status = 2;

    void Start () {
		
	}
	
}
