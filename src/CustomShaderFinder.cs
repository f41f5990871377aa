/*
 * Declares an empty MonoBehaviour with no fields or behavior.
 */
using UnityEngine;

namespace SydaTia.Game
{
    public class CustomShaderFinder : MonoBehaviour {

    }
}
