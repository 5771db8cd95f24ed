using UnityEngine;

/// <summary>
/// playback states
/// </summary>
public enum MP_MusicPlaybackState {
	/// <summary>
	/// Stopped is 0, so an unset state reads as Stopped.
	/// </summary>
	Stopped,
	Playing,
	Paused,
	MPMInterrupted,
	SeekingForward,
	SeekingBackward,

}
