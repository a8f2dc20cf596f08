using UnityEngine;

/// <summary>
/// The fishing activity's catch table. LocalisationHelper pulls and pushes the prices from the
/// game manager's items of the same name.
/// </summary>
public class FishingScript : MonoBehaviour {
    public Fish[] _fishes;

    [System.Serializable]
    public class Fish {
        public string _name;
        public int price;
    }
}
