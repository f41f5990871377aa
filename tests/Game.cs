using System;
using System.IO;
using System.Linq;
using HedgehogTeam.EasyTouch;
using Qarth;
using SydaTia.Example;
using SydaTia.Game;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace SydaTia.Tests
{
    /// <summary>Starts the game through the example host's scene, as a player would, and drives it.</summary>
    public static class Game
    {
        public static string NewSave() { return Directory.CreateTempSubdirectory("sydatia").FullName; }

        /// <summary>Loads the scene on the save folder (a new one if null) and runs the first second.</summary>
        public static string Start(string save = null)
        {
            save = save ?? NewSave();
            Scene.Load(save);
            Run(1f);
            return save;
        }

        public static void Run(float seconds) { Scene.Run(seconds); }

        public static GameData Data { get { return GameData.data; } }

        public static T Find<T>() where T : UnityEngine.Object { return UnityEngine.Object.FindObjectOfType<T>(); }

        public static T Field<T>(object owner, string name)
        {
            for (var t = owner.GetType(); t != null; t = t.BaseType)
            {
                var f = t.GetField(name, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Public);
                if (f != null) return (T)f.GetValue(owner);
            }
            throw new ArgumentException(name);
        }

        public static void Click(Button button) { button.onClick.Invoke(); Run(0.1f); }

        /// <summary>A finger put down on the picked UI element, held a frame, and lifted on another.</summary>
        public static void Drag(GameObject from, GameObject to)
        {
            EasyTouch.FeedTouchStart(Vector2.zero, from);
            Run(Scene.FrameTime);
            EasyTouch.FeedTouchUp(Vector2.zero, to);
            Run(0.5f);
        }

        public static MergeItem Slot(int id)
        {
            return Find<MergePanel>().GetComponentsInChildren<MergeItem>(true).First(m => m.Id == id);
        }

        /// <summary>The child of a slot that a touch picks.</summary>
        public static GameObject Touch(int id) { return Field<Image>(Slot(id), "m_ImgTouchCheck").gameObject; }
    }
}
