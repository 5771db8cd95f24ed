using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// An empty row of the character list: a free slot creates a character, the trailing row buys a
/// new slot. UISelectCharacterView sets the action; a tap on the row runs it.
/// </summary>
public class SlotView : BaseView {

	public System.Action createNewCharacterAction;

	/// <summary>
	/// The action is read at tap time, so it may be set after the row is loaded.
	/// </summary>
	public void LoadView () {
		GetComponent<Button> ().onClick.RemoveAllListeners ();
		GetComponent<Button> ().onClick.AddListener (() => {
			if (createNewCharacterAction != null)
				createNewCharacterAction ();
		});
	}

	public void RemoveView () {
	}
}
