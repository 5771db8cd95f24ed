using UnityEngine;

/// <summary>
/// Unload memory interface
/// </summary>
public interface IUnloadMemory {
	///<summary>
	/// Unload memory
	///</summary>
	void Unload();
}
