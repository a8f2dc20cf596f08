/*
 * Jitters each vertex sideways by a random offset whose range follows a curve of the character's
 * progress.
 */
using UnityEngine;

namespace BrunoMikoski.TextJuicer.Effects
{
    [AddComponentMenu("UI/Text Juicer/Effects/Glitch")]
    public class GlitchModifier : VertexModifier
    {
        [SerializeField]
        private AnimationCurve forceCurve;

        [SerializeField]
        private float rangeAmount = 10;
        public override void Apply(CharacterData characterData, ref UIVertex uiVertex)
        {
            // With rangeAmount 10 and a curve value of 0.5, offsets fall within ±5. A curve value
            // of 0 gives no jitter, and each call draws a new offset.
            float finalRange = rangeAmount * forceCurve.Evaluate(characterData.Progress);
            uiVertex.position.x += Random.Range(-finalRange, finalRange);
        }
    }
}
