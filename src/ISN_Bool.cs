/*
 * Two-value flag where Yes is 0, so the default is Yes.
 */
using UnityEngine;

public enum ISN_Bool  {
	Yes,
	No
}
