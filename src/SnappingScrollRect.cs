/*
 * A horizontal scroll view that settles on whole pages, each xSnapOffset wide. After a drag or a
 * Prev, Next or First call, preferredX holds the target content x: 0 for the first page and minus
 * xSnapOffset per page after it. Update eases the content there, and starting a new drag hands
 * control back to the ScrollRect. The optional buttons are hidden on the first and last page.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using UnityEngine.Events;

public class SnappingScrollRect : ScrollRect, IEndDragHandler
{
	public float xSnapOffset = 100;
	public bool autoSnapOffset;
	public float snapVelocityModifier = 1f;
	private float preferredX;
	private bool stoppedDragging = false;

	public Button buttonPrev;
	public Button buttonRight;

	public override void OnBeginDrag(PointerEventData eventData)
	{
		base.OnBeginDrag(eventData);
		stoppedDragging = false;
	}

	public int PageNumber ()
	{
		// Example: offset 100 and content x of -240 give page 2; the result is clamped to 0
		// through TotalPages - 1.
		int num = Mathf.RoundToInt(-content.anchoredPosition.x / xSnapOffset);
		if (num < 0)
			num = 0;
		else if (num >= TotalPages() - 1)
			num = TotalPages() - 1;
		return num;
	}

	public int TotalPages ()
	{
		return Mathf.RoundToInt(content.sizeDelta.x / xSnapOffset);
	}

	public override void OnEndDrag(PointerEventData data)
	{
		base.OnEndDrag(data);
		stoppedDragging = true;

		float closestX = -PageNumber() * xSnapOffset;

		// When a drag ends on the page already targeted, a fast enough flick moves one page
		// instead. Positive x velocity means the content is moving right, so that goes to the
		// previous page.
		if (preferredX == closestX)
		{
			if (velocity.x > snapVelocityModifier)
			{
				PrevPage();
			}
			else if (velocity.x < -snapVelocityModifier)
			{
				NextPage();
			}
		}
		else
		{
			preferredX = closestX;
			CheckOverextend();
		}
		// Zeroing velocity stops ScrollRect inertia from fighting the eased snap.
		velocity = Vector2.zero;
	}

	public void NextPage()
	{
		preferredX -= xSnapOffset;
		stoppedDragging = true;
		CheckOverextend();
	}

	public void PrevPage()
	{
		preferredX += xSnapOffset;
		stoppedDragging = true;
		CheckOverextend();
	}

	public void FirstPage()
	{
		preferredX = 0f;
		stoppedDragging = true;
	}

	public void CheckOverextend()
	{
		if (preferredX > 0)
		{
			preferredX = 0;
		}
		// Keeps the target within the content: with width 500 and offset 100, a target of -500
		// becomes -400, the last page.
		while (preferredX < 0 && Mathf.Abs(preferredX) >= content.sizeDelta.x)
		{
			preferredX += xSnapOffset;
		}
	}

	void Update()
	{
		if (buttonPrev)
		{
			if (PageNumber() == 0)
				buttonPrev.gameObject.SetActive(false);
			else
				buttonPrev.gameObject.SetActive(true);
		}
		if (buttonRight)
		{
			if (PageNumber() == TotalPages() - 1)
				buttonRight.gameObject.SetActive(false);
			else
				buttonRight.gameObject.SetActive(true);
		}
		if (autoSnapOffset && content.childCount > 0)
		{
			// With autoSnapOffset set, a page is as wide as the first child.
			xSnapOffset = ((RectTransform)content.GetChild(0)).sizeDelta.x;
		}
		if (stoppedDragging)
		{
			content.anchoredPosition = Vector2.Lerp(content.anchoredPosition, new Vector2(preferredX, content.anchoredPosition.y), Time.deltaTime * 15f);
		}

	}
}
