/*
 * Lists one button per cube level the player has reached so far, labelled with that level's cube
 * name, and choosing one sets that level as the current player.
 */
using Qarth;
using UnityEngine;
using UnityEngine.UI;

namespace SydaTia.Game
{
    /// <summary>
    /// Player cube choice: one entry per cube level reached so far; choosing one makes it the player.
    /// </summary>
    public class CharacterShopPanel : AbstractAnimPanel
    {
        [SerializeField] private Button m_BtnClose;
        [SerializeField] private Transform m_ItemRoot;
        [SerializeField] private Button m_ItemTemplate;

        protected override void OnUIInit()
        {
            base.OnUIInit();
            m_BtnClose.onClick.AddListener(OnClickClose);
            // The template stays hidden so that only its clones show up in the list.
            m_ItemTemplate.gameObject.SetActive(false);
        }

        protected override void OnOpen()
        {
            base.OnOpen();
            OpenDependPanel(EngineUI.MaskPanel);
            // The list is rebuilt from the start on every open; if maxLevelInHistory is below 1,
            // no entry is added.
            m_ItemRoot.RemoveAllChild();
            for (int level = 1; level <= GameData.data.m_MergeData.maxLevelInHistory; level++)
            {
                // A C# for loop shares one variable across all its iterations, so each listener
                // captures its own copy; without it, every button would pass the final level plus
                // one.
                int lv = level;
                Button item = Instantiate(m_ItemTemplate, m_ItemRoot);
                item.gameObject.SetActive(true);
                item.GetComponentInChildren<Text>().text = TDCubeTable.GetData(lv).cube_name;
                item.onClick.AddListener(() => OnClickItem(lv));
            }
        }

        protected override void OnPanelHideComplete()
        {
            base.OnPanelHideComplete();
            // The close button only starts the hide animation, and the panel closes itself here
            // once that animation ends.
            CloseSelfPanel();
        }

        private void OnClickItem(int level)
        {
            AudioMgr.S.PlaySound(Define.AUDIO_EFFECT_CLICK);
            GameData.data.m_MergeData.SetCurPlayer(level);
        }

        private void OnClickClose()
        {
            AudioMgr.S.PlaySound(Define.AUDIO_EFFECT_CLICK);
            HideSelfWithAnim();
        }
    }
}
