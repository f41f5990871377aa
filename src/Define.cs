/*
 * Holds game-wide constants: save keys, audio effect keys, ad type tags, gameplay limits, road
 * widths, atlas and reward sprite names, a player cube name format and effect names.
 */
namespace SydaTia.Game
{
    public class Define 
    {

        #region ACK 
        /// <summary>
        /// These values do not match their names, so look them up by constant rather than by
        /// string.
        /// </summary>
        public const string FIRST_SIGN = "123Signasd";
        public const string START_GAME = "StartGaming";
        public const string UPGRADE_ALWAYS_AD = "UpgradeAlwaysAD";

        #endregion

        /// <summary>
        /// Save keys: changing a value leaves data stored under the old key unreachable.
        /// </summary>
        public const string UPGRADE_NO_ADPOPUP_SAVEKEY = "UpgradeNoAdPopUp3365123";
        public const string QUALITY_SAVEKEY = "Quailty123123";

        /// <summary>
        /// Several audio names differ from their values, for example AUDIO_DropBox maps to
        /// Effect_GiftArrive and AUDIO_LEVELUP to Effect_levelUp.
        /// </summary>
        public const string AUDIO_EFFECT_CLICK = "Effect_Click";
        public const string AUDIO_PANEL_OPEN = "Effect_Open";
        public const string AUDIO_MERGE = "Effect_Merge";
        public const string AUDIO_BUY = "Effect_Buy";
        public const string AUDIO_DROP = "Effect_Drop";
        public const string AUDIO_END = "Effect_End";
        public const string AUDIO_FIRSTMERGE = "Effect_FirstMerge";
        public const string AUDIO_LEVELUP = "Effect_levelUp";
        public const string AUDIO_PICK = "Effect_Pick";
        public const string AUDIO_SELL = "Effect_Sell";
        public const string AUDIO_OpenBox = "Effect_OpenBox";
        public const string AUDIO_OpenGameBox = "Effect_OpenGameBox";
        public const string AUDIO_DropBox = "Effect_GiftArrive";
        public const string AUDIO_LEVELPASS = "Effect_LevelPass";
        public const string AUDIO_LEVELFAIL = "Effect_LevelFail";

        public const string AD_REWARD = "Reward";
        public const string AD_INTER = "Inter";

        public const int MAX_LEVEL = 80;

        public const int MAX_WHEEL_FREE_TIME = 3;

        public const int INIT_MERGE_POS_ALL_COUNT = 12;
        public const int INIT_MERGE_POS_INIT_COUNT = 4;

        public const float ROAD_INTER_WIDTH = 0.35f;
        public const float ROAD_OUTER_WIDTH = 1.5f;

        public const string COMMON_ATLAS = "CommonSpritesData";
        public const string COIN_REWARDS = "sj_jinb";
        public const string DIAMOND_REWARDS = "sj_zuans";

        /// <summary>
        /// Format string with one slot: formatting it with 3 gives Player_Cube_3.
        /// </summary>
        public const string PLAYER_CUBE = "Player_Cube_{0}";

        public const string EFF_OPENBOX = "OpenBoxEff";
        public const string EFF_TABLE_LIGHT = "TableLightEff";
        public const string EFF_MERGE = "MagicDust";



        public const float DELAY_BUTTON_SHOW = 3f;
        
    }
}
