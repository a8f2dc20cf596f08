/*
 * Base type for conditions attached to a CubicleSleepTime; this base Check returns true. When
 * added in the editor, the component appends itself to the sibling CubicleSleepTime's modifiers
 * array, and it removes itself when destroyed, keeping that array in step with the attached
 * modifiers. ExecuteInEditMode lets OnDestroy also run when the component is removed in the
 * editor.
 */
using UnityEngine;

[RequireComponent(typeof(CubicleSleepTime))]
[ExecuteInEditMode]
public class SleepTimeModifier : MonoBehaviour
{
    public virtual bool Check()
    {
        return true;
    }

    [SerializeField]
    protected CubicleSleepTime sleepTime;

    private void Reset()
    {
        if (!sleepTime)
        {
            // fetch sleepTime and add self to its modifiers
            sleepTime = GetComponent<CubicleSleepTime>();
            if (sleepTime.modifiers == null || sleepTime.modifiers.Length == 0)
            {
                sleepTime.modifiers = new SleepTimeModifier[] { this };
            }
            else
            {
                // Arrays can't grow, so the existing entries are copied into an array one slot
                // longer, and this component goes in the last slot.
                SleepTimeModifier[] temp = sleepTime.modifiers;
                sleepTime.modifiers = new SleepTimeModifier[temp.Length + 1];
                for (int i = 0; i < temp.Length; i++)
                {
                    sleepTime.modifiers[i] = temp[i];
                }
                sleepTime.modifiers[temp.Length] = this;
            }
        }
    }

    private void OnDestroy()
    {
        if (sleepTime && sleepTime.modifiers != null && sleepTime.modifiers.Length > 0)
        {
            // When this component is the only entry, modifiers becomes null, which Reset also
            // treats as empty.
            if (sleepTime.modifiers.Length == 1 && sleepTime.modifiers[0] == this)
            {
                sleepTime.modifiers = null;
            }
            else
            {
                SleepTimeModifier[] temp = sleepTime.modifiers;
                // The new array is one shorter, which relies on this component appearing exactly
                // once, as Reset's single append gives.
                sleepTime.modifiers = new SleepTimeModifier[temp.Length - 1];
                int index = 0;
                for (int i = 0; i < temp.Length; i++)
                {
                    if (temp[i] != this)
                    {
                        sleepTime.modifiers[index] = temp[i];
                        index++;
                    }
                }
            }
        }
    }
}
