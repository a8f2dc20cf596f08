/*
 * Base for per-vertex text effects: subclasses implement Apply, and any inspector edit marks the
 * JuicedText on the same object dirty.
 */
using UnityEngine;

namespace BrunoMikoski.TextJuicer.Effects
{
    [RequireComponent(typeof(JuicedText))]
    public abstract class VertexModifier : MonoBehaviour
    {
        protected JuicedText juicedText;
        public abstract void Apply(CharacterData characterData, ref UIVertex uiVertex);

        /// <summary>
        /// The JuicedText reference is looked up on the first validation and reused on later edits.
        /// </summary>
        private void OnValidate()
        {
            if (juicedText == null)
            {
                juicedText = GetComponent<JuicedText>();
            }

            juicedText.SetDirty();
        }
    } 
}
