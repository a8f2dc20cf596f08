/*
 * Shows the help popup, which fades in and slides up into place. Opening it records in the save
 * that help was viewed and logs tutorial step 11. A tap after the first second closes it, and
 * closing asks the game manager for the daily prize. Update drives all of the animation from the
 * visible flag alone, so Open and Close only flip state and input blocking.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Analytics;

public class HelpPage : MonoBehaviour {
    public bool visible;
    public Image popup;
    public CanvasGroup group;
    private float visibleTimer;

    public void Open() {
        visibleTimer = 0;
        // The popup starts 100 units below its rest point so Update can ease it up to zero; after
        // Close it eases on to 100 above.
        popup.rectTransform.anchoredPosition = Vector2.down * 100;
        GameManager.instance._save.helpViewed = true;
        visible = true;
        group.interactable = group.blocksRaycasts = true;
        AnalyticsEvent.TutorialStep(11, "Tutorial", null);
        Debug.LogWarning("TUTORIAL_11");
    }

    public void Close() {
        visible = false;
        group.interactable = group.blocksRaycasts = false;
        GameManager.instance.DailyPrize();
    }

    void Update() {
        if(visible == true) {
            group.alpha = Mathf.Lerp(group.alpha, 1, Time.deltaTime * 15f);
            visibleTimer += Time.deltaTime;
            popup.rectTransform.anchoredPosition = Vector2.Lerp(popup.rectTransform.anchoredPosition, Vector2.zero, Time.deltaTime * 10f);
            // The one-second guard stops any tap in the first second after Open from closing the
            // page.
            if(Input.GetMouseButtonDown(0) && visibleTimer > 1f) {
                Close();
            }
        } else {
            group.alpha = Mathf.Lerp(group.alpha, 0, Time.deltaTime * 15f);
            popup.rectTransform.anchoredPosition = Vector2.Lerp(popup.rectTransform.anchoredPosition, Vector2.up * 100, Time.deltaTime * 10f);
        }
    }
}
