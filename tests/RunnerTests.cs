/*
 * Plays the runner levels by feeding touches frame by frame and checks the level lifecycle. That
 * covers failing and restarting, finishing into the next level, and the best-percent record. It
 * also covers the level-to-path wrap and ignoring input once the player cube is destroyed. Play is
 * the shared driver: it holds or lifts the finger each frame depending on how close spinning
 * blocks are. StartLevel leaves the merge screen through its start button. Saves are reloaded with
 * Game.Start to confirm level progress persists.
 */
using System.Linq;
using Assets.Plugins.Smart2DWaypoints.Scripts;
using HedgehogTeam.EasyTouch;
using SydaTia.Example;
using SydaTia.Game;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace SydaTia.Tests
{
    public class RunnerTests
    {
        static Player Cube { get { return LevelControl.S.stageControl.m_Player; } }

        /// <summary>Holds the finger while no spinning block is within reach (always, if reckless) until the level ends.</summary>
        static void Play(bool reckless)
        {
            bool down = false;
            // Stops after 30 simulated seconds, when the level stops running, or when the cube
            // reaches 100 percent, whichever comes first.
            for (float t = 0; t < 30 && LevelControl.S.m_IsRunning && Cube.Percent < 100f; t += Scene.FrameTime)
            {
                Vector3 c = Cube.transform.position;
                // Distance ignores height; the finger is lifted while any block is 2.2 units or
                // closer.
                bool hold = reckless || LevelControl.S.GetComponentsInChildren<MentionRotateCtrller>()
                    .All(m => { var d = m.GetComponentInChildren<Block>().transform.position - c; d.y = 0; return d.magnitude > 2.2f; });
                // Touch events are fed only when the hold state changes, and a held finger is
                // released after the loop.
                if (hold && !down) EasyTouch.FeedTouchStart(Vector2.zero, null);
                if (!hold && down) EasyTouch.FeedTouchUp(Vector2.zero, null);
                down = hold;
                Game.Run(Scene.FrameTime);
            }
            if (down) EasyTouch.FeedTouchUp(Vector2.zero, null);
        }

        static GamePanel StartLevel()
        {
            Game.Click(Game.Field<Button>(Game.Find<MergePanel>(), "m_BtnStart"));
            return Game.Find<GamePanel>();
        }

        [Fact]
        public void LevelIsFailedAndRestartedThenFinishedIntoTheNext()
        {
            string save = Game.Start();
            var merge = Game.Find<MergePanel>();
            var panel = StartLevel();
            Assert.False(merge.gameObject.activeInHierarchy);
            var level = Game.Field<LevelRoot>(panel, "m_LevelRoot");
            Assert.Equal("1", Game.Field<Text>(level, "m_TxtLevel").text);
            Assert.Equal("0%", Game.Field<Text>(level, "m_TxtNowPercent").text);
            var cam = Game.Find<GameCamMgr>().transform;
            Vector3 camStart = cam.position;
            Play(true);
            var restart = Game.Field<RestartRoot>(panel, "m_RestartRoot");
            Assert.True(restart.gameObject.activeInHierarchy);
            Assert.Equal("第 1 关", Game.Field<Text>(restart, "m_TxtLevel").text);
            int died = GameData.data.m_RecordDate.highPer;
            // A reckless run must die partway, and the death percent becomes the best record shown
            // in the level bar.
            Assert.InRange(died, 1, 99);
            Assert.Equal(died + "%", Game.Field<Text>(level, "m_TxtNowPercent").text);
            // The camera must end closer to its follow point (0, 10.5, -20) from the cube than
            // where it started.
            Assert.True(Vector3.Distance(cam.position, Cube.transform.position + new Vector3(0, 10.5f, -20f)) < Vector3.Distance(camStart, Cube.transform.position + new Vector3(0, 10.5f, -20f)));
            Game.Click(Game.Field<Button>(restart, "m_BtnRestart"));
            Game.Run(1.5f);
            Assert.True(merge.gameObject.activeInHierarchy);
            // Restart returns to the merge screen and puts the cube back at the origin, raised
            // 0.05 on y.
            Assert.Equal(Vector3.zero, Cube.transform.position - Vector3.up * 0.05f);

            panel = StartLevel();
            level = Game.Field<LevelRoot>(panel, "m_LevelRoot");
            Assert.Equal(died + "%", Game.Field<Text>(level, "m_TxtBestPercent").text);
            Play(false);
            Assert.Equal(100f, Cube.Percent);
            Assert.Equal(3f, Game.Field<WaypointsMover>(Cube, "m_Mover").Speed);
            var next = Game.Field<NextRoot>(panel, "m_NextRoot");
            // Waits up to 10 simulated seconds for the next-level panel. Finishing resets the best
            // percent to 0.
            for (int i = 0; i < 20 && !next.gameObject.activeInHierarchy; i++) Game.Run(0.5f);
            Assert.True(next.gameObject.activeInHierarchy);
            Assert.Equal(0, GameData.data.m_RecordDate.highPer);
            int diamonds = GameData.data.m_PlayerData.diamond;
            Game.Click(Game.Field<Button>(next, "m_BtnNext"));
            // Next grants 3 diamonds; after 3 s level 1 is loaded with path 1002 and survives a
            // reload.
            Assert.Equal(diamonds + 3, GameData.data.m_PlayerData.diamond);
            Game.Run(3f);
            Assert.Equal(1, GameData.data.currentLevel);
            Assert.Equal(1, LevelControl.S.m_CurrentLevelID);
            Assert.True(merge.gameObject.activeInHierarchy);
            Assert.NotNull(LevelControl.S.transform.GetComponentsInChildren<Transform>().FirstOrDefault(t => t.name.StartsWith("LevelPath_1002")));
            Game.Start(save);
            Assert.Equal(1, GameData.data.currentLevel);
        }

        [Fact]
        public void ADestroyedPlayerCubeTakesNoMoreTouches()
        {
            Game.Start();
            StartLevel();
            int taps = 0;
            // Counts tap events so the test can show that touches after the cube is destroyed
            // raise none.
            Qarth.EventSystem.S.Register(EventID.OnTapPlay, (k, p) => taps++);
            Object.Destroy(Cube.gameObject);
            Game.Run(0.1f);
            EasyTouch.FeedTouchStart(Vector2.zero, null);
            Game.Run(0.1f);
            EasyTouch.FeedTouchUp(Vector2.zero, null);
            Assert.Equal(0, taps);
        }

        [Theory]
        [InlineData(80, "LevelPath_1001")]
        [InlineData(119, "LevelPath_1040")]
        [InlineData(159, "LevelPath_1080")]
        public void LevelNumbersWrapPastEighty(int reached, string path)
        {
            string save = Game.Start();
            GameData.data.currentLevel = reached;
            // The test relies on the dirty flag and a 1 s run getting the new level into the save
            // that the restart loads.
            GameData.data.SetDataDirty();
            Game.Run(1f);
            Game.Start(save);
            // Paths follow 1001 plus the level modulo 80: 80 gives 1001, 119 gives 1040, 159 gives
            // 1080.
            Assert.NotNull(LevelControl.S.transform.GetComponentsInChildren<Transform>().FirstOrDefault(t => t.name.StartsWith(path)));
        }

        [Fact]
        public void BestPercentIsKeptOnlyWhenHigher()
        {
            Game.Start();
            var record = GameData.data.m_RecordDate;
            record.SetHighPer(40);
            // A lower value than the stored 40 is ignored, and the kept 40 shows as the best
            // percent when a level starts.
            record.SetHighPer(20);
            Assert.Equal(40, record.highPer);
            var level = Game.Field<LevelRoot>(StartLevel(), "m_LevelRoot");
            Assert.Equal("40%", Game.Field<Text>(level, "m_TxtBestPercent").text);
        }
    }
}
