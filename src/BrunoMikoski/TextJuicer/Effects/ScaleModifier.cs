/*
 * Scales each vertex's x and y about the local origin by a curve of progress and leaves z
 * unchanged.
 */
using UnityEngine;


namespace BrunoMikoski.TextJuicer.Effects
{
    [AddComponentMenu("UI/Text Juicer/Effects/Scale")]
    public class ScaleModifier : VertexModifier
    {
        [SerializeField]
        private AnimationCurve curve =
            new AnimationCurve(new Keyframe(0, 1));

        public override void Apply(CharacterData characterData, ref UIVertex uiVertex)
        {
            // The default single key at (0,1) keeps the size constant until the curve is edited. A
            // value of 0.5 halves both x and y.
            uiVertex.position.y = curve.Evaluate(characterData.Progress) * uiVertex.position.y;
            uiVertex.position.x = curve.Evaluate(characterData.Progress) * uiVertex.position.x;
        }
    } 
}
