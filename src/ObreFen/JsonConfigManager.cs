/*
 * Every accessor passes a fixed table name to Load. On first use, Load parses
 * Resources/Config/name as JSON with LitJson and keeps the parsed JsonData for the life of the
 * singleton. task and taskID load a top-level list and return the entry at the given map position.
 * A missing table throws FileNotFoundException, and parse errors from JsonMapper propagate
 * unchanged.
 */
using System.Collections.Generic;
using LitJson;
using UnityEngine;

namespace ObreFen
{
    /// <summary>
    /// 配置表：每张表是 Resources/Config/表名.json，第一次用到时读一次
    /// </summary>
    public class JsonConfigManager : Singleton<JsonConfigManager>
    {
        private Dictionary<string, JsonData> _tables = new Dictionary<string, JsonData>();

        private JsonData Load(string name)
        {
            JsonData data;
            // A cached result is the same JsonData instance for every caller, so a change one
            // caller makes to it is seen by all later callers.
            if (_tables.TryGetValue(name, out data))
            {
                return data;
            }

            string path = "Config/" + name;
            TextAsset asset = Resources.Load<TextAsset>(path);
            if (asset == null)
            {
                // Nothing is cached on failure, so a later call tries the load again.
                throw new System.IO.FileNotFoundException("config table not found: Resources/" + path);
            }

            data = JsonMapper.ToObject(asset.text);
            _tables[name] = data;
            return data;
        }

        // 角色
        public JsonData roleInfo()
        {
            return Load("roleInfo");
        }

        // 角色皮肤（所有角色一张表，roleid 区分）
        public JsonData roleSkinInfo()
        {
            return Load("roleSkinInfo");
        }

        // 滑板的 Spine 皮肤与特效
        public JsonData skinInfo()
        {
            return Load("skinInfo");
        }

        // 机甲
        public JsonData mechasInfo()
        {
            return Load("mechasInfo");
        }

        // 地图
        public JsonData mapsInfo()
        {
            return Load("mapsInfo");
        }

        // 地图任务：task.json 是按地图下标排列的列表，每项是该地图的任务表
        public JsonData task(int mapIndex)
        {
            // mapIndex is a zero-based position in the list; for example, 0 returns the first
            // map's task table.
            return Load("task")[mapIndex];
        }

        // 地图的三组任务编号：taskID.json 同样按地图下标排列
        public JsonData taskID(int mapIndex)
        {
            return Load("taskID")[mapIndex];
        }

        // 玩家等级（以 "1.0"、"2.0"… 为键的对象）
        public JsonData playerLevelInfo()
        {
            // Keys are strings such as "1.0", so lookups must use that exact text rather than an
            // integer index.
            return Load("playerLevelInfo");
        }

        // 滑板
        public JsonData skidsInfo()
        {
            return Load("skidsInfo");
        }

        // 商店道具
        public JsonData porpsInfo()
        {
            return Load("porpsInfo");
        }

        // 金币、钻石包
        public JsonData goldsInfo()
        {
            return Load("goldsInfo");
        }

        // 局内道具，行号 = (int)PropSkill
        public JsonData playProp()
        {
            // Row numbers line up with PropSkill values, so (int)PropSkill_Dash selects row 2.
            return Load("playProp");
        }

        // 成就
        public JsonData tabAchievementTesk()
        {
            return Load("tabAchievementTesk");
        }

        // 小运输车
        public JsonData tabSmallYunShuChe()
        {
            return Load("tabSmallYunShuChe");
        }

        // 大运输车
        public JsonData tabBigYunShuChe()
        {
            return Load("tabBigYunShuChe");
        }

        // 土狼
        public JsonData tulang()
        {
            return Load("tulang");
        }

        // 大礼包
        public JsonData bigGiftInfo()
        {
            return Load("bigGiftInfo");
        }

        // 帮助
        public JsonData helpInfo()
        {
            return Load("helpInfo");
        }

        // 对话
        public JsonData talkInfo()
        {
            return Load("talkInfo");
        }

        // 音效
        public JsonData sound()
        {
            return Load("sound");
        }
    }
}
