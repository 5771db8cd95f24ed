/*
 * Supplies a default helper character description. Because of ExecuteInEditMode, Update also runs
 * in the editor and rebuilds both fields whenever either is null, so the helper is filled in
 * without a manual setup step.
 */
using System;
using UnityEngine;


[ExecuteInEditMode]
public class HelperData : MonoBehaviour {

    [SerializeField]
    public CharacterBuildModel helperBuildModel;
    [SerializeField]
    public ParamsStruct HelperParams;

    void Update () {
		if(helperBuildModel == null || HelperParams == null)
        {
            InitHelperBuildModel();
        }
    }


    /// <summary>
    /// Replaces both objects, not just the missing one. It builds a Stormtrooper-class character
    /// tagged Player with face and hair ID 1, the three Stormtrooper skills, fixed weapon and
    /// armour asset names, an empty active item list and mainPlayer set to false. The head colour
    /// is random on every call, with each channel taken from UnityEngine.Random.value in the range
    /// 0 to 1.
    /// </summary>
    public void InitHelperBuildModel()
    {
        HelperParams = new ParamsStruct();
        helperBuildModel = new CharacterBuildModel();
        helperBuildModel.charType = CharacterBuildModel.CharType.Character;
        helperBuildModel.tag = "Player";
        helperBuildModel.faceId = 1;
        helperBuildModel.headColor = new Color(UnityEngine.Random.value, UnityEngine.Random.value, UnityEngine.Random.value);
        helperBuildModel.hairId = 1;
        helperBuildModel.name = "Noname friend";
        helperBuildModel.weaponName_1 = "pistol_1";
        helperBuildModel.weaponName_2 = "winch_1";
        helperBuildModel.armorName = "Armor_29";
        helperBuildModel.activeItems = new System.Collections.Generic.List<string>();
        helperBuildModel.className = ClasesStateEnum.Stormtrooper;
        helperBuildModel.skill1 = Skills.Stormtrooper_T1;
        helperBuildModel.skill2 = Skills.Stormtrooper_T2;
        helperBuildModel.skill3 = Skills.Stormtrooper_T3;
        helperBuildModel.mainPlayer = false;
    }
}
