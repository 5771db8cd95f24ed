/*
 * Requests "game/player-league/get" and, when the reply has data.leage, parses it into
 * networkCache.leage. It splits that value into a league and a group, copies them to the injected
 * CharacterBuildModel, the CharacterBuildModel singleton and the last played character in the save
 * data, and then refreshes the city screen icon if one is found.
 */
using UnityEngine;
using SimpleJSON;
public class WWWGetLeage : BaseCommand
{
	[Inject]
	public CharacterBuildModel charModel{get;set;}

	public override void Execute()
	{
		JSONClass json = new JSONClass ();
		
		dispatcher.Dispatch (EventGlobal.E_Www, new WWWModel ("game/player-league/get", json, result =>
		{
			if(result.jsonNode["errors"] != null){
				Log.Write("Server ERROR:" + result.jsonNode["errors"].ToString(), "");
			}
			else{
				if(result.jsonNode["data"] != null)
				{
					if(result.jsonNode["data"]["leage"] != null)
					{
						// Any exception in this block, including a failed parse, is swallowed, so
						// assignments made before the failing step stay in place.
						try
						{
							Log.Write("eventData.data" + networkCache.leage,"");

							networkCache.leage = int.Parse(result.jsonNode["data"]["leage"].Value);

							Log.Write("eventData.data" + networkCache.leage,"");
							if(charModel!=null){
								// The tens give the league and the units give the group: 23 gives
								// league 2, group 3.
								charModel.currentLeague = networkCache.leage / 10;
								charModel.currentLeagueGroup = networkCache.leage % 10;
							}

							CharacterBuildModel.instance.currentLeague = charModel.currentLeague;
							CharacterBuildModel.instance.currentLeagueGroup = charModel.currentLeagueGroup;
							
							SaveLoadDelete._user.characters[SaveLoadDelete._user.lastPlayedCharacterId].currentLeague = charModel.currentLeague;
							SaveLoadDelete._user.characters[SaveLoadDelete._user.lastPlayedCharacterId].currentLeagueGroup = charModel.currentLeagueGroup;
							
							Log.Write("LEAGUE :" + CharacterBuildModel.instance.currentLeague + " and group:" + CharacterBuildModel.instance.currentLeagueGroup, "color=blue");

							UICityScreenView cityScreen = Object.FindObjectOfType<UICityScreenView>();
							if(cityScreen != null)
							{
								cityScreen.UpdateIcon();
							}
						}
						catch{	}
					}
				}
				else{
					// This is logged only when the data node is missing; a data node without
					// "leage" is ignored without a log.
					Log.Write("---------------------------------------------", "color=red");
					Log.Write("result.jsonNode[data][leage] == null", "color=red");
				}
			}
		}));
	}
}
