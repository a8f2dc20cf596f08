/*
 * Shows a title and description, then fades in, and becomes interactable only once alpha passes
 * 0.9 and the inherited visibleTimer passes one second. Close only clears shown. Update then fades
 * the popup out and, below 0.1 alpha, drops Visible and raycast blocking.
 */
using UnityEngine;
using UnityEngine.UI;

public class InfoPopup : UIPage {
    public bool shown;
    public CanvasGroup group;
    public Text titleText, descText;

    public void ShowInfo(string title, string description) {
        titleText.text = title;
        descText.text = description;
        Open();
    }

    public override void Open() {
        // The popup starts fully transparent and non-interactable, and any dialogue page that is
        // open is force-closed first.
        Visible = group.blocksRaycasts = shown = true;
        group.interactable = false;
        group.alpha = 0;
        visibleTimer = 0;
        if(UIController.instance.dialogueManager._dialoguePage.activeInHierarchy) {
            UIController.instance.dialogueManager.ForceClose();
        }
    }

    public override void Close() {
        shown = false;
    }

    void Update() {
        if(Visible) {
            if(shown) {
                group.alpha = Mathf.Lerp(group.alpha, 1f, Time.deltaTime * 4f);
                if(group.alpha > 0.9f && visibleTimer > 1f) {
                    group.interactable = true;
                }
            } else {
                group.alpha = Mathf.Lerp(group.alpha, 0, Time.deltaTime * 4f);
                if(group.alpha < 0.1f) {
                    Visible = group.blocksRaycasts = false;
                }
            }
        }
    }

}
