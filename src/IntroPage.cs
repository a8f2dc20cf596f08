/*
 * Panel that stays faded out until Active is called. From then on, each frame eases its graphic to
 * a five-degree z tilt and fades the group in. The loading screen activates it when no save file
 * exists.
 */
using UnityEngine;
using UnityEngine.UI;

public class IntroPage : MonoBehaviour {

    public Image graphic;
    public bool active;
    public CanvasGroup group;
    public LoadingScreenController loadController;

    public void Active() {
        active = true;
    }

    void Update() {
        if(active) {
            graphic.transform.localRotation = Quaternion.Slerp(graphic.transform.localRotation, Quaternion.Euler(0, 0, 5), Time.deltaTime * 10f);
            group.alpha = Mathf.Lerp(group.alpha, 1, Time.deltaTime * 5f);
        } else {
            group.alpha = Mathf.Lerp(group.alpha, 0, Time.deltaTime * 5f);
        }
    }

}
