using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The fertiliser bag beside the carrot farm. Tapping the bag (tag "fertiliser") spends one
/// fertiliser for a star on the growing carrot: each star makes the carrot 10% bigger and the
/// harvest 10 carrots richer, up to five.
/// </summary>
public class FertiliserSystem : MonoBehaviour {
    public const int maxStars = 5;

    // The bag: tagged "fertiliser", with a BoxCollider2D so it can be tapped.
    public GameObject bag;
    public Text count;
    // The rabbit's Animator. Its fertilise clip calls TsukiFertilise.FocusOnCarrot and then
    // TsukiFertilise.Fertilise, which lights the new star on the farm.
    public Animator tsukiAnimator;
    public string fertiliseTrigger = "Fertilise";

    /// <summary>
    /// Shows the bag and its count only while the player has fertiliser.
    /// </summary>
    public void UpdateFertiliser() {
        int fertiliser = GameManager.instance._save.fertiliser;
        bool show = fertiliser > 0;

        bag.SetActive(show);
        count.text = fertiliser.ToString();
        count.gameObject.SetActive(show);
    }

    public void UseFertiliser() {
        GameManager.Save save = GameManager.instance._save;

        if (save.carrotFertilised >= maxStars) {
            Debug.Log("The carrot already has " + maxStars + " stars");
            return;
        }

        save.fertiliser--;
        save.carrotFertilised++;

        tsukiAnimator.SetTrigger(fertiliseTrigger);

        UpdateFertiliser();
        GameManager.instance.DelaySave();
    }
}
