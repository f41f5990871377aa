/*
 * Drives the game headlessly through its reward panels and checks the UI texts and player balances
 * each one leaves behind. The panels covered are the first-merge gift, the cube-upgrade offer, the
 * paid income boost, the offline earnings screen and the video confirmation dialog. Each test
 * begins with Game.Start, which can also reload a returned save so persisted state can be checked.
 * Small helpers read private UI fields through Game.Field, simulate touches and clicks, and
 * advance simulated time with Game.Run so panel open and close animations finish before asserts.
 */
using System;
using System.IO;
using System.Linq;
using HedgehogTeam.EasyTouch;
using Qarth;
using SydaTia.Game;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace SydaTia.Tests
{
    public class RewardTests
    {
        static PlayerData Player { get { return GameData.data.m_PlayerData; } }
        /// <summary>
        /// Returns the panel only when its own GameObject is active, so Assert.Null covers both a
        /// closed panel and one that was never created.
        /// </summary>
        static T Open<T>() where T : AbstractPanel { var p = Game.Find<T>(); return p != null && p.gameObject.activeSelf ? p : null; }
        static string Txt(object o, string f) { return Game.Field<Text>(o, f).text; }
        static Button Btn(object o, string f) { return Game.Field<Button>(o, f); }
        /// <summary>
        /// The fail flag is raised only around this one click and cleared right after, so later
        /// clicks in the same test get a working video again.
        /// </summary>
        static void ClickFailingVideo(Button b) { AdDisplayer.failNext = true; Game.Click(b); AdDisplayer.failNext = false; }

        /// <summary>
        /// Starts a fresh game, drags touch 0 onto touch 1 and waits half a second for the
        /// first-merge panel to open; returns null if it did not.
        /// </summary>
        static FirstMergePanel MergeFirstCubes()
        {
            Game.Start();
            Game.Drag(Game.Touch(0), Game.Touch(1));
            Game.Run(0.5f);
            return Open<FirstMergePanel>();
        }

        [Fact]
        public void FirstMergeShowsTheRewardAndDoublesDiamondsAfterTheVideo()
        {
            var panel = MergeFirstCubes();
            Assert.NotNull(panel);
            Assert.Equal("Cube 2", Txt(panel, "m_TxtName"));
            Assert.Equal("Lv.2", Txt(panel, "m_TxtLvl"));
            // A fresh game has 0 diamonds, so the amount shown here is exactly what a successful
            // video grants on the next click.
            Assert.Equal("X 14", Txt(panel, "m_TxtDiamond"));
            Assert.NotNull(Open<CoinTopPanel>());
            Game.Click(Btn(panel, "m_BtnDouble"));
            Assert.Equal(14, Player.diamond);
            // After the payout the double button is disabled, and within a second both this panel
            // and the coin bar close.
            Assert.False(Btn(panel, "m_BtnDouble").interactable);
            Game.Run(1f);
            Assert.Null(Open<FirstMergePanel>());
            Assert.Null(Open<CoinTopPanel>());
        }

        [Fact]
        public void FirstMergeGetAppearsAfterThreeSecondsAndOnlyCloses_AFailedVideoGivesNothing()
        {
            var panel = MergeFirstCubes();
            ClickFailingVideo(Btn(panel, "m_BtnDouble"));
            Assert.Equal(0, Player.diamond);
            // The plain get button stays hidden until 3 s have passed. It then only closes the
            // panel, so the balance stays 0.
            Assert.False(Btn(panel, "m_BtnGet").gameObject.activeSelf);
            Game.Run(3f);
            Assert.True(Btn(panel, "m_BtnGet").gameObject.activeSelf);
            Game.Click(Btn(panel, "m_BtnGet"));
            Game.Run(0.5f);
            Assert.Null(Open<FirstMergePanel>());
            Assert.Equal(0, Player.diamond);
        }

        [Fact]
        public void FirstMergeWithoutArgsGivesOneDiamond()
        {
            Game.Start();
            // Opened with no arguments, the panel falls back to a one-diamond reward.
            UIMgr.S.OpenTopPanel(UIID.FirstMergePanel);
            Game.Run(0.3f);
            Game.Click(Btn(Open<FirstMergePanel>(), "m_BtnDouble"));
            Assert.Equal(1, Player.diamond);
        }

        /// <summary>
        /// Sets the history maximum to 6, above the level-2 cube this merge makes, and feeds touch
        /// start and touch up directly, one frame apart. The random seed is fixed just before touch
        /// up so any random roll made on release repeats between runs. The first-merge panel must
        /// not appear here; the upgrade offer is returned instead.
        /// </summary>
        static CubeUpdatePanel MergeUnderMax()
        {
            Game.Start();
            GameData.data.m_MergeData.maxLevelInHistory = 6;
            EasyTouch.FeedTouchStart(Vector2.zero, Game.Touch(0));
            Game.Run(SydaTia.Example.Scene.FrameTime);
            UnityEngine.Random.InitState(2);
            EasyTouch.FeedTouchUp(Vector2.zero, Game.Touch(1));
            Game.Run(1f);
            Assert.Null(Open<FirstMergePanel>());
            return Open<CubeUpdatePanel>();
        }

        [Fact]
        public void CubeUpgradeAfterTheVideoRaisesTheSlotAndLightsIt()
        {
            var panel = MergeUnderMax();
            Assert.NotNull(panel);
            Assert.Equal("2", Txt(panel, "m_TxtNowLevel"));
            Assert.Equal("3", Txt(panel, "m_TxtNextLevel"));
            Assert.Equal("Cube 2", Txt(panel, "m_TxtNowName"));
            Assert.Equal("Cube 3", Txt(panel, "m_TxtNextName"));
            Game.Click(Btn(panel, "m_BtnUpgrade"));
            // Upgrade first opens the confirmation dialog; its OK button plays the video that
            // grants the upgrade.
            Game.Click(Btn(Open<AdConfirmPanel>(), "m_BtnOk"));
            Assert.Equal(3, Game.Slot(1).Level);
            // The new level shows on the slot, lights its table and is written to merge data at
            // the same index 1.
            Assert.True(Game.Field<Image>(Game.Slot(1), "m_ImgTableLight").gameObject.activeSelf);
            Assert.Equal(3, GameData.data.m_MergeData.GetMergeData()[1].level);
            Game.Run(0.5f);
            Assert.Null(Open<CubeUpdatePanel>());
        }

        [Fact]
        public void CubeUpgradeFailedVideoKeepsTheCube_CloseCloses()
        {
            var panel = MergeUnderMax();
            Game.Click(Btn(panel, "m_BtnUpgrade"));
            ClickFailingVideo(Btn(Open<AdConfirmPanel>(), "m_BtnOk"));
            // A failed video leaves the cube at level 2 and the offer open; only the close button
            // dismisses it.
            Assert.Equal(2, Game.Slot(1).Level);
            Assert.NotNull(Open<CubeUpdatePanel>());
            Game.Click(Btn(panel, "m_ButtonClose"));
            Game.Run(0.5f);
            Assert.Null(Open<CubeUpdatePanel>());
            Assert.Equal(2, Game.Slot(1).Level);
        }

        [Fact]
        public void CubeUpgradeWithOneArgLeavesTheTextsEmpty()
        {
            Game.Start();
            // With a single argument the panel is expected to leave the level text empty. A null
            // text is treated as empty.
            UIMgr.S.OpenTopPanel(UIID.CubeUpdatePanel, null, 2);
            Assert.Equal("", Txt(Open<CubeUpdatePanel>(), "m_TxtNowLevel") ?? "");
        }

        static BoostPanel OpenBoost()
        {
            Game.Click(Btn(Game.Find<MergePanel>(), "m_BtnDouble"));
            return Open<BoostPanel>();
        }

        static string SpeedText { get { return Txt(Game.Find<MergePanel>(), "m_TxtSpeedUpRate"); } }
        /// <summary>
        /// Counts only the battery icons whose own GameObject is active.
        /// </summary>
        static int Batteries(BoostPanel p) { return Game.Field<GameObject[]>(p, "m_Batterys").Count(b => b.activeSelf); }

        /// <summary>Coins paid by the board in one 4 s cycle, counted from 2 s on, clear of a cycle restarted now.</summary>
        static long EarnedInACycle()
        {
            // Waiting 2 s first lets any cycle restarted by the caller get clear before the
            // baseline is read. The following 4 s then cover one full cycle: 20 coins unboosted,
            // 40 boosted.
            Game.Run(2f);
            long coin = long.Parse(Player.coinStr);
            Game.Run(4f);
            return long.Parse(Player.coinStr) - coin;
        }

        [Fact]
        public void DiamondsBuyABoostThatDoublesIncomeAndCountsDownToTheEnd()
        {
            string save = Game.Start();
            // Six diamonds pay for exactly two boosts at 3 each (6 to 3 to 0).
            Player.AddDiamond(6);
            Assert.Equal(20, EarnedInACycle());
            var panel = OpenBoost();
            Assert.Equal(0, Batteries(panel));
            Game.Click(Btn(panel, "m_BtnDiamond"));
            Assert.Equal(3, Player.diamond);
            Assert.Equal("加速X200%", SpeedText);
            Game.Run(0.5f);
            Assert.Null(Open<BoostPanel>());
            Assert.Equal(40, EarnedInACycle());
            panel = OpenBoost();
            Game.Click(Btn(panel, "m_BtnDiamond"));
            Assert.Equal(0, Player.diamond);
            long left = Player.boostEndTime.GetLeftFromTimestamp();
            // Two stacked boosts leave 290 to 300 seconds, which fits about 150 seconds per
            // purchase, as the video test also sees.
            Assert.InRange(left, 290, 300);
            DataClassHandler<GameData>.Save();
            // Reloading the save must keep the boost, so income stays doubled and two batteries
            // are lit.
            Game.Start(save);
            Assert.Equal(40, EarnedInACycle());
            panel = OpenBoost();
            Assert.Equal(2, Batteries(panel));
            // With 100 s left one battery goes dark, and the timer reads 01:40, hence the 01:
            // prefix.
            Player.boostEndTime = GameExtensions.GetTimeStampAfterSec(GameExtensions.GetTimeStamp(), 100);
            Game.Run(0.1f);
            Assert.Equal(1, Batteries(panel));
            Assert.StartsWith("01:", Game.Field<Text>(panel, "m_TxtTime").text);
            Player.boostEndTime = GameExtensions.GetTimeStamp();
            Game.Run(1.1f);
            // Once the end time has passed, the stored end time is cleared to empty. The speed
            // label, batteries and timer reset, and income drops back to 20.
            Assert.Equal("", Player.boostEndTime);
            Assert.Equal("加速X100%", SpeedText);
            Assert.Equal(0, Batteries(panel));
            Assert.Equal("00:00", Game.Field<Text>(panel, "m_TxtTime").text);
            Assert.Equal(20, EarnedInACycle());
        }

        [Fact]
        public void BoostByVideo_FailedVideoAndTooFewDiamondsGrantNothing()
        {
            Game.Start();
            Player.AddDiamond(2);
            var panel = OpenBoost();
            // Two diamonds are below the 3 a boost costs, so this click changes nothing before the
            // video attempts.
            Game.Click(Btn(panel, "m_BtnDiamond"));
            ClickFailingVideo(Btn(panel, "m_BtnAD"));
            Assert.Equal(2, Player.diamond);
            Assert.True(string.IsNullOrEmpty(Player.boostEndTime));
            Assert.Equal("加速X100%", SpeedText);
            Assert.NotNull(Open<BoostPanel>());
            Game.Click(Btn(panel, "m_BtnAD"));
            // A successful video grants one boost of up to 150 seconds even with too few diamonds.
            Assert.InRange(Player.boostEndTime.GetLeftFromTimestamp(), 148, 150);
            Assert.Equal("加速X200%", SpeedText);
            Game.Run(0.5f);
            Assert.Null(Open<BoostPanel>());
        }

        /// <summary>
        /// Saves a fresh game, backdates the last play time by the given days in Unix milliseconds,
        /// saves again and restarts from that save. The offline panel, if shown, is returned.
        /// </summary>
        static OfflinePanel StartDaysLater(double days = 2.5)
        {
            string save = Game.Start();
            GameData.data.lastPlayTimeString = DateTimeOffset.UtcNow.AddDays(-days).ToUnixTimeMilliseconds().ToString();
            DataClassHandler<GameData>.Save();
            Game.Start(save);
            return Open<OfflinePanel>();
        }

        [Fact]
        public void OfflineRewardAfterTwoDaysIsDoubledByTheVideo()
        {
            // The default 2.5 days pays for 2, and 60.5 days for 60, so only whole days count.
            var panel = StartDaysLater();
            Assert.NotNull(panel);
            // revenue_multiple 2 x income 4/s x 2 days
            Assert.Equal("+16", Txt(panel, "m_TxtNum"));
            var coin = Player.Coin;
            Game.Click(Btn(panel, "m_BtnDouble"));
            // A successful video pays twice the shown 16, and closing afterwards adds nothing
            // more.
            Assert.Equal(coin + 32, Player.Coin);
            Game.Run(0.5f);
            Assert.Null(Open<OfflinePanel>());
            Assert.Equal(coin + 32, Player.Coin);
        }

        [Fact]
        public void OfflineRewardPastSixtyDaysCountsEveryDay()
        {
            // revenue_multiple 8 (the last row) x income 4/s x 60 days
            Assert.Equal("+1.92K", Txt(StartDaysLater(60.5), "m_TxtNum"));
        }

        [Fact]
        public void OfflineDoubleWithAFailedVideoPaysTheRewardOnceAndCloses_CloseOnlyCloses()
        {
            var panel = StartDaysLater();
            var coin = Player.Coin;
            // A failed video still pays the base 16 once and closes the panel; the close button
            // pays nothing.
            ClickFailingVideo(Btn(panel, "m_BtnDouble"));
            Assert.Equal(coin + 16, Player.Coin);
            Game.Run(0.5f);
            Assert.Null(Open<OfflinePanel>());
            panel = StartDaysLater();
            coin = Player.Coin;
            Game.Click(Btn(panel, "m_BtnClose"));
            Game.Run(0.5f);
            Assert.Null(Open<OfflinePanel>());
            Assert.Equal(coin, Player.Coin);
        }

        [Fact]
        public void OfflineTripleCostsTenDiamonds_NothingWithoutThem()
        {
            var panel = StartDaysLater();
            var coin = Player.Coin;
            Player.AddDiamond(9);
            // Nine diamonds are one short of the 10 needed, so coins and diamonds stay as they
            // were and the panel stays open.
            Game.Click(Btn(panel, "m_BtnTriple"));
            Assert.Equal(coin, Player.Coin);
            Assert.Equal(9, Player.diamond);
            Game.Run(0.5f);
            Assert.NotNull(Open<OfflinePanel>());
            Player.AddDiamond(1);
            Game.Click(Btn(panel, "m_BtnTriple"));
            // With 10 diamonds the triple pays 3 x 16 = 48 and spends all 10.
            Assert.Equal(coin + 48, Player.Coin);
            Assert.Equal(0, Player.diamond);
            Game.Run(0.5f);
            Assert.Null(Open<OfflinePanel>());
        }

        [Fact]
        public void NoOfflineRewardOnAStartWithinADay()
        {
            string save = Game.Start();
            // Restarting straight away leaves less than a day offline, so no offline panel
            // appears.
            Game.Start(save);
            Assert.Null(Open<OfflinePanel>());
        }

        /// <summary>
        /// Opens the confirmation dialog with the given arguments and waits 0.3 s for it to become
        /// active.
        /// </summary>
        static AdConfirmPanel OpenConfirm(params object[] args)
        {
            UIMgr.S.OpenTopPanel(UIID.AdConfirmPanel, null, args);
            Game.Run(0.3f);
            return Open<AdConfirmPanel>();
        }

        [Fact]
        public void CubeUpgradeAsksBeforeTheVideoUntilAlwaysIsTicked()
        {
            var offer = MergeUnderMax();
            Game.Click(Btn(offer, "m_BtnUpgrade"));
            // Cancel closes the dialog and keeps the cube at level 2.
            Game.Click(Btn(Open<AdConfirmPanel>(), "m_BtnCancel"));
            Game.Run(0.5f);
            Assert.Null(Open<AdConfirmPanel>());
            Assert.Equal(2, Game.Slot(1).Level);
            Game.Click(Btn(offer, "m_BtnUpgrade"));
            var confirm = Open<AdConfirmPanel>();
            Assert.Equal("观看视频", Txt(confirm, "m_TxtTitle"));
            // Ticking the always toggle before OK stores 1 under the no-popup key, and OK also
            // runs the upgrade.
            Game.Field<Toggle>(confirm, "m_ToggleAlways").isOn = true;
            Game.Click(Btn(confirm, "m_BtnOk"));
            Assert.Equal(3, Game.Slot(1).Level);
            Assert.Equal(1, PlayerPrefs.GetInt(Define.UPGRADE_NO_ADPOPUP_SAVEKEY));
            Game.Run(0.5f);
            Assert.Null(Open<AdConfirmPanel>());
            Assert.Null(Open<CubeUpdatePanel>());
            // Opened directly with arguments 3 and 1, the offer now upgrades slot 1 from 3 to 4
            // with no dialog shown.
            UIMgr.S.OpenTopPanel(UIID.CubeUpdatePanel, null, 3, 1);
            Game.Run(0.3f);
            Game.Click(Btn(Open<CubeUpdatePanel>(), "m_BtnUpgrade"));
            Assert.Null(Open<AdConfirmPanel>());
            Assert.Equal(4, Game.Slot(1).Level);
        }

        [Fact]
        public void AdConfirmCloseMaskAndCancelOnlyClose_OkWithoutAnActionStoresTheToggle_OkRunsTheActionOnce()
        {
            Game.Start();
            int runs = 0;
            // Each dismiss path is tried on a fresh dialog carrying a counting action. None of
            // them may run the action or write the preference key.
            foreach (var b in new[] { "m_BtnClose", "m_BtnCloseMask", "m_BtnCancel" })
            {
                Game.Click(Btn(OpenConfirm((Action)(() => runs++)), b));
                Game.Run(0.5f);
                Assert.Null(Open<AdConfirmPanel>());
            }
            Assert.Equal(0, runs);
            Assert.False(PlayerPrefs.HasKey("UpgradeNoAdPopUp3365123"));
            // OK with no arguments, or with a non-Action argument, still closes the dialog and
            // stores the unticked toggle as 0.
            foreach (var args in new[] { new object[0], new object[] { "not an action" } })
            {
                Game.Click(Btn(OpenConfirm(args), "m_BtnOk"));
                Game.Run(0.5f);
                Assert.Null(Open<AdConfirmPanel>());
            }
            Assert.Equal(0, PlayerPrefs.GetInt("UpgradeNoAdPopUp3365123", -1));
            var panel = OpenConfirm((Action)(() => runs++));
            // The second invoke on the same panel must not run the action again.
            Btn(panel, "m_BtnOk").onClick.Invoke();
            Btn(panel, "m_BtnOk").onClick.Invoke();
            Assert.Equal(1, runs);
        }
    }
}
