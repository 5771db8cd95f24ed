using UnityEngine;

/// <summary>
/// Perform progress.
/// </summary>
public enum PerformProgress
{
	/// <summary>
	/// None is 0 and comes before Enter, Update and Exit.
	/// </summary>
	None,
	Enter ,
	Update,
	Exit
	
}
