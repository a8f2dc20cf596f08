/*
 * Base class for UI pages: Visible keeps the object's active state in step with the flag, Open
 * resets the timer and clears the notification, and both Open and Notify ask UIController to
 * refresh the menu badge.
 */
using UnityEngine;

public class UIPage : MonoBehaviour
{
    public bool Visible {
        get { return visible; }
        set { visible = value; if (value) gameObject.SetActive(true); else gameObject.SetActive(false); }
    }

    bool visible = false;

    public bool notified = false;

    public float visibleTimer = 0f;

    public virtual void Open()
    {
        visibleTimer = 0f;

        Visible = true;

        notified = false;
        UIController.instance.NotifsActive();
    }

    public void OpenDelay()
    {
        UIController.instance.OpenPageDelay(this);
    }

    private void LateUpdate()
    {
        // Time since the last Open, counted only while the object is active.
        visibleTimer += Time.deltaTime;
    }

    public virtual void Close()
    {
        Visible = false;
    }

    public virtual void Notify()
    {
        notified = true;
        UIController.instance.NotifsActive();
    }
}
