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
            // Every vertex is set to the same point, curve times (1, 1, 1), and UVs are scaled
            // too.
            uiVertex.position = curve.Evaluate(characterData.Progress) * Vector3.one;
            uiVertex.uv0 = curve.Evaluate(characterData.Progress) * uiVertex.uv0;
        }
    }
}
