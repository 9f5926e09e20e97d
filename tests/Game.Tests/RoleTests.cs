/*
 * Exercises the role, skin, mecha, upgrade and role-level screens. Each test seeds gold, jewels
 * and unlocks through PlayerPrefs keys, and Press walks the screens path by path. The checks
 * compare shown texts and sprite names with the Player's getters, PlayerPrefs and the JSON
 * configuration. Each purchase is traced as balance before, price, and balance after.
 */
using ObreFen;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class RoleTests
{
    /// <summary>
    /// Path prefixes of the role select, skin change, mecha and mecha upgrade screens, then of
    /// their scrolling lists and of the shared dialog.
    /// </summary>
    const string RS = "UIRoleSelect/ImageBg/", RC = "UIRoleChange/ImageBg/", ME = "UIMecha/ImageBg/", UP = "UIUpMecha/ImageBg/";
    const string LIST = "Left/MaskImage/PanelMove/", WIN = "UIWindow/Panel/";

    static Player P => Singleton<EntityMgr>.Instance.getPlayer();

    /// <summary>
    /// Name of the sprite on the Image at path; skins are identified by this texture path.
    /// </summary>
    static string Sprite(string path) => GameObject.Find(path).GetComponent<Image>().sprite.name;

    /// <summary>
    /// Clicks each path in order and waits 0.2 s after each, so the next screen exists before the
    /// next click; Game.Click fails when nothing can be pressed.
    /// </summary>
    static void Press(params string[] paths)
    {
        foreach (string path in paths)
        {
            Game.Click(path);
            Engine.Wait(0.2f);
        }
    }

    [Fact]
    public void RolesAreBoughtWithGoldOrJewelsAndTheOwnedOneIsUsed()
    {
        Game.Home("\"GameGoldData\":5000,\"GameJewelData\":50");
        // Role 1 costs 3000 of the 5000 gold. The 2000 left shows in PlayerPrefs and the top bar,
        // the role is unlocked and in use, and UIBuySuc opens.
        Press("UIHome/Panel/RoleSelectBtn", RS + LIST + "1");
        Assert.Equal("淘气", Game.Text(RS + LIST + "1/Name"));
        Assert.True(Game.Open(RS + LIST + "1/Lock"));
        Assert.Equal("3000", Game.Text(RS + "Right/UseBtn/Price"));
        Press(RS + "Right/UseBtn");
        Assert.Equal(2000, PlayerPrefs.GetInt("GameGoldData"));
        Assert.Equal(1, P.GetGameRoleLocked(1));
        Assert.Equal(1, P.GetUsedRoleID());
        Assert.Equal("2000", Game.Text(RS + "Top/TitalImage/AddGold/TextCount"));
        Assert.False(Game.Open(RS + LIST + "1/Lock"));
        Assert.Equal("使用中", Game.Text(RS + "Right/UseBtn/Text"));
        Assert.Equal("购买成功!", Game.Text("UIBuySuc/Panel/Content"));
        Press("UIBuySuc/Panel/CloseBtn");

        // Role 3 is refused for jewels and YesBtn opens the store. Role 2 is refused for gold and
        // CancelBtn opens nothing. Yes on a second try opens the store on a gold item.
        Press(RS + LIST + "3", RS + "Right/UseBtn");
        Assert.Equal("钻石不足！", Game.Text(WIN + "Content"));
        Press(WIN + "YesBtn");
        Assert.Contains("水晶", Game.Text("UIStore/ImageBg/Right/Title"));
        Press("UIStore/ImageBg/CloseBtn", RS + LIST + "2", RS + "Right/UseBtn");
        Assert.Equal("金币不足！", Game.Text(WIN + "Content"));
        Press(WIN + "CancelBtn");
        Assert.False(Game.Open("UIStore"));
        Press(RS + "Right/UseBtn", WIN + "YesBtn");
        Assert.Contains("金币", Game.Text("UIStore/ImageBg/Right/Title"));
        // No refusal unlocks or spends: 2000 gold + 50 jewels = 2050.
        Assert.Equal(0, P.GetGameRoleLocked(2) + P.GetGameRoleLocked(3));
        Assert.Equal(2050, P.m_nGameGoldCount + P.m_nGameJewelCount);

        // A purchase in the store opened over UIRoleSelect must refresh both of its top-bar
        // counters once the store closes.
        Press("UIStore/ImageBg/Left/Goods/GoldsMaskImage/PanelMove/Golds/6", "UIStore/ImageBg/Right/UseBtn", "UIStore/ImageBg/CloseBtn");
        Assert.Equal(P.m_nGameGoldCount.ToString(), Game.Text(RS + "Top/TitalImage/AddGold/TextCount"));
        Assert.Equal(P.m_nGameJewelCount.ToString(), Game.Text(RS + "Top/TitalImage/AddJewel/TextCount"));
        Assert.NotEqual(2000, P.m_nGameGoldCount);

        // Using the owned default role 0 writes ROLEIDDATA as 0, which the −1 default tells apart
        // from an unwritten key.
        Press(RS + LIST + "0", RS + "Right/UseBtn");
        Assert.Equal(0, PlayerPrefs.GetInt("ROLEIDDATA", -1));
        Game.NoExceptions();
    }

    [Fact]
    public void SkinsOfTheChosenRoleAreBoughtWithJewelsAndSelectedPerRole()
    {
        // With role 1 owned, its skin list shows head_2_1 and its portrait role_2_1.
        Game.Home("\"GameJewelData\":40,\"ROLELOCKEDDATA1\":1");
        Press("UIHome/Panel/RoleSelectBtn", RS + LIST + "1", RS + "Right/ChangeBtn");
        Assert.Equal("Textures/RoleSkin/head_2_1", Sprite(RC + LIST + "0"));
        Assert.Equal("Textures/RoleSkin/role_2_1", Sprite(RC + "Right/RoleImage"));
        Press(RC + "Right/InfoBtn");
        Assert.Equal(JsonConfigManager.Instance.roleInfo()[1]["info"].ToString(), Game.Text("UIRoleInfo/ImageBg/Info"));

        // Skin 1 of role 1 costs 30 jewels (40 − 30 = 10). It is unlocked and selected for role 1,
        // while role 0 keeps skin 0.
        Press("UIRoleInfo/ImageBg/CloseBtn", RC + LIST + "1");
        Assert.Equal("Textures/RoleSkin/role_2_2", Sprite(RC + "Right/RoleImage"));
        Assert.Equal("30", Game.Text(RC + "Right/UseBtn/Price"));
        Press(RC + "Right/UseBtn");
        Assert.Equal(10, PlayerPrefs.GetInt("GameJewelData"));
        Assert.Equal("10", Game.Text(RC + "Top/TitalImage/AddJewel/TextCount"));
        Assert.Equal(1, P.GetRoleSkinLocked(1, 1));
        Assert.Equal(1, P.GetRoleSkinSelectID(1));
        Assert.Equal(0, P.GetRoleSkinSelectID(0));

        // Role 0's skin 1 is refused with 10 jewels. Back on role 1, owned skin 0 is selected
        // without payment.
        Press(RC + "CloseBtn", RS + LIST + "0", RS + "Right/ChangeBtn", RC + LIST + "1", RC + "Right/UseBtn");
        Assert.Equal("钻石不足！", Game.Text(WIN + "Content"));
        Assert.Equal(0, P.GetRoleSkinLocked(0, 1));
        Press(WIN + "CancelBtn", RC + "CloseBtn", RS + LIST + "1", RS + "Right/ChangeBtn", RC + LIST + "0", RC + "Right/UseBtn");
        Assert.Equal(0, P.GetRoleSkinSelectID(1, -1));
        Assert.Equal(10, P.m_nGameJewelCount);
        Game.NoExceptions();
    }

    [Fact]
    public void RoleSkinListKeepsItsPlaceOnEveryOpen()
    {
        // RoleSkinSelectData0 is 1, and the list panel held from the first open must read y 106
        // after the later reopens.
        Game.Home("\"RoleSkinSelectData0\":1");
        Press("UIHome/Panel/RoleSelectBtn", RS + "Right/ChangeBtn");
        Transform panel = GameObject.Find(RC + "Left/MaskImage/PanelMove").transform;
        Press(RC + "CloseBtn", RS + "Right/ChangeBtn", RC + "CloseBtn", RS + "Right/ChangeBtn");
        Assert.Equal(106f, panel.localPosition.y);
        Game.NoExceptions();
    }

    [Fact]
    public void InfoShowsTheDescriptionOfTheRoleOrMechaAndCloses()
    {
        // Both info screens show the config's info text: for role 2, the one in use, and for
        // selected mecha 4.
        Game.Home("\"ROLEIDDATA\":2,\"ROLELOCKEDDATA2\":1");
        Press("UIHome/Panel/RoleSelectBtn", RS + "Right/InfoBtn");
        Assert.Equal("角色描述", Game.Text("UIRoleInfo/ImageBg/Title"));
        Assert.Equal(JsonConfigManager.Instance.roleInfo()[2]["info"].ToString(), Game.Text("UIRoleInfo/ImageBg/Info"));
        Press("UIRoleInfo/ImageBg/CloseBtn", RS + "CloseBtn");
        Assert.False(Game.Open("UIRoleInfo"));

        Press("UIHome/Panel/MechaBtn", ME + LIST + "4", ME + "Right/InfoBtn");
        Assert.Equal("机甲描述", Game.Text("UIRoleInfo/ImageBg/Title"));
        Assert.Equal(JsonConfigManager.Instance.mechasInfo()[4]["info"].ToString(), Game.Text("UIRoleInfo/ImageBg/Info"));
        Press("UIRoleInfo/ImageBg/CloseBtn");
        Assert.False(Game.Open("UIRoleInfo"));
        Game.NoExceptions();
    }

    [Fact]
    public void MechasAreBoughtWithGoldWhileUnpaidCashMechasStayLocked()
    {
        // Mecha 1 costs 8000 of 9000 gold, leaving 1000 and putting it in use.
        Game.Home("\"GameGoldData\":9000");
        Press("UIHome/Panel/MechaBtn", ME + LIST + "1");
        Assert.Equal("8000", Game.Text(ME + "Right/UseBtn/PriceBg/Price"));
        Press(ME + "Right/UseBtn");
        Assert.Equal(1000, PlayerPrefs.GetInt("GameGoldData"));
        Assert.Equal(1, P.GetGameMechaLocked(1));
        Assert.Equal(1, P.GetUsedMechaID());
        Assert.Equal("1000", Game.Text(ME + "Top/TitalImage/AddGold/TextCount"));
        Press("UIBuySuc/Panel/CloseBtn");

        // Mechas 2 to 4 are paid through SDKMgr with codes id + 4 (6, 7, 8). An unpaid answer
        // leaves each locked, with no UIBuySuc and the used mecha still 1.
        for (int id = 2; id <= 4; id++)
        {
            Press(ME + LIST + id, ME + "Right/UseBtn");
            Assert.Contains("SDKMgr.Pay(" + (id + 4) + "): unpaid", Game.Log.ToString());
            Assert.Equal(0, P.GetGameMechaLocked(id));
            Assert.Equal("购买", Game.Text(ME + "Right/UseBtn/Text"));
            Assert.False(Game.Open("UIBuySuc"));
        }
        Assert.Equal(1, P.GetUsedMechaID());
        // TestAnswerPaid makes mecha 3's payment succeed and put it in use. finally clears the
        // flag so later code gets unpaid answers again.
        SDKMgr.TestAnswerPaid = true;
        try { Press(ME + LIST + "3", ME + "Right/UseBtn"); }
        finally { SDKMgr.TestAnswerPaid = false; }
        Assert.Equal(3, P.GetUsedMechaID());

        // Owned mechas 0 and 1 are used without spending; MechaData is written as 0, distinct from
        // the −1 default.
        Press(ME + LIST + "0", ME + "Right/UseBtn");
        Assert.Equal(0, PlayerPrefs.GetInt("MechaData", -1));
        Press(ME + LIST + "1", ME + "Right/UseBtn", ME + LIST + "1");
        Assert.Equal("已使用", Game.Text(ME + "Right/UseBtn/Text"));
        Assert.Equal(1000, P.m_nGameGoldCount);

        // A new boot with 100 gold: mecha 1 is refused, YesBtn opens the gold store, and nothing
        // is unlocked or spent.
        Game.Home("\"GameGoldData\":100");
        Press("UIHome/Panel/MechaBtn", ME + LIST + "1", ME + "Right/UseBtn");
        Assert.Equal("金币不足！", Game.Text(WIN + "Content"));
        Press(WIN + "YesBtn");
        Assert.Contains("金币", Game.Text("UIStore/ImageBg/Right/Title"));
        Assert.Equal(0, P.GetGameMechaLocked(1));
        Assert.Equal(100, P.m_nGameGoldCount);
        Game.NoExceptions();
    }

    [Fact]
    public void UpgradeTakesThePriceOfEachLevelUpToTheCap()
    {
        // Mecha 0's upgrades cost 500 then 800, so 1400 becomes 900 and then 100. The next price,
        // 1200, is refused.
        Game.Home("\"GameGoldData\":1400,\"MechaLockedData2\":1,\"GameJewelData\":12");
        Press("UIHome/Panel/MechaBtn", ME + "Right/UpBtn");
        Assert.Equal("500", Game.Text(UP + "OKBtn/Price"));
        Assert.Equal("·变身时长：5秒\n·基础机甲，无额外加成", Game.Text(UP + "Character1"));
        Assert.Equal(">>变身时长：6秒\n>>基础机甲，无额外加成", Game.Text(UP + "Character2"));
        Press(UP + "OKBtn");
        Assert.False(Game.Open("UIUpMecha"));
        Assert.Equal(2, P.GetMechaLevel(0));
        Assert.Equal("等级: 2", Game.Text(ME + "Right/Level"));
        Assert.Equal("900", Game.Text(ME + "Top/TitalImage/AddGold/TextCount"));
        Press(ME + "Right/UpBtn", UP + "OKBtn", ME + "Right/UpBtn");
        Assert.Equal(100, P.m_nGameGoldCount);
        Assert.Equal("1200", Game.Text(UP + "OKBtn/Price"));
        Press(UP + "OKBtn");
        Assert.Equal("金币不足！", Game.Text(WIN + "Content"));
        // Split yields one more part than there are occurrences, so calls + 1 afterwards means
        // exactly one more onYesCallBack line.
        int calls = Game.Log.ToString().Split("onYesCallBack").Length;
        Press(WIN + "YesBtn");
        Assert.Equal(calls + 1, Game.Log.ToString().Split("onYesCallBack").Length);
        Assert.True(Game.Open("UIUpMecha"));
        Assert.True(Game.Open("UIStore"));
        Assert.Equal(3, P.GetMechaLevel(0));
        // Mecha 2's upgrade button carries the asserted icon sprite and is paid in jewels. One
        // level takes 10 of 12, and the next is refused at 2 jewels, leaving level 2.
        Press(UP + "CloseBtn", ME + LIST + "2", ME + "Right/UpBtn");
        Assert.Equal("Textures/Common/common_anniu_zuanshi", Sprite(UP + "OKBtn/Icon"));
        Press(UP + "OKBtn", ME + "Right/UpBtn", UP + "OKBtn");
        Assert.Equal("钻石不足！", Game.Text(WIN + "Content"));
        Assert.Equal(2, P.m_nGameJewelCount);
        Assert.Equal(2, P.GetMechaLevel(2));

        // The key "MechaLevelData 0", space included, puts mecha 0 at level 9. The last upgrade
        // costs 5000 of 9000 and reaches 10, after which UpBtn opens nothing.
        Game.Home("\"GameGoldData\":9000,\"MechaLevelData 0\":9");
        Press("UIHome/Panel/MechaBtn", ME + "Right/UpBtn");
        Assert.Equal("5000", Game.Text(UP + "OKBtn/Price"));
        Press(UP + "OKBtn", ME + "Right/UpBtn");
        Assert.Equal(10, P.GetMechaLevel(0));
        Assert.Equal("满级", Game.Text(ME + "Right/UpBtn/Text"));
        Assert.False(Game.Open("UIUpMecha"));
        Assert.Equal(4000, P.m_nGameGoldCount);
        Game.NoExceptions();
    }

    [Fact]
    public void RoleLevelShowsStarsRewardsAndUnlockCounts()
    {
        // PlayerLevel 2 plus one seeded unlock each of role, mecha, skid and map gives 2 of each
        // config count; stars, rewards and multiplier are checked as shown.
        Game.Home("\"PlayerLevel\":2,\"MakedTaskCount\":2,\"ROLELOCKEDDATA3\":1,\"MechaLockedData1\":1,\"ROLESKIDUNLOCKEDDATA4\":1,\"GameMapLockedData2\":1");
        const string L = "UIRoleLevel/ImageBg/";
        Press("UIHome/Panel/RoleLevelBtn");
        Assert.Equal("2", Game.Text(L + "Top/Level"));
        Assert.True(Game.Open(L + "Top/1/Star"));
        Assert.False(Game.Open(L + "Top/2/Star"));
        Assert.True(Game.Open(L + "Top/3"));
        Assert.False(Game.Open(L + "Top/4"));
        Assert.Equal("x1.1", Game.Text(L + "Beilv"));
        Assert.Equal("x800", Game.Text(L + "Bottom/Gold/Count"));
        Assert.Equal("x2", Game.Text(L + "Bottom/Jewel/Count"));
        Assert.Equal("x1", Game.Text(L + "Bottom/Power/Count"));
        JsonConfigManager config = JsonConfigManager.Instance;
        Assert.Equal("2/" + config.roleInfo().Count, Game.Text(L + "Role"));
        Assert.Equal("2/" + config.mechasInfo().Count, Game.Text(L + "Mecha"));
        Assert.Equal("2/" + config.mapsInfo().Count, Game.Text(L + "Map"));
        Assert.Equal("2/" + config.skidsInfo().Count, Game.Text(L + "Skid"));

        Press(L + "CloseBtn");
        Assert.False(Game.Open("UIRoleLevel"));
        // Set to the level count minus two, the screen shows FullText and hides Bottom and Top/0.
        P.SetPlayerLevel(config.playerLevelInfo().Count - 2);
        Press("UIHome/Panel/RoleLevelBtn");
        Assert.True(Game.Open(L + "FullText"));
        Assert.False(Game.Open(L + "Bottom"));
        Assert.False(Game.Open(L + "Top/0"));
        Game.NoExceptions();
    }
}
