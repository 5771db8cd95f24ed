/*
 * Named UI group holding the selected texture, color and material indices. All three start at 0
 * and are public, so they can be changed directly.
 */
namespace CharacterCustomization
{
    public class UIGroupSlot
    {
        private string name;

        public int textureIndex;
        public int colorIndex;
        public int materialIndex;

        public UIGroupSlot( string name )
        {
            this.name = name;
            this.textureIndex = 0;
            this.colorIndex = 0;
            this.materialIndex = 0;
        }

        public string Name
        {
            get
            {
                return name;
            }
        }
    }
}
