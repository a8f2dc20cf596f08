// Stand-in for the NaughtyAttributes inspector plug-in: [Button] marks a method the inspector shows as a
// button (the host's `button` command presses it); [OnValueChanged] names a method to call when the field
// is edited in the inspector.
using System;

namespace NaughtyAttributes
{
    [AttributeUsage(AttributeTargets.Method)]
    public class ButtonAttribute : Attribute
    {
        public ButtonAttribute()
        {
        }

        public ButtonAttribute(string text)
        {
        }
    }

    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
    public class OnValueChangedAttribute : Attribute
    {
        public OnValueChangedAttribute(string callbackName)
        {
        }
    }
}
