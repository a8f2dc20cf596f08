// Stand-in for Unity's UI InputField: holds its text (never null) and the end-of-edit event.
using System;
using UnityEngine.Events;

namespace UnityEngine.UI
{
    public class InputField : Selectable
    {
        [Serializable]
        public class SubmitEvent : UnityEvent<string> { }

        [SerializeField] private string m_Text = "";
        [SerializeField] private SubmitEvent m_OnEndEdit = new SubmitEvent();

        public string text
        {
            get => m_Text ?? "";
            set => m_Text = value ?? "";
        }

        public SubmitEvent onEndEdit
        {
            get => m_OnEndEdit ??= new SubmitEvent();
            set => m_OnEndEdit = value;
        }
    }
}
