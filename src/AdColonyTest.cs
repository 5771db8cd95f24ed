/*
 * Sets up OneSignal and AdColony at start and offers a static way to show a rewarded video.
 * PlayAVideo stores the reward callback and mutes music and sound. The finish handler runs the
 * reward only if the ad was shown, then restores the saved volumes. Start must run first so
 * defaultZone is set and the finish handler is registered.
 */
using UnityEngine;

public class AdColonyTest : MonoBehaviour {

	public static AdColonyTest instance;

    public static string defaultZone = string.Empty;
    public static string oneSignalKey = "YOUR_ONESIGNAL_APP_ID";

    static System.Action _reawardedAction;

    static float soundVolume;
    static float musicVolume;

    private void Awake()
    {
        instance = this;
    }
    void Start()
    {
        OneSignal.StartInit(oneSignalKey, null).EndInit();



        // The finish handler is an instance method attached here to the static event, so showing
        // videos depends on this Start having run.
        AdColony.OnVideoFinished = OnVideoFinished;

        defaultZone = "YOUR_ADCOLONY_ZONE_ID";

        // Configure AdColony
        AdColony.Configure(
            "1.2",                                    
            "YOUR_ADCOLONY_APP_ID",                  
            defaultZone
        );
    }

    public static void PlayAVideo(System.Action reawardedAction)
    {
        if (AdColony.IsVideoAvailable(defaultZone))
        {
            Log.Write("Play AdColony Video");
            AdColony.ShowVideoAd(defaultZone);

            // Volumes are saved before muting so OnVideoFinished can put them back.
            _reawardedAction = reawardedAction;

            musicVolume = SFXManager.Instance.GetMusicVolume();
            soundVolume = SFXManager.Instance.GetSoundVolume();

            SFXManager.Instance.SetMusicVolume(0);
            SFXManager.Instance.SetSoundVolume(0);

        }
        else
        {
            Log.Write("Video Not Available");
        }
    }

    public static bool GetIsVideoAwailable()
    {
        return AdColony.IsVideoAvailable(defaultZone);
    }


    void OnVideoFinished(bool ad_was_shown)
    {
        // Both the reward and the volume restore need a pending action; the action is cleared so a
        // repeated finish does nothing more.
        if (_reawardedAction != null)
        {
                if (ad_was_shown)
                    _reawardedAction();
                _reawardedAction = null;

                SFXManager.Instance.SetMusicVolume(musicVolume);
                SFXManager.Instance.SetSoundVolume(soundVolume);
        }
        Log.Write("On Video Finished. It was shown: " + ad_was_shown);
    }
}
