/*
 * Pins a UI element to a world position by recomputing its position just before each canvas
 * render, and raises onVisible or onNotVisible when its visibility changes.
 */
using UnityEngine;
using UnityEngine.Events;
using NaughtyAttributes;

public class UIWorldItem : MonoBehaviour
{
    [HideInInspector] public bool visible = false;

    [OnValueChanged("UpdateTransform")]
    public Vector3 worldPos = Vector3.zero;

    public UnityEvent onVisible;
    public UnityEvent onNotVisible;

    // Start is called before the first frame update
    void Start()
    {
        // Subscribed in Start and removed in OnDestroy, so a destroyed item is no longer called.
        Canvas.willRenderCanvases += UpdateTransform;
    }

    private void OnDestroy()
    {
        Canvas.willRenderCanvases -= UpdateTransform;
    }

    [Button(null)]
    public void UpdateTransform()
    {
        // Searches the scene for the controller when the static instance is not set yet.
        if (!UIController.instance)
        {
            transform.position = FindObjectOfType<UIController>().WorldToUISpace(worldPos);
        }
        else
        {
            transform.position = UIController.instance.WorldToUISpace(worldPos);
        }

        // Visibility is switched on and off by different tests, and each event fires only when the
        // state changes.
        if(!visible)
        {
            if(GetComponent<RectTransform>().IsFullyVisibleFrom(Camera.main))
            {
                visible = true;
                onVisible.Invoke();
            }
        }
        else
        {
            if (!GetComponent<RectTransform>().IsVisibleFrom(Camera.main))
            {
                visible = false;
                onNotVisible.Invoke();
            }
        }
    }
}
