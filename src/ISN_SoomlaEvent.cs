/*
 * Event stages start at 1, so value 0 names no member.
 */
using UnityEngine;


public enum ISN_SoomlaEvent  {
	STARTED = 1,
	FINISHED = 2,
	CANCELLED = 3,
	FAILED  = 4
}
