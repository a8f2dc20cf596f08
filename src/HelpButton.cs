/*
 * While glowing is true, the glow image keeps pulsing between clear and white; once it is false,
 * the glow fades smoothly back to clear.
 */
using UnityEngine;
using UnityEngine.UI;

public class HelpButton : MonoBehaviour {
    public Image icon;
    public Image glow;
    public float timer;
    public bool glowing;

    void Update () {
        if(glowing) {
            // The timer counts from 0 to 2, then resets, and PingPong(timer, 1) maps each cycle to
            // 0, then 1, then 0, giving one full pulse.
            if(timer < 2) {
                timer += Time.deltaTime;
            } else {
                timer = 0;
            }
            glow.color = Color.Lerp(Color.clear, Color.white, Mathf.PingPong(timer, 1));
        } else {
            glow.color = Color.Lerp(glow.color, Color.clear, Time.deltaTime * 5f);
        }
    }
}
