// Stand-in for Stan's Assets iOS Native iCloud (iCloudManager, iCloudData) and its example component iCloudUseExample: iCloud values are files <data>/iCloud/<key>; every request answers at once.
using System;
using System.IO;
using System.Text;
using UnityEngine;

public class iCloudData
{
    public string key { get; private set; }
    public byte[] bytesValue { get; private set; }
    public string stringValue { get { return bytesValue == null ? null : Encoding.UTF8.GetString(bytesValue); } }
    public bool IsEmpty { get { return bytesValue == null || bytesValue.Length == 0; } }

    public iCloudData(string key, byte[] bytes)
    {
        this.key = key;
        bytesValue = bytes;
    }
}

public class iCloudManager : ISN_Singleton<iCloudManager>
{
    static string PathOf(string key)
    {
        foreach (char c in Path.GetInvalidFileNameChars()) key = key.Replace(c, '_');
        return Path.Combine(Application.persistentDataPath, "iCloud", key);
    }

    public void setString(string key, string val)
    {
        setData(key, Encoding.UTF8.GetBytes(val ?? ""));
    }

    public void setData(string key, byte[] val)
    {
        string path = PathOf(key);
        Directory.CreateDirectory(Path.GetDirectoryName(path));
        File.WriteAllBytes(path, val ?? new byte[0]);
        Console.WriteLine("iCloud: stored '" + key + "' (" + (val == null ? 0 : val.Length) + " bytes)");
    }

    internal iCloudData requestDataForKey(string key)
    {
        string path = PathOf(key);
        byte[] bytes = File.Exists(path) ? File.ReadAllBytes(path) : null;
        Console.WriteLine("iCloud: read '" + key + "' (" + (bytes == null ? "none" : bytes.Length + " bytes") + ")");
        return new iCloudData(key, bytes);
    }
}

// The example component that the game uses: each Get puts the answer in _iCloudData at once (IsEmpty when the key holds nothing).
public class iCloudUseExample : MonoBehaviour
{
    public iCloudData _iCloudData;

    public void GetString(string key)
    {
        _iCloudData = iCloudManager.Instance.requestDataForKey(key);
    }

    public void GetBytes(string key)
    {
        _iCloudData = iCloudManager.Instance.requestDataForKey(key);
    }

    // Uploads the local save of user `key` (User_<key>.gd in the data folder) and its save date (PlayerPrefs "<key>SaveDate").
    public void SetBytes(string key)
    {
        string path = Path.Combine(Application.dataPath, "User_" + key + ".gd");
        if (!File.Exists(path))
        {
            Console.WriteLine("iCloud: no local save to upload for '" + key + "'");
            return;
        }
        iCloudManager.Instance.setData(key, File.ReadAllBytes(path));
        iCloudManager.Instance.setString(key + "SaveDate", PlayerPrefs.GetString(key + "SaveDate"));
    }
}
