/*
 * Drives the guide, loading and waiting panels through UIMgr in a started game and checks what
 * each one shows over simulated time. Each test calls Game.Start first so the scene and UI manager
 * exist. It then opens a panel by UIID, reads the panel's private fields through Game.Field, and
 * advances time with Game.Run so tweens and timers move forward. A closed panel is detected by
 * FindPanel returning null. The two command tests feed touches to ScreenTouchCommand and
 * FasterBoxCommand, and count EasyTouch's touch-start subscribers by reflection.
 */
using System;
using System.Linq;
using HedgehogTeam.EasyTouch;
using Qarth;
using SydaTia.Game;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace SydaTia.Tests
{
    public class GuideTests
    {
        /// <summary>
        /// Opens the panel, then fetches it back by the same UIID and casts it to the expected
        /// type; the cast throws if the UIID maps to another panel class.
        /// </summary>
        static T Open<T>(UIID id, params object[] args) where T : AbstractPanel
        {
            UIMgr.S.OpenPanel(id, args);
            return (T)UIMgr.S.FindPanel(id);
        }

        /// <summary>
        /// Starts and lifts a touch with no picked object, then runs 0.3 s so listeners and closing
        /// animations can run.
        /// </summary>
        static void Tap()
        {
            EasyTouch.FeedTouchStart(Vector2.zero, null);
            EasyTouch.FeedTouchUp(Vector2.zero, null);
            Game.Run(0.3f);
        }

        [Fact]
        public void GuideTipPanelShowsOnePageATimeAndClosesAfterTheLast()
        {
            Game.Start();
            var panel = Open<GuideTipPanel>(UIID.GuideTipPanel);
            var pages = Game.Field<System.Collections.Generic.List<GameObject>>(panel, "m_Guides");
            // Only the first page is active when the panel opens. Each background click moves on
            // one page, and the click after the last page closes the panel.
            Assert.Equal(new[] { true, false }, pages.Select(p => p.activeSelf));
            var bg = Game.Field<Button>(panel, "m_BtnBg");
            Game.Click(bg);
            Assert.Equal(new[] { false, true }, pages.Select(p => p.activeSelf));
            Game.Click(bg);
            Assert.Null(UIMgr.S.FindPanel(UIID.GuideTipPanel));
        }

        [Fact]
        public void GuideWordsPanelShowsLanguageKeysMovesTheFrameAndNeedsFourArgs()
        {
            Game.Start();
            // With only three args the test expects an empty title and a frame that has not moved;
            // the panel needs the fourth arg before it shows anything.
            var panel = Open<GuideWordsPanel>(UIID.GuideWordsPanel, "", "Watch_Ad_Title", "Watch_Ad_Des");
            var title = Game.Field<Text>(panel, "m_TxtTitle");
            var frame = Game.Field<Transform>(panel, "m_TrsWordsFrame");
            Game.Run(0.4f);
            Assert.Empty(title.text);
            Assert.Equal(Vector3.zero, frame.localPosition);
            // Reopening the same UIID updates the panel already held, so the fields read above
            // show the new args. The fourth arg, "x|y", is the frame position, and the fifth,
            // "false", hides the mask button.
            UIMgr.S.OpenPanel(UIID.GuideWordsPanel, "", "Watch_Ad_Title", "Watch_Ad_Des", "120|-40", "false");
            Assert.Equal(TDLanguageTable.Get("Watch_Ad_Title"), title.text);
            Assert.NotEqual("Watch_Ad_Title", title.text);
            Assert.Equal(TDLanguageTable.Get("Watch_Ad_Des"), Game.Field<Text>(panel, "m_TxtWords").text);
            Assert.False(Game.Field<Button>(panel, "m_BtnMask").gameObject.activeSelf);
            Game.Run(0.15f);
            // At 0.15 s the frame is still moving; by 0.4 s it has reached (120, -40, 0).
            Assert.NotEqual(new Vector3(120, -40, 0), frame.localPosition);
            Game.Run(0.25f);
            Assert.Equal(new Vector3(120, -40, 0), frame.localPosition);
            panel.HideSelfWithAnim();
            Game.Run(0.3f);
            Assert.Null(UIMgr.S.FindPanel(UIID.GuideWordsPanel));
        }

        [Fact]
        public void TempGuidePanelHandFollowsThePointsAndHidesAfterThreePasses()
        {
            Game.Start();
            var panel = Open<TempGuidePanel>(UIID.TempGuidePanel);
            var hand = Game.Field<Image>(panel, "m_Hand").transform;
            Game.Run(1f);
            // Over 6.5 s in all, the hand has moved after 1 s, the panel is still open at 5.5 s,
            // and it is gone by 6.5 s.
            Assert.NotEqual(Vector3.zero, hand.localPosition);
            Game.Run(4.5f);
            Assert.NotNull(UIMgr.S.FindPanel(UIID.TempGuidePanel));
            Game.Run(1f);
            Assert.Null(UIMgr.S.FindPanel(UIID.TempGuidePanel));
        }

        [Fact]
        public void TempGuidePanelHidesOnAnyTouch()
        {
            Game.Start();
            var hand = Game.Field<Image>(Open<TempGuidePanel>(UIID.TempGuidePanel), "m_Hand").transform;
            Game.Run(0.5f);
            EasyTouch.FeedTouchStart(Vector2.zero, null);
            // The hand's position right after the touch start must not change, so the hand stops
            // following its points once touched; the panel closes within 0.3 s.
            Vector3 at = hand.localPosition;
            Game.Run(0.1f);
            Assert.Equal(at, hand.localPosition);
            Game.Run(0.2f);
            Assert.Null(UIMgr.S.FindPanel(UIID.TempGuidePanel));
        }

        [Fact]
        public void UIClipPanelPassesTargetRadiusAndOffsetToItsClipImage()
        {
            Game.Start();
            var target = Game.Find<MergePanel>().transform;
            // The three args are passed in order as target, radius and offset to the child
            // UIClipImage.
            var clip = Open<UIClipPanel>(UIID.UIClipPanel, target, 50f, new Vector3(1, 2, 0)).GetComponentInChildren<UIClipImage>();
            Assert.Same(target, clip.target);
            Assert.Equal(50f, clip.radius);
            Assert.Equal(new Vector3(1, 2, 0), clip.offset);
            UIMgr.S.ClosePanelAsUIID(UIID.UIClipPanel);
            Game.Run(0.1f);
            // Unity's overloaded == reports a destroyed component as null, so this checks that the
            // clip image was destroyed along with the panel.
            Assert.True(clip == null);
        }

        [Fact]
        public void LoadingPanelFadesInOverArgsSecondsAndCloseSelfFadesOutThenCloses()
        {
            Game.Start();
            // The float arg is the fade-in time. With 2 s, the mask alpha is partway at 1 s and
            // fully opaque at 2.1 s.
            var panel = Open<LoadingPanel>(UIID.LoadingPanel, 2f);
            var mask = Game.Field<Image>(panel, "m_ImgMask");
            Game.Run(1f);
            Assert.InRange(mask.color.a, 0.1f, 0.99f);
            Game.Run(1.1f);
            Assert.Equal(1f, mask.color.a);
            // CloseSelf fades the alpha to 0 over its argument. The panel itself closes only a
            // little after the fade ends.
            panel.CloseSelf(0.5f);
            Game.Run(0.55f);
            Assert.Equal(0f, mask.color.a);
            Assert.NotNull(UIMgr.S.FindPanel(UIID.LoadingPanel));
            Game.Run(0.3f);
            Assert.Null(UIMgr.S.FindPanel(UIID.LoadingPanel));

            // With no args the fade-in is shorter: the mask is below full at 0.5 s and full by 1.1
            // s.
            panel = Open<LoadingPanel>(UIID.LoadingPanel);
            mask = Game.Field<Image>(panel, "m_ImgMask");
            Game.Run(0.5f);
            Assert.True(mask.color.a < 1f);
            Game.Run(0.6f);
            Assert.Equal(1f, mask.color.a);
        }

        [Fact]
        public void WaittingPanelSpinnerTurnsWhileOpen()
        {
            Game.Start();
            var spinner = Game.Field<Image>(Open<WaittingPanel>(UIID.WaittingPanel), "m_ImgLoading").transform;
            float last = spinner.localEulerAngles.z;
            // Samples the spinner angle six times, 1.7 s apart, and requires it to differ each
            // time.
            for (int i = 0; i < 6; i++)
            {
                Game.Run(1.7f);
                Assert.NotEqual(last, spinner.localEulerAngles.z);
                last = spinner.localEulerAngles.z;
            }
            UIMgr.S.ClosePanelAsUIID(UIID.WaittingPanel);
            Game.Run(0.1f);
            Assert.Null(UIMgr.S.FindPanel(UIID.WaittingPanel));
        }

        static int TouchListeners()
        {
            // Reads EasyTouch's private static On_TouchStart field. Its invocation list length is
            // the number of subscribed handlers, or 0 when none are subscribed.
            var d = (Delegate)typeof(EasyTouch).GetField("On_TouchStart", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).GetValue(null);
            return d == null ? 0 : d.GetInvocationList().Length;
        }

        [Fact]
        public void ScreenTouchCommandEndsOnTheNextTouchAndStopsListening()
        {
            Game.Start();
            int before = TouchListeners();
            var cmd = new ScreenTouchCommand();
            cmd.StartCommand();
            Assert.False(cmd.isFinished);
            // Starting the command subscribes exactly one touch-start handler, and finishing on
            // the tap removes it again.
            Assert.Equal(before + 1, TouchListeners());
            Tap();
            Assert.True(cmd.isFinished);
            Assert.Equal(before, TouchListeners());
        }

        [Fact]
        public void FasterBoxCommandStartsAndFinishesOnlyWhenTold()
        {
            Game.Start();
            var cmd = new FasterBoxCommand();
            cmd.StartCommand();
            // A tap does not finish this command; only FinishStep does.
            Tap();
            Assert.False(cmd.isFinished);
            cmd.FinishStep();
            Assert.True(cmd.isFinished);
        }
    }
}
