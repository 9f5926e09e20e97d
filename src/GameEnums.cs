// 局内用到的枚举。值与配置表行号、存档编号对应的，值写明。

/// <summary>
/// 游戏状态
/// </summary>
public enum GameState
{
    Ready,
    Play,
    Puase,
    Over,
}

/// <summary>
/// 角色状态
/// </summary>
public enum PlayerState
{
    PlayerState_Init,
    PlayerState_Run,        // 滑行
    PlayerState_Jump,       // 起跳
    PlayerState_Jumping,    // 空中
    PlayerState_Fall,       // 摔倒
    PlayerState_Falling,    // 倒地
    PlayerState_Climbs,     // 爬起
    PlayerState_Die,        // 被 Boss 追上
}

/// <summary>
/// 局内道具技能。值 = playProp 表行号（0 金币、1 芯片两行不是技能）。
/// Null 与 shanbian 只作范围边界：两者之间的道具拾取时播 effect_chi_haode。
/// </summary>
public enum PropSkill
{
    PropSkill_None = 0,
    PropSkill_Null = 1,
    PropSkill_Dash = 2,             // 冲刺
    PropSkill_Charactor_Dash = 3,   // 角色冲刺（同冲刺）
    PropSkill_jiasu = 4,            // 加速
    PropSkill_chizhi = 5,           // 迟滞
    PropSkill_guzhang = 6,          // 故障
    PropSkill_wenluan = 7,          // 紊乱
    PropSkill_zhimang = 8,          // 致盲
    PropSkill_cishi = 9,            // 磁石
    PropSkill_shuangbei = 10,       // 双倍金币
    PropSkill_shanbian = 11,
}

/// <summary>
/// 局内飘字提示类型
/// </summary>
public enum TipsType
{
    TipsType_item,
    TipsType_prop,
    TipsType_revive,
    TipsType_rotation,
    TipsType_tulang,
}

/// <summary>
/// Boss 距离警示
/// </summary>
public enum TipImgState
{
    TipImgState_none,
    TipImgState_low,
    TipImgState_mid,
    TipImgState_high,
}

/// <summary>
/// 角色，值 = 角色编号（roleInfo 行号）
/// </summary>
public enum RoleType
{
    RoleType_BenShe = 0,
    RoleType_TaoQi = 1,
    RoleType_FeiFei = 2,
    RoleType_GaiLi = 3,
    RoleType_BaDou = 4,
}

/// <summary>
/// 机甲，值 = 机甲编号（mechasInfo 行号；0 号是默认机甲，没有名字）
/// </summary>
public enum MechaType
{
    MechaType_JiDi = 1,
    MechaType_SiLei = 2,
    MechaType_LingFeng = 3,
    MechaType_ZiJingYun = 4,
}

/// <summary>
/// 滑板，值 = 滑板编号（skidsInfo / skinInfo 行号；0 号是默认滑板，没有名字）
/// </summary>
public enum BoardType
{
    BoardType_dongli = 1,
    BoardType_tiaotiao = 2,
    BoardType_zaji = 3,
    BoardType_kuayue = 4,
    BoardType_shandian = 5,
    BoardType_caijue = 6,
    BoardType_bobo = 7,
    BoardType_guangjun = 8,
    BoardType_shenzhizi = 9,
}

/// <summary>
/// 开局祝福，UIBlessing 第 n 格 = n + 1
/// </summary>
public enum BlessingType
{
    BlessingType_None = 0,
    BlessingType_DoubleScore = 1,
    BlessingType_DoubleJewel = 2,
    BlessingType_AddSpeed = 3,
}

/// <summary>
/// 障碍类型
/// </summary>
public enum HinderType
{
    HinderType_normal,
    HinderType_PenHuoKou,       // 喷火口
    HinderType_YanJiangDai,     // 岩浆带
    HinderType_LiuShaDai,       // 流沙带
}

/// <summary>
/// 小怪状态
/// </summary>
public enum MonsterState
{
    MonsterState_appear,
    MonsterState_fly,
    MonsterState_run,
    MonsterState_die,
}

/// <summary>
/// 土狼状态
/// </summary>
public enum TuLangState
{
    MonsterState_none,
    MonsterState_appear,
    MonsterState_idle,
    MonsterState_attack,
    MonsterState_attacking,
    MonsterState_exit,
}

/// <summary>
/// 渠道。Player._ePlatfrom 没有赋值处，默认值 0 即 Editor。
/// </summary>
public enum EPlatfrom
{
    Editor = 0,
    EPlatfrom_Andorid_ChinaMobile,
    EPlatfrom_Andorid_ChinaUnicom,
    EPlatfrom_Andorid_ChinaTelecom,
    EPlatfrom_Andorid_SanWang,
    EPlatfrom_Andorid_Oppo,
    EPlatfrom_Andorid_Vivo,
    EPlatfrom_Andorid_HuaWei,
    EPlatfrom_Andorid_JinLi,
    EPlatfrom_Andorid_XiaoMi,
    EPlatfrom_Andorid_Uc,
    EPlatfrom_Andorid_WanDouJia,
    EPlatfrom_Andorid_AnZhi,
    EPlatfrom_Andorid_MeiZu,
    EPlatfrom_Andorid_Lenovo,
    EPlatfrom_Andorid_BaiDu,
    EPlatfrom_Andorid_360,
    EPlatfrom_Andorid_Tencent,
    EPlatfrom_Andorid_AiQiYi,
    EPlatfrom_Andorid_2345,
}

/// <summary>
/// 成就类型号（tabAchievementTesk 的 type）
/// </summary>
public class ReqParams
{
    public enum eChengJiuType
    {
        eChengJiuType_BulletLeft = 3,       // 步行撞上障碍
        eChengJiuType_BurnflameERR = 4,     // 喷火口
        eChengJiuType_YanJiangDai = 5,      // 岩浆带
        eChengJiuType_ObsDeathNum = 6,      // 机甲撞碎障碍
        eChengJiuType_LiuShaDai = 15,       // 流沙带
    }
}

/// <summary>
/// 成就类型号（tabAchievementTesk 的 type）
/// </summary>
public enum EnumAchievementSort
{
    Huojianshu = 17,            // 火箭数
    Shiyongsuduanshu = 20,      // 使用速度数
}
