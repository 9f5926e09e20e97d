using System;
using ObreFen;
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;

public class EnemyTests
{
    static LevelController Level => LevelController.Instance;
    static Player Save => EntityMgr.Instance.getPlayer();

    // Plays the rider until the condition holds: jumps when an obstacle is ahead, double-taps to get up after a crash.
    static void Ride(Func<bool> until, int frames = 5000)
    {
        // This rider is fetched once, so the loop keeps reading the same controller every frame.
        PlayerController p = Level._playerCtr;
        for (int i = 0; i < frames && !until(); i++)
        {
            Engine.Frame();
            Vector3 at = p.transform.position;
            // No input is given while aiming or in the air. Taps there would count as aiming or as
            // a second jump.
            if (GameModel.Instance.IsAttackState || !p._isGround) continue;
            // Two taps in a row fall within 18 frames of each other: the second sees frameCount +
            // 1 - lastTapFrame = 2. This makes a double click, which gets the rider up.
            if (p._state == PlayerState.PlayerState_Falling) { Engine.Tap(568, 320); Engine.Tap(568, 320); }
            else if (p._state == PlayerState.PlayerState_Run && Physics2D.Raycast(new Vector2(at.x, at.y + 0.5f), Vector2.right, 22, 2048).collider != null) Engine.Tap(568, 320);
        }
        // If the condition never holds within the frame limit, the test fails here rather than
        // running on.
        Assert.True(until(), "the run never got there");
    }

    static bool Until(Func<bool> until, int frames = 3000)
    {
        // Until returns the result and leaves the assert to the caller. Some tests check that a
        // state does not come.
        for (int i = 0; i < frames && !until(); i++) Engine.Frame();
        return until();
    }

    // Jumps and taps the target in the air, which InputMgr takes as "aim at it" (again if a spider or bullet got there first).
    static void Aim(GameObject target, bool aimed = false)
    {
        // Up to 5 attempts are made. `aimed` stops further attempts once attack mode starts or the
        // target is already hit.
        for (int i = 0; i < 5 && !aimed; i++)
        {
            Ride(() => Level._playerCtr._state == PlayerState.PlayerState_Run && Level._playerCtr._isGround);
            Engine.Tap(568, 320);
            // Wait counts frames (0.2 s is 12 frames), not scaled time, so slow motion does not
            // stretch it.
            Engine.Wait(0.2f);
            // The screen point is read after the jump, because the target and the camera move in
            // between.
            Vector3 s = Camera.main.WorldToScreenPoint(target.transform.position);
            Engine.Tap(s.x, s.y);
            aimed = GameModel.Instance.IsAttackState || Level._hitTuLang > 0;
        }
    }

    static void Shoot(GameObject target, Func<bool> done)
    {
        // There are up to 24 taps, each after 30 frames plus 2 frames for the tap itself, which is
        // about 768 frames in all.
        for (int i = 0; i < 24 && !done(); i++)
        {
            Engine.Wait(0.5f);
            Vector3 s = Camera.main.WorldToScreenPoint(target.transform.position);
            Engine.Tap(s.x, s.y);
        }
        Assert.True(done());
    }

    [Fact]
    public void CoyoteArrivesIsAimedAtAndShotDownOnce()
    {
        Game.Run();
        TuLang coyote = TuLang.Instance;
        Ride(() => coyote._countX == 0 && coyote._shootTarget.activeSelf && Level._playerCtr._state == PlayerState.PlayerState_Run);

        Aim(coyote._skObj.gameObject);
        Assert.True(GameModel.Instance.IsAttackState);
        Assert.True(Game.Open("UIPlay/combat/ComBatTime"));
        Assert.True(Game.Open("TuLang/HP"));
        Shoot(coyote._skObj.gameObject, () => Level._hitTuLang > 0);
        // The shot-down counter goes to 200 at once. The same value after 2 more seconds shows the
        // coyote is counted only once.
        Assert.Equal(200, Level._hitTuLang);
        Assert.Equal(1f, Time.timeScale);
        Assert.False(GameModel.Instance.IsAttackState);
        Assert.NotNull(GameObject.Find("gold"));
        // Achievement 19 is counted once for this kill.
        Assert.Equal(1, Save.GetChengjiuCount(19, Level._playerCtr._TeskDataList[19][0]));
        Engine.Wait(2);
        Assert.Equal(200, Level._hitTuLang);
        Assert.Equal(1000, coyote._countX);
        Game.NoExceptions();
    }

    [Fact]
    public void TruckIsTappedShootsBackAndIsShotDownForGoldAndScore()
    {
        Game.Run();
        Ride(() => Level.m_nYunShuCheList.Count > 0 && Level._distance > 640 && Level._playerCtr._state == PlayerState.PlayerState_Run);
        Yunshuche truck = Level.m_nYunShuCheList[0].GetComponent<Yunshuche>();
        Assert.Equal("smallyunshuche", truck.name);
        // The first tap is a jump. The second lands away from the truck, so it must not start
        // aiming.
        Engine.Tap(568, 320);
        Engine.Wait(0.2f);
        Engine.Tap(100, 600);
        Assert.False(GameModel.Instance.IsAttackState);

        Aim(truck.gameObject);
        Assert.True(truck._isClicked);
        // While the truck is aimed at, the game runs at 0.01 of normal speed.
        Assert.Equal(0.01f, Time.timeScale);
        // held, the shield takes the truck's bullet: it bursts in front of the rider, who is not knocked down
        Engine.Frame();
        var shield = GameObject.Find("UIPlay/combat/CaissonBtn").GetComponent<EventTrigger>().triggers;
        // Entry 0 presses the shield and entry 1 releases it. They are invoked directly instead of
        // through a click.
        shield[0].callback.Invoke(null);
        GameObject boom = null;
        Assert.True(Until(() => (boom = GameObject.Find("bullet_boom")) != null, 600));
        Assert.True(boom.transform.position.x > Level._playerCtr.transform.position.x + 1);
        Assert.NotEqual(PlayerState.PlayerState_Fall, Level._playerCtr._state);
        shield[1].callback.Invoke(null);
        bool shot = false;
        // `shot` latches on the first frame the bullet exists, since it may already be gone when
        // the rider falls.
        Assert.True(Until(() => (shot |= GameObject.Find("yunshucheBullet") != null) && Level._playerCtr._state == PlayerState.PlayerState_Fall, 900));
        Assert.False(truck._isClicked);
        Assert.False(GameModel.Instance.IsAttackState);
        Assert.Equal(1f, Time.timeScale);

        Aim(truck.gameObject);
        Shoot(truck.gameObject, () => Level._hitYunShuChe > 0);
        Assert.Equal(100, Level._hitYunShuChe);
        Assert.Equal(1f, Time.timeScale);
        Assert.NotNull(GameObject.Find("gold"));
        Engine.Wait(1);
        Assert.Empty(Level.m_nYunShuCheList);
        Assert.Equal(0, Level._smallYunshucheCount);
        Game.NoExceptions();
    }

    [Fact]
    public void MissileDestroysTheTruckAndFireSupportTheAimedCoyote()
    {
        Game.Run("\"DaoDanCount\":3,\"HuoLiYuanZhuCount\":3");
        Ride(() => Level.m_nYunShuCheList.Count > 0 && Level._distance > 640);
        Game.Click("UIPlay/common/MissileBtn");
        Assert.NotNull(GameObject.Find("zhuizongdan"));
        // The save starts with 3 missiles, so one launch leaves 2.
        Assert.Equal(2, Save.GetRoleDaoDanCount(10));
        Ride(() => Level._hitYunShuChe > 0, 600);

        TuLang coyote = TuLang.Instance;
        Ride(() => coyote._countX == 0 && coyote._shootTarget.activeSelf && Level._playerCtr._state == PlayerState.PlayerState_Run);
        Game.Click("UIPlay/AttackBtn");
        Assert.True(GameModel.Instance.IsHaveSupport);
        Engine.Wait(0.5f);
        Assert.NotNull(GameObject.Find("bullet_yuanzhu"));
        Aim(coyote._skObj.gameObject);
        Assert.True(Until(() => Level._hitTuLang > 0, 60));
        Ride(() => !GameModel.Instance.IsHaveSupport, 300);
        Game.NoExceptions();
    }

    [Fact]
    public void CoyoteSendsSpidersAndLeavesThenTheBossCatchesTheRiderAndThePaidReviveIsRefused()
    {
        Game.Run();
        TuLang coyote = TuLang.Instance;
        bool spider = false;
        Ride(() => coyote._shootTarget.activeSelf);
        // `spider` latches, because spiders may be gone by the time `_countX` reaches 1000.
        Ride(() => (spider |= GameObject.Find("tuLangSpider") != null) && coyote._countX == 1000);
        Assert.Equal(0, Level._hitTuLang);
        Assert.True(Level._chips > 0);
        bool warned = false;
        Assert.True(Until(() => (warned |= Game.Open("UIPlay/TipsImg")) && Level._playerCtr._state == PlayerState.PlayerState_Die));
        // The revive panel does not open on the frame of death. It opens within 120 frames (2 s).
        Assert.False(Game.Open("UIRevive"));
        Assert.True(Until(() => Game.Open("UIRevive"), 120));
        Assert.True(Level._playerCtr._skZhaozi.gameObject.activeSelf);

        Game.Click("UIRevive/GlodBtn");
        // The platform stub answers every Pay as unpaid, so no revive is used and the game stays
        // stopped.
        Assert.Contains("SDKMgr.Pay(19): unpaid", Game.Log.ToString());
        Assert.Equal(0, Level._nReviveNum);
        Assert.True(Level.m_nStopGame);
        Engine.Wait(3.5f);
        Assert.True(Game.Open("UISettlement"));
        Game.NoExceptions();
    }

    [Fact]
    public void BaDouIsRevivedOnceForFree()
    {
        Game.Run("\"ROLEIDDATA\":4");
        Assert.True(Until(() => Level._playerCtr._state == PlayerState.PlayerState_Die));
        // During 3 s after death there is no revive panel and the game is not stopped.
        Engine.Wait(3);
        Assert.False(Game.Open("UIRevive"));
        Assert.False(Level.m_nStopGame);
        Assert.True(Until(() => Game.Open("UIRevive")));
        Game.NoExceptions();
    }

    [Fact]
    public void SettlementAddsTheBonusesSavesAndGoesHome()
    {
        Game.Run("\"ROLESKIDDATA\":9,\"GameGoldData\":50,\"GameHiScore\":5");
        Save._blessingType = BlessingType.BlessingType_DoubleScore;
        Save.m_nSwitchType[2] = 1;
        Save.m_nTaskListType = new[] { true, true, true };
        Engine.Wait(35);
        Assert.True(Game.Open("UISettlement"));
        int score = Level._score, golds = Level._golds;
        // This is double score plus bonuses of score/10 and score/20, using integer division. For
        // example, score 1000 gives 1000 + 100 + 50 + 1000 = 2150.
        int total = score + score / 10 + score / 20 + score;
        string S(string t) => GameObject.Find("UISettlement/ImageBg/" + t).GetComponent<UnityEngine.UI.Text>().text;
        Assert.Equal(Level._distance + "米", S("Distance"));
        Assert.Equal((score / 10).ToString(), S("RoleScore"));
        Assert.Equal(Level._hitTuLang + "|" + Level._hitYunShuChe, S("TulangNum") + "|" + S("YunshucheNum"));
        Assert.Equal(new[] { false, false, false }, Save.m_nTaskListType);
        Assert.Equal(total.ToString(), S("ScoreTotal"));
        // Gold adds total/100 and golds/20. With total 2150 and golds 40, that is 40 + 21 + 2 =
        // 63.
        Assert.Equal((golds + total / 100 + golds / 20).ToString(), S("TotalNum"));
        Assert.Equal(total, Save.GetGameHiScore(0));
        int gold = Save.GetGameGoldCount(0);
        Assert.Equal(50 + golds + total / 100 + golds / 20, gold);

        Game.Click("UISettlement/ImageBg/CloseBtn");
        // The first close asks Pay(16). Because it is unpaid, the gold stays the same and the
        // settlement stays open.
        Assert.Contains("SDKMgr.Pay(16): unpaid", Game.Log.ToString());
        Assert.Equal(gold, Save.GetGameGoldCount(0));
        Assert.True(Game.Open("UISettlement"));
        Game.Click("UISettlement/ImageBg/Big/ToggleBig");
        // After the toggle is clicked, closing goes on to the loading screen.
        Game.Click("UISettlement/ImageBg/CloseBtn");
        Assert.True(Game.Open("UILoad"));
        Engine.Wait(6);
        Assert.True(Game.Open("UIHome/Panel"));
        Game.NoExceptions();
    }

    [Fact]
    public void PauseFreezesTheRunAndResumeGivesNoSecondBlessingDash()
    {
        Game.Run();
        Save._blessingType = BlessingType.BlessingType_AddSpeed;
        Engine.Wait(0.5f);
        Assert.Equal(PropSkill.PropSkill_Dash, Level.getPropSkill());
        Engine.Wait(4);
        Assert.Equal(PropSkill.PropSkill_None, Level.getPropSkill());

        Game.Click("UIPlay/PauseBtn");
        int dist = Level._distance;
        Engine.Wait(2);
        // While paused, the distance must not change over 120 frames.
        Assert.Equal(dist, Level._distance);
        Game.Click("UIPuase/ResumeBtn");
        Assert.False(Game.Open("UIPuase"));
        Engine.Wait(1);
        Assert.True(Level._distance > dist);
        // Resuming must not start the blessing dash again.
        Assert.Equal(PropSkill.PropSkill_None, Level.getPropSkill());

        Game.Click("UIPlay/PauseBtn");
        Game.Click("UIPuase/HomeBtn");
        Engine.Wait(7);
        Assert.True(Game.Open("UIHome/Panel"));
        Game.NoExceptions();
    }

    [Fact]
    public void FirstRunStopsForTheTutorialWhichEndsWithHelpSetAndTheRunGoesOn()
    {
        Game.Boot("{\"FIRSTGAME\":1,\"Cartoon\":1}");
        Game.Load("Start");
        Engine.Wait(10);
        Assert.True(Level.m_nStopGame);
        Assert.True(Game.Open("UIHelp/ImageBg/ButtonRight"));
        Assert.False(Game.Open("UIHelp/ImageBg/ButtonLeft"));
        // Eight clicks to the right, then one back to the left, sets the help flag in the save.
        for (int page = 1; page < 9; page++) { Game.Click("UIHelp/ImageBg/ButtonRight"); Engine.Wait(0.5f); }
        Game.Click("UIHelp/ImageBg/ButtonLeft");
        Engine.Wait(0.5f);
        Assert.Equal(1, Save.GetIsHelp(0));
        Game.Click("UIHelp/ImageBg/ButtonRight");
        Engine.Wait(0.5f);
        Game.Click("UIHelp/ImageBg/ButtonRight");
        Assert.False(Game.Open("UIHelp"));

        Assert.True(Game.Open("UITalk/BossImage"));
        Game.Click("UITalk/TalkBtn");
        Assert.True(Game.Open("UITalk/LanMaoLanMao"));
        Game.Click("UITalk/TalkBtn");
        Game.Click("UITalk/TalkBtn");
        // The run stays stopped until the last talk page is closed.
        Assert.True(Level.m_nStopGame);
        Game.Click("UITalk/TalkBtn");
        Assert.False(Game.Open("UITalk"));
        int dist = Level._distance;
        Engine.Wait(1);
        Assert.True(Level._distance > dist);
        Game.NoExceptions();
    }
}
