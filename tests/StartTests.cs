/*
 * Each test starts the game on a fresh or reused save folder and checks the state a player would
 * see: the merge screen and starting cubes, coin balance and earnings, and what survives a restart
 * or a loss of focus. The tests also cover the GameData rules that saving depends on: clamped
 * counters, ignoring an older play time, refused overspending, and dirty tracking after a load.
 * Game.Start returns the save folder, and passing it back to Game.Start restarts on the same data.
 */
using System.IO;
using System.Linq;
using Qarth;
using SydaTia.Game;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace SydaTia.Tests
{
    public class StartTests
    {
        [Fact]
        public void NewUserStartsOnTheMergeScreenWithTwoCubesAndEarns()
        {
            string save = Game.Start();
            // A first start is expected to write GameData.json into the returned folder at once,
            // not only on a later save.
            Assert.True(File.Exists(System.IO.Path.Combine(save, "GameData.json")));
            var panel = Game.Find<MergePanel>();
            Assert.True(panel.gameObject.activeInHierarchy);
            var open = GameData.data.m_MergeData.GetMergeData().Where(d => d.isLock == 0).ToList();
            // A new user has four unlocked slots, and two of them hold level 1 cubes.
            Assert.Equal(4, open.Count);
            Assert.Equal(2, open.Count(d => d.level == 1));
            var money = Game.Find<MoneyPanel>();
            // Stripping ".00" accepts both "2K" and "2.00K" for the 2000 starting coins.
            Assert.Equal("2K", Game.Field<Text>(money, "m_TxtCoin").text.Replace(".00", ""));
            Game.Run(5f);
            // Five seconds of play must earn coins, and the label must then match the short form
            // of the new balance.
            Assert.True(GameData.data.m_PlayerData.Coin > 2000);
            Assert.Equal(BigIntToShortHelper.BigToShortString(GameData.data.m_PlayerData.Coin), Game.Field<Text>(money, "m_TxtCoin").text);
        }

        [Fact]
        public void ASecondStartOnTheSameSaveGoesOnWithCoinsAndCubes()
        {
            string save = Game.Start();
            Game.Run(5f);
            // Changes the chosen cube before the restart, so the restart must keep the coins and
            // the two level 1 cubes regardless of that choice.
            GameData.data.m_MergeData.SetCurPlayer(1);
            string coins = GameData.data.m_PlayerData.coinStr;
            Game.Start(save);
            Assert.Equal(coins, GameData.data.m_PlayerData.coinStr);
            Assert.Equal(2, GameData.data.m_MergeData.GetMergeData().Count(d => d.level == 1));
        }

        [Fact]
        public void GameDataRulesThatSavingRestsOn()
        {
            Game.Start();
            var data = GameData.data;
            data.SetLastPlayTime("100");
            data.SetLastPlayTime("50");
            // An earlier time given after a later one must not replace it.
            Assert.NotEqual("50", data.lastPlayTimeString);
            data.AddFreeVideoTimes(5);
            // Adding 5 leaves the count at 3, and subtracting 9 leaves it at 0, so the count is
            // held between both bounds.
            Assert.Equal(3, data.m_FreeVideoCount);
            data.AddFreeVideoTimes(-9);
            Assert.Equal(0, data.m_FreeVideoCount);
            data.m_PlayerData.AddCoin(500);
            // The reset restores 2000 coins and 3 free videos even after 500 coins were added.
            data.ResetData();
            Assert.Equal("2000", data.m_PlayerData.coinStr);
            Assert.Equal(3, data.m_FreeVideoCount);
        }

        [Fact]
        public void NestedDataIsMarkedDirtyAfterALoad()
        {
            string save = Game.Start();
            Game.Start(save);
            // Loading must leave the recorder clean; only a later change such as one diamond marks
            // it dirty.
            Assert.False(PlayerInfoMgr.dataDirtyRecorder.isDirty);
            GameData.data.m_PlayerData.AddDiamond(1);
            Assert.True(PlayerInfoMgr.dataDirtyRecorder.isDirty);
        }
    
        [Fact]
        public void SpendingMoreThanTheBalanceIsRefusedAndChangesNothing()
        {
            Game.Start();
            var player = GameData.data.m_PlayerData;
            // 2000 minus 2001 would go negative, so it is refused and the balance stays "2000";
            // minus 2000 reaches exactly 0 and is allowed.
            Assert.False(player.AddCoin(-2001));
            Assert.Equal("2000", player.coinStr);
            Assert.True(player.AddCoin(-2000));
            Assert.Equal("0", player.coinStr);
            Assert.False(player.AddDiamond(-1));
            Assert.Equal(0, player.diamond);
        }
    
        [Fact]
        public void LosingFocusSavesTheGame()
        {
            string save = Game.Start();
            GameData.data.m_PlayerData.coinStr = "12345";
            // A simulated focus loss must write the file; the raw JSON text is checked for the
            // coin string set just before.
            UnityEngine.Engine.SendApplicationMessage("OnApplicationFocus", false);
            Assert.Contains("\"coinStr\":\"12345\"", File.ReadAllText(System.IO.Path.Combine(save, "GameData.json")));
        }
    }
}
