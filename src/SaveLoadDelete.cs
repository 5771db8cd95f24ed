/*
 * Keeps the current User in a static field and moves it to and from a file named User_<name>.gd in
 * the platform's data folder. Each write also stamps the save time in PlayerPrefs. It also keeps
 * PlayerPrefs entries for the last HP save date of the last played character and for a recover
 * flag.
 */
using UnityEngine;
using System;
using System.IO;

public class SaveLoadDelete
{
	public static User _user = new User();

	private static string path = string.Empty;

	public static float AddedHP = 0;
	
	
	public static DateTime LastSavedDate
	{
		get 
		{
			// The key includes the last played character's name, so each character has its own
			// date. An absent or unreadable value gives the default DateTime.
			string dateStr = PlayerPrefs.GetString("LastSavedHPDate" + _user.characters[_user.lastPlayedCharacterId].characterName, string.Empty);
			if(dateStr == string.Empty)
			{
				return new DateTime();
			}
			try
			{
				return Convert.ToDateTime(dateStr);
			}
			catch(Exception ex)
			{ 
				Log.Write(ex.ToString());
				return new DateTime();
			}
	}

		set 
		{
			// Storing a new date also resets AddedHP to 0.
			AddedHP = 0;
			PlayerPrefs.SetString("LastSavedHPDate" + _user.characters[_user.lastPlayedCharacterId].characterName, value.ToString());
			PlayerPrefs.Save();
		}
	}

	public static bool iNeedRecover
	{
		get 
		{
			int res = PlayerPrefs.GetInt("iNeedRecover",0);
			if(res == 0)
			{
				return false;
			}
			else
			{
				return true;
			}
		}

		set 
		{
			// The value is written only when a CharacterBuildModel instance exists with
			// maxLvlToPlay above 1. Otherwise the assignment is dropped and the stored flag stays
			// as it was.
			if(CharacterBuildModel.instance != null && CharacterBuildModel.instance.maxLvlToPlay > 1)
			{
				if (value == true)
				{
					PlayerPrefs.SetInt("iNeedRecover",1);
				}
				else
				{
					PlayerPrefs.SetInt("iNeedRecover",0);
				}
				PlayerPrefs.Save();
			}
		}
	}

	public static void Save(string name)
	{
		File.WriteAllText(GetPatch() + "/User_" + name + ".gd", _user.getData());
		SaveLocalDate();
		PlayerPrefs.SetString("UserName", _user.name);
		PlayerPrefs.Save();
	}

	private static void SaveThread(System.Object name)
	{
		Log.Write("SAVE HP = " + _user.characters[_user.lastPlayedCharacterId].HP);
		File.WriteAllText(path + "/User_" + (string)name + ".gd", _user.getData());
	}
	
	
	public static void Load(string name)
	{
		if(File.Exists(GetPatch()+ "/User_" + name + ".gd"))
		{
			FileStream fs = File.Open(GetPatch()+ "/User_" + name + ".gd", FileMode.Open);
			StreamReader sr = new StreamReader(fs);
			string usrData = null;
			// Only the first line of the file is passed to User.
			usrData = sr.ReadLine();
			_user = new User(usrData);
			sr.Close();
			fs.Close();
			
			Log.Write("/User_" + name + ".gd");
		}
	}

	public static void SaveBytes(string name, byte[] bytes)
	{
		string path = GetPatch() + "/User_" + name + ".gd";
		File.WriteAllBytes(path, bytes);
		SaveLocalDate();
	}
	
	
	public static string GetPatch()
	{
		// Other platforms use Application.dataPath, while Android and iOS use persistentDataPath.
		string path = Application.dataPath;
	
		if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer) 
		{
			path = Application.persistentDataPath;
		}
		return path;
	}

	private static void SaveLocalDate()
	{
		// Stamp is year, month, day, hour, minute (yyyyMMddHHmm, as CompareDateCommand reads it), e.g.
		// 2024-03-05 14:07:09 gives "202403051407".
		PlayerPrefs.SetString(_user.name + "SaveDate", DateTime.Now.Year.ToString("d4") + DateTime.Now.Month.ToString("d2") + DateTime.Now.Day.ToString("d2") + DateTime.Now.Hour.ToString("d2") + DateTime.Now.Minute.ToString("d2"));
		PlayerPrefs.Save();
	}
}
