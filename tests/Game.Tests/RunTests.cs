/*
 * Drives whole runs of the Play scene through the Game and Engine helpers, then checks the player
 * controller, the level controller and the HUD after taps, drags, clicks and frame waits. Each
 * test starts a fresh run with Run, optionally seeding saved prefs as a JSON fragment. It then
 * puts pooled props in front of the player with Put, or moves existing map hazards there with
 * Ahead. Until polls a condition one frame at a time and fails the test if it is still false at
 * the deadline. Every test ends with Game.NoExceptions, so any exception logged during the run
 * fails it too.
 */
using System;
using ObreFen;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;
using static PlayerState;
using static PropSkill;

// The run: scene Play started as UIBlessing starts it (Player.m_nGameReStart), played with taps, drags and the HUD.
public class RunTests
{
    /// <summary>
    /// Expression-bodied shortcuts are evaluated again on each read, so after a second Run in the
    /// same test they reach the new run's instances instead of the old ones.
    /// </summary>
    static LevelController Lc => LevelController.Instance;
    static PlayerController Pc => Lc._playerCtr;
    static Player Save => Singleton<EntityMgr>.Instance.getPlayer();
    static GameModel Model => Singleton<GameModel>.Instance;

    /// <summary>
    /// Starts a run with prefs as extra saved data, a comma-separated JSON member list such as
    /// "GameMapData":1. It lets half a second of frames pass so the run can settle, then returns
    /// the new player controller.
    /// </summary>
    static PlayerController Run(string prefs = "")
    {
        Game.Run(prefs);
        Engine.Wait(0.5f);
        return Pc;
    }

    /// <summary>
    /// Takes an object from the pool by name and folder and places it dx ahead of and y above the
    /// player's position at the time of the call. At the run speed of about 35, a prop put at dx 4
    /// is reached in roughly 0.11 s.
    /// </summary>
    static GameObject Put(string name, float dx, float y = 1, string folder = "MapPrefab/Prop/")
    {
        GameObject o = Singleton<ObjPool>.Instance.OnGetObj(name, folder);
        o.transform.position = Pc.transform.position + new Vector3(dx, y, 0);
        return o;
    }

    // Moves a map object (a hinder, a band, a vent) in front of the player.
    static void Ahead(string floorPath, float dx = 4) =>
        Lc._mapObj.transform.Find("floor_pool/" + floorPath).position = Pc.transform.position + new Vector3(dx, 0, 0);

    /// <summary>
    /// GameObject.Find returns only active objects, so On also tells whether a panel or effect is
    /// currently shown.
    /// </summary>
    static bool On(string path) => GameObject.Find(path) != null;
    static float Vx => Pc.GetComponent<Rigidbody2D>().velocity.x;
    static TipText Tip => GameObject.Find("UIPlay/Tips").GetComponentInChildren<TipText>();

    /// <summary>
    /// Polls done once per frame for at most seconds times 60 frames, so the default of 6 s allows
    /// 360 frames, and stops as soon as the condition holds. The final assert makes a timeout fail
    /// with the condition still false.
    /// </summary>
    static void Until(Func<bool> done, float seconds = 6)
    {
        for (int i = 0; i < seconds * 60 && !done(); i++) Engine.Frame();
        Assert.True(done());
    }

    /// <summary>
    /// Places ten chips 2 units apart, at dx 4 through 22 and a little below Put's default height.
    /// It then waits up to 2 s for the chip counter to read exactly 10, which test 221 shows is the
    /// amount the call button needs.
    /// </summary>
    static void TenChips()
    {
        for (int i = 0; i < 10; i++) Put("prop_xinpian", 4 + i * 2, 0.8f);
        Until(() => Lc._chips == 10, 2);
    }

    [Fact]
    public void TheRunRidesTheFloorsAndCountsDistanceAndScore()
    {
        // After 3 s of frames in total, the player must be grounded and running at 35 within 0.1.
        // The distance text appends its unit suffix, and with no multiplier the shown score equals
        // the distance.
        var pc = Run();
        Assert.Equal(GameState.Play, GameManager.Instance.m_State);
        Engine.Wait(2.5f);
        Assert.Equal(PlayerState_Run, pc._state);
        Assert.True(pc._isGround);
        Assert.InRange(Vx, 34.9f, 35.1f);
        Assert.InRange(Lc._distance, 80, 100);
        Assert.Equal(Lc._distance + "米", Game.Text("UIPlay/DisText"));
        Assert.Equal("得分: " + Lc._distance, Game.Text("UIPlay/ScoreNum"));
        Game.NoExceptions();
    }

    [Fact]
    public void PassingAnEndPosMovesAFreeFloorAheadAndFreesThePassedOne()
    {
        var pc = Run();
        var floors = Lc._mapCtr._floor;
        // End is the far edge of the free floors: the largest x among status-0 floors plus their
        // width of 160. It starts at 640. Crossing x 150 adds one floor, giving 800. Crossing 310
        // adds another, giving 960, while the floor at x 160 turns to status 2 and four free
        // floors remain.
        float End() { float e = 0; foreach (var f in floors) if (f.GetComponent<FloorData>()._status == 0) e = Math.Max(e, f.transform.position.x + 160); return e; }
        Assert.Equal(640, End());
        pc.transform.position = new Vector3(150, 0.5f, 0);
        Engine.Wait(0.5f);
        Assert.Equal(800, End());
        GameObject passed = floors.Find(f => f.transform.position.x == 160);
        pc.transform.position = new Vector3(310, 0.5f, 0);
        Engine.Wait(0.5f);
        Assert.Equal(960, End());
        Assert.Equal(2, passed.GetComponent<FloorData>()._status);
        Assert.Equal(4, floors.FindAll(f => f.GetComponent<FloorData>()._status == 0).Count);
        Game.NoExceptions();
    }

    [Fact]
    public void ATapJumpsAHeldTouchSpinsAndTwoSpinsGiveTheLongerBoost()
    {
        var pc = Run();
        // A tap switches the state to Jump on the same frame. A second tap while airborne leaves
        // it at Jumping, so there is no jump in mid-air.
        Engine.Tap(568, 320);
        Assert.Equal(PlayerState_Jump, pc._state);
        Until(() => pc._state == PlayerState_Jumping);
        Engine.Tap(568, 320);
        Assert.Equal(PlayerState_Jumping, pc._state);
        Until(() => pc._state == PlayerState_Run);
        Assert.False(pc._isRotateState);

        // A long horizontal drag starts the spin. Speed rises by 24.5 over the base 35, the tip
        // shows prop type 2 and the timer reads 3s. The spin is still on after 3.5 s and must end
        // within a further second.
        Engine.Drag(100, 320, 900, 320);
        Until(() => pc._isRotateState);
        Assert.Equal(35 + 24.5f, pc._playerSpeedX, 1);
        Assert.Equal(2, (int)Tip._propType);
        Assert.Equal("3s", Game.Text("UIPlay/RotateTime/Time"));
        Engine.Wait(3.5f);
        Assert.True(pc._isRotateState);
        Until(() => !pc._isRotateState, 1);
        Game.NoExceptions();
    }

    [Fact]
    public void AHinderFellsThePlayerADoubleTapClimbsAndTheBossWarningFollowsTheDistance()
    {
        var pc = Run();
        // The boss warning stays hidden while nothing has changed the boss distance. Falling on a
        // hinder takes 10 off that distance, and the warning appears once the player lies still on
        // the ground.
        Engine.Wait(1.5f);
        Assert.False(On("UIPlay/TipsImg"));
        int bossDis = Lc._BossCtr._PlayerAndBossDis;
        Ahead("floor1/hinders/hinder1");
        Until(() => pc._state == PlayerState_Fall, 1);
        Assert.Equal(bossDis - 10, Lc._BossCtr._PlayerAndBossDis);
        Until(() => pc._state == PlayerState_Falling, 1);
        Until(() => Vx == 0 && pc._isGround, 2);
        Until(() => On("UIPlay/TipsImg"), 2);
        // Getting up takes two taps. The first leaves the state at Falling; the second starts the
        // climb and clears the input's click-down flag.
        Engine.Tap(568, 320);
        Assert.Equal(PlayerState_Falling, pc._state);
        Engine.Tap(568, 320);
        Assert.Equal(PlayerState_Climbs, pc._state);
        Assert.False(InputMgr.Instance.m_nIsClickDown);
        Until(() => pc._state == PlayerState_Run, 2);
        Game.NoExceptions();
    }

    [Fact]
    public void LavaBurnsAFiringVentFellsAndQuicksandSlowsUntilLeft()
    {
        // Map 1: the band on floor 2 sets the player on fire without felling it. The vent's
        // collider is awaited off and then on again before the vent is moved ahead, so the fall
        // comes from a vent whose collider is enabled.
        var pc = Run("\"GameMapData\":1");
        Ahead("floor2/hinders/band");
        Engine.Wait(0.3f);
        Assert.True(On("Player/fire"));
        Assert.Equal(PlayerState_Run, pc._state);
        var vent = Lc._mapObj.transform.Find("floor_pool/floor1/hinders/vent").GetComponent<Collider2D>();
        Until(() => !vent.enabled, 3);
        Until(() => vent.enabled, 3);
        Ahead("floor1/hinders/vent");
        Until(() => pc._state == PlayerState_Fall, 1);

        // Map 2 restarts the run. Its band, placed 8 ahead, scales speed to 0.3 (about 10.5 of 35)
        // until the player leaves it; the scale then returns to 1 and a leaving line is logged.
        pc = Run("\"GameMapData\":2");
        Ahead("floor2/hinders/band", 8);
        Engine.Wait(0.4f);
        Assert.Equal(0.3f, pc._ReduceSpeedScalse);
        Assert.InRange(Vx, 10, 15);
        Until(() => pc._ReduceSpeedScalse == 1, 3);
        Assert.Contains("出流沙带", Game.Log.ToString());
        Game.NoExceptions();
    }

    [Fact]
    public void CoinsAddGoldTwiceUnderDoubleGoldAndTheMagnetPullsThem()
    {
        // One coin adds 1. After the double pickup a coin adds 2, making 3. After the magnet, a
        // coin put 12 ahead and 8 up is still collected within a second, making 4.
        Run();
        Put("prop_jinbi", 4);
        Engine.Wait(0.3f);
        Assert.Equal("1", Game.Text("UIPlay/GoldNum"));
        Put("prop_shuangbei", 4);
        Engine.Wait(0.3f);
        Put("prop_jinbi", 4);
        Engine.Wait(0.3f);
        Assert.Equal(3, Lc._golds);
        Put("prop_cishi", 4);
        Engine.Wait(0.3f);
        Put("prop_jinbi", 12, 8);
        Engine.Wait(1);
        Assert.Equal("4", Game.Text("UIPlay/GoldNum"));
        Game.NoExceptions();
    }

    [Fact]
    public void APropShowsItsIconTimerAndTipChangesSpeedForItsTimeAndEnds()
    {
        var pc = Run();
        // The chizhi prop shows icon 5, a 3s timer and its tip image, and takes 3.5 off the base
        // 35. It is still active 3.8 s after pickup but gone 0.3 s later, with speed back at 35.
        Put("prop_chizhi", 4);
        Until(() => Lc.getPropSkill() == PropSkill_chizhi, 1);
        Engine.Wait(0.2f);
        Assert.Equal("Textures/Play/prop_5", GameObject.Find("UIPlay/PropTime/Image").GetComponent<Image>().sprite.name);
        Assert.Equal("3s", Game.Text("UIPlay/PropTime/Time"));
        Assert.Equal("Textures/Play/piaozi_prop_5", Tip._image.sprite.name);
        Assert.Equal(35 - 3.5f, pc._playerSpeedX);
        Engine.Wait(3.6f);
        Assert.Equal(PropSkill_chizhi, Lc.getPropSkill());
        Engine.Wait(0.3f);
        Assert.Equal(PropSkill_None, Lc.getPropSkill());
        Assert.Equal(35, pc._playerSpeedX);
        Game.NoExceptions();
    }

    [Fact]
    public void DisorderBlocksPickupsBlindCoversTheScreenAndADashPassesHinders()
    {
        var pc = Run();
        // The zhimang pickup shows the UIPlay/Zhimang overlay, and the wenluan pickup replaces it.
        // While wenluan lasts, a coin, a chip and a dash prop in the player's path add nothing.
        Put("prop_zhimang", 4);
        Until(() => On("UIPlay/Zhimang"), 1);
        Put("prop_wenluan", 4);
        Until(() => Lc.getPropSkill() == PropSkill_wenluan, 1);
        Assert.False(On("UIPlay/Zhimang"));
        Put("prop_jinbi", 4);
        Put("prop_xinpian", 6);
        Put("prop_chongci", 8);
        Engine.Wait(0.5f);
        Assert.Equal(0, Lc._golds + Lc._chips);
        // Once wenluan ends, a dash takes hold and a chizhi met during the dash does not replace
        // it. The hinder at dx 8 is passed with the state still Run and speed at 35 plus 10.5.
        Until(() => Lc.getPropSkill() == PropSkill_None, 4);
        Put("prop_chongci", 4);
        Until(() => Lc.getPropSkill() == PropSkill_Dash, 1);
        Put("prop_chizhi", 4);
        Ahead("floor1/hinders/hinder1", 8);
        Engine.Wait(0.5f);
        Assert.Equal(PlayerState_Run, pc._state);
        Assert.Equal(PropSkill_Dash, Lc.getPropSkill());
        Assert.Equal(35 + 10.5f, pc._playerSpeedX);
        Game.NoExceptions();
    }

    [Fact]
    public void TenChipsFillTheCallBarAndTheMechaSmashesHindersForGoldUntilItsTimeEnds()
    {
        // Prefs give mecha 1 at level 2. One chip fills the call bar to 0.1, too little for the
        // call to change anything.
        var pc = Run("\"MechaData\":1,\"MechaLevelData 1\":2");
        Put("prop_xinpian", 4, 0.8f);
        Engine.Wait(0.3f);
        Assert.Equal(0.1f, GameObject.Find("UIPlay/common/CallBtn/CallImg").GetComponent<Image>().fillAmount, 3);
        Game.Click("UIPlay/common/CallBtn");
        Assert.False(pc.getIsMecha());
        TenChips();
        // With ten chips the call swaps the role model for the mecha model and shows a 6S
        // countdown.
        Game.Click("UIPlay/common/CallBtn");
        Assert.True(pc.getIsMecha());
        Until(() => On("Player/Mecha1(Clone)") && !On("Player/Role0(Clone)"), 1);
        Assert.Equal("6S", Game.Text("UIPlay/common/CallText"));
        int gold = Lc._golds;
        // A hinder met as mecha is smashed for 6 gold instead of felling the player, and taps
        // still jump. Within 8 s the role model and the call button are back.
        Ahead("floor1/hinders/hinder1", 6);
        Engine.Wait(0.4f);
        Assert.Equal(gold + 6, Lc._golds);
        Assert.Equal(PlayerState_Run, pc._state);
        Engine.Tap(568, 320);
        Assert.Equal(PlayerState_Jump, pc._state);
        Until(() => !pc.getIsMecha(), 8);
        Assert.True(On("Player/Role0(Clone)") && On("UIPlay/common/CallBtn"));
        Game.NoExceptions();
    }

    [Fact]
    public void TheScoreOddsOfTheMechaMultiplyDistanceAndItsGoldOddsTheCoins()
    {
        // Mecha 4 makes the score grow by three times the distance gained, checked over one
        // second, and a single coin brings 2 gold.
        Run("\"MechaData\":4");
        TenChips();
        Game.Click("UIPlay/common/CallBtn");
        int score = Lc._score, dis = Lc._distance;
        Engine.Wait(1);
        Assert.Equal(3 * (Lc._distance - dis), Lc._score - score);
        Put("prop_jinbi", 6);
        Engine.Wait(0.3f);
        Assert.Equal(2, Lc._golds);
        Game.NoExceptions();
    }

    [Fact]
    public void TheHudButtonsSpendTheirStockDefendAndPause()
    {
        Run();
        // Missile and attack stocks both start at 10. SpringBtn does nothing with no dash stock;
        // once the stock is set to 1, it applies Dash and the saved count drops to 0.
        Assert.Equal("x10", Game.Text("UIPlay/common/MissileBtn/Num"));
        Assert.Equal("x10", Game.Text("UIPlay/AttackBtn/Num"));
        Game.Click("UIPlay/common/SpringBtn");
        Assert.Equal(PropSkill_None, Lc.getPropSkill());
        Save.SetPropDashCount(1);
        Game.Click("UIPlay/common/SpringBtn");
        Assert.Equal(PropSkill_Dash, Lc.getPropSkill());
        Assert.Equal(0, PlayerPrefs.GetInt("PropDashData"));

        // A missile click spends one and spawns the tracking object. Two attack clicks leave the
        // saved count at 9.
        Game.Click("UIPlay/common/MissileBtn");
        Assert.Equal("x9", Game.Text("UIPlay/common/MissileBtn/Num"));
        Assert.NotNull(GameObject.Find("zhuizongdan"));
        Game.Click("UIPlay/AttackBtn");
        Game.Click("UIPlay/AttackBtn");
        Assert.Equal(9, PlayerPrefs.GetInt("HuoLiYuanZhuCount"));

        // IsAttackState is set and a frame passed before the lookup, so the combat button can be
        // found. Its EventTrigger entries are invoked directly with null event data: the first
        // enters defense and shows its effect, the second leaves it.
        Model.IsAttackState = true;
        Engine.Frame();
        var shield = GameObject.Find("UIPlay/combat/CaissonBtn").GetComponent<EventTrigger>().triggers;
        shield[0].callback.Invoke(null);
        Engine.Frame();
        Assert.True(Model.IsDefense && On("Player/fangyu2"));
        shield[1].callback.Invoke(null);
        Engine.Frame();
        Assert.False(Model.IsDefense || On("Player/fangyu2"));
        Model.IsAttackState = false;

        Game.Click("UIPlay/PauseBtn");
        Assert.Equal(GameState.Puase, GameManager.Instance.m_State);
        Game.NoExceptions();
    }

    [Fact]
    public void CamerasAndSceneryFollowAndOneShotEffectsRemoveThemselves()
    {
        var pc = Run();
        var far = GameObject.Find("BgCamera/BackGround/far1").transform;
        float farX = far.localPosition.x;
        // A stone particle and a bullet boom are spawned at the player. After 1.5 s the main
        // camera must be within 3 of the player, and the background camera must share its x and
        // sit 5 lower.
        GameObject stone = Put("StoneParticle1", 0, 0, "Particle/"), boom = Put("bullet_boom", 0, 0, "PlayerPrefab/");
        Engine.Wait(1.5f);
        Transform cam = GameObject.Find("MyCamera").transform, bg = GameObject.Find("BgCamera").transform;
        Assert.InRange(cam.position.x - pc.transform.position.x, -3, 3);
        Assert.Equal(cam.position.x, bg.position.x, 3);
        Assert.Equal(cam.position.y - 5, bg.position.y, 3);
        // The far layer has scrolled left, and the cloud texture offset and sun angle have moved
        // from zero.
        Assert.True(far.localPosition.x < farX);
        Assert.NotEqual(0, GameObject.Find("BgCamera/Cloud").GetComponent<Renderer>().material.mainTextureOffset.x);
        Assert.NotEqual(0, GameObject.Find("BgCamera/Sun").transform.localEulerAngles.z);
        // A destroyed Unity object tests false, so the boom has removed itself within 1.5 s while
        // the stone lasts until somewhere between 1.5 s and 2.1 s.
        Assert.False(boom);
        Assert.True(stone);
        Engine.Wait(0.6f);
        Assert.False(stone);
        Assert.Contains("0/10", Game.Text("UIPlay/Task/Text"));
        Game.NoExceptions();
    }
}
