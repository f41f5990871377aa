/*
 * Drives the merge screen and its side panels through clicks, drags and timed runs, and checks
 * what each panel shows. The tests cover choosing a cube in the shop and how that choice carries
 * into a level, the info panel's level and experience, and the sign-in panel's once-per-day
 * reward. Game.Start gives a fresh save, and reusing its folder simulates a later launch.
 */
using System.Linq;
using Qarth;
using Spine.Unity;
using SydaTia.Game;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace SydaTia.Tests
{
    public class ViewTests
    {
        /// <summary>
        /// Looks up a button by its field name on the current merge panel.
        /// </summary>
        static Button MergeButton(string name) { return Game.Field<Button>(Game.Find<MergePanel>(), name); }

        [Fact]
        public void ChoosingAnotherReachedCubeChangesTheMergeScreenAndTheNextRun()
        {
            Game.Start();
            // Dragging slot 0 onto slot 1 merges the two level 1 cubes, which raises the current
            // player level to 2.
            Game.Drag(Game.Touch(0), Game.Touch(1));
            Assert.Equal(2, Game.Data.m_MergeData.CurPlayerLevel);
            Game.Click(MergeButton("m_BtnShop"));
            var shop = Game.Find<CharacterShopPanel>();
            var items = Game.Field<Transform>(shop, "m_ItemRoot").GetComponentsInChildren<Button>();
            // Only the cubes reached so far are listed, here levels 1 and 2.
            Assert.Equal(new[] { "Cube 1", "Cube 2" }, items.Select(b => b.GetComponentInChildren<Text>().text));
            Game.Click(items[0]);
            Assert.Equal(1, Game.Data.m_MergeData.CurPlayerLevel);
            // Picking the first item switches back to level 1, and the merge screen's spine skin
            // follows.
            Assert.Equal("Player_Cube_1", Game.Field<SkeletonGraphic>(Game.Find<MergePanel>(), "m_SpinePlayer").Skeleton.skin);
            Game.Click(Game.Field<Button>(shop, "m_BtnClose"));
            // Half a second lets the shop finish closing before it is expected to be gone.
            Game.Run(0.5f);
            Assert.Null(UIMgr.S.FindPanel(UIID.CharacterShopPanel));
            Game.Click(MergeButton("m_BtnStart"));
            Game.Run(1f);
            var player = LevelControl.S.stageControl.m_Player;
            // The started level uses cube 1's top speed from the table and a render child named
            // for player 1.
            Assert.Equal(TDCubeTable.GetData(1).speedMax, Game.Field<float>(player, "MAX_SPEED"));
            Assert.StartsWith("p_Player_1", Game.Field<GameObject>(player, "m_RenderRoot").transform.GetChild(0).name);
        }

        [Fact]
        public void InfoPanelShowsLevelAndExpFollowsAMergeAndClosesWhenALevelStarts()
        {
            Game.Start();
            Game.Click(MergeButton("m_BtnPlayer"));
            var info = Game.Find<PlayerInfoPanel>();
            Assert.Equal("1", Game.Field<Text>(info, "m_TxtLevel").text);
            Assert.Equal("0%", Game.Field<Text>(info, "m_TxtExp").text);
            Game.Drag(Game.Touch(0), Game.Touch(1));
            // One merge of two level 1 cubes moves experience from 0% to 25% while the panel stays
            // open.
            Assert.Equal("25%", Game.Field<Text>(info, "m_TxtExp").text);
            Game.Click(MergeButton("m_BtnStart"));
            // Starting a level must close the info panel.
            Assert.Null(UIMgr.S.FindPanel(UIID.PlayerInfoPanel));
        }

        [Fact]
        public void ALaterStartOpensSignWhichPaysOnceAndNotAgainThatDay()
        {
            string save = Game.Start();
            // A first launch shows no sign panel; the relaunch on the same save does.
            Assert.Null(UIMgr.S.FindPanel(UIID.SignPanel));
            Game.Start(save);
            var sign = Game.Find<SignPanel>();
            Assert.NotNull(sign);
            Assert.Equal(TDSignInTable.count, Game.Field<Transform>(sign, "m_DayRoot").childCount);
            int diamonds = Game.Data.m_PlayerData.diamond;
            Game.Click(Game.Field<Button>(sign, "m_BtnSign"));
            // The second click must pay nothing, so the diamonds rise by exactly the day 1 reward
            // and the button is disabled.
            Game.Click(Game.Field<Button>(sign, "m_BtnSign"));
            Assert.Equal(diamonds + TDSignInTable.GetData(1).reward, Game.Data.m_PlayerData.diamond);
            Assert.False(Game.Field<Button>(sign, "m_BtnSign").interactable);
            // A further relaunch on the same day shows no sign panel and keeps the diamond total.
            Game.Start(save);
            Assert.Null(UIMgr.S.FindPanel(UIID.SignPanel));
            Assert.Equal(diamonds + TDSignInTable.GetData(1).reward, Game.Data.m_PlayerData.diamond);
        }
    }
}
