/*
 * Drives the example host's level editor: Scene.Edit runs a text command script, while the panel
 * tests type into its input field and click its buttons. The tests check the road mesh it builds:
 * vertex and triangle counts, positions, winding and colours. They also check that a saved
 * LevelMesh file matches what the game's stage control shows after Game.Start. The first test
 * writes into Resources.root and removes that file and its cached resource in its finally block.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Qarth;
using SydaTia.Example;
using SydaTia.Game;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace SydaTia.Tests
{
    public class EditorTests
    {
        /// <summary>The example host's editor scene (a path of four points along z), after its first frame.</summary>
        static Mesh Editor(out EditorPanel panel)
        {
            panel = Scene.LoadEditor().GetComponent<EditorPanel>();
            Game.Run(0.1f);
            return panel.GetComponent<MeshFilter>().mesh;
        }

        /// <summary>
        /// The load and save buttons read the level number from this input field when clicked.
        /// </summary>
        static void Type(EditorPanel panel, string text) { Game.Field<InputField>(panel, "m_InputLevel").text = text; }
        static Button Btn(EditorPanel panel, string name) { return Game.Field<Button>(panel, name); }

        [Fact]
        public void LoadBuildsTheLevelsRoadSaveWritesItAndTheRunnerShowsIt()
        {
            string file = System.IO.Path.Combine(Resources.root, "Levels", "LevelMesh_1001.mesh");
            var log = new List<string>();
            // Only exceptions are collected, so the single FormatException can be counted.
            Application.LogCallback onLog = (m, st, t) => { if (t == LogType.Exception) log.Add(m); };
            Application.logMessageReceived += onLog;
            try
            {
                var output = new StringWriter();
                // Five commands give five lines, and the trailing newline adds the final empty
                // entry. The bare load logs one FormatException and still reports the 1002 road
                // built before it.
                Scene.Edit(new StringReader("load 1001\nload 1001\nsave 1001\nload 1002\nload\n"), output);
                // LevelPath_1001 has 6 points: 4 passes of 8 quads, 6 start-cap and 10 end-cap quads; 1002 has 7.
                var road1001 = "road: 192 vertices, 96 triangles";
                // With 7 points there are 5 passes of 8 quads plus 16 cap quads, 56 quads of 4
                // vertices and 2 triangles each: 224 and 112. 1001's 48 quads give 192 and 96.
                var road1002 = "road: 224 vertices, 112 triangles";
                Assert.Equal(new[] { road1001, road1001, road1001, road1002, road1002, "" }, output.ToString().Split(Environment.NewLine));
                Assert.Single(log, m => m.StartsWith("System.FormatException"));
                // Loading 1001 twice still leaves a single Path under PathCtrl.
                Assert.Single(Game.Find<PathCtrl>().GetComponentsInChildren<Path>());
                Assert.True(File.Exists(file));
                Game.Start();
                var shown = Game.Field<MeshFilter>(TMonoSingleton<LevelControl>.S.stageControl, "m_Mesh").mesh;
                var saved = MeshFile.Read(File.ReadAllText(file));
                Assert.Equal(192, shown.vertices.Length);
                Assert.Equal(saved.vertices, shown.vertices);
                Assert.Equal(saved.triangles, shown.triangles);
                Assert.Equal(saved.colors, shown.colors);
            }
            finally { Application.logMessageReceived -= onLog; File.Delete(file); Resources.Forget("LevelMesh_1001"); }
        }

        [Theory]
        [InlineData("")]
        [InlineData("1001a")]
        public void AnEmptyOrNonNumericLevelSavesAndLoadsNothing(string text)
        {
            var mesh = Editor(out var panel);
            var built = mesh.vertices;
            Type(panel, text);
            // Both buttons throw on empty or non-numeric text. The mesh keeps the same vertex
            // array instance and no LevelMesh file is written.
            Assert.Throws<FormatException>(() => Game.Click(Btn(panel, "m_BtnLoad")));
            Assert.Throws<FormatException>(() => Game.Click(Btn(panel, "m_BtnSave")));
            Assert.Same(built, mesh.vertices);
            Assert.Empty(Directory.GetFiles(Resources.root, "LevelMesh_*", SearchOption.AllDirectories));
        }

        [Fact]
        public void QuadsWindUpwardWithOneColourPairAndSitAtTheRoadOffsets()
        {
            var mesh = Editor(out _);
            // Four points give 2 passes of 8 quads plus 6 and 10 cap quads: 32 quads of 4
            // vertices.
            Assert.Equal(32 * 4, mesh.vertices.Length);
            Assert.Equal(new[] { 0, 2, 1, 1, 2, 3 }, mesh.triangles.Take(6));
            Assert.All(mesh.normals.Take(4), n => Assert.Equal(Vector3.up, n));
            Assert.Equal(new Vector3(-0.35f, 0, 0), mesh.vertices[0]);
            Assert.Equal(new Vector3(0.35f, 0, 0), mesh.vertices[1]);
            Assert.Equal(new Vector3(-0.35f, 0, 2), mesh.vertices[2]);
            Assert.Equal(new Vector3(-1.5f, 0.5f, 0), mesh.vertices[20]);
            Assert.Equal(new Vector3(-1.5f, -0.2f, 0), mesh.vertices[22]);
            Assert.Equal(mesh.vertices.Length, mesh.colors.Length);
            // Within each quad, vertices 0 and 1 share one colour and vertices 2 and 3 share
            // another.
            for (int q = 0; q < mesh.colors.Length; q += 4)
            {
                Assert.Equal(mesh.colors[q], mesh.colors[q + 1]);
                Assert.Equal(mesh.colors[q + 2], mesh.colors[q + 3]);
            }
            Assert.Equal(Color.black, mesh.colors[0]);
        }

        [Fact]
        public void TheCapsNeedThreeSlicePoints()
        {
            Editor(out _);
            var path = Game.Field<Path>(Game.Find<PathCtrl>(), "m_Path").transform;
            // Index 3 is detached before index 2 so both indices stay valid. The two points left
            // are too few, and GetWayPoints throws.
            path.GetChild(3).SetParent(null); path.GetChild(2).SetParent(null);
            Assert.Throws<ArgumentOutOfRangeException>(() => Game.Find<PathCtrl>().GetWayPoints());
        }

        [Fact]
        public void AutoCreatePathBuildsTheFloorStripOfItsPath()
        {
            var floor = Editor(out _);
            var go = new GameObject("Auto");
            go.SetActive(false);
            var filter = go.AddComponent<MeshFilter>();
            var auto = go.AddComponent<AutoCreatePath>();
            Placeholders.FillTree(go);
            // Four points at z 0, 2, 4 and 6, matching the editor scene's path.
            foreach (var z in new[] { 0f, 2, 4, 6 }) new GameObject("P") { transform = { position = new Vector3(0, 0, z) } }.transform.SetParent(Game.Field<Path>(auto, "m_Path").transform);
            go.SetActive(true);
            Game.Run(0.1f);
            auto.GetWayPoints();
            Assert.Equal(8, filter.mesh.vertices.Length);
            // The strip is two quads: the editor mesh's vertices 0 to 3 and 32 to 35.
            Assert.Equal(floor.vertices.Take(4).Concat(floor.vertices.Skip(32).Take(4)), filter.mesh.vertices);
            Assert.Equal(new[] { 0, 2, 1, 1, 2, 3, 4, 6, 5, 5, 6, 7 }, filter.mesh.triangles);
        }
    }
}
