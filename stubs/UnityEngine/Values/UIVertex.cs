// Stand-in for Unity's UnityEngine.UIVertex: one vertex of UI geometry (position, colour, texture coordinate).
namespace UnityEngine
{
    public struct UIVertex
    {
        public Vector3 position;
        public Color color;
        public Vector2 uv0;
    }
}
