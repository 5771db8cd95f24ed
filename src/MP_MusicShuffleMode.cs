/*
 * Shuffle modes; Default is 0, which is separate from Off at 1.
 */
using UnityEngine;

public enum  MP_MusicShuffleMode {
	Default,
	Off,
	Songs,
	Albums
}
