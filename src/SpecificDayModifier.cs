/*
 * Sleep time modifier holding a day and month; its Check returns true regardless of them.
 */
using UnityEngine;

public class SpecificDayModifier : SleepTimeModifier
{
    public int day;
    public int month;

    public override bool Check()
    {
        return true;
    }
}
