/*
 * Flies this object toward the world position of a UI RectTransform while pulsing its scale and
 * speeding up. Within 0.1 units of the target, it fires reached and destroys itself.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class Toy : MonoBehaviour
{
    public SpriteRenderer sr;
    public RectTransform targetRectTransform;
    private Vector2 target
    {
        get
        {
            return new Vector2(targetRectTransform.transform.position.x, targetRectTransform.transform.position.y);
        }
    }
    public UnityEvent reached;
    private float timer;
    public float speed;
    public float scale = 1;

    void Update()
    {
        timer += Time.deltaTime * 4;

        transform.localScale = UIController.instance.BounceScale(timer, false) * scale;

        // Speed grows by 10 * deltaTime of itself each frame, about 17% per frame at 60 fps, and a
        // speed of 0 never grows. Once deltaTime * speed reaches 1, the lerp lands on the target.
        speed += Time.deltaTime * 10 * speed;

        transform.position = Vector2.Lerp((Vector2)transform.position, target, Time.deltaTime * speed);

        if (Vector2.Distance(transform.position, target) <= .1f)
        {
            reached.Invoke();
            Destroy(gameObject);
        }
    }
}
