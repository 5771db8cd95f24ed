using UnityEngine;
using SimpleJSON;

/// <summary>
/// Another player reports with E_InitToScene that it has entered the PvP level, sending its character build. When
/// that player is not in this client's level yet, its character is brought in at the deathmatch point of its
/// number, in its slot colour, as LoadLevelCommand does for the players the room listed.
/// </summary>
public class LoadPVPLevel : BaseCommand
{
	private static readonly Color32[] slotColors = { new Color32(0, 128, 255, 255), new Color32(255, 195, 0, 255), new Color32(198, 36, 255, 255), new Color32(255, 69, 0, 255) };

	public override void Execute()
	{
		NetworkingEventJsonModel evt = eventData.data as NetworkingEventJsonModel;
		if (evt == null || evt.PlayerNumber < 1 || evt.PlayerNumber > slotColors.Length)
		{
			Log.Error("LoadPVPLevel: no player number in the event");
			return;
		}

		foreach (Player inLevel in Object.FindObjectsOfType<Player>())
		{
			if (inLevel.NetworkingPlayerNumber == evt.PlayerNumber)
				return;
		}

		PlayerPosition.info_player slot = PlayerPosition.info_player.info_player_deathmatch_1 + (evt.PlayerNumber - 1);
		foreach (GameObject point in GameObject.FindGameObjectsWithTag("info_player_point"))
		{
			PlayerPosition pp = point.GetComponent<PlayerPosition>();
			if (pp == null || pp.InfoPlayer != slot)
				continue;

			CharacterBuildModel model = JSONNode.DeserializeObjectFromJSONNode(evt.data["data"], typeof(CharacterBuildModel)) as CharacterBuildModel;
			model.colorPvp = slotColors[evt.PlayerNumber - 1];
			model.characterPosition = point.transform.position;
			model.rotation = point.transform.rotation.eulerAngles;
			model.mainPlayer = false;
			dispatcher.Dispatch(EventGlobal.E_CreateHelperInScene, model);
			// The used point is switched off, so LoadLevelCommand does not bring the same player in again.
			point.SetActive(false);

			if (model.currentGO == null)
			{
				Log.Error("helperModel.currentGO == NULL");
				return;
			}
			model.currentGO.name = "PVP_Player_" + evt.PlayerNumber;
			model.currentGO.tag = "Enemy";
			Player player = model.currentGO.GetComponent<Player>();
			player.characterBuildModel = model;
			player.NetworkingPlayerNumber = evt.PlayerNumber;
			player.NetworkingPlayer_id = evt.Player_id;
			dispatcher.Dispatch(EventGlobal.E_AddEnemyToList_EnemyPanel, player);
			return;
		}
		Log.Error("LoadPVPLevel: no free deathmatch point for player " + evt.PlayerNumber);
	}
}
