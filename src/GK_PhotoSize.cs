/*
 * Photo sizes with explicit values: small is 0, normal is 1.
 */
using UnityEngine;

public enum GK_PhotoSize {
	GKPhotoSizeSmall = 0,
	GKPhotoSizeNormal = 1
}
