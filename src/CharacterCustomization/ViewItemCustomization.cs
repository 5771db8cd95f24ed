/*
 * Serializable set of look options for an item: materials, diffuse and normal textures, and
 * diffuse colors, filled through serialized fields. Only Materials can be replaced from code; the
 * other arrays are returned as they are, not copied.
 */
using UnityEngine;

namespace CharacterCustomization
{
    [System.Serializable()]
    public class ViewItemCustomization
    {
        // Material
        [SerializeField]
        private Material[] materials;

        [SerializeField]
        private Texture2D[] texturesDeffuse;

        [SerializeField]
        private Texture2D[] texturesNormal;

        [SerializeField]
        private Color[] colorsDeffuse;

        /// <summary>
        /// Leaves every array unset; values come from serialization or from the Materials setter.
        /// </summary>
        public ViewItemCustomization()
        { }

        public Material[] Materials
        {
            get
            {
                return materials;
            }
            set
            {
                materials = value;
            }
        }

        public Color[] ColorsDeffuse
        {
            get
            {
                return colorsDeffuse;
            }
        }

        public Texture2D[] TexturesDeffuse
        {
            get
            {
                return texturesDeffuse;
            }
        }

        public Texture2D[] TexturesNormal
        {
            get
            {
                return texturesNormal;
            }
        }
    }
}
