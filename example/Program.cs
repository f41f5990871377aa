// The start: a console host that does Unity's part and nothing more. It lays out the scene's root
// objects that the game's code does not create itself, then runs the frame loop in real time at
// 60 frames a second, for the seconds given as the first argument or until stopped.
// Save folder: the second argument, else UNITY_SAVE_DIR, else ./save. With the argument "editor" it
// lays out the level editor's scene instead and presses its buttons from the lines of standard input.
using System;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Threading;
using SydaTia.Game;
using UnityEngine;
using UnityEngine.UI;

namespace SydaTia.Example
{
    public static class Scene
    {
        public const float FrameTime = 1f / 60f;

        /// <summary>Lays out the scene as the game's scene file would: level objects, camera, then the loader.</summary>
        public static void Load(string saveFolder)
        {
            Engine.Reset();
            if (saveFolder != null) Application.persistentDataPath = saveFolder;
            Root("LevelControl", typeof(LevelControl), typeof(StageControl), typeof(PlayerControl));
            var cam = Root("GameCamMgr", typeof(GameCamMgr));
            var camera = new GameObject("Camera", typeof(Camera), typeof(EZCameraShake.CameraShaker));
            camera.transform.SetParent(cam.transform);
            Root("AppLoader", typeof(AppLoader));
        }

        /// <summary>Lays out the level editor's scene: one root holding the road's MeshFilter, PathCtrl and
        /// EditorPanel, its path given four points along z so that PathCtrl's Start builds a road.</summary>
        public static GameObject LoadEditor()
        {
            Engine.Reset();
            var root = Root("PathCtrl", typeof(MeshFilter), typeof(PathCtrl), typeof(EditorPanel));
            var path = root.transform.Find("m_Path");
            for (int z = 0; z <= 6; z += 2) new GameObject("Point" + z) { transform = { position = new Vector3(0, 0, z) } }.transform.SetParent(path);
            return root;
        }

        /// <summary>The editor's start: each input line is a button and the text typed into the level field
        /// ("load 1001", "save 1001"); the host types the text, presses the button, runs a frame and
        /// prints the road mesh's counts. An exception from a press is logged as Unity logs it.</summary>
        public static void Edit(TextReader input, TextWriter output)
        {
            var root = LoadEditor();
            Engine.Step(FrameTime);
            for (string line; (line = input.ReadLine()) != null;)
            {
                var words = line.Trim().Split(' ', 2);
                root.transform.Find("m_InputLevel").GetComponent<InputField>().text = words.Length > 1 ? words[1] : "";
                try { root.transform.Find("m_Btn" + CultureInfo.InvariantCulture.TextInfo.ToTitleCase(words[0])).GetComponent<Button>().onClick.Invoke(); }
                catch (Exception e) { UnityEngine.Debug.LogException(e); }
                Engine.Step(FrameTime);
                var mesh = root.GetComponent<MeshFilter>().mesh;
                output.WriteLine("road: " + mesh.vertices.Length + " vertices, " + mesh.triangles.Length / 3 + " triangles");
            }
        }

        static GameObject Root(string name, params Type[] components)
        {
            var go = new GameObject(name);
            go.SetActive(false);
            foreach (var t in components) go.AddComponent(t);
            Placeholders.FillTree(go);
            go.SetActive(true);
            return go;
        }

        /// <summary>What a screen would show: the text of every active Text, by object name.</summary>
        public static string Screen()
        {
            var shown = new System.Collections.Generic.List<string>();
            foreach (var root in Engine.Roots)
                foreach (var text in root.GetComponentsInChildren<UnityEngine.UI.Text>())
                    if (!string.IsNullOrEmpty(text.text)) shown.Add(text.name + "=" + text.text);
            return string.Join("  ", shown);
        }

        /// <summary>Runs frames of FrameTime seconds for the given game time.</summary>
        public static void Run(float seconds)
        {
            for (float t = 0; t < seconds; t += FrameTime) Engine.Step(FrameTime);
        }
    }

    public static class Program
    {
        public static void Main(string[] args)
        {
            if (args.Length > 0 && args[0] == "editor") { Scene.Edit(Console.In, Console.Out); return; }
            float seconds = args.Length > 0 ? float.Parse(args[0], CultureInfo.InvariantCulture) : float.PositiveInfinity;
            Scene.Load(args.Length > 1 ? args[1] : null);
            var clock = Stopwatch.StartNew();
            long frame = 0;
            while (frame * Scene.FrameTime < seconds)
            {
                Engine.Step(Scene.FrameTime);
                frame++;
                if (frame % 60 == 0) Console.WriteLine("[screen] " + Scene.Screen());
                int wait = (int)(frame * Scene.FrameTime * 1000 - clock.ElapsedMilliseconds);
                if (wait > 0) Thread.Sleep(wait);
            }
        }
    }
}
