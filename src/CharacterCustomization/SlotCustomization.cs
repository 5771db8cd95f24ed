/*
 * Serializable slot record holding a name, an index and an array of item indices. Only the
 * constructor sets the name; the index and the items come from serialized data.
 */
using UnityEngine;

namespace CharacterCustomization
{
    [System.Serializable()]
    public class SlotCustomization
    {
        /// <summary>
        /// Название слота
        /// </summary>
        [SerializeField]
        private string name;

        /// <summary>
        /// Индекс слота, для сериализации
        /// </summary>
        [SerializeField]
        private int index;

        /// <summary>
        /// Items returns this array itself, not a copy, so callers can change its elements.
        /// </summary>
        [SerializeField]
        private int[] items;

        public SlotCustomization( string name )
        {
            this.name = name;
        }

        public int Index
        {
            get
            {
                return index;
            }
        }

        public string Name
        {
            get
            {
                return name;
            }
        }

        public int[] Items
        {
            get
            {
                return items;
            }
        }
    }
}
