// Stand-in for the Qarth framework (namespace Qarth): working replacement of the resource loader.
// Resources load by name from the game's resource files (UnityEngine.Resources); absent art is a
// blank placeholder with a warning. Sprites are found by name: a Sprite resource, else a blank
// placeholder Sprite of that name (cached).
using System.Collections.Generic;
using UnityEngine;

namespace Qarth
{
    public class ResLoader
    {
        readonly List<string> m_ToLoad = new List<string>();

        public static ResLoader Allocate(string name = null) { return new ResLoader(); }

        public void Add2Load(string name) { if (!m_ToLoad.Contains(name)) m_ToLoad.Add(name); }

        /// <summary>Loads what Add2Load listed.</summary>
        public void LoadSync()
        {
            foreach (var name in m_ToLoad) LoadSync(name);
            m_ToLoad.Clear();
        }

        public Object LoadSync(string name) { return Resources.LoadOrPlaceholder(name, typeof(GameObject)); }

        public Sprite FindSprite(string spritesData, string spriteName) { return SpritesHandler.Find(spriteName); }
    }

    public class ResHolder : TSingleton<ResHolder>
    {
        public readonly ResLoader loader = ResLoader.Allocate("ResHolder");
    }

    public class SpritesHandler
    {
        static readonly Dictionary<string, Sprite> s_Sprites = new Dictionary<string, Sprite>();

        public static Sprite Find(string name)
        {
            if (!s_Sprites.TryGetValue(name, out var s) || s == null)
                s_Sprites[name] = s = Resources.Load(name) as Sprite ?? new Sprite { name = name };
            return s;
        }
    }
}
