// 界面与存档开关用到的枚举和常量。

/// <summary>
/// 漫画是否看过（存档 "Cartoon"：0 没看过，看完存 1）
/// </summary>
public enum IsCartoonLooked
{
    Straight = 0,
}

/// <summary>
/// 首充（存档 "FirstCharge"：0 没买，买后存 1）
/// </summary>
public enum fdcType
{
    Straight = 0,
}

/// <summary>
/// 红版开关：RedVersion 是"开"的值；exitIsYiMao 是 Player.m_nSwitchType 的下标
/// （1..7 是各界面的红版开关）
/// </summary>
public enum swtichType
{
    RedVersion = 1,
    exitIsYiMao = 8,
}

/// <summary>
/// 红版礼包下标（UIRedVersion 参数 / RedVersionBought 下标）
/// </summary>
public enum redType
{
    BuildMecha = 4,
}

/// <summary>
/// 红版礼包是否提示过（RedVersionBought 默认 0 = 没提示过）
/// </summary>
public enum redflag
{
    UnNotice = 0,
}

/// <summary>
/// UIWindow 参数 [1]：退出确认（2、3、4 是金币不足、钻石不足、点赞用完）
/// </summary>
public enum operationWindow
{
    onCancel = 1,
}

/// <summary>
/// UIWindow 参数 [2]：窗口种类（其他调用者传 0）
/// </summary>
public enum windowType
{
    only = 1,
}

/// <summary>
/// 开关值：开 = 1
/// </summary>
public enum operationYiMao
{
    on = 1,
}

/// <summary>
/// UIWindow 参数 [1]：提示内容，与其他调用者传的 2、3 同值
/// </summary>
public enum EnumWindowType
{
    GOLD_NOT_ENOUGH = 2,
    JEWEL_NOT_ENOUGH = 3,
}

/// <summary>
/// 红版礼包已购买标记的下标（Player.SetRedVersionBought 的 index）
/// </summary>
public static class REDVERSION
{
    public const int UIGAMEPAUSE_JUELIE = 0;
    public const int HONGBAODANJI = 1;
    public const int UIGAMEPAUSE_GALI = 3;
    public const int UITASK = 5;
    public const int UIGAMEPAUSE_CHAOYUEJISU = 6;
    public const int UIGAMEPAUSE_DIJIHANGTIAN = 7;
}
