/*
 * Serves skill visual-effect prefabs by resource path and fills a player's skill slots from
 * numeric skill IDs. Each GameObject property calls Resources.Load on a fixed path on every read
 * and casts the result to GameObject. On a null result it reports through Log.Error and still
 * returns the null, so callers get null when the asset is missing or is not a GameObject. Nothing
 * is cached and the properties share no state, so they can be read in any order. InsertSkillToSlot
 * is static and independent of the lookups: it maps an ID to a new PlayerSkill and writes it into
 * the player's skill array.
 */
using UnityEngine;
using UnityEngine.UI;
 
/// <summary>
/// Component holding one Inspector icon and a long set of read-only prefab lookups. The lookups
/// read no instance fields, but as instance properties they can only be reached through a
/// SkillsManager reference.
/// </summary>
public class SkillsManager : MonoBehaviour
{

    /// <summary>
    /// Header only labels the field below in the Inspector. Nothing in this class assigns
    /// broken_armor, so its value comes from the Inspector or from other code.
    /// </summary>
    [Header("Icons:")]
    public Sprite broken_armor;

    /// <summary>
    /// Each read makes a fresh Resources.Load call with a path relative to a Resources folder and
    /// without a file extension. Nothing is kept between reads, so a caller that spawns this prefab
    /// often can hold on to the returned reference.
    /// </summary>
    public GameObject Mine { get {
            // The as cast gives null both when no asset exists at the path and when the asset
            // there is not a GameObject, so either case reaches the error branch.
            var res = Resources.Load("Prefabs/VFX/Skills/Psy/NeutronCollapse_FINAL") as  GameObject;
            if (res == null)
            {
                // Logging does not stop the getter; null is still returned. A caller that passes
                // the result on, for example to Object.Instantiate, has to check for null first.
                Log.Error("Resources.Load - ERROR file Prefabs/VFX/Skills/Psy/NeutronCollapse_FINAL");
            }
            return res; } }
        
    public GameObject MineExplosion { get {
            var res = Resources.Load("Prefabs/VFX/Skills/Psy/NeutronCollapse_explosion_FINAL") as  GameObject;
            if (res == null)
            {
                // Unlike most lookups here, the message is the bare path without the
                // "Resources.Load - ERROR file" prefix, so a log filter on that prefix will not
                // catch this failure.
                Log.Error("Prefabs/VFX/Skills/Psy/NeutronCollapse_explosion_FINAL");
            }
            return res; } }
    
    /// <summary>
    /// Third file of the NeutronCollapse set with Mine and MineExplosion. Each of the three is
    /// loaded on its own, so one missing file leaves the other two getters working.
    /// </summary>
    public GameObject MineExplosionHit { get {
            var res = Resources.Load("Prefabs/VFX/Skills/Psy/NeutronCollapse_hit_FINAL") as  GameObject;
            if (res == null)
            {
                Log.Error("Resources.Load - ERROR file Prefabs/VFX/Skills/Psy/NeutronCollapse_hit_FINAL");
            }
            return res; } }

    /// <summary>
    /// Same load, check and return steps as the lookups above. Moving or renaming the asset means
    /// updating both the load string and the logged string, which are separate literals.
    /// </summary>
    public GameObject NeiroControlVFX { get {
            var res = Resources.Load("Prefabs/VFX/Skills/Psy/NeiroControlVFX") as  GameObject;
            if (res == null)
            {
                Log.Error("Resources.Load - ERROR file Prefabs/VFX/Skills/Psy/NeiroControlVFX");
            }
            return res; } }
    
    /// <summary>
    /// Loads from the PsyGuardian/CriticalMass subfolder. CritMass and CritMassExplosion further
    /// down load other assets directly under Psy.
    /// </summary>
    public GameObject CriticalMass { get {
            var res = Resources.Load("Prefabs/VFX/Skills/Psy/PsyGuardian/CriticalMass/CriticalMass_FINAL") as  GameObject;
            if (res == null)
            {
                Log.Error("Resources.Load - ERROR file Prefabs/VFX/Skills/Psy/PsyGuardian/CriticalMass/CriticalMass_FINAL");
            }
            return res; } }

    /// <summary>
    /// Loads the same path as ShockWave, so both properties return the same asset, and a missing
    /// file makes both of them log an error.
    /// </summary>
    public GameObject PsyShockWave { get {
            var res = Resources.Load("Prefabs/VFX/Skills/Psy/ShockWave_FINAL") as  GameObject;
            if (res == null)
            {
                Log.Error("Resources.Load - ERROR file Prefabs/VFX/Skills/Psy/ShockWave_FINAL");
            }
            return res; } }
    
    /// <summary>
    /// Projectile from the PsyGuardian/StasisMass subfolder. The plain StasisMass property below
    /// loads a different asset directly under Psy.
    /// </summary>
    public GameObject PsyStasisMass { get {
            var res = Resources.Load("Prefabs/VFX/Skills/Psy/PsyGuardian/StasisMass/StasisMassProjectile_FINAL") as  GameObject;
            if (res == null)
            {
                Log.Error("Resources.Load - ERROR file Prefabs/VFX/Skills/Psy/PsyGuardian/StasisMass/StasisMassProjectile_FINAL");
            }
            return res; } }
    
    /// <summary>
    /// Explosion file in the same PsyGuardian/StasisMass folder. It is loaded apart from
    /// PsyStasisMass, so a caller that needs both makes two load calls.
    /// </summary>
    public GameObject PsyStasisMassExplosion { get {
            var res = Resources.Load("Prefabs/VFX/Skills/Psy/PsyGuardian/StasisMass/StasisMassExplosion_FINAL") as  GameObject;
            if (res == null)
            {
                Log.Error("Resources.Load - ERROR file Prefabs/VFX/Skills/Psy/PsyGuardian/StasisMass/StasisMassExplosion_FINAL");
            }
            return res; } }

    /// <summary>
    /// This path lies directly under Psy and has no _FINAL suffix, unlike the two PsyStasisMass
    /// lookups above.
    /// </summary>
    public GameObject StasisMass { get {
            var res = Resources.Load("Prefabs/VFX/Skills/Psy/StasisMass") as  GameObject;
            if (res == null)
            {
                Log.Error("Resources.Load - ERROR file Prefabs/VFX/Skills/Psy/StasisMass");
            }
            return res; } }
    
    /// <summary>
    /// Projectile half of the NeutronCapture pair in the PsyMaster folder.
    /// </summary>
    public GameObject NeutronCaptureProjectile { get {
            var res = Resources.Load("Prefabs/VFX/Skills/Psy/PsyMaster/NeutronCapture_projectile_FINAL") as  GameObject;
            if (res == null)
            {
                Log.Error("Resources.Load - ERROR file Prefabs/VFX/Skills/Psy/PsyMaster/NeutronCapture_projectile_FINAL");
            }
            return res; } }
    
    /// <summary>
    /// Loop file paired with NeutronCaptureProjectile. Either getter can return null while the
    /// other succeeds.
    /// </summary>
    public GameObject NeutronCaptureProjectileLoop { get {
            var res = Resources.Load("Prefabs/VFX/Skills/Psy/PsyMaster/NeutronCapture_loop_FINAL") as  GameObject;
            if (res == null)
            {
                Log.Error("Resources.Load - ERROR file Prefabs/VFX/Skills/Psy/PsyMaster/NeutronCapture_loop_FINAL");
            }
            return res; } }

    /// <summary>
    /// One-shot PsyFlash file. PsyFlashLoop below loads the looping file from the same
    /// PsyDestroyer/PsyFlash folder.
    /// </summary>
    public GameObject PsyFlash { get {
            var res = Resources.Load("Prefabs/VFX/Skills/Psy/PsyDestroyer/PsyFlash/PsyFlash_FINAL") as  GameObject;
            if (res == null)
            {
                Log.Error("Resources.Load - ERROR file Prefabs/VFX/Skills/Psy/PsyDestroyer/PsyFlash/PsyFlash_FINAL");
            }
            return res; } }
    /// <summary>
    /// Looping PsyFlash file. It is a separate asset, so the flash and its loop have to be spawned
    /// separately by the caller.
    /// </summary>
    public GameObject PsyFlashLoop { get {
            var res = Resources.Load("Prefabs/VFX/Skills/Psy/PsyDestroyer/PsyFlash/PsyFlash_loop_FINAL") as  GameObject;
            if (res == null)
            {
                Log.Error("Resources.Load - ERROR file Prefabs/VFX/Skills/Psy/PsyDestroyer/PsyFlash/PsyFlash_loop_FINAL");
            }
            return res; } }


    /// <summary>
    /// Loads AllyInomorf_FINAL from its own PsyDestroyer subfolder. The name is used as written in
    /// the asset path.
    /// </summary>
    public GameObject AllyInomorf { get {
            var res = Resources.Load("Prefabs/VFX/Skills/Psy/PsyDestroyer/AllyInomorf/AllyInomorf_FINAL") as  GameObject;
            if (res == null)
            {
                Log.Error("Resources.Load - ERROR file Prefabs/VFX/Skills/Psy/PsyDestroyer/AllyInomorf/AllyInomorf_FINAL");
            }
            return res; } }
    
    
    /// <summary>
    /// PsyInsight and PsyInsightLoop lie directly in the Psy folder rather than in a class
    /// subfolder like PsyFlash.
    /// </summary>
    public GameObject PsyInsight{ get {
            var res = Resources.Load("Prefabs/VFX/Skills/Psy/PsyInsight_FINAL") as  GameObject;
            if (res == null)
            {
                Log.Error("Resources.Load - ERROR file Prefabs/VFX/Skills/Psy/PsyInsight_FINAL");
            }
            return res; } }
    /// <summary>
    /// Looping counterpart of PsyInsight. It follows the same file naming with _loop before _FINAL.
    /// </summary>
    public GameObject PsyInsightLoop { get {
            var res = Resources.Load("Prefabs/VFX/Skills/Psy/PsyInsight_loop_FINAL") as  GameObject;
            if (res == null)
            {
                Log.Error("Resources.Load - ERROR file Prefabs/VFX/Skills/Psy/PsyInsight_loop_FINAL");
            }
            return res; } }


    /// <summary>
    /// First lookup in the Kinekt tree. The path segments, including the lowercase macroDeformation
    /// folder, must match the folder and file names as written.
    /// </summary>
    public GameObject Macrodeformation { get {
            var res = Resources.Load("Prefabs/VFX/Skills/Kinekt/MilitaryKinekt/macroDeformation/MacroDeformation_FINAL") as  GameObject;
            if (res == null)
            {
                Log.Error("Resources.Load - ERROR file Prefabs/VFX/Skills/Kinekt/MilitaryKinekt/macroDeformation/MacroDeformation_FINAL");
            }
            return res; } }

    /// <summary>
    /// The folder is KineticWave while the file is KineticsWave_FINAL. Both spellings must match
    /// the assets exactly for the load to succeed.
    /// </summary>
    public GameObject KineticsWave { get {
            var res = Resources.Load("Prefabs/VFX/Skills/Kinekt/MilitaryKinekt/KineticWave/KineticsWave_FINAL") as  GameObject;
            if (res == null)
            {
                Log.Error("Resources.Load - ERROR file Prefabs/VFX/Skills/Kinekt/MilitaryKinekt/KineticWave/KineticsWave_FINAL");
            }
            return res; } }
    /// <summary>
    /// Loop file from the same KineticWave folder as KineticsWave.
    /// </summary>
    public GameObject KineticsWaveLoop { get {
            var res = Resources.Load("Prefabs/VFX/Skills/Kinekt/MilitaryKinekt/KineticWave/KineticsWave_loop_FINAL") as  GameObject;
            if (res == null)
            {
                Log.Error("Resources.Load - ERROR file Prefabs/VFX/Skills/Kinekt/MilitaryKinekt/KineticWave/KineticsWave_loop_FINAL");
            }
            return res; } }

    /// <summary>
    /// First of three SoreStability files (explosion, hit, projectile) kept directly in the Kinekt
    /// folder.
    /// </summary>
    public GameObject SoreStabExplosion { get {
            var res = Resources.Load("Prefabs/VFX/Skills/Kinekt/SoreStability_explosion_FINAL") as  GameObject;
            if (res == null)
            {
                Log.Error("Resources.Load - ERROR file Prefabs/VFX/Skills/Kinekt/SoreStability_explosion_FINAL");
            }
            return res; } }
    public GameObject SoreStabHitEffect { get {
            var res = Resources.Load("Prefabs/VFX/Skills/Kinekt/SoreStability_hit_FINAL") as  GameObject;
            if (res == null)
            {
                // Like MineExplosion, this message is the bare path without the usual prefix.
                Log.Error("Prefabs/VFX/Skills/Kinekt/SoreStability_hit_FINAL");
            }
            return res; } }
    /// <summary>
    /// Projectile file of the SoreStability set. It is loaded independently of the explosion and
    /// hit files.
    /// </summary>
    public GameObject SoreStabProjectile { get {
            var res = Resources.Load("Prefabs/VFX/Skills/Kinekt/SoreStability_proj_FINAL") as  GameObject;
            if (res == null)
            {
                Log.Error("Resources.Load - ERROR file Prefabs/VFX/Skills/Kinekt/SoreStability_proj_FINAL");
            }
            return res; } }
    /// <summary>
    /// Formatted differently from its neighbours but with identical behaviour. Loads from the
    /// MasterKinetic/ExoHorror subfolder.
    /// </summary>
    public GameObject ExoHorror {
        get {
            var res =Resources.Load("Prefabs/VFX/Skills/Kinekt/MasterKinetic/ExoHorror/ExoHorror_FINAL") as GameObject;
            if (res == null)
            {
                Log.Error("Resources.Load - ERROR file Prefabs/VFX/Skills/Kinekt/MasterKinetic/ExoHorror/ExoHorror_FINAL");
            }
            return res; } }
    
   /// <summary>
   /// ExoArmor and ExoArmorCharge both come from MasterKinetic/ExoArmor. ExoArmorCast further down
   /// loads a separate file from the Kinekt root.
   /// </summary>
   public GameObject ExoArmor { get {
            var res = Resources.Load("Prefabs/VFX/Skills/Kinekt/MasterKinetic/ExoArmor/ExoArmor_FINAL") as  GameObject;
            if (res == null)
            {
                Log.Error("Resources.Load - ERROR file Prefabs/VFX/Skills/Kinekt/MasterKinetic/ExoArmor/ExoArmor_FINAL");
            }
            return res; } }
   
   /// <summary>
   /// Charge file in the same folder as ExoArmor.
   /// </summary>
   public GameObject ExoArmorCharge { get {
            var res = Resources.Load("Prefabs/VFX/Skills/Kinekt/MasterKinetic/ExoArmor/ExoArmorCharge_FINAL") as  GameObject;
            if (res == null)
            {
                Log.Error("Resources.Load - ERROR file Prefabs/VFX/Skills/Kinekt/MasterKinetic/ExoArmor/ExoArmorCharge_FINAL");
            }
            return res; } }
    /// <summary>
    /// The file name in the path is Exoclone_FINAL, with a lowercase c. The path string decides
    /// what loads, not the property name.
    /// </summary>
    public GameObject ExoClone { get {
            var res = Resources.Load("Prefabs/VFX/Skills/Kinekt/Exoclone_FINAL") as  GameObject;
            if (res == null)
            {
                Log.Error("Resources.Load - ERROR file Prefabs/VFX/Skills/Kinekt/Exoclone_FINAL");
            }
            return res; } }
    /// <summary>
    /// Loads ExoSingularityEffect, which has no _FINAL suffix. The next property loads the distinct
    /// file Exosingularity_FINAL.
    /// </summary>
    public GameObject ExoSingularityEffect { get {
            var res = Resources.Load("Prefabs/VFX/Skills/Kinekt/ExoSingularityEffect") as  GameObject;
            if (res == null)
            {
                Log.Error("Resources.Load - ERROR file Prefabs/VFX/Skills/Kinekt/ExoSingularityEffect");
            }
            return res; } }
    /// <summary>
    /// A different asset from ExoSingularityEffect even though the names are close. Each getter
    /// fails or succeeds on its own file.
    /// </summary>
    public GameObject ExoSingularity { get {
            var res = Resources.Load("Prefabs/VFX/Skills/Kinekt/Exosingularity_FINAL") as  GameObject;
            if (res == null)
            {
                Log.Error("Resources.Load - ERROR file Prefabs/VFX/Skills/Kinekt/Exosingularity_FINAL");
            }
            return res; } }
    /// <summary>
    /// The property is named exoBoolet but the file it loads is exoBullet. Only the path spelling
    /// affects loading.
    /// </summary>
    public GameObject exoBoolet { get {
            var res = Resources.Load("Prefabs/VFX/Skills/Kinekt/exoBullet") as  GameObject;
            if (res == null)
            {
                Log.Error("Resources.Load - ERROR file Prefabs/VFX/Skills/Kinekt/exoBullet");
            }
            return res; } }
    

    
    /// <summary>
    /// MassChannel projectile and hit come from PsyMaster. The MassChanel property further down
    /// loads a separate file directly under Psy.
    /// </summary>
    public GameObject MassChannelProjectile { get {
            var res = Resources.Load("Prefabs/VFX/Skills/Psy/PsyMaster/MassChannel_projectile_FINAL") as  GameObject;
            if (res == null)
            {
                Log.Error("Resources.Load - ERROR file Prefabs/VFX/Skills/Psy/PsyMaster/MassChannel_projectile_FINAL");
            }
            return res; } }
    /// <summary>
    /// Hit file paired with MassChannelProjectile in the same PsyMaster folder.
    /// </summary>
    public GameObject MassChannelHit { get {
            var res = Resources.Load("Prefabs/VFX/Skills/Psy/PsyMaster/MassChannel_hit_FINAL") as  GameObject;
            if (res == null)
            {
                Log.Error("Resources.Load - ERROR file Prefabs/VFX/Skills/Psy/PsyMaster/MassChannel_hit_FINAL");
            }
            return res; } }
    
    /// <summary>
    /// Loads the PunishingShot post-effect loop from Sinta/Sniper, the same path as
    /// PunishingShotDebuff. Moving that one file breaks both getters.
    /// </summary>
    public GameObject MassChannelDebuff { get {
            var res = Resources.Load("Prefabs/VFX/Skills/Sinta/Sniper/PunishingShot/PunishingShot_posteffect_loop_FINAL") as  GameObject;
            if (res == null)
            {
                Log.Error("Resources.Load - ERROR file Prefabs/VFX/Skills/Sinta/Sniper/PunishingShot/PunishingShot_posteffect_loop_FINAL");
            }
            return res; } }






 
    /// <summary>
    /// The load path includes the Kinekt/CombatKinekt folders.
    /// </summary>
    public GameObject ExoEssence { get {
            var res = Resources.Load("Prefabs/VFX/Skills/Kinekt/CombatKinekt/ExoEssence_FINAL") as  GameObject;
            if (res == null)
            {
                // The logged text names CombatKinekt without the Kinekt segment, so when searching
                // logs match on this exact string rather than the load path.
                Log.Error("Resources.Load - ERROR file Prefabs/VFX/Skills/CombatKinekt/ExoEssence_FINAL");
            }
            return res; } }
    /// <summary>
    /// Loads HealthEffect from the Tech folder. HealthBox further down is a separate file in
    /// Prefabs/VFX/Other.
    /// </summary>
    public GameObject healthEffect { get {
            var res = Resources.Load("Prefabs/VFX/Skills/Tech/HealthEffect") as  GameObject;
            if (res == null)
            {
                Log.Error("Resources.Load - ERROR file Prefabs/VFX/Skills/Tech/HealthEffect");
            }
            return res; } }
    public GameObject saber_shot { get {
            // Log.Write runs before the load on every read. Frequent access therefore adds one log
            // line per read, whether or not the load succeeds.
            Log.Write("saber_shot");
            var res = Resources.Load("Prefabs/VFX/Skills/Tech/Saber_shot") as  GameObject;
            if (res == null)
            {
                Log.Error("Resources.Load - ERROR file Prefabs/VFX/Skills/Tech/Saber_shot");
            }
            return res; } }
    
    
    /// <summary>
    /// Loads the Sinta/Sniper ShockingShot projectile; the file is named ShockingShoot_FINAL, and
    /// the path must keep that spelling.
    /// </summary>
    public GameObject ShockingShotProjectile { get {
            var res = Resources.Load("Prefabs/VFX/Skills/Sinta/Sniper/ShockingShot/ShockingShoot_FINAL") as  GameObject;
            if (res == null)
            {
                Log.Error("Resources.Load - ERROR file Prefabs/VFX/Skills/Sinta/Sniper/ShockingShot/ShockingShoot_FINAL");
            }
            return res; } }
    /// <summary>
    /// Loads War/Uppercut_posteffect_FINAL. UppercutPosteffect and ShockingShotHit load the same
    /// file, so those three getters all depend on one asset.
    /// </summary>
    public GameObject ShockingShotDebuff { get {
            var res = Resources.Load("Prefabs/VFX/Skills/War/Uppercut_posteffect_FINAL") as  GameObject;
            if (res == null)
            {
                Log.Error("Resources.Load - ERROR file Prefabs/VFX/Skills/War/Uppercut_posteffect_FINAL");
            }
            return res; } }
    
    
    
    /// <summary>
    /// First of three PunishingShot files (projectile, hit, post-effect loop) in
    /// Sinta/Sniper/PunishingShot.
    /// </summary>
    public GameObject PunishingShotProjectile { get {
            var res = Resources.Load("Prefabs/VFX/Skills/Sinta/Sniper/PunishingShot/PunishingShot_projectile_FINAL") as  GameObject;
            if (res == null)
            {
                Log.Error("Resources.Load - ERROR file Prefabs/VFX/Skills/Sinta/Sniper/PunishingShot/PunishingShot_projectile_FINAL");
            }
            return res; } }
    /// <summary>
    /// Hit file of the PunishingShot set.
    /// </summary>
    public GameObject PunishingShotHit { get {
            var res = Resources.Load("Prefabs/VFX/Skills/Sinta/Sniper/PunishingShot/PunishingShot_hit_FINAL") as  GameObject;
            if (res == null)
            {
                Log.Error("Resources.Load - ERROR file Prefabs/VFX/Skills/Sinta/Sniper/PunishingShot/PunishingShot_hit_FINAL");
            }
            return res; } }
    
    /// <summary>
    /// Same path as MassChannelDebuff, so both return the same asset.
    /// </summary>
    public GameObject PunishingShotDebuff { get {
            var res = Resources.Load("Prefabs/VFX/Skills/Sinta/Sniper/PunishingShot/PunishingShot_posteffect_loop_FINAL") as  GameObject;
            if (res == null)
            {
                Log.Error("Resources.Load - ERROR file Prefabs/VFX/Skills/Sinta/Sniper/PunishingShot/PunishingShot_posteffect_loop_FINAL");
            }
            return res; } }

    
    
    
    /// <summary>
    /// Focus projectile from Sinta/Sniper/Focus.
    /// </summary>
    public GameObject FocusProjectile { get {
            var res = Resources.Load("Prefabs/VFX/Skills/Sinta/Sniper/Focus/FocusProjectile_FINAL") as  GameObject;
            if (res == null)
            {
                Log.Error("Resources.Load - ERROR file Prefabs/VFX/Skills/Sinta/Sniper/Focus/FocusProjectile_FINAL");
            }
            return res; } }
    /// <summary>
    /// The hit effect comes from the file Focus_explosion_additional_FINAL in the same folder.
    /// </summary>
    public GameObject FocusHit { get {
            var res = Resources.Load("Prefabs/VFX/Skills/Sinta/Sniper/Focus/Focus_explosion_additional_FINAL") as  GameObject;
            if (res == null)
            {
                Log.Error("Resources.Load - ERROR file Prefabs/VFX/Skills/Sinta/Sniper/Focus/Focus_explosion_additional_FINAL");
            }
            return res; } }
    
    
    
    
    /// <summary>
    /// ExoStorm projectile from Kinekt/CombatKinekt.
    /// </summary>
    public GameObject ExoStormProjectile { get {
            var res = Resources.Load("Prefabs/VFX/Skills/Kinekt/CombatKinekt/ExoStorm_projectile_FINAL") as  GameObject;
            if (res == null)
            {
                // The logged text has spaces around each slash, so a log search for the plain path
                // string will not match it.
                Log.Error("Resources.Load - ERROR file Prefabs/VFX / Skills / Kinekt / CombatKinekt / ExoStorm_projectile_FINAL");
            }
            return res; } }
    
    /// <summary>
    /// Hit file paired with ExoStormProjectile.
    /// </summary>
    public GameObject ExoStormHit { get {
            var res = Resources.Load("Prefabs/VFX/Skills/Kinekt/CombatKinekt/ExoStorm_hit_FINAL") as  GameObject;
            if (res == null)
            {
                Log.Error("Resources.Load - ERROR file Prefabs/VFX/Skills/Kinekt/CombatKinekt/ExoStorm_hit_FINAL");
            }
            return res; } }
    
    
    
    /// <summary>
    /// Loads Neirotomy from the Tech folder.
    /// </summary>
    public GameObject neirotomy { get {
            var res = Resources.Load("Prefabs/VFX/Skills/Tech/Neirotomy") as  GameObject;
            if (res == null)
            {
                Log.Error("Resources.Load - ERROR file Prefabs/VFX/Skills/Tech/Neirotomy");
            }
            return res; } }

    /// <summary>
    /// The property name and the file differ: it loads Plazma_Sphere_VFX from Tech.
    /// </summary>
    public GameObject Weappon_Sphere_Effect { get {
            var res = Resources.Load("Prefabs/VFX/Skills/Tech/Plazma_Sphere_VFX") as  GameObject;
            if (res == null)
            {
                Log.Error("Resources.Load - ERROR file Prefabs/VFX/Skills/Tech/Plazma_Sphere_VFX");
            }
            return res; } }

    /// <summary>
    /// The green cross comes from Tech, while red_cross_particle below loads from War. The two are
    /// separate files in different folders.
    /// </summary>
    public GameObject green_cross_particle { get {
            var res = Resources.Load("Prefabs/VFX/Skills/Tech/Green_medical_cross_particle") as  GameObject;
            if (res == null)
            {
                Log.Error("Resources.Load - ERROR file Prefabs/VFX/Skills/Tech/Green_medical_cross_particle");
            }
            return res; } }
    /// <summary>
    /// Red cross particle from the War folder.
    /// </summary>
    public GameObject red_cross_particle { get {
            var res = Resources.Load("Prefabs/VFX/Skills/War/Red_medical_cross_particle") as  GameObject;
            if (res == null)
            {
                Log.Error("Resources.Load - ERROR file Prefabs/VFX/Skills/War/Red_medical_cross_particle");
            }
            return res; } }
    /// <summary>
    /// Loads redBoolet directly from Prefabs/VFX, outside the Skills tree.
    /// </summary>
    public GameObject red_boolet { get {
            var res = Resources.Load("Prefabs/VFX/redBoolet") as  GameObject;
            if (res == null)
            {
                Log.Error("Resources.Load - ERROR file Prefabs/VFX/redBoolet");
            }
            return res; } }
    /// <summary>
    /// Loads damage_inhibitor_vfx from Tech.
    /// </summary>
    public GameObject damage_inhibitor { get {
            var res = Resources.Load("Prefabs/VFX/Skills/Tech/damage_inhibitor_vfx") as  GameObject;
            if (res == null)
            {
                Log.Error("Resources.Load - ERROR file Prefabs/VFX/Skills/Tech/damage_inhibitor_vfx");
            }
            return res; } }
    /// <summary>
    /// The property spells Thanderball, but the file loaded is Thunderball.
    /// </summary>
    public GameObject Thanderball_Effect { get {
            var res = Resources.Load("Prefabs/VFX/Skills/Tech/Thunderball") as  GameObject;
            if (res == null)
            {
                Log.Error("Resources.Load - ERROR file Prefabs/VFX/Skills/Tech/Thunderball");
            }
            return res; } }
    /// <summary>
    /// Loads smokeLightTech from the Tech folder.
    /// </summary>
    public GameObject Smoke { get {
            var res = Resources.Load("Prefabs/VFX/Skills/Tech/smokeLightTech") as  GameObject;
            if (res == null)
            {
                Log.Error("Resources.Load - ERROR file Prefabs/VFX/Skills/Tech/smokeLightTech");
            }
            return res; } }
    /// <summary>
    /// Generic Explosion prefab at the Prefabs/VFX root, not under Skills.
    /// </summary>
    public GameObject Explosion { get {
            var res = Resources.Load("Prefabs/VFX/Explosion") as GameObject;
            if (res == null)
            {
                Log.Error("Resources.Load - ERROR file Prefabs/VFX/Explosion");
            }
            return res; } }
    /// <summary>
    /// Blue, red and yellow particle lights are three separate Tech files, each with its own getter
    /// and error message.
    /// </summary>
    public GameObject BlueParticleLight { get {
            var res = Resources.Load("Prefabs/VFX/Skills/Tech/BlueLightParticle") as  GameObject;
            if (res == null)
            {
                Log.Error("Resources.Load - ERROR file Prefabs/VFX/Skills/Tech/BlueLightParticle");
            }
            return res; } }
    
    
    /// <summary>
    /// Red variant of the Tech particle lights.
    /// </summary>
    public GameObject RedParticleLight { get {
            var res = Resources.Load("Prefabs/VFX/Skills/Tech/RedLightParticle") as  GameObject;
            if (res == null)
            {
                Log.Error("Resources.Load - ERROR file Prefabs/VFX/Skills/Tech/RedLightParticle");
            }
            return res; } }
    
    
    /// <summary>
    /// Yellow variant of the Tech particle lights.
    /// </summary>
    public GameObject YellowParticleLight { get {
            var res =  Resources.Load("Prefabs/VFX/Skills/Tech/YellowLightParticle") as  GameObject;
            if (res == null)
            {
                Log.Error("Resources.Load - ERROR file Prefabs/VFX/Skills/Tech/YellowLightParticle");
            }
            return res; } }
    
    /// <summary>
    /// The name differs from the file: it loads FlareMobile from the Prefabs/VFX root.
    /// </summary>
    public GameObject aoe_cast_hit_effect { get {
            var res =  Resources.Load("Prefabs/VFX/FlareMobile") as  GameObject;
            if (res == null)
            {
                Log.Error("Resources.Load - ERROR file Prefabs/VFX/FlareMobile");
            }
            return res; } }
    
    /// <summary>
    /// YellowLaser sits at the Prefabs/VFX root like Explosion and FlareMobile.
    /// </summary>
    public GameObject YellowLaser { get {
            var res = Resources.Load("Prefabs/VFX/YellowLaser") as  GameObject;
            if (res == null)
            {
                Log.Error("Resources.Load - ERROR file Prefabs/VFX/YellowLaser");
            }
            return res; } }
    
    /// <summary>
    /// Loads laser_sniper_t3 from Tech.
    /// </summary>
    public GameObject red_laser_sniper_t3 { get {
            var res =Resources.Load("Prefabs/VFX/Skills/Tech/laser_sniper_t3") as  GameObject;
            if (res == null)
            {
                Log.Error("Resources.Load - ERROR file Prefabs/VFX/Skills/Tech/laser_sniper_t3");
            }
            return res; } }
    
    /// <summary>
    /// Loads ReversShot from Tech.
    /// </summary>
    public GameObject reversShot_sniper_t3 { get {
            var res = Resources.Load("Prefabs/VFX/Skills/Tech/ReversShot") as  GameObject;
            if (res == null)
            {
                Log.Error("Resources.Load - ERROR file Prefabs/VFX/Skills/Tech/ReversShot");
            }
            return res; } }

    /// <summary>
    /// Loads sniper_t3_boolet from Tech; the file name is spelled as in the path.
    /// </summary>
    public GameObject sniper_t3_boolet { get {
            var res =Resources.Load("Prefabs/VFX/Skills/Tech/sniper_t3_boolet") as  GameObject;
            if (res == null)
            {
                Log.Error("Resources.Load - ERROR file Prefabs/VFX/Skills/Tech/sniper_t3_boolet");
            }
            return res; } }
    
    /// <summary>
    /// Loads sniper_t2_boolet, a separate file from the t3 version.
    /// </summary>
    public GameObject sniper_t2_boolet { get {
            var res = Resources.Load("Prefabs/VFX/Skills/Tech/sniper_t2_boolet") as  GameObject;
            if (res == null)
            {
                Log.Error("Resources.Load - ERROR file Prefabs/VFX/Skills/Tech/sniper_t2_boolet");
            }
            return res; } }
    
    /// <summary>
    /// Loads Energy_hole from Tech.
    /// </summary>
    public GameObject energy_hole { get {
            var res = Resources.Load("Prefabs/VFX/Skills/Tech/Energy_hole") as  GameObject;
            if (res == null)
            {
                Log.Error("Resources.Load - ERROR file Prefabs/VFX/Skills/Tech/Energy_hole");
            }
            return res; } }
    
    /// <summary>
    /// Cast effect for Shelter. It comes from War/shield_show_effect, and the buff effects below
    /// are separate files.
    /// </summary>
    public GameObject Shelter_Cast_effect { get {
            var res = Resources.Load("Prefabs/VFX/Skills/War/shield_show_effect") as  GameObject;
            if (res == null)
            {
                Log.Error("Resources.Load - ERROR file Prefabs/VFX/Skills/War/shield_show_effect");
            }
            return res; } }
    
    /// <summary>
    /// Loads shield_distructor_t1 from War.
    /// </summary>
    public GameObject Shelter_Buff_effect { get {
            var res = Resources.Load("Prefabs/VFX/Skills/War/shield_distructor_t1") as  GameObject;
            if (res == null)
            {
                Log.Error("Resources.Load - ERROR file Prefabs/VFX/Skills/War/shield_distructor_t1");
            }
            return res; } }
    
    /// <summary>
    /// Loads shield_distructor_t3. It is a separate asset from the t1 file, with its own null
    /// check.
    /// </summary>
    public GameObject Shelter_Buff_effect_Strong { get {
            var res =  Resources.Load("Prefabs/VFX/Skills/War/shield_distructor_t3") as  GameObject;
            if (res == null)
            {
                Log.Error("Resources.Load - ERROR file Prefabs/VFX/Skills/War/shield_distructor_t3");
            }
            return res; } }
    
    /// <summary>
    /// Loads WideFrontier_FINAL from War.
    /// </summary>
    public GameObject WideFrontierSurface { get {
            var res =  Resources.Load("Prefabs/VFX/Skills/War/WideFrontier_FINAL") as  GameObject;
            if (res == null)
            {
                Log.Error("Resources.Load - ERROR file Prefabs/VFX/Skills/War/WideFrontier_FINAL");
            }
            return res; } }
    
    /// <summary>
    /// SolidShot projectile from War/Destructor.
    /// </summary>
    public GameObject SolidShotProjectile { get {
            var res = Resources.Load("Prefabs/VFX/Skills/War/Destructor/SolidShot_projectile_FINAL") as  GameObject;
            if (res == null)
            {
                Log.Error("Resources.Load - ERROR file Prefabs/VFX/Skills/War/Destructor/SolidShot_projectile_FINAL");
            }
            return res; } }
    
    /// <summary>
    /// Hit file paired with SolidShotProjectile.
    /// </summary>
    public GameObject SolidShotHit { get {
            var res =  Resources.Load("Prefabs/VFX/Skills/War/Destructor/SolidShot_hit_FINAL") as  GameObject;
            if (res == null)
            {
                Log.Error("Resources.Load - ERROR file Prefabs/VFX/Skills/War/Destructor/SolidShot_hit_FINAL");
            }
            return res; } }
    
    /// <summary>
    /// Loads drobo_wave from War.
    /// </summary>
    public GameObject Drobo_wave { get {
            var res =  Resources.Load("Prefabs/VFX/Skills/War/drobo_wave") as  GameObject;
            if (res == null)
            {
                Log.Error("Resources.Load - ERROR file Prefabs/VFX/Skills/War/drobo_wave");
            }
            return res; } }

    /// <summary>
    /// Loads Sparks from War.
    /// </summary>
    public GameObject Sparks { get {
            var res = Resources.Load("Prefabs/VFX/Skills/War/Sparks") as  GameObject;
            if (res == null)
            {
                Log.Error("Resources.Load - ERROR file Prefabs/VFX/Skills/War/Sparks");
            }
            return res; } }
    
    /// <summary>
    /// HeadBlow charge and hit are two War files loaded separately.
    /// </summary>
    public GameObject HeadBlowCharge { get {
            var res = Resources.Load("Prefabs/VFX/Skills/War/Headblow_charge_FINAL") as  GameObject;
            if (res == null)
            {
                Log.Error("Resources.Load - ERROR file Prefabs/VFX/Skills/War/Headblow_charge_FINAL");
            }
            return res; } }
    
    /// <summary>
    /// Hit file paired with HeadBlowCharge.
    /// </summary>
    public GameObject HeadBlowHit { get {
            var res = Resources.Load("Prefabs/VFX/Skills/War/Headblow_hit_FINAL") as  GameObject;
            if (res == null)
            {
                Log.Error("Resources.Load - ERROR file Prefabs/VFX/Skills/War/Headblow_hit_FINAL");
            }
            return res; } }
    
    /// <summary>
    /// Loads from War/Agent/HeadShot.
    /// </summary>
    public GameObject HeadshotHit { get {
            var res = Resources.Load("Prefabs/VFX/Skills/War/Agent/HeadShot/HeadShot_hit_FINAL") as  GameObject;
            if (res == null)
            {
                // The logged text omits the War segment, so it does not match the load path when
                // searching logs.
                Log.Error("Resources.Load - ERROR file Prefabs/VFX/Skills/Agent/HeadShot/HeadShot_hit_FINAL");
            }
            return res; } }


    /// <summary>
    /// Loads DeadlyMirror_FINAL from War.
    /// </summary>
    public GameObject DeadlyMirror { get {
            var res = Resources.Load("Prefabs/VFX/Skills/War/DeadlyMirror_FINAL") as GameObject;
            if (res == null)
            {
                Log.Error("Resources.Load - ERROR file Prefabs/VFX/Skills/War/DeadlyMirror_FINAL");
            }
            return res; } }
    
    
    /// <summary>
    /// Loads Exoboost from War.
    /// </summary>
    public GameObject Exoboost { get {
            var res =  Resources.Load("Prefabs/VFX/Skills/War/Exoboost") as  GameObject;
            if (res == null)
            {
                Log.Error("Resources.Load - ERROR file Prefabs/VFX/Skills/War/Exoboost");
            }
            return res; } }

    
    /// <summary>
    /// Loads War/energy_sphere, the same path as Light_energy, so both return the same asset.
    /// </summary>
    public GameObject EnergoSphere { get {
            var res =  Resources.Load("Prefabs/VFX/Skills/War/energy_sphere") as  GameObject;
            if (res == null)
            {
                Log.Error("Resources.Load - ERROR file Prefabs/VFX/Skills/War/energy_sphere");
            }
            return res; } }
    
    /// <summary>
    /// First of three Uppercut files (prefab, hit, post-effect) in War.
    /// </summary>
    public GameObject UppercutSphere { get {
            var res =  Resources.Load("Prefabs/VFX/Skills/War/Uppercut_prefab_FINAL") as  GameObject;
            if (res == null)
            {
                Log.Error("Resources.Load - ERROR file Prefabs/VFX/Skills/War/Uppercut_prefab_FINAL");
            }
            return res; } }
    /// <summary>
    /// Hit file of the Uppercut set.
    /// </summary>
    public GameObject UppercutHit { get {
            var res =  Resources.Load("Prefabs/VFX/Skills/War/Uppercut_hit_FINAL") as  GameObject;
            if (res == null)
            {
                Log.Error("Resources.Load - ERROR file Prefabs/VFX/Skills/War/Uppercut_hit_FINAL");
            }
            return res; } }
    /// <summary>
    /// This post-effect path is shared with ShockingShotDebuff and ShockingShotHit.
    /// </summary>
    public GameObject UppercutPosteffect { get {
            var res =  Resources.Load("Prefabs/VFX/Skills/War/Uppercut_posteffect_FINAL") as  GameObject;
            if (res == null)
            {
                Log.Error("Resources.Load - ERROR file Prefabs/VFX/Skills/War/Uppercut_posteffect_FINAL");
            }
            return res; } }
    
    
    /// <summary>
    /// Loads shturmovik_t3 from War.
    /// </summary>
    public GameObject Shturmovik_t3 { get {
            var res =  Resources.Load("Prefabs/VFX/Skills/War/shturmovik_t3") as  GameObject;
            if (res == null)
            {
                Log.Error("Resources.Load - ERROR file Prefabs/VFX/Skills/War/shturmovik_t3");
            }
            return res; } }
    
    
    
    
    /// <summary>
    /// First of three Breach files (main, impact, muzzle flash) in War, each loaded separately.
    /// </summary>
    public GameObject Breach { get {
            var res =  Resources.Load("Prefabs/VFX/Skills/War/Breach_FINAL") as  GameObject;
            if (res == null)
            {
                Log.Error("Resources.Load - ERROR file Prefabs/VFX/Skills/War/Breach_FINAL");
            }
            return res; } }
    /// <summary>
    /// Impact file of the Breach set.
    /// </summary>
    public GameObject BreachImpact { get {
            var res =  Resources.Load("Prefabs/VFX/Skills/War/Breach_impact_FINAL") as  GameObject;
            if (res == null)
            {
                Log.Error("Resources.Load - ERROR file Prefabs/VFX/Skills/War/Breach_impact_FINAL");
            }
            return res; } }
    /// <summary>
    /// Muzzle-flash file of the Breach set.
    /// </summary>
    public GameObject BreachMuzzleflash { get {
            var res =  Resources.Load("Prefabs/VFX/Skills/War/Breach_muzzleflash_FINAL") as  GameObject;
            if (res == null)
            {
                Log.Error("Resources.Load - ERROR file Prefabs/VFX/Skills/War/Breach_muzzleflash_FINAL");
            }
            return res; } }
    
    
    /// <summary>
    /// Same path as EnergoSphere.
    /// </summary>
    public GameObject Light_energy { get {
            var res = Resources.Load("Prefabs/VFX/Skills/War/energy_sphere") as  GameObject;
            if (res == null)
            {
                Log.Error("Resources.Load - ERROR file Prefabs/VFX/Skills/War/energy_sphere");
            }
            return res; } }
    
    /// <summary>
    /// Loads trailT5 from War.
    /// </summary>
    public GameObject TrailT5 { get {
            var res = Resources.Load("Prefabs/VFX/Skills/War/trailT5") as  GameObject;
            if (res == null)
            {
                Log.Error("Resources.Load - ERROR file Prefabs/VFX/Skills/War/trailT5");
            }
            return res; } }

    
    /// <summary>
    /// The name differs from the file: it loads PlaneSkillForAll directly from the Skills folder.
    /// </summary>
    public GameObject DroneTeleport { get {
            var res = Resources.Load("Prefabs/VFX/Skills/PlaneSkillForAll") as  GameObject;
            if (res == null)
            {
                Log.Error("Resources.Load - ERROR file Prefabs/VFX/Skills/PlaneSkillForAll");
            }
            return res; } }

    
    /// <summary>
    /// Loads MultiLight from the Skills folder root.
    /// </summary>
    public GameObject multiLight { get {
            var res =  Resources.Load("Prefabs/VFX/Skills/MultiLight") as  GameObject;
            if (res == null)
            {
                Log.Error("Resources.Load - ERROR file Prefabs/VFX/Skills/MultiLight");
            }
            return res; } }

    /// <summary>
    /// Loads Seysmo_Explosion from the Skills/Undefined folder.
    /// </summary>
    public GameObject seysmo_Explosion { get {
            var res = Resources.Load("Prefabs/VFX/Skills/Undefined/Seysmo_Explosion") as  GameObject;
            if (res == null)
            {
                Log.Error("Resources.Load - ERROR file Prefabs/VFX/Skills/Undefined/Seysmo_Explosion");
            }
            return res; } }

    /// <summary>
    /// Loads chiling_shot_object from Tech; the path keeps that spelling.
    /// </summary>
    public GameObject Chilling_Shoot { get {
            var res = Resources.Load("Prefabs/VFX/Skills/Tech/chiling_shot_object") as  GameObject;
            if (res == null)
            {
                Log.Error("Resources.Load - ERROR file Prefabs/VFX/Skills/Tech/chiling_shot_object");
            }
            return res; } }
    
    /// <summary>
    /// Loads Medical_station from Tech.
    /// </summary>
    public GameObject medical_Station { get {
            var res = Resources.Load("Prefabs/VFX/Skills/Tech/Medical_station") as  GameObject;
            if (res == null)
            {
                Log.Error("Resources.Load - ERROR file Prefabs/VFX/Skills/Tech/Medical_station");
            }
            return res; } }
    
     //Projectile WW
    public GameObject YellowFireball { get {
            // The ParallelWorld lookups follow the same load-and-log steps; only the folder
            // differs from the class-named skill folders.
            var res = Resources.Load("Prefabs/VFX/Skills/ParallelWorld/YellowFireball") as  GameObject;
            if (res == null)
            {
                Log.Error("Resources.Load - ERROR file Prefabs/VFX/Skills/ParallelWorld/YellowFireball");
            }
            return res; } }

    /// <summary>
    /// Purple fireball from the ParallelWorld folder.
    /// </summary>
    public GameObject PurpleFireball { get {
            var res =  Resources.Load("Prefabs/VFX/Skills/ParallelWorld/PurpleFireball") as  GameObject;
            if (res == null)
            {
                Log.Error("Resources.Load - ERROR file Prefabs/VFX/Skills/ParallelWorld/PurpleFireball");
            }
            return res; } }

    /// <summary>
    /// EnergeticHit comes as two ParallelWorld files: the hit effect here and a surface effect
    /// below.
    /// </summary>
    public GameObject EnergeticHitHit { get {
            var res =  Resources.Load("Prefabs/VFX/Skills/ParallelWorld/EnergeticHit_FINAL") as  GameObject;
            if (res == null)
            {
                Log.Error("Resources.Load - ERROR file Prefabs/VFX/Skills/ParallelWorld/EnergeticHit_FINAL");
            }
            return res; } }
    /// <summary>
    /// Surface file paired with EnergeticHitHit.
    /// </summary>
    public GameObject EnergeticHitSurface { get {
            var res = Resources.Load("Prefabs/VFX/Skills/ParallelWorld/EnergeticHit_surface_FINAL") as  GameObject;
            if (res == null)
            {
                Log.Error("Resources.Load - ERROR file Prefabs/VFX/Skills/ParallelWorld/EnergeticHit_surface_FINAL");
            }
            return res; } }

    /// <summary>
    /// HealthDrain likewise comes as a hit file and a surface file.
    /// </summary>
    public GameObject HealthDrainHit { get {
            var res = Resources.Load("Prefabs/VFX/Skills/ParallelWorld/HealthDrain_FINAL") as  GameObject;
            if (res == null)
            {
                Log.Error("Resources.Load - ERROR file Prefabs/VFX/Skills/ParallelWorld/HealthDrain_FINAL");
            }
            return res; } }
    /// <summary>
    /// Surface file paired with HealthDrainHit.
    /// </summary>
    public GameObject HealthDrainSurface { get {
            var res =Resources.Load("Prefabs/VFX/Skills/ParallelWorld/HealthDrain_surface_FINAL") as  GameObject;
            if (res == null)
            {
                Log.Error("Resources.Load - ERROR file Prefabs/VFX/Skills/ParallelWorld/HealthDrain_surface_FINAL");
            }
            return res; } }
    // Hits WW
    public GameObject SubjectionHit { get {
            // Subjection hit and its loop are two ParallelWorld files.
            var res = Resources.Load("Prefabs/VFX/Skills/ParallelWorld/Subjection_FINAL") as  GameObject;
            if (res == null)
            {
                Log.Error("Resources.Load - ERROR file Prefabs/VFX/Skills/ParallelWorld/Subjection_FINAL");
            }
            return res; } }
    /// <summary>
    /// Loop file paired with SubjectionHit.
    /// </summary>
    public GameObject SubjectionHitLoop { get {
            var res =  Resources.Load("Prefabs/VFX/Skills/ParallelWorld/Subjection_loop_FINAL") as  GameObject;
            if (res == null)
            {
                Log.Error("Resources.Load - ERROR file Prefabs/VFX/Skills/ParallelWorld/Subjection_loop_FINAL");
            }
            return res; } }
    
    /// <summary>
    /// Green fireball from ParallelWorld, a separate file from the yellow and purple ones.
    /// </summary>
    public GameObject GreenFireball { get {
            var res = Resources.Load("Prefabs/VFX/Skills/ParallelWorld/GreenFireball") as  GameObject;
            if (res == null)
            {
                Log.Error("Resources.Load - ERROR file Prefabs/VFX/Skills/ParallelWorld/GreenFireball");
            }
            return res; } }

    /// <summary>
    /// Gold and red loops sit at the Prefabs/VFX root.
    /// </summary>
    public GameObject GoldLoop { get {
            var res = Resources.Load("Prefabs/VFX/Gold_loop_FINAL") as  GameObject;
            if (res == null)
            {
                Log.Error("Resources.Load - ERROR file Prefabs/VFX/Gold_loop_FINAL");
            }
            return res; } }

    /// <summary>
    /// Red loop file at the Prefabs/VFX root.
    /// </summary>
    public GameObject RedLoop { get {
            var res = Resources.Load("Prefabs/VFX/Red_loop_FINAL") as  GameObject;
            if (res == null)
            {
                Log.Error("Resources.Load - ERROR file Prefabs/VFX/Red_loop_FINAL");
            }
            return res; } }

    /// <summary>
    /// HealthBox, StunningGrenade, Stimulator, Shield and Teleport load from Prefabs/VFX/Other.
    /// </summary>
    public GameObject HealthBox { get {
            var res =  Resources.Load("Prefabs/VFX/Other/HealthBox_FINAL") as  GameObject;
            if (res == null)
            {
                Log.Error("Resources.Load - ERROR file Prefabs/VFX/Other/HealthBox_FINAL");
            }
            return res; } }

    /// <summary>
    /// Loads StunningGrenade_FINAL from Other.
    /// </summary>
    public GameObject StunningGrenadeExplosion { get {
            var res = Resources.Load("Prefabs/VFX/Other/StunningGrenade_FINAL") as  GameObject;
            if (res == null)
            {
                Log.Error("Resources.Load - ERROR file Prefabs/VFX/Other/StunningGrenade_FINAL");
            }
            return res; } }

    /// <summary>
    /// Loads Stimulator_FINAL from Other.
    /// </summary>
    public GameObject Stimulator { get {
            var res =  Resources.Load("Prefabs/VFX/Other/Stimulator_FINAL") as  GameObject;
            if (res == null)
            {
                Log.Error("Resources.Load - ERROR file Prefabs/VFX/Other/Stimulator_FINAL");
            }
            return res; } }

    /// <summary>
    /// Loads Shield_FINAL from Other.
    /// </summary>
    public GameObject Shield { get {
            var res =  Resources.Load("Prefabs/VFX/Other/Shield_FINAL") as  GameObject;
            if (res == null)
            {
                Log.Error("Resources.Load - ERROR file Prefabs/VFX/Other/Shield_FINAL");
            }
            return res; } }
    /// <summary>
    /// Loads Teleport_FINAL from Other. DroneTeleport above is a separate file.
    /// </summary>
    public GameObject Teleport { get {
            var res = Resources.Load("Prefabs/VFX/Other/Teleport_FINAL") as  GameObject;
            if (res == null)
            {
                Log.Error("Resources.Load - ERROR file Prefabs/VFX/Other/Teleport_FINAL");
            }
            return res; } }
    /// <summary>
    /// Loads PlayerAppearing_FINAL from the Prefabs/VFX root.
    /// </summary>
    public GameObject PlayerAppearing { get {
            var res = Resources.Load("Prefabs/VFX/PlayerAppearing_FINAL") as  GameObject;
            if (res == null)
            {
                Log.Error("Resources.Load - ERROR file Prefabs/VFX/PlayerAppearing_FINAL");
            }
            return res; } }
    
    
    /// <summary>
    /// The name differs from the file: it loads HitTrail_FINAL from the VFX root.
    /// </summary>
    public GameObject LegKickTrail { get {
            var res = Resources.Load("Prefabs/VFX/HitTrail_FINAL") as  GameObject;
            if (res == null)
            {
                Log.Error("Resources.Load - ERROR file Prefabs/VFX/HitTrail_FINAL");
            }
            return res; } }
    /// <summary>
    /// Loads HitFX_FINAL from the VFX root.
    /// </summary>
    public GameObject LegKickHit { get {
            var res =  Resources.Load("Prefabs/VFX/HitFX_FINAL") as  GameObject;
            if (res == null)
            {
                Log.Error("Resources.Load - ERROR file Prefabs/VFX/HitFX_FINAL");
            }
            return res; } }

    /// <summary>
    /// Loads HitMelee_FINAL from the VFX root.
    /// </summary>
    public GameObject HitMelee { get {
            var res = Resources.Load("Prefabs/VFX/HitMelee_FINAL") as  GameObject;
            if (res == null)
            {
                Log.Error("Resources.Load - ERROR file Prefabs/VFX/HitMelee_FINAL");
            }
            return res; } }
    
    /// <summary>
    /// Loads Psy/MassChanel, a different file from the PsyMaster MassChannel lookups above.
    /// </summary>
    public GameObject MassChanel { get {
            var res =  Resources.Load("Prefabs/VFX/Skills/Psy/MassChanel") as  GameObject;
            if (res == null)
            {
                Log.Error("Resources.Load - ERROR file Prefabs/VFX/Skills/Psy/MassChanel");
            }
            return res; } }

    /// <summary>
    /// Loads Psy/CritMassExplosion, separate from the PsyGuardian CriticalMass file.
    /// </summary>
    public GameObject CritMassExplosion { get {
            var res = Resources.Load("Prefabs/VFX/Skills/Psy/CritMassExplosion") as  GameObject;
            if (res == null)
            {
                Log.Error("Resources.Load - ERROR file Prefabs/VFX/Skills/Psy/CritMassExplosion");
            }
            return res; } }
    
    /// <summary>
    /// Loads Psy/CritMass.
    /// </summary>
    public GameObject CritMass { get {
            var res = Resources.Load("Prefabs/VFX/Skills/Psy/CritMass") as  GameObject;
            if (res == null)
            {
                Log.Error("Resources.Load - ERROR file Prefabs/VFX/Skills/Psy/CritMass");
            }
            return res; } }
    
    /// <summary>
    /// Blind hit and explosion are two Psy files loaded separately.
    /// </summary>
    public GameObject BlindHitEffect { get {
            var res = Resources.Load("Prefabs/VFX/Skills/Psy/BlindHitEffect") as  GameObject;
            if (res == null)
            {
                Log.Error("Resources.Load - ERROR file Prefabs/VFX/Skills/Psy/BlindHitEffect");
            }
            return res; } }

    /// <summary>
    /// Explosion file paired with BlindHitEffect.
    /// </summary>
    public GameObject BlindExplosion { get {
            var res = Resources.Load("Prefabs/VFX/Skills/Psy/BlindExplosion") as  GameObject;
            if (res == null)
            {
                Log.Error("Resources.Load - ERROR file Prefabs/VFX/Skills/Psy/BlindExplosion");
            }
            return res; } }
    
    /// <summary>
    /// Same path as PsyShockWave.
    /// </summary>
    public GameObject ShockWave { get {
            var res = Resources.Load("Prefabs/VFX/Skills/Psy/ShockWave_FINAL") as  GameObject;
            if (res == null)
            {
                Log.Error("Resources.Load - ERROR file Prefabs/VFX/Skills/Psy/ShockWave_FINAL");
            }
            return res; } }


    /// <summary>
    /// Loads ExoArmorCast from the Kinekt root, not from the MasterKinetic/ExoArmor folder.
    /// </summary>
    public GameObject ExoArmorCast { get {
            var res =Resources.Load("Prefabs/VFX/Skills/Kinekt/ExoArmorCast") as  GameObject;
            if (res == null)
            {
                Log.Error("Resources.Load - ERROR file Prefabs/VFX/Skills/Kinekt/ExoArmorCast");
            }
            return res; } }


    public GameObject ExoFearMeleeDebuff { get { 
            var res = Resources.Load("Prefabs/VFX/Skills/Kinekt/ExoFearMeleeDebuff") as  GameObject;
            if (res == null)
            {
                // This message is the bare path without the usual prefix, like MineExplosion and
                // SoreStabHitEffect.
                Log.Error("Prefabs/VFX/Skills/Kinekt/ExoFearMeleeDebuff");
            }
            return res; } }

    /// <summary>
    /// Loads ExoFear from the Kinekt root.
    /// </summary>
    public GameObject ExoFear { get {
            var res =Resources.Load("Prefabs/VFX/Skills/Kinekt/ExoFear") as  GameObject;
            if (res == null)
            {
                Log.Error("Resources.Load - ERROR file Prefabs/VFX/Skills/Kinekt/ExoFear");
            }
            return res; } }

    /// <summary>
    /// Loads ExoThing from the Kinekt root.
    /// </summary>
    public GameObject exoThing { get {
            var res =  Resources.Load("Prefabs/VFX/Skills/Kinekt/ExoThing") as  GameObject;
            if (res == null)
            {
                Log.Error("Resources.Load - ERROR file Prefabs/VFX/Skills/Kinekt/ExoThing");
            }
            return res; } }
    
    /// <summary>
    /// Same file as ShockingShotDebuff and UppercutPosteffect.
    /// </summary>
    public GameObject ShockingShotHit { get {
            var res = Resources.Load("Prefabs/VFX/Skills/War/Uppercut_posteffect_FINAL") as  GameObject;
            if (res == null)
            {
                Log.Error("Resources.Load - ERROR file Prefabs/VFX/Skills/War/Uppercut_posteffect_FINAL");
            }
            return res; } }
    
    
    public GameObject Sniper_T1_Lighting { get {
            // Writes a log line before every load, like saber_shot and Sniper_T1_hit.
            Log.Write("Sniper_T1_Lighting");
            var res = Resources.Load("Prefabs/VFX/Skills/Tech/Sniper_T1_lighting") as  GameObject;
            if (res == null)
            {
                Log.Error("Resources.Load - ERROR file Prefabs/VFX/Skills/Tech/Sniper_T1_lighting");
            }
            return res; } }
    
    
    public GameObject Sniper_T1_hit { get {
            // Also logs on every read, before the load runs.
            Log.Write("Sniper_T1_hit");
            var res = Resources.Load("Prefabs/VFX/Skills/Tech/Sniper_T1_hit") as  GameObject;
            if (res == null)
            {
                Log.Error("Resources.Load - ERROR file Prefabs/VFX/Skills/Tech/Sniper_T1_hit");
            }
            return res; } }
    
    /// <summary>
    /// The name differs from the file: it loads BlueLaser from the VFX root.
    /// </summary>
    public GameObject blue_boolet_laser { get {
            var res = Resources.Load("Prefabs/VFX/BlueLaser") as  GameObject;
            if (res == null)
            {
                Log.Error("Resources.Load - ERROR file Prefabs/VFX/BlueLaser");
            }
            return res; } }





        





    /// <summary>
    /// Static, so it needs no SkillsManager instance. It overwrites player.playerSkills[skillSlot]
    /// with a new PlayerSkill that wraps a skill object built with the same player. IDs that create
    /// nothing leave the slot's current content unchanged.
    /// </summary>
    static public void InsertSkillToSlot(Player player, int skillSlot, int skillID)
    {
        // IDs 1 to 30 form six blocks of five. In each block only the first, third and fifth IDs
        // create a skill; the second and fourth do nothing.
        switch (skillID)
        {
            // Example: skillID 1 stores a new PlayerSkill wrapping Tech_T1_1 at skillSlot,
            // replacing whatever was there.
            case 1: { player.playerSkills[skillSlot] = new PlayerSkill(new Tech_T1_1(player),0); break; }
            // IDs 2, 4, 7, 9, 12, 14, 17, 19, 22, 24, 27 and 29 just break, with no assignment and
            // no error logged.
            case 2: { break; }
            case 3: { player.playerSkills[skillSlot] = new PlayerSkill(new Tech_T2_1(player),0); break; }
            case 4: { break; }
            case 5: { player.playerSkills[skillSlot] = new PlayerSkill(new Tech_T3_1(player), 0); break; }
            // IDs 6, 8 and 10 create the Tech classes with suffix _3, while 11, 13 and 15 below
            // create suffix _2. The Tech suffix order by ID is _1, _3, _2.
            case 6: { player.playerSkills[skillSlot] = new PlayerSkill(new Tech_T1_3(player), 0); break; }
            case 7: { break; }
            case 8: { player.playerSkills[skillSlot] = new PlayerSkill(new Tech_T2_3(player), 0); break; }
            case 9: { break; }
            case 10: { player.playerSkills[skillSlot] = new PlayerSkill(new Tech_T3_3(player), 0); break; }
            // Example: skillID 13 falls in this block and creates Tech_T2_2.
            case 11: { player.playerSkills[skillSlot] = new PlayerSkill(new Tech_T1_2(player), 0); break; }
            case 12: { break; }
            case 13: { player.playerSkills[skillSlot] = new PlayerSkill(new Tech_T2_2(player), 0); break; }
            case 14: { break; }
            case 15: { player.playerSkills[skillSlot] = new PlayerSkill(new Tech_T3_2(player), 0); break; }
            // The Warrior blocks follow suffix order _1, _2, _3 (IDs 16-20, 21-25, 26-30), unlike
            // the Tech order.
            case 16: { player.playerSkills[skillSlot] = new PlayerSkill(new Warrior_T1_1(player),0); break; }
            case 17: { break; }
            case 18: { player.playerSkills[skillSlot] = new PlayerSkill(new Warrior_T2_1(player), 0); break; }
            case 19: { break; }
            case 20: { player.playerSkills[skillSlot] = new PlayerSkill(new Warrior_T3_1(player), 0); break; }
            case 21: { player.playerSkills[skillSlot] = new PlayerSkill(new Warrior_T1_2(player), 0); break; }
            case 22: { break; }
            case 23: { player.playerSkills[skillSlot] = new PlayerSkill(new Warrior_T2_2(player), 0); break; }
            case 24: { break; }
            case 25: { player.playerSkills[skillSlot] = new PlayerSkill(new Warrior_T3_2(player), 0); break; }
            case 26: { player.playerSkills[skillSlot] = new PlayerSkill(new Warrior_T1_3(player), 0); break; }
            case 27: { break; }
            case 28: { player.playerSkills[skillSlot] = new PlayerSkill(new Warrior_T2_3(player), 0); break; }
            case 29: { break; }
            case 30: { player.playerSkills[skillSlot] = new PlayerSkill(new Warrior_T3_3(player), 0); break; }
            // Any ID outside 1 to 30, such as 0, a negative value or 31, is logged with its value
            // and leaves the slot untouched.
            default: Log.Error("WRONG SKILL ID! id: " + skillID); break;
        }
    }


}
