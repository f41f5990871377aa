/*
 * Plays the merge board through the scene as a player would: buying cubes, dragging slots onto
 * each other or the bin, earning income and levelling up. Each test starts a fresh save and acts
 * through Game.Click and Game.Drag. Results are read from the visible slots, the saved MergeData
 * levels, and PlayerData coins, exp and level. The starting board has level 1 cubes in slots 0 and
 * 1 and four slots unlocked at level 1, so two buys fill slots 2 and 3 and leave the board full.
 * Coins are compared as their string form from coinStr.
 */
using System.Collections.Generic;
using System.Linq;
using HedgehogTeam.EasyTouch;
using Qarth;
using SydaTia.Game;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace SydaTia.Tests
{
    public class MergeTests
    {
        static PlayerData Player { get { return Game.Data.m_PlayerData; } }
        static MergeData Merge { get { return Game.Data.m_MergeData; } }
        static string Coin { get { return Player.coinStr; } }
        /// <summary>
        /// Returns the level stored in the save data for a slot id, as opposed to the slot view's
        /// Level.
        /// </summary>
        static int Saved(int id) { return Merge.GetMergeData()[id].level; }
        static Button BuyBtn { get { return Game.Field<Button>(Game.Find<BuyButton>(), "m_Btn"); } }
        static GameObject Panel(string path) { return Game.Find<MergePanel>().transform.Find(path).gameObject; }

        [Fact]
        public void EachCubeEarnsProfitTimesBonusTimesIncomeRateEveryCycle()
        {
            Game.Start();
            Game.Run(4.2f);
            // After 4.2 s the starting board's income gives 2020 coins, and the money panel shows
            // the same amount in shortened form.
            Assert.Equal("2020", Coin);
            Assert.Equal(BigIntToShortHelper.BigToShortString(Player.Coin), Game.Field<Text>(Game.Find<MoneyPanel>(), "m_TxtCoin").text);
            Player.bounsLvl = 1;
            // Raising the bonus level and sending the boost event before the merge sets the merged
            // cube's income to 6 per second. That gives 2068 coins after another 4.6 s.
            EventSystem.S.Send(EventID.OnBoostChange, 2);
            Game.Drag(Game.Touch(0), Game.Touch(2));
            Assert.Equal(6, Game.Slot(2).perSecMoney);
            Game.Run(4.6f);
            Assert.Equal("2068", Coin);
        }

        [Fact]
        public void BuyTakesCoinsFillsFirstFreeSlotAndCountsTheBuy()
        {
            Game.Start();
            Game.Click(BuyBtn);
            // One buy leaves 1900 coins and places a level 1 cube in slot 2. The cube is saved,
            // one level 1 buy is counted, and the next price shown is 116 or 117.
            Assert.Equal("1900", Coin);
            Assert.Equal(1, Game.Slot(2).Level);
            Assert.Equal(1, Saved(2));
            Assert.Equal(1, Merge.GetBuyTimes(1));
            long price = long.Parse(Game.Field<Text>(Game.Find<BuyButton>(), "m_TxtPrice").text);
            Assert.InRange(price, 116, 117);
            Player.AddCoin(-Player.Coin + 50);
            Game.Click(BuyBtn);
            // With only 50 coins the buy is refused: coins are unchanged and slot 3 stays empty.
            Assert.Equal("50", Coin);
            Assert.Equal(0, Game.Slot(3).Level);
            Player.AddCoin(1850);
            Game.Click(BuyBtn);
            // Topping back up to 1900 means the next buy costs exactly the displayed price.
            Assert.Equal(1900 - price, long.Parse(Coin));
            Assert.Equal(1, Saved(3));
        }

        [Fact]
        public void MergeScreenClosedAndReopenedAnswersOnlyOnce()
        {
            Game.Start();
            UIMgr.S.ClosePanelAsUIID(UIID.HallPanel);
            Game.Run(0.1f);
            UIMgr.S.OpenPanel(UIID.HallPanel);
            Game.Run(0.5f);
            Player.AddCoin(100);
            Game.Drag(Game.Touch(0), Game.Touch(1));
            // After the hall is closed and reopened, one merge gives 5 exp rather than more, and
            // one large exp grant opens exactly one slot. So the board's listeners answer only
            // once.
            Assert.Equal(new[] { 0, 2 }, new[] { Saved(0), Saved(1) });
            Assert.Equal(5, Player.exp);
            Player.AddExp(1000);
            Game.Run(0.1f);
            Assert.Equal(5, Merge.GetUnlockTableCount());
        }

        [Fact]
        public void BuyOnAFullBoardShowsTheMessageAndChargesNothing()
        {
            Game.Start();
            Game.Click(BuyBtn);
            Game.Click(BuyBtn);
            var log = new List<string>();
            // Collects log messages to find the float message shown when no slot is free.
            Application.logMessageReceived += (m, s, t) => log.Add(m);
            string coin = Coin;
            Game.Click(BuyBtn);
            Assert.Equal(coin, Coin);
            // The refused buy charges nothing and does not add to the buy count.
            Assert.Equal(2, Merge.GetBuyTimes(1));
            Assert.Contains(log, m => m.StartsWith("[FloatMessage]"));
        }

        [Fact]
        public void PriceIsBaseTimesBuysTimesDiscount()
        {
            Game.Start();
            Player.discountLvl = 2;
            // Three earlier buys and discount level 2 give a displayed price of 135 once the
            // refresh event is sent.
            Merge.lstBuyTimes[0] = 3;
            EventSystem.S.Send(EventID.OnMergeMaxLevelRefresh);
            Assert.Equal("135", Game.Field<Text>(Game.Find<BuyButton>(), "m_TxtPrice").text);
        }

        [Fact]
        public void DragMergesSwapsMovesSellsOrGoesBack()
        {
            Game.Start();
            Game.Drag(Game.Touch(0), Game.Touch(1));
            // Merging two equal levels empties slot 0 and turns slot 1 into level 2, adding 5 exp.
            Assert.Equal(new[] { 0, 2 }, new[] { Game.Slot(0).Level, Game.Slot(1).Level });
            Assert.Equal(new[] { 0, 2 }, new[] { Saved(0), Saved(1) });
            Assert.Equal(5, Player.exp);
            Game.Click(BuyBtn);
            Game.Drag(Game.Touch(0), Game.Touch(1));
            // A bought level 1 cube lands in slot 0, and dragging it onto the level 2 cube swaps
            // the two.
            Assert.Equal(new[] { 2, 1 }, new[] { Saved(0), Saved(1) });
            Game.Drag(Game.Touch(1), Game.Touch(2));
            // Dragging onto an empty slot moves the cube there.
            Assert.Equal(new[] { 2, 0, 1 }, new[] { Saved(0), Saved(1), Saved(2) });
            long coin = long.Parse(Coin);
            Game.Drag(Game.Touch(0), Panel("Gabage/DeleteArea"));
            Assert.Equal(0, Saved(0));
            // Dropping on the delete area sells the level 2 cube for 220 coins and empties its
            // slot.
            Assert.Equal(coin + 220, long.Parse(Coin));
            Game.Drag(Game.Touch(2), Panel("Gabage"));
            // Dropping on the bin outside its delete area puts the cube back, and the dragged icon
            // is hidden.
            Assert.Equal(new[] { 0, 0, 1 }, new[] { Saved(0), Saved(1), Saved(2) });
            Assert.False(Game.Field<Transform>(Game.Find<MergePanel>(), "m_MoveIcon").gameObject.activeSelf);
        }

        [Fact]
        public void TouchBlinksTheSameLevelSlotsAndGetSameLevelListLeavesOutSelf()
        {
            Game.Start();
            EasyTouch.FeedTouchStart(Vector2.zero, Game.Touch(0));
            Game.Run(0.1f);
            // While slot 0 is held, the other level 1 slot blinks but the held slot itself does
            // not.
            Assert.NotNull(Game.Field<object>(Game.Slot(1), "m_ColorAnim"));
            Assert.Null(Game.Field<object>(Game.Slot(0), "m_ColorAnim"));
            EasyTouch.FeedTouchUp(Vector2.zero, Game.Touch(0));
            Game.Run(0.2f);
            Assert.Equal(new[] { 1, 1 }, new[] { Saved(0), Saved(1) });
            Assert.Equal(new[] { 1 }, Merge.GetSameLevelList(0, 1));
            Assert.Empty(Merge.GetSameLevelList(0, 5));
            // A level 0 search lists every other empty slot, locked ones included. A fresh
            // MergeData with no slots gives null.
            Assert.Equal(new[] { 2, 3, 4, 5, 6, 7, 8, 9, 10, 11 }, Merge.GetSameLevelList(0, 0));
            Assert.Null(new MergeData().GetSameLevelList(0, 1));
        }

        [Fact]
        public void CheckNewMaxLevelStoresOnlyARecord()
        {
            Game.Start();
            Assert.False(Merge.CheckNewMaxLevel());
            Merge.GetMergeData()[3].level = 3;
            // Returns true only when a slot's level is above the stored record; that level then
            // becomes both the record and the player level. Lowering the slot afterwards leaves
            // the record unchanged.
            Assert.True(Merge.CheckNewMaxLevel());
            Assert.Equal(3, Merge.maxLevelInHistory);
            Assert.Equal(3, Merge.CurPlayerLevel);
            Merge.GetMergeData()[3].level = 2;
            Assert.False(Merge.CheckNewMaxLevel());
            Assert.Equal(3, Merge.maxLevelInHistory);
        }

        [Fact]
        public void GiftBoxDropsIntoFirstFreeSlotAndOpensByButtonOrItself()
        {
            Game.Start();
            Game.Run(60.5f);
            var slot = Game.Slot(2);
            var box = Game.Field<GameObject>(slot, "m_BoxRoot");
            // By 60.5 s a box has dropped into the first free slot as a level 1 cube. It earns
            // nothing until opened with its button.
            Assert.True(box.activeSelf);
            Assert.False(slot.allowIncome);
            Assert.Equal(1, Saved(2));
            Game.Click(Game.Field<Button>(slot, "m_BtnBox"));
            Game.Run(0.3f);
            Assert.False(box.activeSelf);
            Assert.True(slot.allowIncome);
            Merge.maxLevelInHistory = 8;
            Game.Run(63f);
            box = Game.Field<GameObject>(Game.Slot(3), "m_BoxRoot");
            Assert.True(box.activeSelf);
            // With a record of 8, the next box goes to slot 3 and holds a level 4 cube; it opens
            // by itself within 10.5 s.
            Assert.Equal(4, Saved(3));
            Game.Run(10.5f);
            Assert.False(box.activeSelf);
            Assert.True(Game.Slot(3).allowIncome);
        }

        [Fact]
        public void LevelUpOpensSlot5AndGetGrantsTheRewards()
        {
            Game.Start();
            var errors = new List<string>();
            Application.LogCallback onLog = (m, s, t) => { if (t == LogType.Exception) errors.Add(m); };
            Application.logMessageReceived += onLog;
            // 16 exp plus the merge's 5 passes the level 1 need, so the player reaches level 2
            // with exp reset to 0.
            Player.AddExp(16);
            Game.Drag(Game.Touch(0), Game.Touch(1));
            Assert.Equal(2, Player.level);
            Assert.Equal(0, Player.exp);
            Assert.NotNull(UIMgr.S.FindPanel(UIID.LevelUpPanel));
            Assert.Equal(0, Merge.GetMergeData()[4].isLock);
            // Level 2 unlocks slot 4, which is shown lit, while slot 5 is not lit.
            Assert.True(Game.Slot(4).gameObject.activeSelf);
            var light = Game.Field<Image>(Game.Slot(4), "m_ImgTableLight").gameObject;
            Assert.True(light.activeSelf);
            Assert.False(Game.Field<Image>(Game.Slot(5), "m_ImgTableLight").gameObject.activeSelf);
            Game.Run(3.5f);
            Application.logMessageReceived -= onLog;
            Assert.Empty(errors);
            var get = Game.Field<Button>(Game.Find<LevelUpPanel>(), "m_BtnGet");
            // After 3.5 s the Get button is fully opaque, the light is off, and no exception was
            // logged in the meantime.
            Assert.Equal(1f, get.GetComponent<Image>().color.a);
            Assert.False(light.activeSelf);
            long coin = long.Parse(Coin);
            Game.Click(get);
            // Get grants 1000 coins and 5 diamonds. The top bar's diamond text updates only after
            // a second, and then both panels close.
            Assert.Equal(coin + 1000, long.Parse(Coin));
            Assert.Equal(5, Player.diamond);
            var top = Game.Field<Text>(Game.Find<CoinTopPanel>(), "m_TxtDiamondNum");
            Assert.Equal("0", top.text);
            Game.Run(1f);
            Assert.Equal("5", top.text);
            Assert.Null(UIMgr.S.FindPanel(UIID.LevelUpPanel));
            Assert.Null(UIMgr.S.FindPanel(UIID.CoinTopPanel));
        }

        [Fact]
        public void LevelUpGetClosesWhenTheFirstMergePanelClosedTheCoinBar()
        {
            Game.Start();
            Player.AddExp(16);
            Game.Drag(Game.Touch(0), Game.Touch(1));
            Game.Run(3.5f);
            Game.Click(Game.Field<Button>(Game.Find<FirstMergePanel>(), "m_BtnClose"));
            Game.Run(0.5f);
            // Closing the first merge panel removed the coin bar, and Get must still close the
            // level-up panel without it.
            Assert.Null(UIMgr.S.FindPanel(UIID.CoinTopPanel));
            Game.Click(Game.Field<Button>(Game.Find<LevelUpPanel>(), "m_BtnGet"));
            Game.Run(0.5f);
            Assert.Null(UIMgr.S.FindPanel(UIID.LevelUpPanel));
        }

        [Fact]
        public void DoubleGrantsTwiceAfterTheVideo()
        {
            Game.Start();
            Player.AddExp(21);
            Game.Run(0.5f);
            long coin = long.Parse(Coin);
            Game.Click(Game.Field<Button>(Game.Find<LevelUpPanel>(), "m_BtnDouble"));
            // Double grants twice the single rewards: 2000 coins and 10 diamonds.
            Assert.Equal(coin + 2000, long.Parse(Coin));
            Assert.Equal(10, Player.diamond);
            Game.Run(1f);
            Assert.Null(UIMgr.S.FindPanel(UIID.LevelUpPanel));
        }

        [Fact]
        public void LevelUpsOpenLockedSlotsInOrderUpTo12()
        {
            Game.Start();
            for (int level = 2; level <= 11; level++)
            {
                Player.AddExp(1000);
                Game.Run(0.1f);
                // Each AddExp(1000) raises exactly one level, and level L opens L + 3 slots,
                // capped at 12.
                int open = System.Math.Min(level + 3, 12);
                Assert.Equal(open, Merge.GetUnlockTableCount());
                Assert.Equal(Enumerable.Range(0, 12).Select(i => i < open), Enumerable.Range(0, 12).Select(i => Game.Slot(i).gameObject.activeSelf));
            }
            // With all 12 slots open there is no next slot to unlock, which is reported as -1.
            Assert.Equal(-1, Merge.GetNextWillUnlockPosID());
        }

        [Fact]
        public void AddExpLevelsUpOnlyPastTheNeedAndStopsPastTheTable()
        {
            Game.Start();
            Player.AddExp(20);
            Assert.Equal(1, Player.level);
            // At level 1, 20 exp does not level up but 21 does, leaving 0 exp.
            Assert.Equal(20, Player.exp);
            Player.AddExp(1);
            Assert.Equal(2, Player.level);
            Assert.Equal(0, Player.exp);
            for (int i = 0; i < TDPlayerLevelTable.count; i++) Player.AddExp(1000);
            Assert.Equal(TDPlayerLevelTable.count, Player.level);
            // At the last table level the exp bar value is 0, and past the table AddExp keeps exp
            // at 0.
            Assert.Equal(0f, Player.GetExpValue());
            Player.level = TDPlayerLevelTable.count + 1;
            Player.AddExp(5);
            Assert.Equal(0, Player.exp);
        }
    }
}
