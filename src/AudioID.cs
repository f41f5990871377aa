/*
 * Names the sound effects; members take the default values counting up from zero.
 */
namespace SydaTia.Game
{
    public enum AudioID
    {
        Effect_Click,
        Effect_Drop,
        Effect_GiftArrive,
        Effect_Open,
        Effect_OpenBox,
        Effect_Pick,
        Effect_Sell,
    }
}
