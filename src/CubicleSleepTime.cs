/*
 * Decides whether an NPC object and its linked objects are shown. Roll checks a series of gates in
 * order: tutorial progress, an optional cooldown read from saved records, every SleepTimeModifier,
 * at least one matching hour window, a percentage roll and the current activity. Any failing gate
 * ends in Inactive. SaveActivity stamps the current game time into the save under the object's
 * name. GetActivity reads that stamp back and removes it once retryMinutes have passed.
 */
using UnityEngine;
using System.Collections.Generic;

//Used for changing the activity of a npc
public class CubicleSleepTime : MonoBehaviour
{
    [System.Serializable]
    public class Timing
    {
        public int      StartHour;
        public int      EndHour;

        /// <summary>
        /// The window is half-open: true when StartHour &lt;= hour &lt; EndHour. For example, 9 to
        /// 17 accepts hours 9 through 16. A window whose StartHour is not below EndHour never
        /// matches, so a window cannot wrap past midnight.
        /// </summary>
        public bool Check()
        {
            if (GameManager.CurrentTime.Hour >= StartHour)
            {
                if (GameManager.CurrentTime.Hour < EndHour)
                {
                    return true;
                }
            }
            return false;
        }

        public string Available
        {
            get
            {
                return ConvertHour(StartHour) + " - " + ConvertHour(EndHour);
            }
        }

        /// <summary>
        /// Converts hours 0-24 to 12-hour text. 0 and 24 give 12am, 9 gives 9am, 12 gives 12pm and
        /// 15 gives 3pm.
        /// </summary>
        public string ConvertHour(int hour)
        {
            if(hour == 0 || hour == 24)
            {
                return "12am";
            }
            else if (hour < 12)
            {
                return hour + "am";
            }
            else
            {
                return (hour == 12 ? 12 : hour - 12) + "pm";
            }
        }

    }

    [System.Serializable]
    public class SleepSave
    {
        public string name;
        public System.DateTime timeDone;

        public void SetTimeDone(System.DateTime _timeDone)
        {
            timeDone = _timeDone;
        }
    }


    public Timing[]     timings;
    /// <summary>
    /// Chance out of 100 that the NPC appears once the modifier and timing checks pass. Float Range
    /// can return 100 itself, so a value of 100 or more always passes.
    /// </summary>
    public int          percentage = 100;
    /// <summary>
    /// Values of the save's current activity during which the NPC is hidden even after a successful
    /// roll.
    /// </summary>
    public int[]        activity;
    /// <summary>
    /// When set, the NPC stays hidden until retryMinutes of game time have passed since
    /// SaveActivity stamped it.
    /// </summary>
    public bool         limitedTime;
    public int          retryMinutes;
    /// <summary>
    /// Switched on together with this object and off when it is hidden. additionalInactiveObjects
    /// below are switched the opposite way.
    /// </summary>
    public GameObject[] additionalActiveObjects;
    public GameObject[] additionalInactiveObjects;
    public SleepTimeModifier[] modifiers;

    //This changes the state of the Npcs
    public void Active()
    {
        //method that should be called if the object is still in the scene
        this.gameObject.SetActive(true);

        if (additionalActiveObjects != null)
        {
            for (int i = 0; i < additionalActiveObjects.Length; i++)
            {
                additionalActiveObjects[i].SetActive(true);
            }
        }

        if (additionalInactiveObjects != null)
        {
            for (int i = 0; i < additionalInactiveObjects.Length; i++)
            {
                additionalInactiveObjects[i].SetActive(false);
            }
        }
    }

    public void Inactive()
    {
        this.gameObject.SetActive(false);

        if (additionalActiveObjects != null)
        {
            for (int i = 0; i < additionalActiveObjects.Length; i++)
            {
                additionalActiveObjects[i].SetActive(false);
            }
        }

        if (additionalInactiveObjects != null)
        {
            for (int i = 0; i < additionalInactiveObjects.Length; i++)
            {
                additionalInactiveObjects[i].SetActive(true);
            }
        }
    }

    public void Roll()
    {
        //This stops the problem of npc's doing recycling dialogue
        if(GameManager.instance._save.tutorialProgress < 5){
            Inactive();
            return;
        }
           
        // GetActivity deletes the stored record once the cooldown has passed, so a pass here also
        // clears the cooldown.
        if(limitedTime && !GetActivity()) { 
            Inactive();
            return;
        }

        //Checks modifiers
        bool checkModifiers = true;
        // Every modifier must pass, and the loop stops at the first failure. An empty array
        // passes.
        for(int i = 0; i < modifiers.Length; i++)
        {
            if (!modifiers[i].Check())
            {
                checkModifiers = false;
                break;
            }
        }

        if (checkModifiers)
        {
            //Test to see if the npc's can be active depending on who can have a chat during the hours
            bool checkTimings = false;
            // One matching window is enough. An empty timings array hides the NPC.
            for (int i = 0; i < timings.Length; i++)
            {
                if (timings[i].Check()){
                    checkTimings = true;
                    break;
                }
            }

            if (checkTimings)
            {
                //random percentage
                float per = UnityEngine.Random.Range(0f, 100f);
                if (per <= percentage)
                {
                    // Active runs before the activity check, so a matching activity immediately
                    // undoes it with Inactive.
                    Active();
                    //Checks to see if they are currently available
                    for (int i = 0; i < activity.Length; i++)
                    {
                        if (GameManager.instance._save._currentActivity == activity[i])
                        {
                            Inactive();
                            break;
                        }
                    }
                }
                else
                {
                    Inactive();
                }
            }
            else
            {
                Inactive();
            }

        }
        else
        {
            Inactive();
        }
    }

    //Saves the conversation
    public void SaveActivity()
    {

        
        // Updates the record with this object's name in place, or appends a new record if none
        // matches. The list is created on first use.
        if(GameManager.instance._save.savedSleep != null)
        {
            for(int i = 0; i < GameManager.instance._save.savedSleep.Count; i++)
            {
                if (string.Equals(GameManager.instance._save.savedSleep[i].name, transform.name))
                {
                    GameManager.instance._save.savedSleep[i].SetTimeDone(GameManager.CurrentTime);
                    return;
                }
            }
        }
        else
        {
            GameManager.instance._save.savedSleep = new List<SleepSave>();
        }

        SleepSave sleepSave = new SleepSave()
        {
            name = transform.name,
            timeDone = GameManager.CurrentTime
        };

        GameManager.instance._save.savedSleep.Add(sleepSave);
    }

    public bool GetActivity()
    {
        if (GameManager.instance._save.savedSleep != null)
        {
            //Goes through the conversations
            for (int i = 0; i < GameManager.instance._save.savedSleep.Count; i++)
            {
                if (string.Equals(GameManager.instance._save.savedSleep[i].name, transform.name))
                {
                    // Example: with retryMinutes 30 and a stamp at 10:00, a check at 10:31 gives
                    // 31 > 30, so the record is removed and the call returns true. At 10:30 it
                    // returns false. Only the first record with this name is looked at.
                    var elapsed = GameManager.CurrentTime.Subtract(GameManager.instance._save.savedSleep[i].timeDone);
                    print(transform.name + ": " + elapsed.TotalMinutes);
                    if (elapsed.TotalMinutes > retryMinutes)
                    {
                        GameManager.instance._save.savedSleep.RemoveAt(i);
                        return true;
                    }
                    else
                    {
                        return false;
                    }
                }
            }
            // No record for this name means nothing has been saved for it yet, so the NPC is
            // available.
            return true;
        }
        else
        {
            return true;
        }
    }
}
