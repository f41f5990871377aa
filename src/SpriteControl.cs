/*
 * Caches sprites by name in front of a ResLoader, with helpers that turn game values such as
 * player level, button state, box level and wheel reward type into sprite and atlas names. Init
 * must run before any lookup, since it creates both the loader and the cache.
 */
using System.Collections.Generic;
using UnityEngine;
using Qarth;

namespace SydaTia.Game
{
    /// <summary>
    /// 加载资源
    /// </summary>
    public class SpriteControl : TSingleton<SpriteControl>
    {
        ResLoader m_Loader;
        Dictionary<string, Sprite> m_mapSprites;

        public void Init()
        {
            m_Loader = ResLoader.Allocate(GetType().Name);
            m_mapSprites = new Dictionary<string, Sprite>();
        }

        public Sprite GetSprite(string assetName, string spriteName)
        {
            Sprite sprite;
            // The cache is keyed by sprite name alone, so one name asked for under two assets
            // returns whichever was loaded first; a cached null is looked up again on the next
            // call.
            m_mapSprites.TryGetValue(spriteName, out sprite);
            if (sprite == null)
            {
                sprite = m_Loader.FindSprite(assetName, spriteName);
                //加入到Dictionary
                m_mapSprites[spriteName] = sprite;
            }
            return sprite;
        }

        /// <summary>
        /// 选择blocks不同的图片
        /// </summary>
        public Sprite GetPlayerSprite(int level)
        {
            // Define.PLAYER_CUBE is a format string filled in with the level.
            string spriteName = string.Format(Define.PLAYER_CUBE, level);
            return GetSprite("PlayerSpritesData", spriteName);
        }

        /// <summary>
        /// 选择btn不同的图片
        /// </summary>
        public Sprite GetButtonSprite(bool canClick)
        {
            // Both states use the same grey sprite when not clickable; only the clickable sprite
            // differs, here and in the yellow variant.
            string spriteName = canClick ? "sc_annlv9" : "sc_annhui9";
            return GetSprite("ShopPanelSpritesData", spriteName);
        }

        public Sprite GetButtonSpriteYellow(bool canClick)
        {
            string spriteName = canClick ? "sc_annch9" : "sc_annhui9";
            return GetSprite("ShopPanelSpritesData", spriteName);
        }

        public Sprite GetBoxSprite(int boxLevel)
        {
            string spriteName = string.Format("MergeGift_Box_{0}", boxLevel);
            return GetSprite("MergeGiftSpritesData", spriteName);
        }

        public Sprite GetWheelRewardsImg(int rewardsType)
        {
            // Reward types 1 to 5 each pick a name; any other type picks none, and the lookup
            // still runs.
            string spriteName = "";
            switch (rewardsType)
            {
                case 1:
                    spriteName = "zhanp_tb_jinb";
                    break;
                case 2:
                    spriteName = "zhanp_tb_fangh";
                    break;
                case 3:
                    spriteName = "zhanp_tb_shouy";
                    break;
                case 4:
                    spriteName = "zhanp_tb_shb";
                    break;
                case 5:
                    spriteName = "zhanp_tb_zhuans";
                    break;
                default:
                    break;
            }
            return GetSprite("WheelPanelSpritesData", spriteName);
        }
    }
}
