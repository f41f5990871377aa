/*
 * Awake reads the ApplicationMgr singleton and logs its type name; Start then destroys this loader
 * object.
 */
using Qarth;
using UnityEngine;

namespace SydaTia.Game
{
    public class AppLoader : MonoBehaviour
    {
        void Awake ()
        {
            Log.i ("Init[{0}]", TMonoSingleton<ApplicationMgr>.S.GetType ().Name);
        }

        void Start() 
        {
            Destroy (gameObject);
        }

    }
}
