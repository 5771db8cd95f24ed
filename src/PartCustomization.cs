using System;
using UnityEngine;

/// <summary>
/// Часть тела.
/// </summary>
[Serializable]
public class PartCustomization
{
	/// <summary>
	/// Наименоание.
	/// </summary>
	[SerializeField]
	private string name;

	/// <summary>
	/// Порядок.
	/// </summary>
	[SerializeField]
	private int index;

    /// <summary>
    /// Группы.
    /// </summary>
    [SerializeField]
    private int[] items;

    /// <summary>
    /// Only the name is set; index and items come from serialization.
    /// </summary>
    public PartCustomization(string name)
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
    /// Порядок.
    /// </summary>
    /// <value>The index.</value>
    public int Index
    {
        get { return index; }
    }
}
