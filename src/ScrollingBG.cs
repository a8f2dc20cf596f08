/*
 * Scrolls a row of child objects sideways by moving this parent at a constant speed and placing
 * the children at fixed spacing relative to it. Each frame, the parent's distance from startX,
 * counted in whole offsets, decides how far the children shift. Once that distance reaches two
 * offsets, the parent jumps back near startX, so the row repeats instead of drifting away. Start
 * and the inspector button both put the parent at startX.
 */
using UnityEngine;

public class ScrollingBG : MonoBehaviour
{
    public Transform[] childObjects;
    public float offset;
    public float startX;
    public float speed;

    void Start()
    {
        transform.position = new Vector3(startX, transform.position.y, transform.position.z);
        float deltaX = startX - transform.position.x;
        // The position was just set to startX, so deltaX and num are 0 and child i gets a local x
        // of i * offset.
        int num = Mathf.FloorToInt(deltaX / offset);
        if (childObjects != null)
        {
            for (int i = 0; i < childObjects.Length; i++)
            {
                childObjects[i].localPosition = new Vector3((i+num) * offset, childObjects[i].localPosition.y, childObjects[i].localPosition.z);
            }
        }
    }

    [NaughtyAttributes.Button]
    void Reset()
    {
        transform.position = new Vector3(startX, transform.position.y, transform.position.z);
        float deltaX = startX - transform.position.x;
        int num = Mathf.FloorToInt(deltaX / offset);
        if (childObjects != null)
        {
            for (int i = 0; i < childObjects.Length; i++)
            {
                childObjects[i].localPosition = new Vector3((i + num) * offset, childObjects[i].localPosition.y, childObjects[i].localPosition.z);
            }
        }
    }

    void Update()
    {
        transform.position += Vector3.right * speed * Time.deltaTime;
        float deltaX = startX - transform.position.x;
        // Example with startX 0, offset 10, moving right: any x in (0, 10] gives floor(-x / 10) =
        // -1, so the children sit one offset left of their base slots.
        int num = Mathf.FloorToInt(deltaX / offset);

        // Going past that range (x just over 10 gives -2) snaps the parent back, which keeps num
        // within -1 to 1.
        if (num >= 2 || num <= -2)
        {
            // Adding one frame's step after startX keeps the motion going rather than pausing for
            // a frame.
            transform.position = new Vector3(startX + speed * Time.deltaTime, transform.position.y, transform.position.z);
            deltaX = startX - transform.position.x;
            num = Mathf.FloorToInt(deltaX / offset);
        }

        if (childObjects != null)
        {
            
            for (int i = 0; i < childObjects.Length; i++)
            {
                childObjects[i].localPosition = new Vector3((i+num) * offset, childObjects[i].localPosition.y, childObjects[i].localPosition.z);
            }
        }
    }
}
