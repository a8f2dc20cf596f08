using UnityEngine;

/// <summary>
/// A world object that offers an activity. Tapping it (tag "Item") opens the use bubble, whose
/// button starts activity activityNum.
/// </summary>
public class UseItem : MonoBehaviour {
    public int activityNum;

    /// <summary>
    /// Shows the object (its sprites and collider) only while the player holds the item the
    /// activity needs. The GameObject stays active, so FindObjectsOfType still finds it for the
    /// next check.
    /// </summary>
    public void CheckItem() {
        GameManager manager = GameManager.instance;
        bool show = manager.HasInventoryItem(manager._activitiesList[activityNum].requiredItem);

        SpriteRenderer[] renderers = GetComponentsInChildren<SpriteRenderer>();
        for (int i = 0; i < renderers.Length; i++) {
            renderers[i].enabled = show;
        }

        Collider2D coll = GetComponent<Collider2D>();
        if (coll != null) {
            coll.enabled = show;
        }
    }
}
