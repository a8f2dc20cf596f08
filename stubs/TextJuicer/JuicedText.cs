// Stand-in for the TextJuicer library's JuicedText: lays out its Text as one quad (4 UIVertex) per
// character and runs the VertexModifier effects on its GameObject over them, while its progress
// animates from 0 to 1. The resulting vertices are readable in Vertices.
using System.Collections.Generic;
using BrunoMikoski.TextJuicer.Effects;
using UnityEngine;
using UnityEngine.UI;

namespace BrunoMikoski.TextJuicer
{
    [RequireComponent(typeof(Text))]
    public class JuicedText : MonoBehaviour
    {
        // Seconds the progress takes to go from 0 to 1.
        public float duration = 1f;
        public bool playOnEnable = true;
        public bool loop;
        // Size of one character's quad, in the text's local units.
        public float characterWidth = 20f;
        public float lineHeight = 40f;

        [SerializeField]
        private float progress;
        [SerializeField]
        private bool playing;

        private Text textComponent;
        private bool dirty = true;
        private string builtText;
        private readonly List<UIVertex> vertices = new List<UIVertex>();

        public Text TextComponent
        {
            get
            {
                if (textComponent == null)
                {
                    textComponent = GetComponent<Text>();
                }
                return textComponent;
            }
        }

        public float Progress
        {
            get { return progress; }
            set
            {
                progress = Mathf.Clamp01(value);
                SetDirty();
            }
        }

        // Four vertices per laid-out character (top-left, top-right, bottom-right, bottom-left),
        // after the effects ran.
        public IReadOnlyList<UIVertex> Vertices
        {
            get { return vertices; }
        }

        // The text index of each quad in Vertices (quad i is vertices 4i..4i+3).
        public readonly List<int> CharacterIndices = new List<int>();

        public void SetDirty()
        {
            dirty = true;
        }

        public void Play()
        {
            progress = 0f;
            playing = true;
            SetDirty();
        }

        public void Stop()
        {
            playing = false;
        }

        private void OnEnable()
        {
            // Rebuilds when the canvases are about to draw, after every script's LateUpdate, as
            // the UI's graphic rebuild does: text written in a LateUpdate shows the same frame.
            Canvas.willRenderCanvases += RebuildIfNeeded;
            if (playOnEnable)
            {
                Play();
            }
        }

        private void OnDisable()
        {
            Canvas.willRenderCanvases -= RebuildIfNeeded;
        }

        private void OnDestroy()
        {
            Canvas.willRenderCanvases -= RebuildIfNeeded;
        }

        private void Update()
        {
            if (playing)
            {
                progress = duration > 0f ? progress + Time.deltaTime / duration : 1f;
                if (progress >= 1f)
                {
                    if (loop)
                    {
                        progress -= (int)progress;
                    }
                    else
                    {
                        progress = 1f;
                        playing = false;
                    }
                }
                SetDirty();
            }
        }

        private void RebuildIfNeeded()
        {
            string text = TextComponent != null ? TextComponent.text : null;
            if (dirty || text != builtText)
            {
                Rebuild();
            }
        }

        /// <summary>
        /// Lays the text out, one line per '\n', each line centred on the object, and runs every
        /// enabled VertexModifier on each vertex with its character's data.
        /// </summary>
        public void Rebuild()
        {
            dirty = false;
            vertices.Clear();
            CharacterIndices.Clear();

            string text = TextComponent != null ? TextComponent.text : null;
            builtText = text;
            if (string.IsNullOrEmpty(text))
            {
                return;
            }

            Color color = TextComponent.color;
            VertexModifier[] modifiers = GetComponents<VertexModifier>();
            string[] lines = text.Split('\n');
            float top = lines.Length * lineHeight / 2f;

            int index = 0;
            for (int line = 0; line < lines.Length; line++)
            {
                float left = -lines[line].Length * characterWidth / 2f;
                float yTop = top - line * lineHeight;
                float yBottom = yTop - lineHeight;

                for (int c = 0; c < lines[line].Length; c++)
                {
                    float xLeft = left + c * characterWidth;
                    float xRight = xLeft + characterWidth;
                    CharacterData data = new CharacterData(index, progress);

                    AddVertex(new Vector3(xLeft, yTop, 0f), new Vector2(0f, 1f), color, data, modifiers);
                    AddVertex(new Vector3(xRight, yTop, 0f), new Vector2(1f, 1f), color, data, modifiers);
                    AddVertex(new Vector3(xRight, yBottom, 0f), new Vector2(1f, 0f), color, data, modifiers);
                    AddVertex(new Vector3(xLeft, yBottom, 0f), new Vector2(0f, 0f), color, data, modifiers);
                    CharacterIndices.Add(index);
                    index++;
                }
                // The line break is a character of the text too.
                index++;
            }
        }

        private void AddVertex(Vector3 position, Vector2 uv, Color color, CharacterData data, VertexModifier[] modifiers)
        {
            UIVertex vertex = new UIVertex();
            vertex.position = position;
            vertex.uv0 = uv;
            vertex.color = color;

            for (int i = 0; i < modifiers.Length; i++)
            {
                if (modifiers[i].enabled)
                {
                    modifiers[i].Apply(data, ref vertex);
                }
            }
            vertices.Add(vertex);
        }
    }
}
