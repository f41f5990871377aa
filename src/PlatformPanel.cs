/*
 * Platform panel for this game; all of its behaviour comes from BasePlatformPanel.
 */
using Qarth;
namespace SydaTia.Game {
    public class PlatformPanel : BasePlatformPanel {

    }
}
