/*
 * Bends text around a cylinder by treating each vertex's x as an arc length on a circle whose
 * radius grows with progress.
 */
using UnityEngine;

namespace BrunoMikoski.TextJuicer.Effects
{
    [AddComponentMenu("UI/Text Juicer/Effects/Cylinder")]
    public class CylinderModifier : VertexModifier
    {
        [SerializeField]
        private float radius = 10f;

        public override void Apply(CharacterData characterData, ref UIVertex uiVertex)
        {
            float angle = uiVertex.position.x;
            // The radius ramps from 1 up to radius as progress rises, and the lower clamp keeps
            // the division below away from zero. With r=10 and x=5 the angle is 0.5 rad, giving
            // x≈4.79 and z≈-8.78.
            float r = Mathf.Clamp(radius * characterData.Progress, 1, radius);

            uiVertex.position.z = -r * Mathf.Cos(angle / r);
            uiVertex.position.x = r * Mathf.Sin(angle / r);
        }
    }
}
