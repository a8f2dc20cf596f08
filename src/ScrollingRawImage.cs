/*
 * Scrolls the texture by setting the UV origin to scrollDirection times play time times
 * scrollSpeed, keeping its size.
 */
using UnityEngine;
using UnityEngine.UI;

public class ScrollingRawImage : RawImage
{
    public float scrollSpeed = 0.1f;
    public Vector2 scrollDirection = Vector2.one;

    private void LateUpdate()
    {
        if (Application.isPlaying)
        {
            uvRect = new Rect(scrollDirection * (Time.time * scrollSpeed), uvRect.size);
        }
    }
}
