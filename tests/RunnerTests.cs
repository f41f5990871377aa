using System.Linq;
using HedgehogTeam.EasyTouch;
using Qarth;
using SydaTia.Game;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Xunit.Abstractions;

namespace SydaTia.Tests
{
    public class RunnerTests
    {
        readonly ITestOutputHelper o;
        public RunnerTests(ITestOutputHelper o) { this.o = o; }
        [Fact]
        public void Explore()
        {
            Game.Start();
            var lc = LevelControl.S;
            var f = typeof(LevelControl).GetField("m_NextLevelID", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance);
            foreach (float D in new[] { 0f, 2.2f, 2.6f, 3.0f })
            {
                int won = 0; var lost = new System.Collections.Generic.List<string>();
                for (int lv = 0; lv < 80; lv++)
                {
                    f.SetValue(lc, lv); lc.CleanLevel(); lc.InitLevel(); Game.Run(1.5f);
                    lc.StartLevel(); Game.Run(0.1f);
                    var p = lc.stageControl.m_Player;
                    bool down = false; float t = 0;
                    while (lc.m_IsRunning && p.Percent < 100f && t < 40)
                    {
                        var blocks = lc.GetComponentsInChildren<Block>().Where(b => b.GetComponentInParent<MentionRotateCtrller>() != null);
                        Vector3 c = p.transform.position;
                        bool hold = D == 0 || blocks.All(b => { var d = b.transform.position - c; d.y = 0; return d.magnitude > D; });
                        if (hold && !down) EasyTouch.FeedTouchStart(Vector2.zero, null);
                        if (!hold && down) EasyTouch.FeedTouchUp(Vector2.zero, null);
                        down = hold;
                        Game.Run(SydaTia.Example.Scene.FrameTime); t += SydaTia.Example.Scene.FrameTime;
                    }
                    if (down) EasyTouch.FeedTouchUp(Vector2.zero, null);
                    if (p.Percent >= 100f) won++; else lost.Add((lv + 1001) + ":" + (int)(p.Percent * 100) + (t >= 40 ? "T" : ""));
                    Game.Run(1f);
                }
                o.WriteLine($"D={D} won {won} lost {string.Join(" ", lost)}");
            }
        }
    }
}
