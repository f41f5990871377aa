/*
 * An empty MonoBehaviour component named Block, with no fields or methods of its own.
 */
using UnityEngine;

namespace SydaTia.Game
{
    public class Block : MonoBehaviour
    {
    }
}
