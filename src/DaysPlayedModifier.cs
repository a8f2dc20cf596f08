/*
 * A SleepTimeModifier gate on days played. MORETHAN passes when GameManager's daysPlayed is at
 * least the threshold, and LESSTHAN passes when it is below it. For example, with a threshold of
 * 3, a count of 3 passes only MORETHAN.
 */
using UnityEngine;

public class DaysPlayedModifier : SleepTimeModifier
{
    public enum DaysCheckParam { MORETHAN, LESSTHAN };
    public int daysPlayed;
    public DaysCheckParam checkParams;

    public override bool Check()
    {
        if(checkParams == DaysCheckParam.MORETHAN)
        {
            if(GameManager.instance.daysPlayed < daysPlayed)
            {
                return false;
            }
            else
            {
                return true;
            }
        }
        else if (checkParams == DaysCheckParam.LESSTHAN)
        {
            if (GameManager.instance.daysPlayed >= daysPlayed)
            {
                return false;
            }
            else
            {
                return true;
            }
        }

        return true;
    }
}
