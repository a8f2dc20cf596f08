/*
 * Sets the Animator's Hour flag at the exact top of each game hour. SetFalse, called from an
 * animation event, clears it.
 */
using UnityEngine;

//Old Script
public class ClockScript : MonoBehaviour {

    void Update()
    {
        if (GameManager.CurrentTime.Minute == 0)
        {
            if (GameManager.CurrentTime.Second == 0)
            {
                this.gameObject.GetComponent<Animator>().SetBool("Hour", true);
            }
        }
    }

    //Called by an animation change
    public void SetFalse()
    {
        this.gameObject.GetComponent<Animator>().SetBool("Hour", false);
    }



}
