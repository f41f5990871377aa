/*
 * Starts the game once: it loads the tables, adds the common resources, maps each panel ID to its
 * prefab name and then starts the gameplay.
 */
using Qarth;

namespace SydaTia.Game
{
    [TMonoSingleton("[App]/GameMgr")]
    public class GameMgr : TMonoSingleton<GameMgr>
    {
        private bool m_IsInit;

        /// <summary>
        /// Tables, common resources and panels first, then the gameplay; runs once.
        /// </summary>
        public void InitGameMgr()
        {
            if (m_IsInit)
                return;
            // The flag is set before any of the work runs, so a second call returns at once, even
            // if the first call threw partway through.
            m_IsInit = true;

            TableModule.Load(GameTables.all);
            Log.i("Tables parsed: {0}", GameTables.all.Length);

            gameObject.AddComponent<CommonResModule>();
            RegisterPanels();

            TMonoSingleton<GameplayMgr>.S.InitGameplay();
        }

        private void RegisterPanels()
        {
            // These four IDs take other names, and HallPanel and MergePanel both map to the same
            // "MergePanel" prefab.
            UIDataTable.SetData(UIID.HallPanel, "MergePanel");
            UIDataTable.SetData(UIID.MergePanel, "MergePanel");
            UIDataTable.SetData(UIID.GameStartPanel, "GamePanel");
            UIDataTable.SetData(UIID.ShopPanel, "BoostPanel");

            UIID[] sameName =
            {
                UIID.CoinTopPanel, UIID.MoneyPanel, UIID.PlayerInfoPanel, UIID.CharacterShopPanel, UIID.SignPanel,
                UIID.OfflinePanel, UIID.LevelUpPanel, UIID.FirstMergePanel, UIID.CubeUpdatePanel,
                UIID.AdConfirmPanel, UIID.GuideTipPanel, UIID.GuideWordsPanel, UIID.TempGuidePanel,
                UIID.UIClipPanel, UIID.LoadingPanel, UIID.WaittingPanel,
            };
            // For these IDs the prefab name is the enum name itself, so renaming one of these
            // members also changes the prefab it loads.
            for (int i = 0; i < sameName.Length; i++)
            {
                UIDataTable.SetData(sameName[i], sameName[i].ToString());
            }
        }
    }
}
