/*
 * Values are the implicit positions 0 onward. UIManager uses each member's ToString both as the
 * prefab path under Resources/UIPrefab and as the spawned object's name, so renaming a member
 * changes which prefab loads.
 */
namespace ObreFen
{
    /// <summary>
    /// 界面类型：名字即界面预制体名（Resources/UIPrefab/名字）和界面根物体名
    /// </summary>
    public enum EnumUIType
    {
        UIAbout,
        UIAchievementTask,
        UIBigGift,
        UIBlessing,
        UIBuySuc,
        UICartoon,
        UIFirstCharge,
        UIGiftInfo,
        UIHelp,
        UIHome,
        UILoad,
        UILogo,
        UIMap,
        UIMecha,
        UIPlay,
        UIPuase,
        UIRankingList,
        UIRedVersion,
        UIRevive,
        UIRoleChange,
        UIRoleInfo,
        UIRoleLevel,
        UIRoleSelect,
        UISetting,
        UISettlement,
        UIStore,
        UITalk,
        UITask,
        UITaskSettlement,
        UITest,
        UIUpMecha,
        UIWindow,
    }
}
