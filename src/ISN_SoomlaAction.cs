/*
 * Social actions numbered 0 to 4, with UPDATE_STATUS as the default.
 */
using UnityEngine;


public enum ISN_SoomlaAction  {
	UPDATE_STATUS,
	UPDATE_STORY,
	UPLOAD_IMAGE,
	GET_CONTACTS,
	GET_FEED
}
