using UnityEngine;

/// <summary>
/// The gacha roll screen. Its toy prefab is what GameManager.SpawnItem flies to the bag, and its
/// group's alpha tells UIController whether the roll screen is up.
/// </summary>
public class GachaRoll : MonoBehaviour {
    public Toy toyPrefab;
    public CanvasGroup group;
}
