/*
 * Stretches each vertex vertically by multiplying its y by a curve of the character's progress.
 */
using UnityEngine;

namespace BrunoMikoski.TextJuicer.Effects
{    
    [AddComponentMenu("UI/Text Juicer/Effects/Y")]
    public class YModifier : VertexModifier
    {
        [SerializeField]
        private AnimationCurve curve = 
            new AnimationCurve(new Keyframe(0, 1));

        public override void Apply(CharacterData characterData, ref UIVertex uiVertex)
        {
            // A curve value of 0 flattens the character onto y=0, and 2 doubles its height about
            // the origin.
            uiVertex.position.y *= curve.Evaluate(characterData.Progress);
        }
    } 
} 
