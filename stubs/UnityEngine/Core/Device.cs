// Stand-in for Unity's Camera, Screen, Time and Input. The screen is 1080 x 1920; the main camera
// is orthographic, so ScreenToWorldPoint and WorldToScreenPoint are exact inverses. The host and
// tests drive Input with SetPointer/PressKey before each frame.
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Screen
    {
        /// <summary>
        /// Settable fixed fields; Unity's are read-only and report the real screen.
        /// </summary>
        public static int width = 1080;
        public static int height = 1920;
    }

    public static class Time
    {
        public static float time;
        public static int frameCount;
        internal static bool inFixedStep;
        /// <summary>
        /// Frames last a fixed 1/60 s unless set through deltaTime; Unity measures deltaTime and
        /// gives it no setter.
        /// </summary>
        static float frameDelta = 1f / 60f;
        public static float fixedDeltaTime = 0.02f;

        public static float deltaTime
        {
            get { return inFixedStep ? fixedDeltaTime : frameDelta; }
            set { frameDelta = value; }
        }
    }

    public class Camera : Behaviour
    {
        public float orthographicSize = 5f;

        public static Camera main
        {
            get
            {
                foreach (GameObject go in GameObject.FindGameObjectsWithTag("MainCamera"))
                {
                    Camera cam = go.GetComponent<Camera>();
                    if (cam != null && cam.enabled) return cam;
                }
                return null;
            }
        }

        /// <summary>
        /// Unlike Unity, the camera's rotation, projection mode and viewport rect are ignored.
        /// </summary>
        float UnitsPerPixel { get { return 2f * orthographicSize / Screen.height; } }

        public Vector3 ScreenToWorldPoint(Vector3 screen)
        {
            Vector3 p = transform.position;
            return new Vector3(p.x + (screen.x - Screen.width / 2f) * UnitsPerPixel,
                               p.y + (screen.y - Screen.height / 2f) * UnitsPerPixel, p.z + screen.z);
        }

        public Vector3 WorldToScreenPoint(Vector3 world)
        {
            Vector3 p = transform.position;
            return new Vector3((world.x - p.x) / UnitsPerPixel + Screen.width / 2f,
                               (world.y - p.y) / UnitsPerPixel + Screen.height / 2f, world.z - p.z);
        }
    }

    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

    public struct Touch
    {
        public int fingerId;
        public Vector2 position;
        public TouchPhase phase;
    }

    public static class Input
    {
        static Vector2 pointer, lastPointer;
        static bool held, wasHeld, down, up;
        static readonly HashSet<KeyCode> pendingKeys = new HashSet<KeyCode>();
        static readonly HashSet<KeyCode> keysDown = new HashSet<KeyCode>();

        /// <summary>Host/tests: where the finger (mouse) is and whether it is pressed from the next frame on.</summary>
        public static void SetPointer(Vector2 position, bool pressed)
        {
            pointer = position;
            held = pressed;
        }

        /// <summary>Host/tests: the key is down during the next frame.</summary>
        public static void PressKey(KeyCode key) { pendingKeys.Add(key); }

        internal static void BeginFrame()
        {
            down = held && !wasHeld;
            up = !held && wasHeld;
            touchMoved = pointer != lastPointer;
            wasHeld = held;
            lastPointer = pointer;
            keysDown.Clear();
            keysDown.UnionWith(pendingKeys);
            pendingKeys.Clear();
        }

        static bool touchMoved;

        internal static void Reset()
        {
            held = wasHeld = down = up = false;
            pointer = lastPointer = Vector2.zero;
            pendingKeys.Clear();
            keysDown.Clear();
        }

        public static Vector3 mousePosition { get { return new Vector3(pointer.x, pointer.y, 0); } }

        public static bool GetMouseButtonDown(int button) { return button == 0 && down; }

        public static bool GetMouseButtonUp(int button) { return button == 0 && up; }

        public static bool GetMouseButton(int button) { return button == 0 && held; }

        public static bool GetKeyDown(KeyCode key) { return keysDown.Contains(key); }

        /// <summary>
        /// The pointer also counts as one touch, and GetTouch ignores its index; on desktop Unity
        /// gives touchCount 0 for the mouse and throws for an index out of range.
        /// </summary>
        public static int touchCount { get { return held || up ? 1 : 0; } }

        public static Touch GetTouch(int index)
        {
            TouchPhase phase = down ? TouchPhase.Began : up ? TouchPhase.Ended : touchMoved ? TouchPhase.Moved : TouchPhase.Stationary;
            return new Touch { fingerId = 0, position = pointer, phase = phase };
        }
    }
}
