/*
 * Fires timedEvent once the world item has been visible for eventTime seconds with the main mouse
 * button not held. It then fires resetEvent on the next press and starts counting again. Holding
 * the button keeps the timer at zero, so with eventTime 3 the player must leave it alone for three
 * seconds. Hiding the item clears the timer and flag without firing resetEvent.
 */
using UnityEngine;
using UnityEngine.Events;

[RequireComponent(typeof(UIWorldItem))]
public class TimedWorldItemEvent : MonoBehaviour
{
    public UIWorldItem worldItem;
    private float timer;
    public float eventTime;
    public UnityEvent timedEvent;
    public UnityEvent resetEvent;
    private bool triggered;

    void Update()
    {
        if (worldItem.visible)
        {
            if (!triggered)
            {
                if (Input.GetMouseButton(0))
                    timer = 0f;
                else
                {
                    timer += Time.deltaTime;
                    if (timer >= eventTime)
                    {
                        timedEvent.Invoke();
                        triggered = true;
                    }
                }
            }
            else
            {
                if (Input.GetMouseButtonDown(0))
                {
                    timer = 0f;
                    triggered = false;
                    resetEvent.Invoke();
                }
            }
        }
        else
        {
            timer = 0f;
            triggered = false;
        }
    }
}
