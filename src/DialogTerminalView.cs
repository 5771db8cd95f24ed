/*
 * Holds a terminal dialog's texts, icon and buttons for other code to fill and wire; its load and
 * remove hooks do nothing.
 */
using UnityEngine;
using UnityEngine.UI;

public class DialogTerminalView : BaseView {

	public Text dialogNameText;
	public Text descriptionText;
	public Text answerText;
	public Text turretText;

	public Image icon;
	public Button Answer;
	public Button DisableTurretsButton;
	public Button TakeOverTurretsButton;

	public void LoadView () 
	{
	
	}

	public void RemoveView()
	{
	}
}
