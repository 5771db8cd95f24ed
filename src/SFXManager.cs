using UnityEngine;
using SimpleJSON;
using System;
using System.Collections.Generic;
using System.IO;

public class SFXManager
{
    public class SFXData
    {
        public string path;
        public float volume;
        public bool loop;
        public float spatialBlend;
        public float maxDistance;
    }
    
    protected SFXManager()
    {
        TextAsset textAsset = Resources.Load<TextAsset>("sounds");
        jClass = new JSONClass();
        if(null != textAsset) {
            JSONNode json = JSON.Parse(textAsset.text);
            if(null != json) jClass = json.AsObject;
        }
    }
    private sealed class SFXManagerCreator
    {
        private static readonly SFXManager instance = new SFXManager();

        public static SFXManager Instance
        {
            get
            {
                return instance;
            }
        }
    }

    public static SFXManager Instance
    {
        get
        {
            return SFXManagerCreator.Instance;
        }
    }

    public void SaveToFile()
    {
        string fileName = "sounds";
#if !UNITY_WEBPLAYER
        if(File.Exists(
            "Assets\\Resources\\" + fileName + ".json"
            ))
        {
            FileStream streamjson = File.Open(
            "Assets\\Resources\\" + fileName + ".json",
            FileMode.Create);
            try
            {
                StreamWriter writer = new StreamWriter(streamjson);
                writer.WriteLine(jClass.ToString());
                writer.Flush();
                streamjson.Close();
            }
            catch (Exception e)
            {
                streamjson.Close();
                Log.Error(e.StackTrace);
            }
        }
        else
            // Do nothing
            return;
#else
#endif
    }

    public SFXData GetValue(string key)
    {
        if(null == jClass[key])
        {
            SetValue(key, "nosound");
        }
        SFXData data = new SFXData();
        if(null != jClass[key] && null != jClass[key]["path"])
        {
            data.path = (string)jClass[key]["path"];
            try
            {
                if(null != jClass[key]["volume"])
                {
                    data.volume = jClass[key]["volume"].AsFloat;
                    if(data.volume > 1f) data.volume = 1f;
                }
                
                if(null != jClass[key]["loop"])
                {
                    data.loop = jClass[key]["loop"].AsBool;
                }
                if(null != jClass[key]["spatialBlend"])
                {
                    data.spatialBlend = jClass[key]["spatialBlend"].AsFloat;
                }
                if(null != jClass[key]["maxDistance"])
                {
                    data.maxDistance = jClass[key]["maxDistance"].AsFloat;
                }
            }
            catch(Exception)
            {
                data.volume = 0;
            }
        }
        return data;
    }

    public void SetValue(string key, string value)
    {
        if(null == jClass[key])
        {
            Log.Warning("No such key, creating new one: " + key);
            var newJvalue = new SimpleJSON.JSONData(value);
            jClass.Add(key, newJvalue);
        }
        else jClass[key] = value;
    }

    public static void PlaySFX(string KeyName, Transform position = null)
    {
        SFXData data = Instance.GetValue(KeyName);
        if (data.path != null && data.path.Length > 0 && data.path != "nosound")
        {
			Instance.PlaySFXFile(data, position);
        }
    }

    public static void PlayBGM(string KeyName)
    {
        SFXData data = Instance.GetValue(KeyName);
        
        if (data.path != null && data.path.Length > 0 && data.path != "nosound")
        {
            Instance.PlayBGMFile(data.path);
        }
    }

    public static void AddNewPlayBGM(string KeyName)
    {
        SFXData data = Instance.GetValue(KeyName);
        
        if (data.path != null && data.path.Length > 0 && data.path != "nosound")
        {
            Instance.AddNewPlayBGMFile(data.path);
        }
    }

    private bool isEffectPlaying(string name, int maxCounterEffect)
    {
        while (isEffectPlaying()) { }

        int count = 0;
        foreach (sfxEfectdata item in sfxEfectstarted)
        {
            if (name == item.name)
            {
                count++;
            }
        }
        return count >= maxCounterEffect;
    }

    private void SetEffectPlaying(string name, float EffectTime)
    {
        float now = Time.unscaledTime;
        sfxEfectstarted.Add(new sfxEfectdata(name, (now + EffectTime)));
        while (isEffectPlaying()) { }
    }

    private bool isEffectPlaying()
    {
        foreach (sfxEfectdata item in sfxEfectstarted)
        {
            float now = Time.unscaledTime;
            if (now > item.EffectTime)
            {
                sfxEfectstarted.Remove(item);
                return true;
            }
        }
        return false;
        
    }

    public float GetMusicVolume()
    {
        if (PlayerPrefs.HasKey("SFXMusicVolume"))
        {
            return PlayerPrefs.GetFloat("SFXMusicVolume");
        }
        else
            return 0.2f;
    }

    public float GetSoundVolume()
    {
        if(PlayerPrefs.HasKey("SFXVolume"))
        {
            return PlayerPrefs.GetFloat("SFXVolume");
        }
        else 
            return 1f;
    }

    public void SetMusicVolume(float volume)
    {
        PlayerPrefs.SetFloat("SFXMusicVolume", volume);
        SetBGMvolume(volume);
    }

    public void SetSoundVolume(float volume)
    {
        PlayerPrefs.SetFloat("SFXVolume", volume);
    }

    public void PlaySFXFile(SFXData data, Transform position = null)
    {
        if (data == null) return;
        float volume = GetSoundVolume();
        volume = volume * data.volume;

        AudioClip clip = (AudioClip)Resources.Load(data.path, typeof(AudioClip));
        if (clip == null)
        {
            Log.Error("Sound file:" + data.path +"Not found");
        }
        int maxCounterEffect = 5;
        if (clip != null)
        {
            if(!isEffectPlaying(data.path, maxCounterEffect))
            {
                GameObject self = new GameObject();
                self.name = "PlaySFX: " + clip.name;
                GameObject CameraObject = getCamera();
                if (position != null)
                {
                    self.transform.position = position.position;
                    self.transform.parent = position;
                }
                else if (CameraObject != null)
                {
                    self.transform.position = CameraObject.transform.position;
                    self.transform.parent = CameraObject.transform;
                }
                else
                {
                    Log.Error("SFXManager CameraObject = null");
                    return;
                }
                AudioSource source = self.AddComponent<AudioSource>();
                source.volume = volume;
                if(data.spatialBlend > 0)
                {
                    source.spatialBlend = data.spatialBlend;
                    source.maxDistance = data.maxDistance;
                }

                source.loop = data.loop;
                source.clip = clip;
                source.Play();
                SetEffectPlaying(data.path, clip.length);
                if(!data.loop) UnityEngine.Object.Destroy(self, clip.length);
            }
        }
    }
	public void PlayBGMFile(string musicName)
	{
        if (lastMusic == musicName) return;
		AudioClip clip = (AudioClip)Resources.Load(musicName, typeof(AudioClip));
		if (clip != null)
		{
			GameObject CameraObject = getCamera();
			
			if (CameraObject != null)
			{
				lastMusic = musicName;
				// add a background music audio source to the camera
				if (CameraObject.GetComponent<AudioSource>() == null)
				{
					CameraObject.AddComponent<AudioSource>();
				}
				AudioSource source2 = CameraObject.GetComponent<AudioSource>();
				source2.volume = GetMusicVolume();
				// play the background music on the audiosource
               
				if (source2.clip != clip)
				{
					source2.Stop();
					source2.clip = clip;
					source2.loop = true;
					source2.Play();
				}
			}
			else
			{
                StopBGM();
				Log.Error("SFXManager CameraObject = null");
			}
		}
		else 
		{
			Log.Error("AudioClip " + musicName + " Not Found");
		}
	}

    public void AddNewPlayBGMFile(string musicName)
    {
        if (lastMusic == musicName) return;
        AudioClip clip = (AudioClip)Resources.Load(musicName, typeof(AudioClip));
        if (clip != null)
        {
            GameObject CameraObject = getCamera();

            if (CameraObject != null)
            {
                lastMusic = musicName;
                // add a background music audio source to the camera
                AudioSource source2 = CameraObject.AddComponent<AudioSource>(); 
                source2.volume = GetMusicVolume();
                // play the background music on the audiosource

                if (source2.clip != clip)
                {
                    source2.Stop();
                    source2.clip = clip;
                    source2.loop = true;
                    source2.Play();
                }
            }
            else
            {
                StopBGM();
                Log.Error("SFXManager CameraObject = null");
            }
        }
        else
        {
            Log.Error("AudioClip " + musicName + " Not Found");
        }
    }

    public void StopBGM()
    {
        lastMusic = string.Empty;
        var Cameras = UnityEngine.Object.FindObjectsOfType(typeof(Camera)) as Camera[];
        foreach (var item in Cameras)
        {
            if (null != item.gameObject && null != item.gameObject.GetComponent<AudioSource>())
            {
                foreach (AudioSource source in item.gameObject.GetComponents<AudioSource>())
                {
                    source.Stop();
                    source.clip = null;
                }
            }
        }
    }

    public void SetBGMvolume(float volume)
    {
        var Cameras = UnityEngine.Object.FindObjectsOfType(typeof(Camera)) as Camera[];
        foreach(var item in Cameras)
        {
            if(null != item.gameObject && null != item.gameObject.GetComponent<AudioSource>()) {
                foreach (AudioSource source in item.gameObject.GetComponents<AudioSource>())
                {
                    source.volume = volume;
                }
            }
        }
    }

    public GameObject getCamera()
    {
        GameObject CameraObject = null;
        if (Camera.main != null && Camera.main.gameObject != null)
        {
            CameraObject = Camera.main.gameObject;
            if (CameraObject.GetComponent<AudioListener>() == null)
            {
                CameraObject = null;
            }
        }
        if (CameraObject == null)
        {
            var Cameras = UnityEngine.Object.FindObjectsOfType(typeof(Camera)) as Camera[];
            foreach (var item in Cameras)
            {
                if (null != item && null != item.gameObject && null != item.gameObject.GetComponent<AudioListener>())
                {
                    CameraObject = item.gameObject;
                    break;
                }
            }
        }

        if (CameraObject == null)
        {
            Log.Error("CameraObject = null");
        }
        return CameraObject;
   
    }


    private JSONClass jClass;
    private List<sfxEfectdata> sfxEfectstarted = new List<sfxEfectdata>();
    private string lastMusic = string.Empty;

    private struct sfxEfectdata
    {
        public string name;
        public float EffectTime;
        public sfxEfectdata(string _name, float _EffectTime)
        {
            this.name = _name;
            this.EffectTime = _EffectTime;
        }
    }
}
