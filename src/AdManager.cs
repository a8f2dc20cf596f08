/*
 * Shows a rewarded video ad through Unity Ads and hands its outcome back to a caller. ShowAd is a
 * coroutine that starts the ad, waits frame by frame until HandleShowResult clears adRunning, then
 * passes adResult to the callback. Once an ad has started, that callback is the only path in this
 * class that ends the wait.
 */
using UnityEngine;
using UnityEngine.Advertisements;
using System.Collections;
using System;
using UnityEngine.Events;

public class AdManager : MonoBehaviour
{
    public static AdManager instance;

    [SerializeField] private string gameID = "YOUR_DEFAULT_GAME_ID";
    private bool adRunning = false;
    private ShowResult adResult;

    private void Awake()
    {
        instance = this;
        gameID = "YOUR_GAME_ID";
        // The second argument turns on Unity Ads test mode.
        Advertisement.Initialize(gameID, true);
    }

    public IEnumerator ShowAd(Action<ShowResult> result)
    {
        adRunning = false;
        adResult = ShowResult.Failed;

        ShowOptions options = new ShowOptions();
        options.resultCallback = HandleShowResult;

        // When no ad is ready, adRunning stays false, so the loop below is skipped and the caller
        // gets Failed on the first frame.
        if (Advertisement.IsReady("rewardedVideo"))
        {
            adRunning = true;
            Advertisement.Show("rewardedVideo", options);
        }

        while (adRunning)
        {
            yield return null;
        }

        result(adResult);
    }

    public bool AdIsRunning()
    {
        return Advertisement.isShowing;
    }

    void HandleShowResult(ShowResult result)
    {
        if (result == ShowResult.Finished)
        {
            Debug.Log("Video completed - Offer a reward to the player");
        }
        else if (result == ShowResult.Skipped)
        {
            Debug.LogWarning("Video was skipped - Do NOT reward the player");
        }
        else if (result == ShowResult.Failed)
        {
            Debug.LogError("Video failed to show");
        }
        adResult = result;
        adRunning = false;
    }
}
