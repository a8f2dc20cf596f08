using UnityEngine;

/// <summary>
/// The opening cutscene's manager. It holds the cutscene's Animator; SkipButton sets its "Skip"
/// trigger.
/// </summary>
public class Manager : MonoBehaviour {
    public Animator scene;
}
