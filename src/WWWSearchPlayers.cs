/*
 * Asks "game/search-players" for opponents, sending the summed rating, the level and the battle
 * rating. It runs only when the cache says the player is logged in. Every reply is forwarded as
 * E_SearchPlayersResult; an "already-connected" error also sends "game/end" first.
 */
using UnityEngine;
using SimpleJSON;

public class WWWSearchPlayers : BaseCommand 
{
	[Inject]
	public RatingModel ratingModel{get;private set;}
	
	[Inject]
	public CharacterBuildModel characterBuildModel{get;private set;}
	
	
	public override void Execute()
	{
		if(!networkCache.isLoginToServer)
		{
			return;
		}
		
		JSONClass json = new JSONClass ();
		
				
		// Out-of-range values become 1 rather than being clamped: a summed rating of 12000 or -5
		// is sent as 1, and so is a level above 100.
		int rating = ratingModel.SummRatings();
		// проверка на фейков с реатингом
		if(rating < 0 || rating > 10000) rating = 1;
		
		int lvl = characterBuildModel.lvl;
		// проверка на фейков с уровнем
		if(lvl < 0 || lvl > 100) lvl = 1;
		

		json.Add("player_rating", new JSONData(rating));
		json.Add("player_level", new JSONData(lvl));
		json.Add("battle_rating", new JSONData(characterBuildModel.battleRating));
		string url = "game/search-players";
		
		dispatcher.Dispatch (EventGlobal.E_Www, new WWWModel (url, json, result => {
			
			if(result.errorResult && result.text.Contains("already-connected"))
			{
				Debug.Log("WWWEndGame");
				// The end request is not awaited, and the search result is still dispatched right
				// after it.
				dispatcher.Dispatch (EventGlobal.E_Www, new WWWModel ("game/end", new JSONClass(), result2 => {}));
			}
			
			dispatcher.Dispatch (EventGlobal.E_SearchPlayersResult, result);
			
		}));
	}
}
