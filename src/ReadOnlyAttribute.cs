using UnityEngine;

/// <summary>
/// Marks a field the inspector shows but does not let you edit (GameManager.daysPlayed). It has
/// no effect at run time.
/// </summary>
[System.AttributeUsage(System.AttributeTargets.Field)]
public class ReadOnlyAttribute : PropertyAttribute {
}
