/*
 * An empty component deriving from BaseComponent that adds no fields or behaviour.
 */
using DG.Tweening;
using UnityEngine;

namespace SydaTia.Game
{
    public class EntityClickCompo : BaseComponent
    {
    }
}
