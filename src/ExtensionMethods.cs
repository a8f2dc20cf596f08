using System.Collections.Generic;
using UnityEngine;

public static class ExtensionMethods {
    /// <summary>
    /// Shuffles an array or a list in place (Fisher-Yates) with UnityEngine.Random, so a seed set
    /// with Random.InitState gives the same order.
    /// </summary>
    public static void Shuffle<T>(this IList<T> list) {
        for (int i = list.Count - 1; i > 0; i--) {
            int j = Random.Range(0, i + 1);
            T temp = list[i];
            list[i] = list[j];
            list[j] = temp;
        }
    }

    /// <summary>
    /// True when at least one corner of the rect is on the screen.
    /// </summary>
    public static bool IsVisibleFrom(this RectTransform rectTransform, Camera camera) {
        return CountCornersVisibleFrom(rectTransform, camera) > 0;
    }

    /// <summary>
    /// True when all four corners of the rect are on the screen.
    /// </summary>
    public static bool IsFullyVisibleFrom(this RectTransform rectTransform, Camera camera) {
        return CountCornersVisibleFrom(rectTransform, camera) == 4;
    }

    /// <summary>
    /// The UI canvas is a screen-space overlay, so a UI rect's world corners are already screen
    /// pixels and the camera is not needed to place them.
    /// </summary>
    private static int CountCornersVisibleFrom(RectTransform rectTransform, Camera camera) {
        Vector3[] corners = new Vector3[4];
        rectTransform.GetWorldCorners(corners);

        int visibleCorners = 0;
        for (int i = 0; i < corners.Length; i++) {
            if (corners[i].x >= 0 && corners[i].x <= Screen.width && corners[i].y >= 0 && corners[i].y <= Screen.height) {
                visibleCorners++;
            }
        }
        return visibleCorners;
    }
}
