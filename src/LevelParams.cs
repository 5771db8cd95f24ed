using UnityEngine;

[ExecuteInEditMode()]
public class LevelParams : MonoBehaviour
{
	public string level_init_XML_path;//An XML file path within Resources folder(WITHOUT .XML ENDING!)
	// static instance of this class 
	public static LevelParams instance = null;
	// object awake
	void Awake()
	{
		// The last instance to wake wins. ExecuteInEditMode sets this in the editor as well.
		instance = this;
	}
}
