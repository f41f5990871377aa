/*
 * IDs of the game's events; they start at 100000, and each later member is one more than the one
 * before it, so OnDiamondAdd is 100001.
 */
namespace SydaTia.Game
{
    public enum EventID
    {
        OnCoinAdd = 100000,
        OnDiamondAdd,
        OnIncomeAdd,
        OnExpAdd,
        OnLevelAdd,
        OnBoostChange,
        OnBonusChange,
        OnBuyCubeSuccess,
        OnCubeUpgradeSuccess,
        OnMergeRefresh,
        OnMergeMaxLevelRefresh,
        OnMergeTableUnlock,
        OnSelectPlayer,
        OnBackToMerge,
        OnTapPlay,
        OnStartLevel,
        OnDyingLevel,
        OnOverLevel,
    }
}
