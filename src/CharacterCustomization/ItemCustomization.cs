using System;
using UnityEngine;
using UnityEngine.UI;

namespace CharacterCustomization
{
	/// <summary>
	/// Класс для подготовки элемета гардероба.
	/// </summary>
	[Serializable]
	public class ItemCustomization 
	{
		#region Private

		/// <summary>
		/// Имя.
		/// </summary>
		[SerializeField]
		private string name;

		/// <summary>
		/// Порядок.
		/// </summary>
		[SerializeField]
		private int index;

		/// <summary>
		/// Группа.
		/// </summary>
		[SerializeField]
		private string group;

		/// <summary>
		/// Часть тела.
		/// </summary>
		[SerializeField]
		private string part;

		/// <summary>
		/// Полоска.
		/// </summary>
		[SerializeField]
		private string slot;

		/// <summary>
		/// Сздан контрол.
		/// </summary>
		[SerializeField]
		private bool gameObjectInit;

		/// <summary>
		/// This is an auto-property, so the SerializeField on it does not cause its value to be
		/// saved.
		/// </summary>
		[SerializeField]
		private bool objectInit { get; set; }

		/// <summary>
		/// Объект элемента.
		/// </summary>
		[SerializeField]
		private GameObject itemObject;

		/// <summary>
		/// ID.
		/// </summary>
		[SerializeField]
		private int id;

		/// <summary>
		/// Старый ID.
		/// </summary>
		[SerializeField]
		private int idOld;

		#endregion

		#region Public

		/// <summary>
		/// Иконка.
		/// </summary>
		public Image icon;

		#endregion

		#region Properties

		/// <summary>
		/// Иконка.
		/// </summary>
		/// <value>The icon.</value>
		public Image Icon
		{
			get { return icon; }
		}

		/// <summary>
		/// Имя.
		/// </summary>
		/// <value>The name.</value>
		public string Name
		{ 
			get { return name; }
		}

		/// <summary>
		/// Порядок.
		/// </summary>
		/// <value>The index.</value>
		public int Index
		{ 
			get { return index; }
		}

		/// <summary>
		/// Часть тела.
		/// </summary>
		/// <value>The part.</value>
		public string Part
		{
			get { return part; }
		}

		/// <summary>
		/// Полоска.
		/// </summary>
		/// <value>The slot.</value>
		public string Slot
		{
			get { return slot; }
		}

		/// <summary>
		/// Группа.
		/// </summary>
		/// <value>The group.</value>
		public string Group
		{
			get { return group; }
		}

		/// <summary>
		/// Объект элемента меша.
		/// </summary>
		/// <value>The skinned mesh.</value>
		public SkinnedMeshRenderer SkinnedMesh{ get; set; }

		/// <summary>
		/// Настройки для элемента.
		/// </summary>
		/// <value>The view.</value>
		[Header("View:")]
		[SerializeField]
		private ViewItemCustomization view;
		public ViewItemCustomization View
		{ 
			get { return view; }
		}

		/// <summary>
		/// Ссылка на объект элемента.
		/// </summary>
		/// <value>The item object.</value>
		public GameObject ItemObject
		{
			get { return itemObject; }
		}

		#endregion

		#region Item

		/// <summary>
		/// Stays empty unless set in the inspector; Init does not set it.
		/// </summary>
		[Header("Item:")]
		/// <summary>
		/// Путь к звуку при нажатии.
		/// </summary>
		[SerializeField]
		private string pathResource = string.Empty;

		#endregion

		/// <summary>
		/// A null viewMaterial keeps the existing view materials, and a null view is replaced by an
		/// empty one.
		/// </summary>
		public void Init(string name, string group, string part, string slot, GameObject itemObject, Material viewMaterial)
		{
			this.name = name;
			this.group = group;
			this.part = part;
			this.slot = slot;
			this.itemObject = itemObject;

			if (view == null)
			{
				view = new ViewItemCustomization();
			}

			if (viewMaterial != null)
			{
				view.Materials = new Material[1];
				view.Materials[0] = viewMaterial;
			}
		}
	}
}
