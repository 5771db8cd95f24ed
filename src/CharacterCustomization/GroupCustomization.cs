using System;
using UnityEngine;

namespace CharacterCustomization
{
	/// <summary>
	/// Группа элеметов.
	/// </summary>
	[Serializable]
	public class GroupCustomization
	{
		/// <summary>
		/// Наименование.
		/// </summary>
		[SerializeField]
		private string name;

		/// <summary>
		/// Элементы группы.
		/// </summary>
		[SerializeField]
		private int[] items;

		/// <summary>
		/// ID.
		/// </summary>
		[SerializeField]
		private int id = 0;
		
		/// <summary>
		/// Порядок.
		/// </summary>
		[SerializeField]
		private int index;

		/// <summary>
		/// Only the name is set; items stays null until filled by serialization.
		/// </summary>
		public GroupCustomization(string name)
		{ 
			this.name = name;
		}

		/// <summary>
		/// Наименование.
		/// </summary>
		/// <value>The name.</value>
		public string Name
		{ 
			get { return name; }
		}

		/// <summary>
		/// Элементы группы.
		/// </summary>
		/// <value>The items.</value>
		public int[] Items
		{
			get { return items; }
		}

		/// <summary>
		/// Порядок.
		/// </summary>
		/// <value>The index.</value>
		public int Index
		{ 
			get { return index; }
		}
	}
}
