/*
 * Module that runs LoadSync on the loader held by the ResHolder singleton when its component's
 * awake hook fires.
 */
using UnityEngine;
using Qarth;
using SydaTia.Game;

namespace SydaTia
{
    public class CommonResModule : AbstractModule
    {
        protected override void OnComAwake()
        {
            TSingleton<ResHolder>.S.loader.LoadSync();
        }

        private void HolderCommondAudio()
        {

        }
    }
}
