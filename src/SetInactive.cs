/*
 * Hides or destroys this component's own GameObject.
 */
using UnityEngine;

public class SetInactive : MonoBehaviour
{
    public void SetAactiveFalse()
    {
        gameObject.SetActive(false);
    }

    public void Destroy()
    {
        Destroy(gameObject);
    }
}
