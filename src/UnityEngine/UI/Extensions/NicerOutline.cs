/*
 * Draws an outline behind UI graphics by copying every vertex eight times, shifted by the four
 * diagonals and along both axes, and tinting the copies with the effect color. ModifyMesh copies
 * the mesh into a list, runs ApplyShadow once per offset and writes the enlarged list back. Each
 * property setter marks the graphic's vertices dirty so Unity rebuilds the mesh and runs
 * ModifyMesh again.
 */
using System.Collections.Generic;

namespace UnityEngine.UI.Extensions
{
    [AddComponentMenu("UI/Effects/Extensions/Nicer Outline")]
    public class NicerOutline : BaseMeshEffect
    {
        [SerializeField]
        private Color m_EffectColor = new Color(0f, 0f, 0f, 0.5f);

        [SerializeField]
        private Vector2 m_EffectDistance = new Vector2(1f, -1f);

        [SerializeField]
        private bool m_UseGraphicAlpha = true;



        public Color effectColor
        {
            get
            {
                return m_EffectColor;
            }
            set
            {
                m_EffectColor = value;
                if (graphic != null)
                    graphic.SetVerticesDirty();
            }
        }

        public Vector2 effectDistance
        {
            get
            {
                return m_EffectDistance;
            }
            set
            {
                // Each axis is clamped to the range -600 to 600, so (700, -5) becomes (600, -5).
                // An unchanged value returns early and requests no rebuild.
                if (value.x > 600)
                    value.x = 600;
                if (value.x < -600)
                    value.x = -600;
                if (value.y > 600)
                    value.y = 600;
                if (value.y < -600)
                    value.y = -600;

                if (m_EffectDistance == value)
                    return;

                m_EffectDistance = value;

                if (graphic != null)
                    graphic.SetVerticesDirty();
            }
        }

        public bool useGraphicAlpha
        {
            get
            {
                return m_UseGraphicAlpha;
            }
            set
            {
                m_UseGraphicAlpha = value;
                if (graphic != null)
                    graphic.SetVerticesDirty();
            }
        }

        protected void ApplyShadowZeroAlloc(List<UIVertex> verts, Color32 color, int start, int end, float x, float y)
        {
            // Each call adds at most Count vertices, so doubling Count reserves enough room that
            // Add never reallocates inside the loop.
            var neededCapacity = verts.Count * 2;
            if (verts.Capacity < neededCapacity)
                verts.Capacity = neededCapacity;


            // Only slots start to end are processed. Each vertex's untouched copy is appended to
            // the tail and its own slot becomes the shifted shadow. Because end is fixed before
            // the loop, the appended copies are not revisited in this call.
            for (int i = start; i < end; ++i)
            {
                UIVertex vt = verts[i];
                verts.Add(vt);

                Vector3 v = vt.position;
                v.x += x;
                v.y += y;
                vt.position = v;

                var newColor = color;
                if (m_UseGraphicAlpha)
                {
                    var v2 = verts[i];
                    // verts[i] still holds the original vertex here, so the shadow alpha is scaled
                    // by the source alpha. Effect alpha 128 with vertex alpha 128 gives
                    // 128*128/255 = 64.
                    newColor.a = (byte)((newColor.a * v2.color.a) / 255);
                }
                vt.color = newColor;
                verts[i] = vt;
            }
        }

        protected void ApplyShadow(List<UIVertex> verts, Color32 color, int start, int end, float x, float y)
        {
            var neededCapacity = verts.Count * 2;
            if (verts.Capacity < neededCapacity)
                verts.Capacity = neededCapacity;
            ApplyShadowZeroAlloc(verts, color, start, end, x, y);
        }

        public override void ModifyMesh(VertexHelper vh)
        {
            if (!IsActive())
                return;

            var verts = new List<UIVertex>();
            vh.GetUIVertexStream(verts);

            var text = GetComponent<Text>();

            var scale = 1f;
            // With best-fit text the offset shrinks with the chosen font size:
            // fontSizeUsedForBestFit 20 and resizeTextMaxSize 41 give 20/40 = 0.5, so (1, -1)
            // becomes (0.5, -0.5).
            if (text && text.resizeTextForBestFit)
                scale = (float)text.cachedTextGenerator.fontSizeUsedForBestFit / (text.resizeTextMaxSize - 1);

            var x = effectDistance.x * scale;
            var y = effectDistance.y * scale;

            // Trace with N vertices: after the first call, slots 0 to N-1 are shadows and N to
            // 2N-1 are the originals. Each later call takes that tail as its range and pushes the
            // originals on again. After eight calls the list holds 9N vertices, with the originals
            // last so they draw on top.
            var start = 0;
            var end = verts.Count; 
            ApplyShadow(verts, effectColor, start, verts.Count, x, y);
            start = end;
            end = verts.Count; 
            ApplyShadow(verts, effectColor, start, verts.Count, x, -y);
            start = end;
            end = verts.Count; 
            ApplyShadow(verts, effectColor, start, verts.Count, -x, y);
            start = end;
            end = verts.Count; 
            ApplyShadow(verts, effectColor, start, verts.Count, -x, -y);
            start = end;
            end = verts.Count;
            ApplyShadow(verts, effectColor, start, verts.Count, x, 0);
            start = end;
            end = verts.Count;
            ApplyShadow(verts, effectColor, start, verts.Count, -x, 0);
            start = end;
            end = verts.Count;
            ApplyShadow(verts, effectColor, start, verts.Count, 0, y);
            start = end;
            end = verts.Count;
            ApplyShadow(verts, effectColor, start, verts.Count, 0, -y);

            // The helper's stream is replaced by the expanded triangle list.
            vh.Clear();
            vh.AddUIVertexTriangleStream(verts);
        }
    }
}
