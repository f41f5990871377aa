// Stand-in for EasyTouch (HedgehogTeam.EasyTouch): a plain stand-in. There is no touch screen: the
// host or a test feeds one finger in with the UI element under it. FeedTouchStart raises
// On_TouchStart, a hidden "EasyTouch" object's Update raises On_TouchDown every frame while the
// finger is down, and FeedTouchUp raises On_TouchUp. Engine.Reset drops the handlers.
using UnityEngine;

namespace HedgehogTeam.EasyTouch
{
    public class Gesture
    {
        public Vector2 position;
        public GameObject pickedUIElement;
        public bool isOverGui;
        public GameObject GetCurrentFirstPickedUIElement() { return pickedUIElement; }
    }

    public class EasyTouch : MonoBehaviour
    {
        public delegate void TouchStartHandler(Gesture gesture);
        public delegate void TouchDownHandler(Gesture gesture);
        public delegate void TouchUpHandler(Gesture gesture);
        public static event TouchStartHandler On_TouchStart;
        public static event TouchDownHandler On_TouchDown;
        public static event TouchUpHandler On_TouchUp;

        static EasyTouch() { Engine.resetting += () => { On_TouchStart = null; On_TouchDown = null; On_TouchUp = null; }; }
        static EasyTouch s_Instance;
        static bool s_Down;
        static Vector2 s_Position;
        static GameObject s_Picked;

        static Gesture Current() { return new Gesture { position = s_Position, pickedUIElement = s_Picked, isOverGui = s_Picked != null }; }

        /// <summary>A finger goes down at pos (screen pixels) over pickedUI (null: over no UI element).</summary>
        public static void FeedTouchStart(Vector2 pos, GameObject pickedUI)
        {
            if (s_Instance == null) s_Instance = new GameObject("EasyTouch").AddComponent<EasyTouch>();
            s_Down = true; s_Position = pos; s_Picked = pickedUI;
            On_TouchStart?.Invoke(Current());
        }
        /// <summary>The finger that is down moves to pos, over pickedUI.</summary>
        public static void FeedTouchMove(Vector2 pos, GameObject pickedUI) { s_Position = pos; s_Picked = pickedUI; }
        /// <summary>The finger lifts at pos, over pickedUI.</summary>
        public static void FeedTouchUp(Vector2 pos, GameObject pickedUI)
        {
            s_Down = false; s_Position = pos; s_Picked = pickedUI;
            On_TouchUp?.Invoke(Current());
        }

        void Update() { if (s_Down) On_TouchDown?.Invoke(Current()); }
        void OnDestroy() { if (s_Instance == this) s_Down = false; }
    }
}
