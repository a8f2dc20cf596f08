// Stand-in for Unity's UnityEngine.EventSystems.EventSystem: the UI raycast over screen-space
// Graphics, and IsPointerOverGameObject. `current` exists without a scene object.
using System.Collections.Generic;
using UnityEngine.UI;

namespace UnityEngine.EventSystems
{
    public struct RaycastResult
    {
        public GameObject gameObject;
        public Graphic graphic;
        public int depth;
        public Vector2 screenPosition;
    }

    public class EventSystem
    {
        private static EventSystem s_Current;

        public static EventSystem current
        {
            get => s_Current ??= new EventSystem();
            set => s_Current = value;
        }

        /// <summary>
        /// Every active, enabled raycast-target Graphic whose screen rect holds the point, topmost
        /// (last drawn: later in the hierarchy) first. Graphics under a CanvasGroup that does not
        /// block raycasts, or under a disabled Canvas, are skipped.
        /// </summary>
        public void RaycastAll(PointerEventData eventData, List<RaycastResult> raycastResults)
        {
            raycastResults.Clear();
            var hits = new List<(Graphic g, List<int> path, int index)>();
            Graphic[] graphics = Object.FindObjectsOfType<Graphic>();
            for (int i = 0; i < graphics.Length; i++)
            {
                if (graphics[i].Raycast(eventData.position))
                {
                    hits.Add((graphics[i], HierarchyPath(graphics[i].transform), i));
                }
            }
            // Topmost first; between separate roots, the one created later.
            hits.Sort((a, b) => ComparePaths(a.path, b.path) is int c && c != 0 ? -c : b.index.CompareTo(a.index));
            for (int i = 0; i < hits.Count; i++)
            {
                raycastResults.Add(new RaycastResult { gameObject = hits[i].g.gameObject, graphic = hits[i].g, depth = hits.Count - 1 - i, screenPosition = eventData.position });
            }
        }

        /// <summary>True while the pointer (-1 or below: the mouse; else the touch with that fingerId) is over a UI raycast target.</summary>
        public bool IsPointerOverGameObject(int pointerId = -1)
        {
            Vector2 position;
            if (pointerId < 0)
            {
                position = Input.mousePosition;
            }
            else if (!TryTouchPosition(pointerId, out position))
            {
                return false;
            }
            var results = new List<RaycastResult>();
            RaycastAll(new PointerEventData(this) { pointerId = pointerId, position = position }, results);
            return results.Count > 0;
        }

        private static bool TryTouchPosition(int fingerId, out Vector2 position)
        {
            for (int i = 0; i < Input.touchCount; i++)
            {
                Touch touch = Input.GetTouch(i);
                if (touch.fingerId == fingerId)
                {
                    position = touch.position;
                    return true;
                }
            }
            position = Vector2.zero;
            return false;
        }

        private static List<int> HierarchyPath(Transform t)
        {
            var path = new List<int>();
            for (; t != null; t = t.parent)
            {
                path.Insert(0, t.GetSiblingIndex());
            }
            return path;
        }

        // Draw order: earlier sibling first, a parent before its children.
        private static int ComparePaths(List<int> a, List<int> b)
        {
            for (int i = 0; i < a.Count && i < b.Count; i++)
            {
                if (a[i] != b[i])
                {
                    return a[i].CompareTo(b[i]);
                }
            }
            return a.Count.CompareTo(b.Count);
        }
    }
}
