/*
 * Tints each vertex toward a colour picked per character and blends the two by a curve of the
 * character's progress.
 */
using UnityEngine;

namespace BrunoMikoski.TextJuicer.Effects
{
    [AddComponentMenu("UI/Text Juicer/Effects/Color")]
    public class ColorModifier : VertexModifier
    {
        [SerializeField]
        private Color[] colors;

        [SerializeField]
        private AnimationCurve curve =
            new AnimationCurve(new Keyframe(0, 0));

        public override void Apply(CharacterData characterData, ref UIVertex uiVertex)
        {
            // Colours cycle by character order: with three colours, order 5 picks colors[2]. An
            // empty array makes the modulo divide by zero.
            Color color = colors[characterData.Order % colors.Length];
            Color baseColor = uiVertex.color;

            // This is a linear blend. A curve value of 0.25 gives 75% of the original colour plus
            // 25% of the picked one. The default key at (0,0) leaves the original colour
            // unchanged.
            color *= curve.Evaluate(characterData.Progress);
            baseColor *= 1 - curve.Evaluate(characterData.Progress);

            uiVertex.color = baseColor + color;
        }
    } 
}
