/*
 * Scales the full vertex position, including z, and its first UV channel by one curve value taken
 * from progress.
 */
using UnityEngine;


namespace BrunoMikoski.TextJuicer.Effects
{
    [AddComponentMenu("UI/Text Juicer/Effects/TrueScale")]
    public class TrueScaleModifier : VertexModifier
    {
        [SerializeField]
        private AnimationCurve curve =
            new AnimationCurve(new Keyframe(0, 1));

        public override void Apply(CharacterData characterData, ref UIVertex uiVertex)
        {
            // Scales the whole position about the local origin, and the UVs too.
            uiVertex.position = curve.Evaluate(characterData.Progress) * uiVertex.position;
            // Scaling uv0 also changes which part of the glyph texture is sampled. The default
            // single key at (0,1) leaves both the position and the UVs as they are.
            uiVertex.uv0 = curve.Evaluate(characterData.Progress) * uiVertex.uv0;
        }
    }
}
