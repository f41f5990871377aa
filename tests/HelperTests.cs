/*
 * Checks the game's helpers and tables with fixed inputs and expected outputs. It covers number
 * shortening, formulas, colour gradients, stepped random draws, array utilities, UI centering,
 * tween animations and TSV table parsing. The random tests draw 400 times, so every allowed value
 * is expected to appear and any other value fails the set comparison. TimeCreater is checked
 * through a Counter subclass that records a hand-advanced clock each time it fires. The table test
 * loads small TSV data into live tables, then reparses the real resource files in a finally block
 * so later tests see the real data.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using Qarth;
using SydaTia.Game;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static SydaTia.Tests.ComponentTests;
using Big = Qarth.BigInteger;

namespace SydaTia.Tests
{
    public class HelperTests
    {
        [Fact]
        public void BigIntToShortStepsByThousands()
        {
            // 1000 itself stays unshortened, while 1001 switches to K with two decimals. Past the
            // largest suffix the last suffix is kept with a larger mantissa, so 2×10^33 shows as
            // 2000.00Non.
            Assert.Equal("1000", BigIntToShortHelper.BigToShortString(new Big(1000)));
            Assert.Equal("1.00K", BigIntToShortHelper.BigToShortString(new Big(1001)));
            Assert.Equal("1.05M", BigIntToShortHelper.BigToShortString(new Big(1050000)));
            Assert.Equal("2.50B", BigIntToShortHelper.BigToShortString(new Big(2500000000), BigIntToShortHelper.ShortType.ShortLine, " "));
            Assert.Equal("2.50 Billion", BigIntToShortHelper.BigToShortString(new Big(2500000000), BigIntToShortHelper.ShortType.LongLine, " "));
            Assert.Equal("3.00Qua", BigIntToShortHelper.BigToShortString(new Big("3000000000000000")));
            Assert.Equal("2000.00Non", BigIntToShortHelper.BigToShortString(new Big("2" + new string('0', 33))));
        }

        [Fact]
        public void FormulaTypesAndBadArgs()
        {
            // Local wrapper that converts the longs to BigIntegers, keeps a null args array null,
            // and compares results as strings.
            string F(int type, int lvl, params long[] a) { return FormulaCaculator.CalcFormulaVal(type, lvl, a?.Select(x => new Big(x)).ToArray()).ToString(); }
            Assert.Equal("25", F(1, 3, 10, 5));
            Assert.Equal("19", F(2, 3, 10, 2, 1));
            Assert.Equal("14", F(3, 1, 2, 2, 3));
            Assert.Equal("37", F(4, 1, 5, 2));
            Assert.Equal("18", F(7, 3, 10, 2, 4));
            // Null args, too few args for the type, and the unlisted type 5 all give 0 instead of
            // throwing.
            Assert.Equal("0", F(1, 3, null));
            Assert.Equal("0", F(1, 3, 10));
            Assert.Equal("0", F(2, 3, 10, 2));
            Assert.Equal("0", F(7, 3, 10, 2));
            Assert.Equal("0", F(5, 3, 10, 2, 4));
        }

        [Fact]
        public void ColorGradientBlendsNeighbours()
        {
            var colors = new[] { Color.black, Color.white, Color.red };
            // With three colours, 0.75 falls midway between white and red, so the result is (1,
            // 0.5, 0.5). 0 gives the first colour, and values past 1 clamp to the last.
            var c = ColorGradientHelper.CalculateColor(colors, 0.75f);
            Assert.Equal(1f, c.r, 3); Assert.Equal(0.5f, c.g, 3); Assert.Equal(0.5f, c.b, 3);
            Assert.Equal(Color.black, ColorGradientHelper.CalculateColor(colors, 0f));
            Assert.Equal(Color.red, ColorGradientHelper.CalculateColor(colors, 1.2f));
        }

        [Fact]
        public void CustomRandomDrawsOnSteps()
        {
            var floats = Enumerable.Range(0, 400).Select(_ => CustomRandomHelper.Range(0f, 10f, 3f)).ToHashSet();
            // Float draws land only on the minimum plus whole steps below the maximum, so 10
            // itself never appears. Integer draws do include the maximum 10.
            Assert.Equal(new HashSet<float> { 0, 3, 6, 9 }, floats);
            var ints = Enumerable.Range(0, 400).Select(_ => CustomRandomHelper.Range(2, 10, 4)).ToHashSet();
            Assert.Equal(new HashSet<int> { 2, 6, 10 }, ints);
        }

        [Fact]
        public void UtilToolsDrawsPicksShufflesAndSplits()
        {
            Assert.Equal(Enumerable.Range(0, 5), UtilTools.GetRandomArray(5, 0, 5).OrderBy(x => x));
            var src = new List<int> { 10, 20, 30, 40 };
            var pick = UtilTools.GetRandomArray(src, 3);
            Assert.Equal(3, pick.Distinct().Count());
            Assert.All(pick, x => Assert.Contains(x, src));
            // Picking three distinct elements leaves the source list unchanged, and asking for
            // more elements than it holds returns null.
            Assert.Equal(new[] { 10, 20, 30, 40 }, src);
            Assert.Null(UtilTools.GetRandomArray(src, 5));
            Assert.Equal(src, UtilTools.GetDisturbArray(src).OrderBy(x => x));
            // Splitting on '|' keeps the empty string between two adjacent separators.
            Assert.Equal(new[] { "a", "", "b" }, UtilTools.GetArrStringSplit("a||b"));
        }

        class Counter : TimeCreater
        {
            /// <summary>
            /// Each Create call stores the current manual clock value, which gives the firing
            /// times.
            /// </summary>
            public List<float> at = new List<float>();
            public float now;
            public Counter(float t) : base(t) { }
            public override void Create() { at.Add(now); }
        }

        static void Tick(Counter c, float seconds)
        {
            // Steps the clock 0.01 s at a time. The 1e-4 margin stops float rounding from adding
            // or dropping a final step.
            for (float end = c.now + seconds; c.now < end - 1e-4f;) { c.now += 0.01f; c.Tick(0.01f); }
        }

        [Fact]
        public void TimeCreaterFiresOncePerPeriodWithinFivePercent()
        {
            var c = new Counter(10);
            Tick(c, 100);
            // A 10 s period over 100 s fires 9 or 10 times, and each interval is within about 5 %
            // of 10 s.
            Assert.InRange(c.at.Count, 9, 10);
            float last = 0;
            foreach (var t in c.at) { Assert.InRange(t - last, 9.49f, 10.52f); last = t; }

            c.ResetCreateTime(2);
            Tick(c, 25);
            var later = c.at.Where(t => t > 100).ToList();
            Assert.True(later.Count >= 7);
            // After ResetCreateTime(2), intervals from the third firing onward are about 2 s; the
            // first two may still carry the old timing.
            for (int i = 2; i < later.Count; i++) Assert.InRange(later[i] - later[i - 1], 1.89f, 2.12f);
            c.Allow();
            int n = c.at.Count;
            // Allow() makes the next firing come within 0.12 s. Allow(0) then stops any firing for
            // the following 10 s.
            Tick(c, 0.12f);
            Assert.Equal(n + 1, c.at.Count);
            c.Allow(0);
            Tick(c, 10);
            Assert.Equal(n + 1, c.at.Count);

            int calls = 0;
            var enemy = new AutoEnemyCreater(1, () => calls++);
            for (int i = 0; i < 500; i++) enemy.Tick(0.01f);
            // 500 ticks of 0.01 s with a 1 s period give 4 or 5 callbacks; a zero period never
            // fires.
            Assert.InRange(calls, 4, 5);
            var never = new Counter(0);
            Tick(never, 5);
            Assert.Empty(never.at);
        }

        [Fact]
        public void UICenterHelperCentresByReportedWidths()
        {
            var img = Make<Image>();
            ((RectTransform)img.transform).sizeDelta = new Vector2(40, 10);
            Text txt = Txt("abcdefghij"), one = Txt("abcd");
            // Using the reported widths and a gap of 10, the image ends at -55 and the text at
            // -25. The text-with-text variant gives the same positions when the first text has 4
            // characters.
            UICenterHelper.CenterImageWithText(img, txt, 10);
            Assert.Equal((-55f, -25f), (img.transform.localPosition.x, txt.transform.localPosition.x));
            UICenterHelper.CenterTextWithText(one, txt, 10);
            Assert.Equal((-55f, -25f), (one.transform.localPosition.x, txt.transform.localPosition.x));
        }

        [Fact]
        public void AnimSequencesScaleRotateMoveAndFadeOverTheirDurations()
        {
            var fade = Make<Image>();
            Transform show = new GameObject("show").transform, rot = new GameObject("rot").transform, move = new GameObject("move").transform;
            show.gameObject.SetActive(false);
            Anim.PlayUIShow(show, 2, 0.5f); Assert.True(show.gameObject.activeSelf);
            Anim.PlayRotateEffect(rot, 10, 0.25f);
            Anim.PlayMoveUpDown(move, 5, 0.5f);
            Anim.PlayLargenEffect(fade.transform, 0.5f);
            // Sampled every 0.25 s: the rotation swings to 10, back to 0, then to -10. The shown
            // scale overshoots to 2.2 at 0.5 s and settles at 2 by 1 s. The fade image grows to
            // 1.3 while its alpha drops to 0.3 and then 0. The moving object reaches y 5 at 0.5 s
            // and y -5 at 1.5 s.
            Game.Run(0.25f); Angle(10, rot.localEulerAngles.z);
            Game.Run(0.25f); Angle(0, rot.localEulerAngles.z); Near(Vector3.one * 2.2f, show.localScale);
            Near(5, move.localPosition.y); Near(Vector3.one * 1.3f, fade.transform.localScale); Near(0.3f, fade.color.a);
            Game.Run(0.25f); Angle(-10, rot.localEulerAngles.z);
            Game.Run(0.25f); Near(Vector3.one * 2, show.localScale); Near(0, fade.color.a);
            Game.Run(0.5f); Near(-5, move.localPosition.y);
        }

        static Text Txt(string s) { var t = Make<Text>(false); t.text = s; t.fontSize = 20; return t; }

        static byte[] Tsv(params string[] lines) { return Encoding.UTF8.GetBytes(string.Join("\n", lines)); }

        [Fact]
        public void TablesParseAnyColumnOrderAndKeepTheFirstRow()
        {
            Game.Start();
            try
            {
                // The columns come out of order with an unknown extra column, and id 5 appears
                // twice.
                TDShopItemTable.Parse(Tsv("Equip_level\tEquip_value\tEquip_type\tEquip_id\tExtra",
                    "0\t0\t1\t1\tx", "1\t0.2\t1\t2\tx", "2\t0.5\t1\t3\tx", "0\t0\t2\t4\tx", "1\t0.05\t2\t5\tx", "1\t9\t2\t5\tx"));
                // Only the first row for id 5 is kept for lookups, so count is 5 and that id's
                // value stays "0.05".
                Assert.Equal(5, TDShopItemTable.count);
                Assert.Equal("0.05", TDShopItemTable.GetData(5).equip_value);
                Assert.Equal(0.5f, TDShopItemTable.GetRateByTypeLv(1, 2));
                Assert.Equal(0.05f, TDShopItemTable.GetRateByTypeLv(2, 1));
                // An unknown type gives a rate of 0.
                Assert.Equal(0f, TDShopItemTable.GetRateByTypeLv(3, 1));

                GameData.data.m_PlayerData.bounsLvl = 1;
                GameData.data.m_PlayerData.discountLvl = 0;
                // The sort list holds all six rows, including the duplicate id 5 with value "9",
                // which is mapped to 9 here to tell it apart. The order changes with bounsLvl.
                Assert.Equal(new[] { 2, 4, 3, 5, 9, 1 }, TDShopItemTable.GetSortList().Select(d => d.equip_id == 5 && d.equip_value == "9" ? 9 : d.equip_id));
                GameData.data.m_PlayerData.bounsLvl = 5;
                Assert.Equal(new[] { 4, 5, 9, 1, 2, 3 }, TDShopItemTable.GetSortList().Select(d => d.equip_id == 5 && d.equip_value == "9" ? 9 : d.equip_id));

                // Two rows share level 2 but count is 2, and dataList keeps the order in which
                // levels first appear.
                TDCubeTable.Parse(Tsv("Cube_name\tCube_level", "b\t2", "a\t1", "c\t2"));
                Assert.Equal(2, TDCubeTable.count);
                Assert.Equal(new[] { 2, 1 }, TDCubeTable.dataList.Select(d => d.cube_level));
            }
            finally
            {
                // Reparses the real tables so the data loaded above does not leak into other
                // tests.
                TDShopItemTable.Parse(File.ReadAllBytes(Resources.FindFile("ShopItem")));
                TDCubeTable.Parse(File.ReadAllBytes(Resources.FindFile("Cube")));
            }
        }
    }
}
