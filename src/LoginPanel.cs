/*
 * Login panel for this game; all of its behaviour comes from BaseLoginPanel.
 */
using Qarth;
namespace SydaTia.Game {
    public class LoginPanel : BaseLoginPanel {

    } 
}
