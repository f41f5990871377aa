/*
 * Panel IDs start at 1000, and each later member is one more than the one before it; GameMgr maps
 * most of them to prefab names.
 */
namespace SydaTia.Game
{
    public enum UIID
    {
        LogoPanel = 1000,
        HallPanel,
        MergePanel,
        GameStartPanel,
        ShopPanel,
        CoinTopPanel,
        MoneyPanel,
        PlayerInfoPanel,
        CharacterShopPanel,
        SignPanel,
        OfflinePanel,
        LevelUpPanel,
        FirstMergePanel,
        CubeUpdatePanel,
        AdConfirmPanel,
        GuideTipPanel,
        GuideWordsPanel,
        TempGuidePanel,
        UIClipPanel,
        LoadingPanel,
        WaittingPanel,
    }
}
