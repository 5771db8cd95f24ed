/*
 * Drives a character's footstep sounds and left-hand weapon grip from the Animator. Start builds
 * ten step-sound keys from the Player's prefab name and wires the foot-plant delegates. Each
 * layer-0 IK pass advances an AnimatorKinematics helper, raises the delegate for each foot whose
 * stabilizer reports stabilizing, and pins the left hand to the current weapon's left-hand pivot
 * when the animator state calls for it. Update runs before that pass, turning an average-weight
 * weapon toward aimTarget and caching the pivot position the IK uses.
 */
using System;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;

#pragma warning disable 0168

[RequireComponent(typeof(Animator))]
public class FootPlantingPlayer : MonoBehaviour
{
    #region Fields
    public GenderState gender = GenderState.Man;
    private Animator animator;
    private AnimatorKinematics aniimatorKinimatics;
    public System.Action OnLeftFootPlantAction;
    public System.Action OnRightFootPlantAction;

    /// <summary>
    /// Always ten entries once Start runs; they stay null when no Player component is present.
    /// </summary>
    private string[] soundKeys;

    public bool useFootStepSound = true;
    public bool touchWeapon = true;
    #endregion

    private Vector3 offsetPosition;

    [HideInInspector]
    public IngameObject aimTarget;

    private Vector3 leftHAndPivotPosition;

    private Player player;

    #region Methods
	// Use this for initialization
	void Start () {
        soundKeys = new string[10];
        player = GetComponent<Player>();
        if(player != null){
            for (int i = 0; i < soundKeys.Length; i++) {
                // A prefab named "Soldier" gives "Soldier_StepSound0" through
                // "Soldier_StepSound9".
                soundKeys[i] = player.prefabName + "_StepSound" + i;
            }
        }
        
        animator = GetComponent<Animator>();
        aniimatorKinimatics = new AnimatorKinematics(animator);
        #region add functions to footStampAction delegate
        // Because the sound handlers are added to these public delegates, listeners subscribed
        // elsewhere run alongside the footstep playback.
        OnLeftFootPlantAction += OnLeftFootPlant;
        OnRightFootPlantAction += OnRightFootPlant;
        #endregion
    }
	
	// this OnAnimatorIK is called after the animator solved its IK
	void OnAnimatorIK(int layerIndex)
	{
		if(layerIndex==0)
		{
			// The kinematics helper is created in Start, so IK passes before that do nothing.
			if(aniimatorKinimatics == null)
				return;

            float deltaSeconds = Time.deltaTime;
			aniimatorKinimatics.Update(deltaSeconds);
            if (aniimatorKinimatics.m_LeftFootStabilizer.m_Stabilizing) 
            {
				if (OnLeftFootPlantAction != null) OnLeftFootPlantAction();
			}
			if (aniimatorKinimatics.m_RightFootStabilizer.m_Stabilizing) 
            {
				if (OnRightFootPlantAction != null) OnRightFootPlantAction();
			}
            
            #region Touch weapon
            if(touchWeapon)
            {
                // Both hand pivots must exist, even though only the left-hand pivot is used below.
                if(player != null && player.playerInventory.currentWeapon != null && player.playerInventory.currentWeapon.leftHandPivot != null && player.playerInventory.currentWeapon.rightHandPivot != null){
                    // Without an aim target the pivot is re-read at IK time; with one, the value
                    // cached in Update after the weapon was turned toward the target is kept.
                    if (aimTarget == null) {
                        leftHAndPivotPosition = player.playerInventory.currentWeapon.leftHandPivot.position;
                    }
                    if(player.playerInventory.currentWeapon.WeaponWeightType == Weapons.WeaponWeight.Average) {
                        // Hash of the "Average Weapon.Idle" state; being in that state on layer 0
                        // is one of the triggers for gripping the weapon.
                        int number = Animator.StringToHash(player.playerInventory.currentWeapon.WeaponWeightType.ToString() + " Weapon.Idle");
                        // Average weapons get the grip while in UI, moving, in shelter, attacking,
                        // aiming or idling in the weapon idle state.
                        if((player.animator.GetBool ("InUI") || player.animator.GetFloat ("Speed") > 0 || player.animator.GetBool ("Shelter") || 
                            player.animator.GetInteger ("Attack") > 0 || player.animator.GetCurrentAnimatorStateInfo (0).nameHash == number || 
                            player.animator.GetBool ("Aim"))) {
                            // Both branches set the same weights; gender only selects which
                            // per-weapon hand offset is added to the pivot.
                            if ((gender == GenderState.Man)) {
                                animator.SetIKPositionWeight(AvatarIKGoal.LeftHand, player.playerInventory.currentWeapon.weightLeftHand);
                                animator.SetIKRotationWeight(AvatarIKGoal.LeftHand, player.playerInventory.currentWeapon.weightLeftHand);
                                offsetPosition = player.playerInventory.currentWeapon.ofssetHandMan;
                            } else {
                                animator.SetIKPositionWeight(AvatarIKGoal.LeftHand, player.playerInventory.currentWeapon.weightLeftHand);
                                animator.SetIKRotationWeight(AvatarIKGoal.LeftHand, player.playerInventory.currentWeapon.weightLeftHand);
                                offsetPosition = player.playerInventory.currentWeapon.ofssetHandWoman;
                            }

                            // left touchWeapon
                            animator.SetIKPosition(AvatarIKGoal.LeftHand, leftHAndPivotPosition + offsetPosition);
                            animator.SetIKRotation(AvatarIKGoal.LeftHand, player.playerInventory.currentWeapon.leftHandPivot.rotation);
                        }
                    }
                    else if(player.playerInventory.currentWeapon.WeaponWeightType == Weapons.WeaponWeight.Light) {
						// Light weapons are gripped only while both Speed and Run are positive, or
						// in shelter, attacking or aiming, so walking without running leaves the
						// hand free.
						if((player.animator.GetFloat ("Speed") > 0 && player.animator.GetFloat ("Run") > 0) || (player.animator.GetBool ("Shelter") || 
                            player.animator.GetInteger ("Attack") > 0 || player.animator.GetBool ("Aim"))) {
                            
                            if ((gender == GenderState.Man)) {
                                animator.SetIKPositionWeight(AvatarIKGoal.LeftHand, player.playerInventory.currentWeapon.weightLeftHand);
                                animator.SetIKRotationWeight(AvatarIKGoal.LeftHand, player.playerInventory.currentWeapon.weightLeftHand);
                                offsetPosition = player.playerInventory.currentWeapon.ofssetHandMan;
                            } else {
                                animator.SetIKPositionWeight(AvatarIKGoal.LeftHand, player.playerInventory.currentWeapon.weightLeftHand);
                                animator.SetIKRotationWeight(AvatarIKGoal.LeftHand, player.playerInventory.currentWeapon.weightLeftHand);
                                offsetPosition = player.playerInventory.currentWeapon.ofssetHandWoman;
                            }

                            // left touchWeapon
                            animator.SetIKPosition(AvatarIKGoal.LeftHand, leftHAndPivotPosition + offsetPosition);
                            animator.SetIKRotation(AvatarIKGoal.LeftHand, player.playerInventory.currentWeapon.leftHandPivot.rotation);
                        }
                    }
                }
            }
            #endregion
		}
	}

	/// <summary>
	/// Returns the sole point rather than the ankle IK goal: a bottom height of 0.1 with an
	/// unrotated foot puts it 0.1 below the goal, and a tilted foot shifts it along its own down
	/// axis.
	/// </summary>
	private Vector3 GetFootPosition(bool left)
	{
		AvatarIKGoal avatarIkGoal = left ? AvatarIKGoal.LeftFoot : AvatarIKGoal.RightFoot;
		float footBottomHeight = left ? animator.leftFeetBottomHeight : animator.rightFeetBottomHeight;

		// get the foot position 
		Vector3 footPosition = animator.GetIKPosition(avatarIkGoal);

		// get the foot rotation
		Quaternion footRotation = animator.GetIKRotation(avatarIkGoal);

		footPosition += footRotation * new Vector3(0f, -footBottomHeight, 0f);

		return footPosition;	
	}

	// delegates called when foot stamp on
	private void OnLeftFootPlant()
	{
		PlayFootFallSound(true);
	}

	private void OnRightFootPlant()
	{
		PlayFootFallSound(false);
	}
	//play a random foot step sound
	private void PlayFootFallSound(bool left)
	{
        if (!useFootStepSound) return;
        // Random.value can return exactly 1, giving index 10, so Min clamps it to 9; a value of
        // 0.37 picks index 3.
        int number = Mathf.Min((int)(soundKeys.Length*UnityEngine.Random.value), soundKeys.Length - 1);
        SFXManager.PlaySFX(soundKeys[number], transform);
	}

    private void Update() 
    {
        if(player != null && player.playerInventory.currentWeapon != null && player.playerInventory.currentWeapon.leftHandPivot != null){
            if(player.playerInventory.currentWeapon.WeaponWeightType == Weapons.WeaponWeight.Average) {
                // Resetting the local rotation each frame clears earlier aiming, so the weapon
                // points at a target only while aimTarget is set.
                player.playerInventory.currentWeapon.transform.localRotation = Quaternion.identity;
                if(aimTarget != null) {
                    float ySizeToAim = aimTarget.gameObject.GetComponent<Collider>().bounds.size.y;
                    // Aims at a point 60% of the target collider's height above its transform
                    // position, measured from the player's look-from point; a 2-unit-tall collider
                    // gives a point 1.2 units up.
                    Vector3 posToDirLook = aimTarget.gameObject.transform.position + new Vector3(0, ySizeToAim * 0.6f, 0) - player.LookFromPosition.position;
                    Vector3 playerWeaponEulerAngles =  player.playerInventory.currentWeapon.transform.eulerAngles;
                    Vector3 lookEulerAngles = Quaternion.LookRotation(posToDirLook).eulerAngles;
                    // Keeps the weapon's current roll, so only yaw and pitch follow the target.
                    lookEulerAngles.z = playerWeaponEulerAngles.z;
                    Quaternion angles = Quaternion.Euler(lookEulerAngles);
                    player.playerInventory.currentWeapon.transform.rotation = angles;
                }
            }
            // Cached for every weapon weight after any aim rotation, so the IK pass later in the
            // frame places the hand on the rotated pivot.
            leftHAndPivotPosition = player.playerInventory.currentWeapon.leftHandPivot.transform.position;
        }
    }
	#endregion
}
