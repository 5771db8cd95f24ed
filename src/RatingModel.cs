/*
 * Scores missions from kills and steps, and keeps the best score per level in the current
 * character's rating lists. Kill values come from enemyRaiting, scaled by mission through
 * OneMurderRating. The public totals murdersCurrentSum, murdersIdealSum and currentStepCount feed
 * the level calculations, and ClearCurrentMurdersAndSteps zeroes them. AddRating and
 * AddIdealRating keep the highest points seen per level.
 */
using UnityEngine;
using System.Collections.Generic;


public class RatingModel
{
	public List<SaveObjectIntInt> ratings = new List<SaveObjectIntInt>();
	public List<SaveObjectIntInt> IdealRatings = new List<SaveObjectIntInt>();
	/// <summary>
	/// Only the first constructed instance sets this; later instances build their own tables but
	/// leave it pointing at the first.
	/// </summary>
	public static RatingModel instance = null;
	public Dictionary<int, int> idealStepCount; // mission, ideal steps count
	public Dictionary<string, int> enemyRaiting;

	public int currentStepCount;
	public int murdersCurrentSum;
	public int murdersIdealSum;
	/// <summary>
	/// Reads CharacterBuildModel.instance, so that instance must already exist. ratings and
	/// IdealRatings share the character's list objects rather than copying them. Dictionary.Add
	/// throws on a repeated key. Keys that differ only in letter case, such as CH_Resident_man_01
	/// and CH_Resident_Man_01, count as distinct.
	/// </summary>
	public RatingModel ()
	{
		if (instance == null) {
			instance = this;
		}

		ratings = CharacterBuildModel.instance.rating;
		IdealRatings = CharacterBuildModel.instance.idealRating;

		enemyRaiting = new Dictionary<string, int> ();
		enemyRaiting.Add ("CH_wom_enemy_01", 100); 
		enemyRaiting.Add ("CH_man_enemy_02", 115);
		enemyRaiting.Add ("CH_man_enemy_01", 150);
		enemyRaiting.Add ("CH_enemywom_04mission_00", 120);
		enemyRaiting.Add ("Enemy_turret", 90);


		enemyRaiting.Add ("Enemy_turret_big_01", 120); 
		enemyRaiting.Add ("Enemy_turret_big_02", 120);
		enemyRaiting.Add ("Enemy_turret_big_03", 120);
		enemyRaiting.Add ("CH_enemy_man_04mission_00", 120);

		enemyRaiting.Add ("CH_enemy_midas01", 135);
		enemyRaiting.Add ("CH_enemywom_04mission_0", 120);
		enemyRaiting.Add ("CH_Midas_01", 135);


		enemyRaiting.Add ("Boss_01", 500);
		enemyRaiting.Add ("Scientist_01", 0);
		enemyRaiting.Add ("CH_nomad01", 150);
		enemyRaiting.Add ("Stormtrooper_Regremat_01", 175);
		enemyRaiting.Add ("CH_midas_01", 150);


		enemyRaiting.Add ("CH_Resident_man_01", 120);
		enemyRaiting.Add ("CH_Resident_Man_01", 120);
		enemyRaiting.Add ("CH_Resident_Wom_01", 120);
		enemyRaiting.Add ("Boss_02", 1200);
		enemyRaiting.Add ("FlyingDrone_01", 200);


		enemyRaiting.Add ("FlyingDrone_02", 200); 
		enemyRaiting.Add ("CH_man_protectorcomplex01", 220);
		enemyRaiting.Add ("Turret_walker_01", 275);
		enemyRaiting.Add ("Turret_walker_02", 275);
		enemyRaiting.Add ("Turret_walker_03", 275);


        // Covers missions 1 to 21 only; the level calculations index this table directly and throw
        // KeyNotFoundException for any other mission.
        idealStepCount = new Dictionary<int, int>();
        idealStepCount.Add(1, 11);
        idealStepCount.Add(2, 13);
        idealStepCount.Add(3, 14);
        idealStepCount.Add(4, 18);
        idealStepCount.Add(5, 19);
        idealStepCount.Add(6, 22);
        idealStepCount.Add(7, 19);
        idealStepCount.Add(8, 35);
        idealStepCount.Add(9, 31);
        idealStepCount.Add(10, 28);
        idealStepCount.Add(11, 26);
        idealStepCount.Add(12, 25);
        idealStepCount.Add(13, 20);
        idealStepCount.Add(14, 25);
        idealStepCount.Add(15, 11);
        idealStepCount.Add(16, 22);
        idealStepCount.Add(17, 25);
        idealStepCount.Add(18, 33);
        idealStepCount.Add(19, 22);
        idealStepCount.Add(20, 20);
        idealStepCount.Add(21, 20);

        murdersCurrentSum = 0;
		murdersIdealSum = 0;
		currentStepCount = 0;
	}

	public void ClearCurrentMurdersAndSteps(){
		murdersCurrentSum = 0;
		murdersIdealSum = 0;
		currentStepCount = 0;
	}




	/// <summary>
	/// Integer division groups missions by tens: missions 1 to 9 multiply by 1, 10 to 19 by 2, and
	/// 20 to 21 by 3. Example: mission 12 with a 150-point enemy gives 2 × 150 = 300.
	/// </summary>
	public int OneMurderRating(int missionNumber, int _enemyRating){
		return (missionNumber/10+1) * _enemyRating;
	}


	/// <summary>
	/// Adds the ideal kill sum, scaled by idealSteps/currentSteps, to the actual kill sum and caps
	/// the result at twice the ideal sum. The step ratio in maxPoints is always 1. Example: mission
	/// 1 has 11 ideal steps; with current 300, ideal 400 and 22 steps, 300 + 400 × 0.5 = 500, under
	/// the 800 cap. With zero steps and a positive ideal sum, the ratio is infinite and the result
	/// is the cap.
	/// </summary>
	public int CalculateLeaderPointOnLevel(int mission){
		
		Log.Write ("murdersCurrentSum" + murdersCurrentSum.ToString ());
		Log.Write ("murdersIdealSum" + murdersIdealSum.ToString ());
		Log.Write ("idealStepCount[mission]" + idealStepCount [mission].ToString ());
		Log.Write ("currentStepCount" + currentStepCount.ToString ());
		float summa = (float)murdersCurrentSum + (float)murdersIdealSum * ((float)idealStepCount [mission] / ((float)currentStepCount));
		float maxPoints = ((float)murdersIdealSum + (float)murdersIdealSum) * ((float)idealStepCount [mission] / (float)idealStepCount [mission]);
		if (summa > maxPoints) {
			summa = maxPoints;
		}
		Log.Write("murders:" + murdersCurrentSum + " steps:" + currentStepCount);
		Log.Write("summary = "+ summa.ToString() + ", maxPoints:" + maxPoints.ToString());
		return (int)summa;
	}
	/// <summary>
	/// Returns twice murdersIdealSum, the same cap the method above uses, truncated to int.
	/// </summary>
	public int CalculateIdealLeaderPointOnLevel(int mission){

		float maxPoints = ((float)murdersIdealSum + (float)murdersIdealSum) * ((float)idealStepCount [mission] / (float)idealStepCount [mission]);
		Log.Write("summary Ideal= "+ maxPoints.ToString());
		return (int)maxPoints;
	}



	/// <summary>
	/// Linear scan by key; GetIndex below uses the same scan and returns -1 when the key is absent.
	/// </summary>
	private bool ContainsKey(List<SaveObjectIntInt> _list,int _key){
		for (int i = 0; i < _list.Count; i++) {
			if (_list [i].key == _key) {
				return true;
			}
		}
		return false;
	}

	private int GetIndex(List<SaveObjectIntInt> _list,int _key){
		for (int i = 0; i < _list.Count; i++) {
			if (_list [i].key == _key) {
				return i;
			}
		}
		return -1;
	}

	private void Add(List<SaveObjectIntInt> _list,int _key,int _value){
		_list.Add (new SaveObjectIntInt(_key,_value));
	}

	/// <summary>
	/// Re-reads the list from CharacterBuildModel.instance so the write lands on the current
	/// character, then keeps only the higher score. Example: a stored 500 stays when 400 is passed
	/// and becomes 600 when 600 is passed.
	/// </summary>
	public void AddRating(int level, int points){
		
		ratings = CharacterBuildModel.instance.rating;
		Log.Write("Level#" + level + " with rating " + points + " and our charname "+ CharacterBuildModel.instance.characterName);
		if (ContainsKey (ratings, level)) {
			int index = GetIndex (ratings, level);
			if (ratings [index].value < points) {
				ratings [index].value = points;		
				CharacterBuildModel.instance.rating = ratings;
			}
		} else {
			Add (ratings, level, points);
			CharacterBuildModel.instance.rating = ratings;
		}
	}

	/// <summary>
	/// Applies the same keep-the-higher rule as AddRating to the character's idealRating list.
	/// </summary>
	public void AddIdealRating(int level, int IdealPoints){

		IdealRatings = CharacterBuildModel.instance.idealRating;
		Log.Write("Level#" + level + " with ideal ratings " + IdealPoints + " and our charname "+ CharacterBuildModel.instance.characterName);

		if (ContainsKey (IdealRatings, level)) {
			int index = GetIndex (IdealRatings, level);

			if (IdealRatings [index].value < IdealPoints) {
				IdealRatings [index].value = IdealPoints;		
				CharacterBuildModel.instance.idealRating = IdealRatings;
			}
		} else {
			Add (IdealRatings, level, IdealPoints);
			CharacterBuildModel.instance.idealRating = IdealRatings;
		}
	}



	/// <summary>
	/// Sums whichever list ratings last pointed at, as set by the constructor or the latest
	/// AddRating.
	/// </summary>
	public int SummRatings(){
		int returned = 0;
		for (int i = 0; i < ratings.Count; i++) {
			returned += ratings [i].value;
		}
		return returned;
	}
}
