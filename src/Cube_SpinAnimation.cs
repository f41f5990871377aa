/*
 * The three spin states of a cube, numbered 1 to 3.
 */
namespace SydaTia.Game
{
    public enum Cube_SpinAnimation
    {
        Idle = 1,
        Merge = 2,
        Drop = 3,
    }
}
