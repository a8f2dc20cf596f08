/*
 * Drives a seven-day daily reward popup. Preset colours the days already claimed and places the
 * slider one step before the next day. PlayAnim starts a timed fill in Update. When the fill
 * completes, Update marks the node, plays a spark and calls Reward. Reward grants that day's
 * prize, disables the button and closes the popup after half a second. It also stores the claim
 * time and moves the save's prize counter forward, wrapping from 6 back to 0.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;

public class DailyIndicator : MonoBehaviour
{
    public Slider dailySlider;
    public Animator sparkObject;
    public Button dailyButton;
    /// <summary>
    /// Indexed by day 0-6. Preset and Update assume at least seven entries.
    /// </summary>
    public Node[] nodes;
    [System.Serializable]
    public struct Node
    {
        public Image outerCircle;
        public Image tick;
        public Image dayTab;
        public Text dayText;
    }
    public Color ownedColor;
    /// <summary>
    /// Index of the day about to be claimed, which also equals the number of days already owned.
    /// </summary>
    public int numDaily = 0;

    public bool played = false;
    public float playTimer;
    // Use this for initialization
    void Start ()
    {

    }

    public void Preset (int _numDaily)
    {
        numDaily = _numDaily;
        // Example: numDaily 3 marks nodes 0-2 as owned and leaves nodes 3-6 white. The slider is
        // set to 2, so the later fill moves it from 2 to 3.
        for (int i = 0; i < 7; i++)
        {
            if (i < numDaily)
            {
                nodes[i].outerCircle.color = ownedColor;
                nodes[i].dayText.color = Color.gray;
            }
            else
            {
                nodes[i].outerCircle.color = Color.white;
                nodes[i].dayText.color = new Color(0.2f,0.2f,0.2f,1);
            }
        }

        dailyButton.enabled = true;
        // The slider starts one day behind, which is where the lerp in Update begins.
        dailySlider.value = numDaily - 1;
        played = false;
    }

    public void PlayAnim()
    {
        played = true;
        playTimer = 0;
    }

    void Reward()
    {


        // Days 0, 2 and 4 give one item 37, and days 1, 3 and 5 give 50 carrots. Day 6 gives three
        // items plus 50 carrots. Any other value grants nothing but still moves the counter
        // forward.
        switch (numDaily)
        {

            case 0:
                GameManager.instance.AddInventoryItem(37);
                // The inventory gain and the spawned visual are separate calls. The spawned object
                // is placed on the node being claimed.
                GameManager.instance.SpawnItem(GameManager.instance._items[37]).transform.position = nodes[numDaily].outerCircle.transform.position;
                break;
            case 1:
                GameManager.instance.SpawnCarrots(50, nodes[numDaily].outerCircle.transform.position);
                break;
            case 2:
                GameManager.instance.AddInventoryItem(37);
                GameManager.instance.SpawnItem(GameManager.instance._items[37]).transform.position = nodes[numDaily].outerCircle.transform.position;
                break;
            case 3:
                GameManager.instance.SpawnCarrots(50, nodes[numDaily].outerCircle.transform.position);
                break;
            case 4:
                GameManager.instance.AddInventoryItem(37);
                GameManager.instance.SpawnItem(GameManager.instance._items[37]).transform.position = nodes[numDaily].outerCircle.transform.position;
                break;
            case 5:
                GameManager.instance.SpawnCarrots(50, nodes[numDaily].outerCircle.transform.position);
                break;
            case 6:
                GameManager.instance.AddInventoryItem(37);
                GameManager.instance.AddInventoryItem(37);
                GameManager.instance.AddInventoryItem(37);

                // The three spawned items are offset half a unit right, left and up from the node
                // so they do not overlap.
                GameManager.instance.SpawnItem(GameManager.instance._items[37]).transform.position = nodes[numDaily].outerCircle.transform.position + Vector3.right / 2;
                GameManager.instance.SpawnItem(GameManager.instance._items[37]).transform.position = nodes[numDaily].outerCircle.transform.position + Vector3.left / 2;
                GameManager.instance.SpawnItem(GameManager.instance._items[37]).transform.position = nodes[numDaily].outerCircle.transform.position + Vector3.up / 2;

                GameManager.instance.SpawnCarrots(50, nodes[numDaily].outerCircle.transform.position);
                break;
        }

        // Blocks a second claim until the next Preset enables the button again.
        dailyButton.enabled = false;

        StartCoroutine(DelayClose());
      
        GameManager.instance._save._GameStartTime = GameManager.CurrentTime;
        // The counter goes from 0 up to 6, and after the day-6 claim it returns to 0, so the week
        // repeats.
        if (GameManager.instance._save._dailyPrizeNum >= 6)
        {
            GameManager.instance._save._dailyPrizeNum = 0;
        }
        else
        {
            GameManager.instance._save._dailyPrizeNum++;
        }
        // Runs after both save fields have been changed, so the claim time and the new counter are
        // saved together.
        GameManager.instance.DelaySave();
        
    }

	public IEnumerator DelayClose(){

        yield return new WaitForSeconds(0.5f);
        // Runs 0.5 s after Reward and clears the flag that keeps the popup on screen.
        GameManager.instance._dailyPopUpAnim.SetBool("DailyPopIndisplay", false);

    }

    void Update ()
    {
        //Testing keys to preset the daily progress

        if (Input.GetKeyDown(KeyCode.Alpha0))
        {
            Preset(0);
        }
        else if (Input.GetKeyDown(KeyCode.Alpha1))
        {
            Preset(1);
        }
        else if (Input.GetKeyDown(KeyCode.Alpha2))
        {
            Preset(2);
        }
        else if (Input.GetKeyDown(KeyCode.Alpha3))
        {
            Preset(3);
        }
        else if (Input.GetKeyDown(KeyCode.Alpha4))
        {
            Preset(4);
        }

        // PlayAnim sets this flag. It is cleared right after Reward, so each play grants exactly
        // one reward.
        if (played)
        {
            // Speed is doubled, so the fill takes about 0.375 s to three quarters of the way; the
            // reward step then fills it to numDaily and jumps the timer to 1.
            if (playTimer < 0.75f)
            {
                playTimer += Time.deltaTime * 2;
                dailySlider.value = Mathf.Lerp(numDaily - 1, numDaily, playTimer);
            }
            else
            {
                playTimer = 1;
                dailySlider.value = numDaily;
                // Moves the spark effect onto the node being claimed before triggering it.
                sparkObject.transform.GetComponent<RectTransform>().transform.position = nodes[numDaily].outerCircle.transform.position;
                sparkObject.SetTrigger("Spark");
                // Gives the claimed node the same colours Preset uses for owned days.
                nodes[numDaily].outerCircle.color = ownedColor;
                nodes[numDaily].dayText.color = Color.gray;
                Reward();
                played = false;
            }
        }
    }
}
