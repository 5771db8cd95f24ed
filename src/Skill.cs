/*
 * Common base for skills run as actions: it holds the skill type, cooldown, PVP visibility, tile
 * holds, icon path and icon colour.
 */
using System.Collections.Generic;
using UnityEngine;

public abstract class Skill : Action {

    public enum SkillType {
        Offensive,
        AOEOffensive,
        SelfBuff,
        Summon,
        SummonSkill
    };
	public string skillName = string.Empty;
    public int cooldown;
	public SkillType skillType;

	public bool activeInPVP = true; // Show this skill in PVP
    public List<TileHold> skillForTile = new List<TileHold>();

    public GameObject Lep { get; set; }

    public float rand { get; set; }

    /// <summary>
    /// Built from the runtime type's full name, e.g. AIPlayer_drone_01_Tech_T1_2_Heal gives
    /// Textures/UI/Skills/AIPlayer_drone_01_Tech_T1_2_Heal.
    /// </summary>
    public string GetIconPath
    {
        get
        {
            return "Textures/UI/Skills/" + this.GetType().FullName; 
        }
    }

    public virtual Color32 ColorIcon
    {
        get
        {
            return Color.cyan;
        }
    }

    public Skill( Player player ) : base( player ) {
    }

    [SerializeField]
    private string nameActionPointsForXML;

}
