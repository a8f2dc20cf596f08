/*
 * Drives a clock face. The minute and hour hands follow the game's current time every frame. On
 * enable, a third hand is set to the time this shop's stock next rerolls, found by matching the
 * shop's transform name as ShopUIPage does.
 */
using UnityEngine;
using UnityEngine.UI;

public class ShopClock : MonoBehaviour
{
    public ShopUIPage shop;
    public Image minuteHand;
    public Image hourHand;
    public Image shopHand;

    private void OnEnable()
    {
        if (GameManager.instance._save != null)
        {
            if (GameManager.instance._save.shopSaveStates != null)
            {
                for (int i = 0; i < GameManager.instance._save.shopSaveStates.Count; i++)
                {
                    if (GameManager.instance._save.shopSaveStates[i].shopName == shop.transform.name)
                    {
						// Four hours after lastRolled is when ShopUIPage.GetSave stops reusing the
						// stock, shown on a 12-hour dial. Example: rolled at 10:30 gives 14.5
						// hours, or 435 degrees, the same as 2:30. The angle is negated so the
						// hand turns clockwise.
						float restockAngle = (float) GameManager.instance._save.shopSaveStates[i].lastRolled.AddHours(4).TimeOfDay.TotalHours / 12f * 360;
						shopHand.transform.localRotation = Quaternion.Euler(0, 0, -restockAngle);
                    }
                }
            }
        }
    }

    private void Update()
	{
		minuteHand.transform.localRotation = Quaternion.Euler(0, 0, -(GameManager.CurrentTime.Minute / 60f) * 360);
		hourHand.transform.localRotation = Quaternion.Euler(0, 0, -((float)GameManager.CurrentTime.TimeOfDay.TotalHours / 12f) * 360);

	}
}
