using UnityEngine;


/// <summary>
///  Pop up events
/// </summary>
public enum IOSDialogResult  {
	/// <summary>
	/// Values are explicit, 0 to 4; keep them when reordering members.
	/// </summary>
	YES = 0,
	NO  = 1,
	RATED = 2,
	REMIND = 3,
	DECLINED = 4
}
