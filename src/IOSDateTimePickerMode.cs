/*
 * Picker modes numbered from Time 1, so value 0 names no member.
 */
using UnityEngine;

public enum IOSDateTimePickerMode {
	[HideInInspector]
	Time = 1,
	[HideInInspector]
	Date,
	[HideInInspector]
	DateAndTime,
	[HideInInspector]
	CountdownTimer,
}
