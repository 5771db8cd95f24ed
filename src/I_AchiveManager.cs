using UnityEngine;

/// <summary>
/// achive manager interface
/// </summary>
public interface I_AchiveManager {
	/// <summary>
	/// Sets the achivement - state true
	/// </summary>
	void SetAchivement(Achive passedAchive);

	/// <summary>
	/// Increments the counter.
	/// </summary>
	void IncrementCounter(Achive counterForAchive, int count);

	///<summary>
	/// Resets the counter.
	///</summary>
	void ResetCounter(Achive counterForAchive);
}
