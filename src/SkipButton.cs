/*
 * A button that must be held for just over a second to skip. Holding fills two images with the
 * time held, and releasing drains them. Once the hold passes one second, it fires the Skip trigger
 * on the manager's scene animator and the spark animation, then resets.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine.EventSystems;

public class SkipButton : Button
{
	private bool buttonPressed = false;
	private float buttonTimer = 0;
	public Manager manager;
	public Animator sparkAnim;
	public Image skipFill;
	public Image skipFill2;

	public override void OnPointerDown (PointerEventData eventData) 
	{
		base.OnPointerDown(eventData);
		buttonPressed = true;
	}

	public override void OnPointerUp (PointerEventData eventData) 
	{
        base.OnPointerUp(eventData);
		buttonPressed = false;
	}

	void Update ()
	{
		if (buttonPressed)
		{
			buttonTimer += Time.deltaTime;
			skipFill2.fillAmount = skipFill.fillAmount = buttonTimer;

			if (buttonTimer > 1f)
			{
				manager.scene.SetTrigger("Skip");
				sparkAnim.SetTrigger("Spark");
				buttonTimer = 0;
				buttonPressed = false;
			}

		}
		else
		{
			skipFill2.fillAmount = skipFill.fillAmount = buttonTimer;
			// Draining runs at twice the fill rate: released at 0.6 seconds, the bar empties in
			// about 0.3 seconds.
			if (buttonTimer > 0f)
				buttonTimer -= Time.deltaTime * 2;
			else
				buttonTimer = 0f;
		}
	}
}
