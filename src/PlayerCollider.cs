/*
 * Empty MonoBehaviour with no members, so it adds no behavior itself.
 */
using UnityEngine;

namespace SydaTia.Game
{
    public class PlayerCollider : MonoBehaviour
    {
    }
}
