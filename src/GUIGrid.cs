/*
 * Draws two horizontal and two vertical 2-pixel GUI boxes each frame, which split the screen into
 * a three-by-three grid.
 */
using UnityEngine;

public class GUIGrid : MonoBehaviour 
{
	private float width;
	private float heidht;
	
	private Rect current;
	private Rect rectHeight;
	private Rect rectWidth;
	private GUIStyle style = new GUIStyle();
	
	void Start()
	{
		// Thirds are measured once in Start using integer division, so 1920/3 gives 640 and later
		// screen-size changes are not picked up.
		width = Screen.width/3;
		heidht = Screen.height/3;
		
		rectHeight.size = new Vector2(2, Screen.height);
		rectWidth.size = new Vector2(Screen.width, 2);
	}
	
	void OnGUI()
	{
		// i = 1 and 2 draw only the inner lines at one and two thirds, and the screen edges get
		// none.
		for(int i = 1; i < 3; ++i)
		{
			current = rectWidth;
			current.position = new Vector2(0, heidht*i);
			GUI.Box(current, string.Empty);
			
			current = rectHeight;
			current.position = new Vector2(width*i, 0);
			GUI.Box(current, string.Empty);
		}
	}
}
