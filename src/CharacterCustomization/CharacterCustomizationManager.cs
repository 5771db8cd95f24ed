/*
 * Builds gender-specific Resources paths for character customization assets and, on Awake, may
 * load a base prefab into the slot group. Assigning an item either defers to the base manager,
 * when the item has an object, or applies the item's first material to its slot.
 */
using UnityEngine;
using UnityEngine.Analytics;

namespace CharacterCustomization {
    /// <summary>
    /// Component provides controlling of customization model on scene.
    /// </summary>
    public class CharacterCustomizationManager : CustomizationManager {
        #region pathToResource
        protected const string pathToResource = "Prefabs/Character/Customization/";
        protected const string folderHair = "Hair/";
		protected const string folderFace = "Face/";
		protected const string folderHumman = "Humman/";
		protected const string folderSint = "Sint/";
		protected const string folderCorporation = "Corporation/";
		/// <summary>
		/// Resolves to "Woman" only for GenderState.Woman; every other gender value maps to "Man",
		/// and every path property below is built from it.
		/// </summary>
		protected string folder
		{
			get { return gender == GenderState.Woman ? "Woman" : "Man"; }
		}
		public string PathToResource
		{ get { return pathToResource + folder + "/"; } }
		/// <summary>
		/// For a woman this gives "Prefabs/Character/Customization/Woman/Hair/"; the Face,
		/// Corporation and nested Sint and Humman paths follow the same pattern.
		/// </summary>
		public string PathToResourceHair
		{ get { return pathToResource + folder + "/" + folderHair; } }
		public string PathToResourceFace
		{ get { return pathToResource + folder + "/" + folderFace; } }
		public string PathToResourceFaceSint
		{ get { return PathToResourceFace + folderSint; } }
		public string PathToResourceFaceHumman
		{ get { return PathToResourceFace + folderHumman; } }
		public string PathToResourceCorporation
		{ get { return PathToResource + folderCorporation; } }
		#endregion

        #region fields serialized in inspector
        [SerializeField, Header("CharacterCustomizationManager:")]
        protected GenderState gender;
        public GameObject hairGO;

        #endregion

        #region MonoBahaviour implementation
        protected override void Awake() 
        {
            // The base Awake runs first, so the dbContext checked next is prepared before a config
            // load is attempted.
            base.Awake();
            if( !dbContext.createError && randomOnAwake ) {
                RandomConfig();
            }
        }
        #endregion

        #region Overridden methods

        protected override void RandomConfig()
        {
            // For a man this loads "Prefabs/Character/Customization/Man/BaseMan".
            string prefab = pathToResource + folder + "/" + "Base" + folder;
            var baseGO = Resources.Load(prefab, typeof(GameObject)) as GameObject;
            SetSlotGroupPrefab(baseGO);
            animator.Rebind();
        }
		public override void SetSlotItem(string slot, CharacterCustomization.ItemCustomization item)
		{
            if(item == null) return;
            if (item.ItemObject != null)
			{
				base.SetSlotItem(slot, item);
			}
            else if (item.View.Materials.Length > 0)
			{
				// Items without an object fall back to their first material, keyed by item.Slot
				// rather than the slot argument; an item with neither an object nor a material
				// changes nothing.
				SetSlotMaterial(item.Slot, item.View.Materials[0]);
			}
		}
        /// <summary>
        /// Empty override: clearing a slot leaves the model unchanged and does not call the base.
        /// </summary>
        public override void SlotClear(string slot)
        {
        }
        #endregion
    }
}
