/*
 * Shows the player's chosen avatar and lets a click act on the current player's tile. Start loads
 * the sprite once from Resources, using the name that CharacterAvatar.Get returns for the
 * character build. Update caches the main player and swallows null and destroyed-object errors.
 * DoubleClick does its work only during a user player's turn whose action buffer is empty.
 */
using UnityEngine;

using UnityEngine.UI;

public class UserPlayerAvatar : MonoBehaviour {
	GameObject thisPlayer;
	public GameObject PlayerAvatar;
	bool one_click = false;
	float timer_for_double_click;
	float delay = 0.4f;
	public delegate void OnDoubleClick ();
	public static event OnDoubleClick onDoubleClick;

	void Start () {
        PlayerAvatar.GetComponent<Image>().sprite = Resources.Load<Sprite>("Textures/UI/Avatars/characters_avatars/" + CharacterAvatar.Get(CharacterBuildModel.instance));
    }
	
	// Update is called once per frame
	void Update () {
		try {
			try {
				if (thisPlayer == null) {
					thisPlayer = TurnManager.instance.GetMainPlayer ();
				}  
				if (one_click && (Time.time - timer_for_double_click > delay)) {
					one_click = false; 
				}
			}
			catch (System.NullReferenceException e) {
				
			}
		}  catch(MissingReferenceException e ){

		}
	}

	public void DoubleClick(){
		SFXManager.PlaySFX ("UIpressNeutral");
		// The tile's Down call and the global event dispatch both run before onDoubleClick, so
		// subscribers see the state after both. The event is skipped when nobody has subscribed.
		if (TurnManager.instance.GetCurrPlayer ().GetComponent<UserPlayer>() != null && TurnManager.instance.GetCurrPlayer().actionsManager.actionsBuffer.Count == 0) {
			MapManager.instance.IngameObjectToTile (TurnManager.instance.GetCurrPlayer ()).Down (true, true);
			MainContextView.DispatchStrangeEvent (EventGlobal.E_CheckParallelWorldActivation);

			if (onDoubleClick != null)
				onDoubleClick ();
		}
	}
}
