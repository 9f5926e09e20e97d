/*
 * Keeps the player's persistent progress in PlayerPrefs, each value stored under a fixed key or
 * under a prefix followed by ints such as map, role, task, type and index. The constructor seeds
 * unlock flags for index 0 of role, mecha, map and skid, and for skin 0 of every role in
 * JsonConfigManager's role info. It then loads gold, jewels, dash props and high score into
 * fields, and pushes the saved role and map IDs into the shared GameModel. Each Set method writes
 * and calls PlayerPrefs.Save immediately. Some are additive, reading the stored value and adding
 * the argument, while others overwrite. chengjiuLogic ties achievement counters to
 * LevelController's task table and the JSON achievement config.
 */
using System;
using LitJson;
using ObreFen;
using UnityEngine;

public class Player
{
    /// <summary>
    /// The shared model that receives the selected hero and map IDs; SetUsedRoleID and SetGameMapID
    /// write through it as well as to PlayerPrefs.
    /// </summary>
    GameModel _gameModel;

    /// <summary>
    /// 最高分
    /// </summary>
    public int m_nGameHiScore;

    /// <summary>
    /// 金币数量
    /// </summary>
    public int m_nGameGoldCount;

    /// <summary>
    /// 钻石数量
    /// </summary>
    public int m_nGameJewelCount;

    /// <summary>
    /// 冲刺道具数量
    /// </summary>
    public int m_nPropDashCount;

    /// <summary>
    /// 无敌道具数量
    /// </summary>
    public int m_nPropInvincibleCount;

    /// <summary>
    /// 直接重启游戏
    /// </summary>
    public bool m_nGameReStart;

    /// <summary>
    /// 当前玩家分值
    /// </summary>
    public int m_nGameCurrScore;
    /// <summary>
    /// 祝福语
    /// </summary>
    public BlessingType _blessingType;

    public EPlatfrom _ePlatfrom;

    public bool[] m_nTaskListType = new bool[3];

    public float _time_ScaleTime = 0.01f;

    public int[] m_nSwitchType = new int[11];

    public Player()
    {
        initPlayer();
    }

    void initPlayer()
    {
        // Must be assigned before the last lines of this method, which write the role and map IDs
        // into it.
        _gameModel = Singleton<GameModel>.Instance;

        m_nGameReStart = false;
        m_nGameCurrScore = 0;

        /**************************************** 角色解锁数据 ****************************************/
        SetGameRoleLocked(0, 1);
        // Along with the role unlock above, this writes 1 for index 0 of mecha, map and skid.
        // These writes run on every construction, overwriting whatever was stored for those keys.
        SetGameMechaLocked(0, 1);

        JsonData dataRole = Singleton<JsonConfigManager>.Instance.roleInfo();
        // Writes one skin-0 flag per entry in the role config, so roles 0 to Count-1 each get
        // their first skin. An empty config writes none.
        for (int i = 0; i < dataRole.Count; i++)
        {
            SetRoleSkinLocked(i, 0, 1);
        }

        SetGameMapLocked(0, 1);
        SetSkidsLocked(0, 1);

        /**************************************** 游戏资源数量 ****************************************/
        m_nGameGoldCount    = GetGameGoldCount(0);
        // Counters are read with a default of 0 (the dash getter always uses 0), so a fresh
        // install starts with no gold, jewels, dash props or high score.
        m_nGameJewelCount = GetGameJewelCount(0);

        m_nPropDashCount    = GetPropDashCount(0);

        m_nGameHiScore  = GetGameHiScore(0);
        // Pushes the saved role and map choice into GameModel. Both default to ID 0, the index the
        // seeding above flags.
        _gameModel.UsedHeroID    = GetUsedRoleID(0);
        _gameModel.UsedMapID     = GetGameMapID(0);
    }

    /// <summary>
    /// 过场动画
    /// </summary>
    /// <param name="Value"></param>
    public void SetCartoonLooked(int value)
    {
        PlayerPrefs.SetInt("Cartoon", value);
        PlayerPrefs.Save();
    }

    /// <summary>
    /// Like every getter here, returns defaultValue when the key has never been written.
    /// </summary>
    public int GetCartoonLooked(int defaultValue)
    {
        int data = 0;
        data = PlayerPrefs.GetInt("Cartoon", defaultValue);
        return data;
    }

    public void SetIsHelp(int value)
    {
        PlayerPrefs.SetInt("Help", value);
        PlayerPrefs.Save();
    }

    public int GetIsHelp(int defaultValue)
    {
        int data = 0;
        data = PlayerPrefs.GetInt("Help", defaultValue);
        return data;
    }

    public void SetPlayerLevel(int value)
    {
        // Adds value to the stored level, which reads as 1 when unset. On a fresh install,
        // SetPlayerLevel(1) stores 2.
        int index = GetPlayerLevel(1);
        index += value;
        PlayerPrefs.SetInt("PlayerLevel", index);
        PlayerPrefs.Save();
    }

    public int GetPlayerLevel(int defaultValue)
    {
        int data = 0;
        data = PlayerPrefs.GetInt("PlayerLevel", defaultValue);
        return data;
    }

    /// <summary>
    /// *************  记录已领取的任务数量
    /// </summary>
    /// <param name="value"></param>
    public void SetMakedTaskCount(int value)
    {
        PlayerPrefs.SetInt("MakedTaskCount", value);
        PlayerPrefs.Save();
    }

    public int GetMakedTaskCount(int defaultValue)
    {
        int data = 0;
        data = PlayerPrefs.GetInt("MakedTaskCount", defaultValue);
        return data;
    }

    /// <summary>
    /// 记录历史最高分数
    /// </summary>
    /// <param name="score"></param>
    public void SetGameHiScore(int score)
    {
        // Overwrites both the field and the stored value unconditionally; no comparison with the
        // existing record happens here.
        this.m_nGameHiScore = score;
        PlayerPrefs.SetInt("GameHiScore", score);
        PlayerPrefs.Save();
    }

    public int GetGameHiScore(int defaultValue)
    {
        int data = 0;
        data = PlayerPrefs.GetInt("GameHiScore", defaultValue);
        return data;
    }

    /// <summary>
    /// 存储金币数量
    /// </summary>
    /// <param name="count"></param>
    public void SetGameGoldCount(int count)
    {
        // Adds count to the in-memory total and stores the sum, so a negative count subtracts,
        // with no floor applied here. The sum starts from the field, which the constructor loads
        // from the stored value.
        m_nGameGoldCount += count;
        PlayerPrefs.SetInt("GameGoldData", m_nGameGoldCount);
        PlayerPrefs.Save();
    }

    public int GetGameGoldCount(int defaultValue)
    {
        int data = 0;
        data = PlayerPrefs.GetInt("GameGoldData", defaultValue);
        return data;
    }

    /// <summary>
    /// 存储钻石数量
    /// </summary>
    /// <param name="count"></param>
    public void SetGameJewelCount(int count)
    {
        // Follows the same additive, field-based pattern as gold.
        m_nGameJewelCount += count;
        PlayerPrefs.SetInt("GameJewelData", m_nGameJewelCount);
        PlayerPrefs.Save();
    }

    public int GetGameJewelCount(int defaultValue)
    {
        int data = 0;
        data = PlayerPrefs.GetInt("GameJewelData", defaultValue);
        return data;
    }

    /// <summary>
    /// 存储冲刺道具数量
    /// </summary>
    /// <param name="count"></param>
    public void SetPropDashCount(int count)
    {
        m_nPropDashCount += count;
        PlayerPrefs.SetInt("PropDashData", m_nPropDashCount);
        PlayerPrefs.Save();
    }

    public int GetPropDashCount(int defaultValue)
    {
        int data = 0;
        data = PlayerPrefs.GetInt("PropDashData", 0);
        return data;
    }

    /// <summary>
    /// 存储地图ID
    /// </summary>
    /// <param name="id"></param>
    public void SetGameMapID(int id)
    {
        // The model is updated first, so the in-game choice changes even before the save
        // completes.
        _gameModel.UsedMapID = id;
        PlayerPrefs.SetInt("GameMapData", id);
        PlayerPrefs.Save();
    }

    public int GetGameMapID(int defaultValue = 0)
    {
        int data = 0;
        data = PlayerPrefs.GetInt("GameMapData", defaultValue);
        return data;
    }

    /// <summary>
    /// 地图解锁
    /// </summary>
    /// <param name="index"></param>
    /// <param name="locked"></param>
    public void SetGameMapLocked(int index, int locked)
    {
        PlayerPrefs.SetInt("GameMapLockedData" + index, locked);
        PlayerPrefs.Save();
    }

    public int GetGameMapLocked(int index, int defaultValue = 0)
    {
        int data = 0;
        data = PlayerPrefs.GetInt("GameMapLockedData" + index, defaultValue);
        return data;
    }

    /// <summary>
    /// 存储滑板ID
    /// </summary>
    /// <param name="id"></param>
    public void SetUsedSkidID(int id)
    {
        // Unlike the role and map setters, the skid ID is only stored and is not pushed into
        // GameModel.
        PlayerPrefs.SetInt("ROLESKIDDATA", id);
        PlayerPrefs.Save();
    }

    public int GetUsedSkidID(int defaultValue = 0)
    {
        int data = 0;
        data = PlayerPrefs.GetInt("ROLESKIDDATA", defaultValue);
        return data;
    }

    /// <summary>
    /// 滑板解锁
    /// </summary>
    /// <param name="index"></param>
    /// <param name="locked"></param>
    public void SetSkidsLocked(int index, int locked)
    {
        PlayerPrefs.SetInt("ROLESKIDUNLOCKEDDATA" + index, locked);
        PlayerPrefs.Save();
    }

    public int GetSkidsLocked(int index, int defaultValue = 0)
    {
        int data = 0;
        data = PlayerPrefs.GetInt("ROLESKIDUNLOCKEDDATA" + index, defaultValue);
        return data;
    }

    /// <summary>
    /// 皮肤解锁
    /// </summary>
    /// <param name="index"></param>
    /// <param name="locked"></param>
    public void SetGameRoleLocked(int index, int locked)
    {
        PlayerPrefs.SetInt("ROLELOCKEDDATA" + index, locked);
        PlayerPrefs.Save();
    }

    public int GetGameRoleLocked(int index, int defaultValue = 0)
    {
        int data = 0;
        data = PlayerPrefs.GetInt("ROLELOCKEDDATA" + index, defaultValue);
        return data;
    }

    /// <summary>
    /// 存储主角ID
    /// </summary>
    /// <param name="id"></param>
    public void SetUsedRoleID(int id)
    {
        // Keeps GameModel and PlayerPrefs in step, the same way SetGameMapID does for maps.
        _gameModel.UsedHeroID = id;
        PlayerPrefs.SetInt("ROLEIDDATA", id);
        PlayerPrefs.Save();
    }

    public int GetUsedRoleID(int defaultValue = 0)
    {
        int data = 0;
        data = PlayerPrefs.GetInt("ROLEIDDATA", defaultValue);
        return data;
    }

    /// <summary>
    /// 存储主角皮肤解锁状态
    /// </summary>
    /// <param name="id"></param>
    public void SetRoleSkinLocked(int roleid, int index, int locked)
    {
        // roleid and index are appended as decimal text with no separator, so role 2, skin 3 gives
        // the key RoleSkinLockedData23.
        PlayerPrefs.SetInt("RoleSkinLockedData" + roleid + index, locked);
        PlayerPrefs.Save();
    }

    public int GetRoleSkinLocked(int roleid, int index, int defaultValue = 0)
    {
        int data = 0;
        data = PlayerPrefs.GetInt("RoleSkinLockedData" + roleid + index, defaultValue);
        return data;
    }

    /// <summary>
    /// 存储主角皮肤ID
    /// </summary>
    /// <param name="id"></param>
    public void SetRoleSkinSelectID(int roleid, int index)
    {
        // One selected skin index is kept per role, keyed by roleid alone.
        PlayerPrefs.SetInt("RoleSkinSelectData" + roleid, index);
        PlayerPrefs.Save();
    }

    public int GetRoleSkinSelectID(int roleid, int defaultValue = 0)
    {
        int data = 0;
        data = PlayerPrefs.GetInt("RoleSkinSelectData" + roleid, defaultValue);
        return data;
    }

    /// <summary>
    /// 机甲解锁
    /// </summary>
    /// <param name="index"></param>
    /// <param name="locked"></param>
    public void SetGameMechaLocked(int index, int locked)
    {
        PlayerPrefs.SetInt("MechaLockedData" + index, locked);
        PlayerPrefs.Save();
    }

    public int GetGameMechaLocked(int index, int defaultValue = 0)
    {
        int data = 0;

        data = PlayerPrefs.GetInt("MechaLockedData" + index, defaultValue);

        return data;
    }

    /// <summary>
    /// 存储机甲ID
    /// </summary>
    /// <param name="id"></param>
    public void SetUsedMechaID(int id)
    {
        PlayerPrefs.SetInt("MechaData", id);
        PlayerPrefs.Save();
    }

    public int GetUsedMechaID(int defaultValue = 0)
    {
        int data = 0;

        data = PlayerPrefs.GetInt("MechaData", defaultValue);

        return data;
    }

    /// <summary>
    /// 等级
    /// </summary>
    /// <param name="index"></param>
    /// <returns></returns>
    public void SetMechaLevel(int index, int level)
    {
        // An unset mecha level reads as 1, so SetMechaLevel(2, 1) on a fresh install stores 2 for
        // mecha 2.
        int _level = GetMechaLevel(index, 1);
        _level += level;
        PlayerPrefs.SetInt("MechaLevelData " + index, _level);
        PlayerPrefs.Save();
    }

    public int GetMechaLevel(int index, int defaultValue = 1)
    {
        int data = 0;

        data = PlayerPrefs.GetInt("MechaLevelData " + index, defaultValue);

        return data;
    }

    /// <summary>
    /// 用于记录当前价值观的跑的距离
    /// </summary>
    /// <param name="mapid"></param>
    /// <param name="taskid"></param>
    /// <param name="value"></param>
    public void SetTasksData(int mapid, int taskid, int value)
    {
        // Accumulates from 0 for this map and task. For example, three calls with value 100 for
        // map 1, task 2 store 300 under MakedTask12.
        int _tasknum = GetTasksData(mapid, taskid);
        _tasknum += value;
        PlayerPrefs.SetInt("MakedTask" + mapid + taskid, _tasknum);
        PlayerPrefs.Save();
    }

    public int GetTasksData(int mapid, int taskid)
    {
        int data = 0;

        data = PlayerPrefs.GetInt("MakedTask" + mapid + taskid, 0);

        return data;
    }

    /// <summary>
    /// 是否点击五星好评
    /// </summary>
    /// <param name="index"></param>
    /// <param name="value"></param>
    public void SetIsClickGood(int index, int value)
    {
        PlayerPrefs.SetInt("IsClickGood " + index, value);
        PlayerPrefs.Save();
    }

    public int GetIsClickGood(int index, int defaultValue = 0)
    {
        int data = 0;

        data = PlayerPrefs.GetInt("IsClickGood " + index, defaultValue);

        return data;
    }

    public void SetBigGiftLockID(int index, int value = 1)
    {
        int lockid = value;
        PlayerPrefs.SetInt("BigGiftLocked" + index, lockid);
        PlayerPrefs.Save();
    }

    public int GetBigGiftLockID(int index, int defaultValue = 0)
    {
        int data = 0;

        data = PlayerPrefs.GetInt("BigGiftLocked" + index, defaultValue);

        return data;
    }

    public void SetFirstCharge(int value)
    {
        int lockid = value;
        PlayerPrefs.SetInt("FirstCharge", lockid);
        PlayerPrefs.Save();
    }

    public int GetFirstCharge(int defaultValue)
    {
        int data = 0;

        data = PlayerPrefs.GetInt("FirstCharge", defaultValue);

        return data;
    }

    /// <summary>
    /// 角色升级 --> 子弹  墨水  军舰 三种类型
    /// </summary>
    /// <param name="index"></param>
    /// <param name="value"></param>
    public void SetRoleBulletLevel(int type, int value)
    {
        // Additive starting from 0: the first SetRoleBulletLevel(t, 1) stores 1.
        int _value = GetRoleBulletLevel(type, 0);
        int _result = _value + value;
        PlayerPrefs.SetInt("BulletLevel" + type, _result);
        PlayerPrefs.Save();
    }

    public int GetRoleBulletLevel(int type, int defaultValue = 0)
    {
        int data = 0;

        data = PlayerPrefs.GetInt("BulletLevel" + type, defaultValue);

        return data;
    }

    public void SetRoleDaoDanCount(int value)
    {
        // An unset count reads as 10, so the first SetRoleDaoDanCount(-1) stores 9.
        int _value = GetRoleDaoDanCount(10);
        int _result = _value + value;
        PlayerPrefs.SetInt("DaoDanCount", _result);
        PlayerPrefs.Save();
    }

    public int GetRoleDaoDanCount(int defaultValue)
    {
        int data = 0;

        data = PlayerPrefs.GetInt("DaoDanCount", defaultValue);

        return data;
    }

    public void SetRoleHuoLiYuanZhuCount(int value)
    {
        // Uses the same starting value of 10 and the same additive rule as the DaoDan count.
        int _value = GetRoleHuoLiYuanZhuCount(10);
        int _result = _value + value;
        PlayerPrefs.SetInt("HuoLiYuanZhuCount", _result);
        PlayerPrefs.Save();
    }

    public int GetRoleHuoLiYuanZhuCount(int defaultValue)
    {
        int data = 0;

        data = PlayerPrefs.GetInt("HuoLiYuanZhuCount", defaultValue);

        return data;
    }

    public void SetAchieverLevel(int type, int index, int value)
    {
        // Additive from 0; chengjiuLogic raises this by 1 when a task first completes at level 0.
        int _value = GetAchieverLevel(type, index);
        int _result = _value + value;
        PlayerPrefs.SetInt("strAchieverLevel" + type + index, _result);
        PlayerPrefs.Save();
    }

    public int GetAchieverLevel(int type, int index)
    {
        int data = 0;

        data = PlayerPrefs.GetInt("strAchieverLevel" + type + index, 0);

        return data;
    }

    public void SetChengjiuCount(int type, int index, int value)
    {
        // Additive from 0. chengjiuLogic adds to it on every counted event, and nothing in this
        // class resets it.
        int _value = GetChengjiuCount(type, index);
        int _result = _value + value;
        PlayerPrefs.SetInt("strChengjiuCount" + type + index, _result);
        PlayerPrefs.Save();
    }
    public int GetChengjiuCount(int type, int index)
    {
        int data = 0;
        data = PlayerPrefs.GetInt("strChengjiuCount" + type + index, 0);
        return data;
    }

    public void SetIsGetChengjiu(int type, int index, int value)
    {
        // Overwrites the flag. chengjiuLogic keeps counting while it is 0 or 2 and writes 1 on
        // completion.
        PlayerPrefs.SetInt("strIsGetChengjiu" + type + index, value);
        PlayerPrefs.Save();
    }
    public int GetIsGetChengjiu(int type, int index)
    {
        int data = 0;
        data = PlayerPrefs.GetInt("strIsGetChengjiu" + type + index, 0);
        return data;
    }

    public void SetRedVersionBought(int index, int value = 1)
    {
        PlayerPrefs.SetInt("strRedVersionBought" + index, value);
        PlayerPrefs.Save();
    }
    public int GetRedVersionBought(int index)
    {
        int data = 0;
        data = PlayerPrefs.GetInt("strRedVersionBought" + index, 0);
        return data;
    }

    /// <summary>
    /// 成就系统逻辑
    /// </summary>
    /// <param name="type"></param>
    /// <param name="addCount"></param>
    public void chengjiuLogic(int type, int addCount = 1)
    {
        // The row for this type in the player controller's task table gives the task index (column
        // 0, used in the PlayerPrefs keys) and the config row (column 1, used for the JSON lookup
        // and the UI).
        int taskindex = LevelController.Instance._playerCtr._TeskDataList[type][0];
        int dataindex = LevelController.Instance._playerCtr._TeskDataList[type][1];
        int level = GetAchieverLevel(type, taskindex);
        // Counting only happens while the flag is 0 or 2, so writing 1 on completion stops further
        // counting for this task.
        if (GetIsGetChengjiu(type, taskindex) == 0 || GetIsGetChengjiu(type, taskindex) == 2)
        {
            // Stored levels of 6 or more are not counted.
            if (level < 6)
            {
                // Turns the stored level into a zero-based index into the target list: stored 0
                // and 1 both use entry 0, and stored 3 uses entry 2.
                level -= 1;
                if (level < 0)
                {
                    level = 0;
                }

                JsonData data = Singleton<JsonConfigManager>.Instance.tabAchievementTesk();
                // The config's count field is a |-separated list of targets, one per level. For
                // example, "10|20|50" with stored level 2 gives a target of 20. int.Parse throws
                // if the entry is not a number.
                string _targetDataStr = data[dataindex]["count"].ToString();
                string[] _targetDataList = _targetDataStr.Split('|');

                int _needCount = int.Parse(_targetDataList[level]);

                // The counter grows before the check, so this call's addCount already counts
                // toward the target.
                SetChengjiuCount(type, taskindex, addCount);

                int _currCount = GetChengjiuCount(type, taskindex);

                if (_currCount >= _needCount)
                {
                    // Marks the task complete and passes the config row index to UIPlay to show
                    // it.
                    SetIsGetChengjiu(type, taskindex, 1);
                    UIPlay _uiPlay = GameObject.Find("UIPlay").GetComponent<UIPlay>();
                    _uiPlay.CompleteTaskInfo(dataindex);

                    // The stored level is raised here when it is still 0, so the first completion
                    // moves it to 1.
                    if (GetAchieverLevel(type, taskindex) == 0 || GetIsGetChengjiu(type, taskindex) == 2)
                    {
                        SetAchieverLevel(type, taskindex, 1);
                    }
                }
            }
        }
    }
}
