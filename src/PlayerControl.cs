/*
 * A level component that joins every LevelControl stage but does nothing at any of them: each
 * hook, including the one-time OnLevelComponmentInit, is an empty override, so adding behaviour
 * means filling in the matching method.
 */
using Assets.Plugins.Smart2DWaypoints.Scripts;
using UnityEngine;

namespace SydaTia.Game
{
    public class PlayerControl : LevelComponment
    {
        protected override void OnLevelComponmentInit(){}

        public override void OnLevelInit()
        {
        }

        public override void OnLevelStart()
        {
        }

        public override void OnLevelPlaying(float dt)
        {
        }

        public override void OnLevelDying()
        {
        }

        public override void OnLevelRevive()
        {
        }

        public override void OnLevelPause()
        {
        }

        public override void OnLevelResume()
        {
        }

        public override void OnLevelOver()
        {
        }

        public override void OnLevelClean()
        {
        }
    }
}
