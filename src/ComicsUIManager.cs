using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using System;
using UnityEngine.SceneManagement;

/// <summary>
/// Intro comic screen: plays per-frame sounds, allows skipping and loads the "LevelLoader" scene
/// once the animator reaches its exit state.
/// </summary>
[RequireComponent(typeof(AudioSource))]
public class ComicsUIManager : MonoBehaviour
{
	/// <summary>
	/// One element of clips per comic frame; each frame may drive several audio sources.
	/// </summary>
	[System.Serializable]
	private struct AudioClipComicksFrame 
	{	
		public AudioClipForFrame[] audioFrame;
	}
	[System.Serializable]
	private struct AudioClipForFrame
	{
		public AudioClip clip;
		public ComicsAudioSource audioSource;
		public bool loop;
		/// <summary>
		/// timeWait is the delay before a one-shot, or the repeat period of a looped Action clip;
		/// timeLife caps how long the sound runs.
		/// </summary>
		public float timeWait;
		public float timeLife;
		public ComicsAudioSource stopAudioSource;
	}
	private enum ComicsAudioSource 
	{
		None,
		MusicBackground,
		SoundBackground1,
		SoundBackground2,
		Action
	}
	
	public Button TapButton;
	public Text LoadingText;

	public bool isLoaded = false;
	
	AsyncOperation async;

	public static event System.Action hideComicsEvent;

	[SerializeField]
	[Header("Audio:")]
	private AudioClipComicksFrame[] clips;
	private AudioSource audioSourceMusicBackground;
	private AudioSource audioSourceSoundBackground1;
	private AudioSource audioSourceSoundBackground2;
	private AudioSource audioSourceAction;
	
	private int clipIndex;

	[HideInInspector]
	public bool skip;

	void Awake()
	{
		// Sources are taken by component order: music, background 1, then either background 2 and
		// Action with four sources, or Action alone with three.
		if (GetComponents<AudioSource>().Length == 0)
			return;

		AudioSource[] audioSources = GetComponents<AudioSource>();
		audioSourceMusicBackground = audioSources[0];
		audioSourceSoundBackground1 = audioSources[1];

		if (audioSources.Length == 4) 
		{
			audioSourceSoundBackground2 = audioSources[2];
			audioSourceAction = audioSources[3];
		}
		else
		{
			audioSourceAction = audioSources[2];
		}	
	}

	void OnEnable()
	{
		TapButton.onClick.RemoveAllListeners ();

		// Before loading finishes a tap only skips the animation; afterwards it closes the comic,
		// fires hideComicsEvent once and destroys the screen.
		TapButton.onClick.AddListener (() => {
			if(isLoaded)
			{
				UIManager.instance.GameMenu.SetActive(false);
				UIManager.instance.preloader.SetActive(false);

				if (hideComicsEvent != null)
				{
					hideComicsEvent();
					// The static event is cleared so subscribers are called only once and not kept
					// alive.
					hideComicsEvent = null;
				}
				Destroy(gameObject);
			}
			else
			{
				skip = true;
			
				if(audioSourceAction != null)
					audioSourceAction.Stop();

				GetComponent<Animator>().SetTrigger("Skip");
			}

		});

		StartCoroutine (LoadLevel ());
	}

	IEnumerator LoadLevel()
	{
		// Waits for the animator's "Base Layer.MyExit" state, reached either normally or through
		// the Skip trigger.
		while (GetComponent<Animator>().GetCurrentAnimatorStateInfo (0).nameHash != Animator.StringToHash("Base Layer.MyExit"))
			yield return null;

		Application.LoadLevel("LevelLoader");
	}

	/// <summary>
	/// Called once per comic frame; clipIndex advances even when sound is skipped so later frames
	/// stay aligned with their entries.
	/// </summary>
	private void FrameSounds()
	{
		
		if(skip || audioSourceMusicBackground == null || audioSourceSoundBackground1 == null || audioSourceAction == null || clipIndex >= clips.Length)
		{
			clipIndex ++;
			return;
		}
		
		StopCoroutine(NextClip());
		StartCoroutine(NextClip());
	}

	private IEnumerator NextClip ()
	{
		// Sources are stopped before new clips start, so a frame can end the previous sound and
		// replace it in one step.
		for(int i = 0; i < clips[clipIndex].audioFrame.Length; i ++)
		{
			if(clips[clipIndex].audioFrame[i].stopAudioSource != ComicsAudioSource.None)
				StopAudioSource(clips[clipIndex].audioFrame[i].stopAudioSource);

			if(clips[clipIndex].audioFrame[i].audioSource == ComicsAudioSource.Action)
			{
				if(clips[clipIndex].audioFrame[i].loop)
				{
					float currentTime = 0f;
					// Replays the clip every timeWait seconds until the accumulated time reaches
					// timeLife; a timeLife of zero plays it once.
					while(true)
					{
						audioSourceAction.clip = clips[clipIndex].audioFrame[i].clip;
						audioSourceAction.Play ();
						if(clips[clipIndex].audioFrame[i].timeLife > 0f && currentTime < clips[clipIndex].audioFrame[i].timeLife)
							yield return new WaitForSeconds (clips[clipIndex].audioFrame[i].timeWait);
						else
							yield break;
						currentTime += clips[clipIndex].audioFrame[i].timeWait;
					}
				}
				else
				{
					if(clips[clipIndex].audioFrame[i].timeWait > 0f)
						yield return new WaitForSeconds (clips[clipIndex].audioFrame[i].timeWait);

					if(clips[clipIndex].audioFrame[i].clip != null)
						audioSourceAction.PlayOneShot (clips[clipIndex].audioFrame[i].clip);

					if(clips[clipIndex].audioFrame[i].timeLife > 0f)
					{
						yield return new WaitForSeconds (clips[clipIndex].audioFrame[i].timeLife);
						audioSourceAction.Stop ();
					}
				}
			}
			else if(clips[clipIndex].audioFrame[i].audioSource == ComicsAudioSource.SoundBackground1)
			{
				// Loop is only ever switched on here, so a source stays looping for later clips
				// once set.
				if(clips[clipIndex].audioFrame[i].loop)
					audioSourceSoundBackground1.loop = true;

				audioSourceSoundBackground1.clip = clips[clipIndex].audioFrame[i].clip;
				audioSourceSoundBackground1.Play ();
			}
			else if(clips[clipIndex].audioFrame[i].audioSource == ComicsAudioSource.SoundBackground2)
			{
				if(clips[clipIndex].audioFrame[i].loop)
					audioSourceSoundBackground2.loop = true;

				audioSourceSoundBackground2.clip = clips[clipIndex].audioFrame[i].clip;
				audioSourceSoundBackground2.Play ();
			}
			
		}
		clipIndex ++;
	}

	void StopAudioSource(ComicsAudioSource source)
	{
		if(source == ComicsAudioSource.None)
			return;

		switch(source)
		{
		case ComicsAudioSource.Action:
			audioSourceAction.Stop ();
			break;
		case ComicsAudioSource.SoundBackground1:
			audioSourceSoundBackground1.Stop ();
			break;
		case ComicsAudioSource.SoundBackground2:
			audioSourceSoundBackground2.Stop ();
			break;
		case ComicsAudioSource.MusicBackground:
			audioSourceMusicBackground.Stop ();
			break;
		}
	}
}
