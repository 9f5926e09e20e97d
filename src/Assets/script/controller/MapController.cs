/*
 * Builds the track by chaining floor segments taken from the children of a pool. Each segment has
 * an "endPos" child that marks where the next one attaches, and a FloorData status where 0 means
 * in use, 2 means free, and 1 is released to free on each rePosition. OnEnable and restart chain
 * three different random segments after "floor_start". rePosition then picks a random free
 * segment, moves it to the current end of the chain after a short delay, and rerolls its hinders,
 * gold groups, chips and props. The static _endPos is the shared cursor marking the end of the
 * chain.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class MapController : MonoBehaviour {

    public Transform _floorPool;                    // 长条地板池
    public List<GameObject> _floor;                 // 长条地板
    /// <summary>
    /// Static, so every MapController shares the same end-of-chain cursor.
    /// </summary>
    private static Transform _endPos;                       // 地块结尾位置
    public Transform _playerPos;                    // 主角位置
    public Transform _bossPos;                      // 土狼位置

    private List<int> _listTemp;
    /// <summary>
    /// The pool must have at least this many children; otherwise the random pick indexes an empty
    /// list and throws.
    /// </summary>
    private int _floorNum = 3;                      // 随机地图数量
    /// <summary>
    /// Random.Range(0, 100) returns 0–99, so at 100 every hinder gets initData(true); the gold
    /// default of 30 gives a 30% chance per group.
    /// </summary>
    private int _hinderOdds = 100;                  // 障碍物随机概率

    public int _goldOdds = 30;                     // 生成一组金币的概率
    public int _chipOdds = 100;                     // 生成芯片概率
    public int _propOdds = 50;                      // 生成道具概率

    // Use this for initialization
    void Start () {
	
	}
	
    void OnEnable()
    {
        if (null == _floorPool)
        {
            _floorPool = GameObject.Find("floor_pool").transform;
        }

        _playerPos = GameObject.Find("playerPos").transform;
        _bossPos = GameObject.Find("bossPos").transform;

        // 初始化_listFloor
        _floor = new List<GameObject>();
        for (int i = 0; i < _floorPool.childCount; i++)
        {
            GameObject floorObj = _floorPool.GetChild(i).gameObject;
            _floor.Add(floorObj);
            FloorData floor = floorObj.GetComponent<FloorData>();
            // Every segment starts free until it is chosen for the chain below.
            floor._status = 2;    // 设置坐标系无用状态
        }

        _endPos = GameObject.Find("floor_start").transform.Find("endPos");
        _listTemp = new List<int>();
        for (int i = 0; i < _floor.Count; i ++)
        {
            _listTemp.Add(i);
        }

        for (int i = 0; i < _floorNum; i ++)
        {
            // Removing each picked index means the chosen segments are always different.
            int index = Random.Range(0, _listTemp.Count);
            GameObject floorObj = _floor[_listTemp[index]];
            _listTemp.RemoveAt(index);
            floorObj.transform.position = _endPos.position;

            FloorData floor = floorObj.GetComponent<FloorData>();
            floor._status = 0;    // 设置坐标系使用中

            // The chosen segment's end becomes the attach point for the next one.
            _endPos = floorObj.transform.Find("endPos");
        }

    }

    public void restart()
    {
        for (int i = 0; i < _floorPool.childCount; i++)
        {
            GameObject floorObj = _floorPool.GetChild(i).gameObject; 
            // Before re-chaining, every segment is parked at x = -200 and marked free.
            floorObj.transform.position = new Vector3(-200, floorObj.transform.position.y, floorObj.transform.position.z);
            FloorData floor = floorObj.GetComponent<FloorData>();
            floor._status = 2;    // 设置坐标系无用状态
        }

        _endPos = GameObject.Find("floor_start").transform.Find("endPos");
        _listTemp.Clear();
        for (int i = 0; i < _floor.Count; i++)
        {
            _listTemp.Add(i);
        }

        for (int i = 0; i < _floorNum; i++)
        {
            int index = Random.Range(0, _listTemp.Count);
            GameObject floorObj = _floor[_listTemp[index]];
            _listTemp.RemoveAt(index);
            floorObj.transform.position = _endPos.position;

            FloorData floor = floorObj.GetComponent<FloorData>();
            floor._status = 0;    // 设置坐标系使用中

            _endPos = floorObj.transform.Find("endPos");
        }
    }

    public void rePosition()
    {
        StartCoroutine(reset());
    }

    /// <summary>
    /// 冷却计算，用于放置下一个地块
    /// </summary>
    /// <returns></returns>
    public IEnumerator reset()
    {
        _listTemp.Clear();
        GameObject obj = null;
        for (int i = 0; i < _floor.Count; i++)
        {
            FloorData floor = _floor[i].gameObject.GetComponent<FloorData>();
            // A segment moved from 1 to 2 in this pass is not added to the candidates; it can be
            // chosen only from the next call on.
            if (floor._status == 2)
            {   // 空闲状态的坐标系
                _listTemp.Add(i);
            } else if (floor._status == 1)
            {   // 使用状态的坐标系
                floor._status = 2;
            }
        }

        // 放置地块
        if (_listTemp.Count > 0)
        {
            int index = Random.Range(0, _listTemp.Count);
            obj = _floor[_listTemp[index]].gameObject;
        }

        // The chosen segment is moved, and marked in use, only after this 0.05 s wait.
        yield return new WaitForSeconds(0.05f);

        // 更新障碍物
        if (obj != null)
        {
            obj.transform.position = _endPos.position;

            FloorData floor = obj.GetComponent<FloorData>();
            floor._status = 0;    // 设置坐标系使用中

            _endPos = obj.transform.Find("endPos");
            // Turns the Collider2D on the new end marker back on.
            _endPos.GetComponent<Collider2D>().enabled = true;
            // 刷新地图障碍物
            updateHinder(obj);
            updateGolds(obj);
            updateChips(obj);
            updateProp(obj);
        }
    }

    /// <summary>
    /// 初始化地图障碍物
    /// </summary>
    private void updateHinder(GameObject obj)
    {
        Transform hinder = obj.transform.Find("hinders");

        if (hinder == null)
        {   // 该地图不存在 hinder 组件
            return;
        }

        for (int i = 0; i < hinder.childCount; i ++)
        {
            GameObject hinderObj = hinder.GetChild(i).gameObject;
            Hinder ht = hinderObj.GetComponent<Hinder>();
            int odds = Random.Range(0, 100);
            if (odds < _hinderOdds)
            {
                ht.initData(true);
            }
            else
            {
                ht.initData(false);
            }
        }
    }

    /// <summary>
    /// 初始化刷新金币
    /// </summary>
    /// <param name="obj"></param>
    private void updateGolds(GameObject obj)
    {
        Transform golds = obj.transform.Find("golds");
        if (golds == null)
        {
            return;
        }

        for (int i = 0; i < golds.childCount; i ++)
        {
            GameObject goldObj = golds.GetChild(i).gameObject;
            int odds = Random.Range(0, 100);
            if (odds < _goldOdds)   // 生成一组金币
            {
                goldObj.SetActive(true);
                for (int n = 0; n < goldObj.transform.childCount; n ++)
                {
                    Gold gold = goldObj.transform.GetChild(n).gameObject.GetComponent<Gold>();
                    gold.initData();
                }
            }
            else
            {
                goldObj.SetActive(false);
            }
        }
    }

    private void updateChips(GameObject obj)
    {
        Transform chips = obj.transform.Find("chips");
        if (chips == null)
        {
            return;
        }

        for (int i = 0; i < chips.childCount; i ++)
        {
            GameObject chipObj = chips.GetChild(i).gameObject;
            int odds = Random.Range(0, 100);
            if (odds < _chipOdds)   // 生成芯片
            {
                chipObj.SetActive(true);
                MechaChip chip = chipObj.gameObject.GetComponent<MechaChip>();
                chip.initData();
            }
            else
            {
                chipObj.SetActive(false);
            }
        }
    }

    /// <summary>
    /// 更新道具
    /// </summary>
    /// <param name="obj"></param>
    private void updateProp(GameObject obj)
    {
        Transform props = obj.transform.Find("props");
        if (props == null)
        {
            return;
        }

        for (int i = 0; i < props.childCount; i ++)
        {
            GameObject propObj = props.GetChild(i).gameObject;
            // 清空原有道具
            for (int j = 0; j < propObj.transform.childCount; j ++)
            {
                GameObject currObj = propObj.transform.GetChild(j).gameObject;
                // Destroy removes the object only at the end of the frame, so the child indexes
                // stay valid during this loop.
                Destroy(currObj);
            }


            int odds = Random.Range(0, 100);
            if (odds < _propOdds)   // 生成随机道具
            {
                // 0 = 金币 1 = 芯片 2 = 加速 3 = 铁吸 4 = 紫性化 5=冲刺 6=移速提升
                int[] type = {0, 1, 2, 5, 6};
                int item = type[Random.Range(0, type.Length)];

                LitJson.JsonData json = ObreFen.Singleton<ObreFen.JsonConfigManager>.Instance.playProp();
                string prop = json[item]["prefab"].ToString();
                GameObject propItem = ObreFen.Singleton<ObreFen.ObjPool>.Instance.OnGetObj(prop, "MapPrefab/Prop/");
                propItem.transform.SetParent(propObj.transform);
                propItem.transform.localPosition = propItem.transform.position;
            }
        }

    }
}
