/*
 * Base Unity component for anything that stands on the tactical tile map. It tracks the tiles the
 * object occupies and keeps two parameter sets: baseParams, which persists, and resultParams,
 * which recalcStatsAndParams rebuilds from baseParams plus passives, buffs and debuffs. HitDamage
 * is the damage path. It amplifies the hit, reflects part of it, runs it through each shield buff
 * and then the shield pool, and subtracts the rest from resultParams.HP. It then either updates
 * the UI and plays the hit animation, or starts death through DeadeRPC and Dead, which leads later
 * to DeadeAnimation, the death material and a delayed Destroy. SetInvis records each child
 * renderer's material in meshRenderers, and SetVis reads those entries back, so the two must be
 * called as a pair on an unchanged renderer set.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;
using CameraTBS;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class IngameObject : MonoBehaviour
{
	/******** Field IngameObject ********/
	[Header("IngameObject:")]
	public List<Tile> onTiles;
	/// <summary>
	/// Lazily rebuilds the tile list when it is null, empty or starts with a null entry, by asking
	/// MapManager for the tile under the current position. onTiles[0] is read in every case, so an
	/// empty list needs MapManager.instance to exist.
	/// </summary>
	public Tile onTile {
		get { 
			if (onTiles == null || onTiles.Count == 0 || onTiles [0] == null) {
				onTiles = new List<Tile>();
				if (MapManager.instance != null && gameObject != null) {
					onTiles.Add(MapManager.instance.Vector3ToTile (this.transform.position, true));
				}
			}
			return onTiles [0];
		}
		// Replaces every occupied tile with this single one. Setting null leaves one null entry,
		// which makes the next get rebuild the list from the object's position.
		set { 
			onTiles.Clear ();
			onTiles.Add (value);
		}
	}
	/// <summary>
	/// Selects the mechanical variant: sparks below 50% HP, an explosion death effect, and a 0.3 s
	/// destroy delay instead of 4 s.
	/// </summary>
	public bool synt = false;
	public GenderState gender { get; set; }


	/******** Field Params ********/
	// параметры, сохраняющиеся между расчетами результатов и статусов
	[Header("Params: ")]
	public ParamsStruct baseParams;
	// параметры, меняющиеся при расчете результатов или статусов
	public ParamsStruct resultParams;

	// список индексов умений игрока из таблицы skills.xsl
	public List<string> playerSkillsList;

	/// <summary>
	/// Set from attackInfo.fall in HitAnimation and cleared by RisePlayer. While it is true,
	/// further fall requests are ignored.
	/// </summary>
	public bool Fall{ get; private set; }

	// позиция появления цифр, вычисляемая в момент получения урона в зависимости от позиции попадания
	public Transform HitPosition;

	// параметры последней атаки полученной объектом
	public AttackInfo lastAttackInfo;
	/******** Field Statuses ********/
	public bool illusion = false;
	/// <summary>
	/// Guards SetInvis and SetVis so each runs its renderer swap only when the state actually
	/// changes.
	/// </summary>
	public bool invisibility = false;

	/// <summary>
	/// HitDamage zeroes the damage before its early return, so the attack is still stored in
	/// lastAttackInfo and still adds the attacker as an AI target.
	/// </summary>
	public bool invincible = false;

	// атрибут, не дающий юниту упасть при ранениии
	public bool notFalling = false; 

	//показывать следующего ходящего до тех пор, пока не походит текущий
	public bool cameraShowMe = false;

	//Статический объект. Анимация смерти особая (пока что дерево).
	public bool staticObject;

    //дрон - нельзя захватить
    public bool IsDrone = false;

    //есть ли у NPC щит
    public bool IsBoss = false;

	// Номер хода на котором объект был ранен последний раз
	protected int lastHitTurn;

	/******** Field Animation ********/
	public Animator animator;
	[SerializeField] private Material invisibilityMaterial;
	/// <summary>
	/// Spawn point for the death particles, the synt explosion and the below-half-HP sparks.
	/// </summary>
	[SerializeField] private Transform particleDeadePosition;
	[SerializeField] private GameObject particleDeade;
	// объекты, которые переделываются в прозрачные во время P.E.C.T.O.R.A
	protected Renderer[] meshs;
	/// <summary>
	/// Expected to carry an HPController. It is recoloured on surviving hits and deactivated on
	/// death.
	/// </summary>
	public GameObject HP_Canvas;
	public GameObject mechanicsSparcles;


	/******** Field Skills ********/
	// список навыков у игрока
	public PlayerSkill[] playerSkills = new PlayerSkill[3];
	// список пассивных скиллов у игрока
	public List<PassiveSkill> passiveSkills = new List<PassiveSkill>();
	// список баффов у игрока
	public List<BuffSkill> buffs = new List<BuffSkill>();
	// список дебаффов у игрока
	public List<DebuffSkill> debuffs = new List<DebuffSkill>();



	/******** Field Init ********/
	// список объектов модели, в материал которых внесены изменения
	[Header("Init: ")]
    protected Dictionary<GameObject, Material> meshRenderers = new Dictionary<GameObject, Material>();



	/******** Method IngameObject ********/
	/// <summary> Взять контроль на себя над клетками, на которых находится объект.
	/// А так же у игрока на клетках стоит был за персонажа, чтобы дверь
	/// его не закрыла</summary>
    public void TakeOverTiles()
    {
		// Only Player instances also set the character flag on their tiles; other objects only
		// block movement.
		if (this as Player == null) {
			foreach (Tile onTile in onTiles) {
				onTile.impassible = true;
			}
		} else {
			foreach (Tile onTile in onTiles) {
				onTile.impassible = true;
				onTile.character = true;
			}
		}
    }


	/// <summary> Отдать контроль и очистить от препятсвий клетки, на которых находится объект. </summary>
    public void FreeTiles()
    {
		// Mirrors TakeOverTiles: Player instances clear the character flag as well as impassible.
		if (this as Player == null) {
			foreach (Tile onTile in onTiles) {
				onTile.impassible = false;
			}
		} else {
			foreach (Tile onTile in onTiles) {
				onTile.impassible = false;
				onTile.character = false;
			}
		}
    }

	/// <summary>
	/// Checks the three fixed slots in order and returns 0 to 2, or -1 when no slot holds the
	/// skill. If the same skill sits in two slots, the lower index wins. Callers index playerSkills
	/// with the result directly, so the skill must be slotted.
	/// </summary>
	public int getSkillSlot(Skill skill)
	{
		if (playerSkills [0].skill != null)
			if (playerSkills [0].skill == skill)
				return 0;
		
		if (playerSkills [1].skill != null)
			if (playerSkills [1].skill == skill)
				return 1;
		
		if (playerSkills [2].skill != null)
			if (playerSkills [2].skill == skill)
				return 2;

		return -1;
	}

	/// <summary>
	/// Returns the first slotted skill whose skillName matches, or null. Empty slots are skipped.
	/// </summary>
	public Skill getSkillByName(string name)
	{
		foreach (PlayerSkill skill in playerSkills) {
			if (skill.skill != null && skill.skill.skillName.Equals (name))
				return skill.skill;
		}
		return null;
	}


	/// <summary>
	/// Linear search by skillName; returns the first match or null.
	/// </summary>
	public PassiveSkill getPassiveSkillByName(string name)
	{
		foreach (PassiveSkill skill in passiveSkills) {
			if (skill.skillName.Equals (name))
				return skill;
		}
		return null;
	}

	/// <summary>
	/// Returns the first debuff whose name matches by string equality, or null. HitDamage uses it
	/// to find the damage amplifier.
	/// </summary>
	public DebuffSkill getDebuffSkillByName(string name)
	{
		foreach (DebuffSkill skill in debuffs) {
			if (skill.skillName == name)
				return skill;
		}
		return null;
	}

	/// <summary>
	/// Returns the first buff with a matching name, or null. HitDamage and SetVis use it to detect
	/// shields and special buffs.
	/// </summary>
	public BuffSkill getBuffSkillByName(string name)
	{
		foreach (BuffSkill skill in buffs) {
			if (skill.skillName == name)
				return skill;
		}
		return null;
	}

	/// <summary>
	/// Averages the screen rects of the skinned meshes instead of taking their union. For example,
	/// rects (0,0,100,50) and (100,20,60,30) give (50,10,80,40). With no meshes it returns an
	/// all-zero Rect.
	/// </summary>
	public Rect ToScreen()
	{
		Rect summ = new Rect ();
		if (meshs == null || meshs.Length == 0) {
			return summ;
		}
		Rect meshRect;
        foreach (Renderer mesh in meshs) {
			meshRect = GetRect(mesh);
            summ.x += meshRect.x;
            summ.y += meshRect.y;
            summ.width += meshRect.width;
            summ.height += meshRect.height;
        }
		summ.x /= meshs.Length;
		summ.y /= meshs.Length;
		summ.width /= meshs.Length;
		summ.height /= meshs.Length;
        return summ;
	}





	/******** Method Start ********/
	protected virtual void Start () {
	}





	/******** Method Awake ********/
	protected virtual void Awake() {
		// Prefers an Animator on this object and falls back to the first one found in children.
		animator = GetComponent<Animator>();
		if(animator == null) {
			animator = GetComponentInChildren<Animator>();
		}
		// Only skinned renderers are collected, so plain MeshRenderers play no part in ToScreen.
		meshs = GetComponentsInChildren<SkinnedMeshRenderer>();
	}





	/******** Method Init ********/
	protected Rect GetRect(Renderer mesh)
	{
		// Projects the eight corners of the renderer's world bounding box through the
		// CameraManager camera and takes the min and max of the results, giving a screen-space box
		// that covers the whole mesh.
		Camera camera = CameraManager.instance.camera;
		Rect result = new Rect ();
		if (mesh == null) {
			return result;
		}
		Vector3 center = mesh.bounds.center;
		Vector3 extent = mesh.bounds.extents;
        Vector3[] screenPoints = new Vector3[8];

		// Corners 0 to 3 lie on the +z face and 4 to 7 on the -z face, covering every sign
		// combination of the extents.
		screenPoints[0] = camera.WorldToScreenPoint(new Vector3(center.x - extent.x, center.y + extent.y, center.z + extent.z));
		screenPoints[1] = camera.WorldToScreenPoint(new Vector3(center.x + extent.x, center.y + extent.y, center.z + extent.z));
		screenPoints[2] = camera.WorldToScreenPoint(new Vector3(center.x - extent.x, center.y - extent.y, center.z + extent.z));
		screenPoints[3] = camera.WorldToScreenPoint(new Vector3(center.x + extent.x, center.y - extent.y, center.z + extent.z));
		screenPoints[4] = camera.WorldToScreenPoint(new Vector3(center.x - extent.x, center.y + extent.y, center.z - extent.z));
		screenPoints[5] = camera.WorldToScreenPoint(new Vector3(center.x + extent.x, center.y + extent.y, center.z - extent.z));
		screenPoints[6] = camera.WorldToScreenPoint(new Vector3(center.x - extent.x, center.y - extent.y, center.z - extent.z));
		screenPoints[7] = camera.WorldToScreenPoint(new Vector3(center.x + extent.x, center.y - extent.y, center.z - extent.z));

        float minX, minY, maxX, maxY;
        maxX = maxY = 0;
        // Minima start at 10000 and maxima at 0, so the maxima cannot fall below zero and the
        // minima cannot exceed 10000.
        minX = minY = 10000;

		for (int i = 0; i < 8; i ++) {
            if (screenPoints[i].x < minX)
            {
                minX = screenPoints[i].x;
            }
            if (screenPoints[i].y < minY)
            {
                minY = screenPoints[i].y;
            }
            if (screenPoints[i].x > maxX)
            {
                maxX = screenPoints[i].x;
            }
            if (screenPoints[i].y > maxY)
            {
                maxY = screenPoints[i].y;
            }
		}
		// Converts from screen space, where y grows upward, to a top-left origin. With
		// Screen.height 1080, minY 100 and maxY 300, y = 1080 - 100 - 200 = 780 and height = 200.
		result = new Rect(minX, Screen.height - minY - (maxY - minY), maxX - minX, maxY - minY);
		return result;
	}

	/// <summary> Перерисовать объект в призрачный и отключить все эффекты, проецируемые из него. </summary>
	public void SetInvis()
	{
		// When already invisible the swap is skipped, so the materials recorded from the first
		// call are kept.
		if (!invisibility) {
			//добавление прозрачности всех дочерних элементов
			this.meshRenderers.Clear();

			// Records each renderer's current material keyed by its GameObject before anything is
			// swapped. Add requires each child GameObject to carry only one renderer.
			foreach(MeshRenderer mr in GetComponentsInChildren<MeshRenderer>()) {
				mr.material.mainTextureOffset = Vector2.zero;
				this.meshRenderers.Add(mr.gameObject, mr.material);
			}
			foreach(SkinnedMeshRenderer mr in GetComponentsInChildren<SkinnedMeshRenderer>()) {
				mr.material.mainTextureOffset = Vector2.zero;
				this.meshRenderers.Add(mr.gameObject, mr.material);
            }
	
			// Player-tagged objects get the invisibility material, animated by an added
			// SpriteSheet with the grid values set here. Any other object simply has its renderers
			// disabled.
			foreach(MeshRenderer mr in GetComponentsInChildren<MeshRenderer>()) {
				if (tag == "Player") {
					mr.material = invisibilityMaterial;
					mr.gameObject.AddComponent<SpriteSheet>().frame = 30;
					mr.gameObject.GetComponent<SpriteSheet>().columns = 8;
					mr.gameObject.GetComponent<SpriteSheet>().rows = 4;
					mr.gameObject.GetComponent<SpriteSheet>().plaingImages = 32;
					StartCoroutine (mr.gameObject.GetComponent<SpriteSheet>().Play());
				}
				else {
					mr.enabled = false;
				}
				mr.material.mainTextureOffset = Vector2.zero;
			}
			// Same treatment for skinned meshes, so animated characters turn transparent too.
			foreach(SkinnedMeshRenderer mr in GetComponentsInChildren<SkinnedMeshRenderer>()) {
				if (tag == "Player") {
					mr.material = invisibilityMaterial;
					mr.gameObject.AddComponent<SpriteSheet>().frame = 30;
					mr.gameObject.GetComponent<SpriteSheet>().columns = 8;
					mr.gameObject.GetComponent<SpriteSheet>().rows = 4;
					mr.gameObject.GetComponent<SpriteSheet>().plaingImages = 32;
					StartCoroutine (mr.gameObject.GetComponent<SpriteSheet>().Play());
				}
				else {
					mr.enabled = false;
				}
				mr.material.mainTextureOffset = Vector2.zero;
			}


			// отключение прожектора от стелс способности
			foreach(Canvas canvas in gameObject.GetComponentsInChildren<Canvas>())
				canvas.enabled = false;
			// Lights and projectors in the hierarchy are switched off along with the canvases, so
			// nothing projected from the object stays visible.
			foreach(Light light in gameObject.GetComponentsInChildren<Light>())
				light.enabled = false;
			foreach(Projector projector in gameObject.GetComponentsInChildren<Projector>())
				projector.enabled = false;
		}
		// Set unconditionally, so repeated calls leave the object invisible without touching the
		// materials again.
		invisibility = true;
	}

	/// <summary> Перерисовать объект в обычный и отключить все призраки, проецируемые из него. </summary>
	public void SetVis()
	{
		// Restores only what SetInvis changed. Each renderer's GameObject must still be a key in
		// meshRenderers, or the indexer throws.
		if (invisibility) {

			foreach(MeshRenderer mr in GetComponentsInChildren<MeshRenderer>()) {
				if (tag == "Player") {
					mr.material = this.meshRenderers[mr.gameObject];
					// Removes the SpriteSheet that SetInvis added, so the restored material is no
					// longer animated.
					Destroy (mr.gameObject.GetComponent<SpriteSheet>());
				}
				else {
					mr.enabled = true;
				}
				mr.material.mainTextureOffset = Vector2.zero;
			}
			foreach(SkinnedMeshRenderer mr in GetComponentsInChildren<SkinnedMeshRenderer>()) {
				if (tag == "Player") {
					mr.material = this.meshRenderers[mr.gameObject];
					Destroy (mr.gameObject.GetComponent<SpriteSheet>());
				}
				else {
					mr.enabled = true;
				}
				mr.material.mainTextureOffset = Vector2.zero;
			}
			
			// Canvases, lights and projectors come back in the same set that SetInvis disabled.
			foreach(Canvas canvas in gameObject.GetComponentsInChildren<Canvas>())
				canvas.enabled = true;
			foreach(Light light in gameObject.GetComponentsInChildren<Light>())
				light.enabled = true;
			foreach(Projector projector in gameObject.GetComponentsInChildren<Projector>())
				projector.enabled=true;
		}
		invisibility = false;
		// если выходит из территории P.E.C.T.O.R.A
		if (this.getBuffSkillByName ("Warrior_T1_3_Buff") != null) {
			// Becoming visible also ends this buff. The buff is removed and the skill's cooldown
			// is taken from balance (default 4), which needs the matching skill to be in a slot.
			// The params are then rebuilt so the buff's effect drops out of resultParams.
			buffs.Remove (this.getBuffSkillByName ("Warrior_T1_3_Buff"));
			this.playerSkills [this.getSkillSlot (this.getSkillByName ("Warrior_T1_3"))].cooldown = BalanceManager.Instance.GetI ("Agent.Skill.T1.cooldown", 4);
			this.recalcStatsAndParams (true);
		}
	}






	/******** Method Decisions ********/
	public virtual void HitDamage(AttackInfo attackInfo)
	{
		// Unity's overloaded equality makes this true for an already destroyed component, for
		// example one struck by a delayed or reflected hit.
		if (this == null) {
			return;
		}
		// Records the current turn as the last turn this object was hit.
		lastHitTurn = TurnManager.instance.GetTurnNumber ();
		// An AI-controlled victim adds the attacker to its targets even when the hit deals no
		// damage.
		if (this.GetComponent<AIPlayer> () != null && attackInfo.enemy != null) {
			this.GetComponent<AIPlayer> ().AddTarget(attackInfo.enemy as Player);
		}

		if (this.invincible == true)
			attackInfo.damage = 0;
		lastAttackInfo = attackInfo;

		// Non-positive damage stops here, so no popups, shield use or animation follow.
		if (attackInfo.damage <= 0)
			return;

		//crit
		if(tag == "Enemy" && attackInfo.enemy != null && attackInfo.enemy.gameObject == TurnManager.instance.GetMainPlayer()) {
			// A main-player hit on an enemy builds a crit streak: a crit increments the counter
			// and any other hit resets it.
			if (attackInfo.crit) {
				MainContextView.DispatchStrangeEvent(EventGlobal.E_Achivement, new UpdateAchiveData(UpdateAchivementType.IncrementCounter, Achive.crit, 1));
			}
			else {
				MainContextView.DispatchStrangeEvent(EventGlobal.E_Achivement, new UpdateAchiveData(UpdateAchivementType.ResetCounter, Achive.crit, 0));
			}
		}

		// An illusion dies on any damaging hit. It frees its tiles, redraws the current player's
		// move highlights and is destroyed. Destroy is deferred, so the rest of this method still
		// runs this frame. A SoulTeleportClone also removes its activating item from the main
		// player's inventory.
		if (illusion) {
			if (this.name == "SoulTeleportClone") {
				TurnManager.instance.GetMainPlayer ().GetComponent<Player> ().playerInventory.RemoveItem (TurnManager.instance.GetMainPlayer ().GetComponent<Player> ().playerInventory.GetActiveItemByName ("SoulTeleportActivateItem"));
			}
			this.FreeTiles ();
			MapManager.instance.removeTileHighlights ();
			MapManager.instance.highlightTilesAt (TurnManager.instance.GetCurrPlayer ().onTile.indexList, TurnManager.instance.GetCurrPlayer ().resultParams.MovementRange);
			Destroy (this.gameObject);
		}

		float angle = 0;

		// Vector3.Angle returns 0 to 180 degrees between the facing direction and the attacker. If
		// the attacker object is gone, the angle stays 0 and counts as frontal for the shield
		// cones.
		try{
			if (attackInfo.enemy != null) {
				angle = Vector3.Angle (transform.forward, attackInfo.enemy.transform.position - transform.position);
			}
		} catch (MissingReferenceException) {
			angle = 0;
		}

		bool shieldHitted = false;

		// Skill hits are relabelled as firearm hits and trigger the hit animation here, using the
		// attack's hitEnum.
		if (attackInfo.weaponClass == Weapons.WeaponClasses.Skill) {	
			attackInfo.weaponClass = Weapons.WeaponClasses.FireArm;
			if (staticObject == false)
			{
				animator.SetTrigger("HitTrigger");
				animator.SetInteger("Hit", (int)attackInfo.hitEnum);
			}
		}

		// Damage pipeline starts here. Example: 40 base with amplifyDamagePerc 0.25 gives 50.
		int damage = attackInfo.damage;
		Log.Write("Danage = " + damage, "size=20");
		Psy_T1_2_Debuff psy_T1_2_Debuff = getDebuffSkillByName("Psy_T1_2_Debuff") as Psy_T1_2_Debuff;
		if (psy_T1_2_Debuff != null) {
			damage = (int)(damage * (1 + psy_T1_2_Debuff.amplifyDamagePerc));
		}
		Log.Write("Danage2 = " + damage, "size=20");
		// A crit adds the extra multiplier scaled by the victim's critReduction. For example, 50
		// with critDamage 1.5 and critReduction 0.2 adds (int)(50 * 0.5 * 0.8) = 20, giving 70.
		if (attackInfo.crit) {
			damage += (int)(damage * (attackInfo.critDamage - 1) * (1 - resultParams.critReduction));
		}

		Log.Write("Danage 3= " + damage, "size=20");
		// Reflection uses the amplified damage from before any shield. With 70 and reflection 0.3,
		// 21 goes back as a non-evading, non-falling hit. That hit names this object as its
		// source, so two reflecting units keep trading smaller hits until truncation reaches zero
		// and the early return stops it.
		if (resultParams.reflection > 0.01f && attackInfo.enemy != this) {
			var enemy = attackInfo.enemy;
			if (enemy != null) {
				AttackInfo attackInfoOtherDirection = new AttackInfo ();
				attackInfoOtherDirection.enemy = this;
				attackInfoOtherDirection.evade = false;
				attackInfoOtherDirection.fall = false;
				attackInfoOtherDirection.hitEnum = AttackInfo.HitEnum.One_Shot;
				attackInfoOtherDirection.damage = (int)(damage * resultParams.reflection);
				attackInfoOtherDirection.weaponClass = Weapons.WeaponClasses.FireArm;
				enemy.HitDamage (attackInfoOtherDirection);
			}
		}

		// проверка на наличие щитов на объекте и обработка попадания по ним
		BuffSkill infBuffSkill = this.getBuffSkillByName ("Warrior_T1_1_Buff");
		// Frontal shield inside a 90-degree cone. If the shield holds (shieldHP >= damage), it
		// absorbs everything and damage becomes 0. If it breaks, for example 30 shield against 70
		// damage, the shield drops to 0, the buff is removed, the slotted Warrior_T1_1 skill gets
		// cooldown 2 and 40 damage carries on.
		if (infBuffSkill != null && -90 < angle && angle < 90) {
			int shieldhp = ((Warrior_T1_1_Buff)infBuffSkill).shieldHP;
			if (shieldhp >= damage) {
				((Warrior_T1_1_Buff)infBuffSkill).shieldHP -= damage;
				shieldHitted = true;
				TextPopUp (damage.ToString (), new Color32 (0, 160, 255, 255));
				damage = 0;
			}
			if (shieldhp < damage) {
				((Warrior_T1_1_Buff)infBuffSkill).shieldHP = 0;
				this.playerSkills [this.getSkillSlot (this.getSkillByName ("Warrior_T1_1"))].cooldown = 2;
				buffs.Remove (infBuffSkill);
				shieldHitted = true;
				damage -= shieldhp;
			}
		}
		BuffSkill secShieldBuffSkill = this.getBuffSkillByName ("Warrior_T2_1_Buff");
		// Narrower 45-degree shield that also heals. A full block restores a balance-defined share
		// of the absorbed damage (default 20%); a break heals half the remaining shield points. HP
		// is clamped to MaxHP, and the emptied buff stays in the list.
		if (secShieldBuffSkill != null && -45 < angle && angle < 45) {
			int shieldhp = ((Warrior_T2_1_Buff)secShieldBuffSkill).shieldHP;
			if (shieldhp >= damage) {
				((Warrior_T2_1_Buff)secShieldBuffSkill).shieldHP -= damage;
				shieldHitted = true;
				resultParams.HP += (int)(damage * BalanceManager.Instance.GetF("Destructor.Skill.T2.treatmentPercent", 0.2f));
				if (resultParams.HP > resultParams.MaxHP) resultParams.HP = resultParams.MaxHP;
				TextPopUp (damage.ToString (), new Color32 (0, 160, 255, 255));
				damage = 0;
			}
			if (shieldhp < damage) {
				((Warrior_T2_1_Buff)secShieldBuffSkill).shieldHP = 0;
				shieldHitted = true;
				damage -= shieldhp;
				resultParams.HP += (int)(shieldhp / 2f);
				if (resultParams.HP > resultParams.MaxHP) resultParams.HP = resultParams.MaxHP;
			}
		}
        // Same 45-degree cone as the previous shield, but a full block heals half the absorbed
        // damage.
        BuffSkill shieldVectorBuff = this.getBuffSkillByName("ShieldVectorBuff");
        if (shieldVectorBuff != null && -45 < angle && angle < 45)
        {
            int shieldhp = ((ShieldVectorBuff)shieldVectorBuff).shieldHP;
            if (shieldhp >= damage)
            {
                ((ShieldVectorBuff)shieldVectorBuff).shieldHP -= damage;
                shieldHitted = true;
                resultParams.HP += (int)(damage / 2f);
                if (resultParams.HP > resultParams.MaxHP) resultParams.HP = resultParams.MaxHP;
                TextPopUp(damage.ToString(), new Color32(0, 160, 255, 255));
                damage = 0;
            }
            if (shieldhp < damage)
            {
                ((ShieldVectorBuff)shieldVectorBuff).shieldHP = 0;
                shieldHitted = true;
                damage -= shieldhp;
                resultParams.HP += (int)(shieldhp / 2f);
                if (resultParams.HP > resultParams.MaxHP) resultParams.HP = resultParams.MaxHP;
            }
        }

		// Applies at any angle. Each shield only sees the damage left by the ones checked before
		// it, so this order decides which shield is drained first.
		BuffSkill shieldFullBuff = this.getBuffSkillByName ("ShieldFullBuff");
		if (shieldFullBuff != null) {
			int shieldhp = ((ShieldFullBuff)shieldFullBuff).shieldHP;
			if (shieldhp >= damage) {
				((ShieldFullBuff)shieldFullBuff).shieldHP -= damage;
                shieldHitted = true;
                resultParams.HP += (int)(damage / 2f);
                if (resultParams.HP > resultParams.MaxHP) resultParams.HP = resultParams.MaxHP;
                TextPopUp (damage.ToString (), new Color32 (0, 160, 255, 255));
				damage = 0;
			}
			if (shieldhp < damage) {
				((ShieldFullBuff)shieldFullBuff).shieldHP = 0;
				shieldHitted = true;
				damage -= shieldhp;
				resultParams.HP += (int)(shieldhp / 2f);
				if (resultParams.HP > resultParams.MaxHP) resultParams.HP = resultParams.MaxHP;
			}
		}
        // Premium variant with the same absorb-and-heal rules and no angle limit.
        BuffSkill shieldFullPremiumBuff = this.getBuffSkillByName("ShieldFullPremiumBuff");
        if (shieldFullPremiumBuff != null)
        {
            int shieldhp = ((ShieldFullPremiumBuff)shieldFullPremiumBuff).shieldHP;
            if (shieldhp >= damage)
            {
                ((ShieldFullPremiumBuff)shieldFullPremiumBuff).shieldHP -= damage;
                shieldHitted = true;
                resultParams.HP += (int)(damage / 2f);
                if (resultParams.HP > resultParams.MaxHP) resultParams.HP = resultParams.MaxHP;
                TextPopUp(damage.ToString(), new Color32(0, 160, 255, 255));
                damage = 0;
            }
            if (shieldhp < damage)
            {
                ((ShieldFullPremiumBuff)shieldFullPremiumBuff).shieldHP = 0;
                shieldHitted = true;
                damage -= shieldhp;
                resultParams.HP += (int)(shieldhp / 2f);
                if (resultParams.HP > resultParams.MaxHP) resultParams.HP = resultParams.MaxHP;
            }
        }

		// Last buff shield in the chain, with the same rules as the full shields above.
		BuffSkill kinekt_t2_3_Buff = getBuffSkillByName ("Kinekt_T2_3_Buff");
		if (kinekt_t2_3_Buff != null) {
			int shieldhp = ((Kinekt_T2_3_Buff)kinekt_t2_3_Buff).shieldHP;
			if (shieldhp >= damage) {
				((Kinekt_T2_3_Buff)kinekt_t2_3_Buff).shieldHP -= damage;
                shieldHitted = true;
                resultParams.HP += (int)(damage / 2f);
                if (resultParams.HP > resultParams.MaxHP) resultParams.HP = resultParams.MaxHP;
                TextPopUp (damage.ToString (), new Color32 (0, 160, 255, 255));
				damage = 0;
			}
			if (shieldhp < damage) {
				((Kinekt_T2_3_Buff)kinekt_t2_3_Buff).shieldHP = 0;
				shieldHitted = true;
				damage -= shieldhp;
				resultParams.HP += (int)(shieldhp / 2f);
				if (resultParams.HP > resultParams.MaxHP) resultParams.HP = resultParams.MaxHP;
			}
		}

		// The parameter shield pool takes whatever is left. Shield 15 against 40 damage leaves 25;
		// shield 50 against 40 leaves shieldHP 10 and damage 0 after the clamp.
		if (damage > 0) {
			int shieldhp = resultParams.shieldHP;
			resultParams.shieldHP -= damage;
			if (resultParams.shieldHP < 0) resultParams.shieldHP = 0;
			damage -= shieldhp;
			if (damage < 0) damage = 0;
		}

		Log.Write ("Danage4 = " + damage, "size=20");
		// HP may go below zero here; the death branch below treats anything at or under 0 as dead.
		resultParams.HP -= damage;
		Log.Write("Result Params HP = Name:" + this.name + "---" + resultParams.HP, "size=20");
		// Integer percentage, which requires MaxHP to be nonzero. For example, 45 * 100 / 100 =
		// 45.
		int percentHP = resultParams.HP * 100 / resultParams.MaxHP;
		// Every hit that leaves a synt unit under half HP spawns another spark effect parented to
		// it; the field keeps the newest one.
		if (percentHP < 50 && synt == true)
		{
			mechanicsSparcles = Instantiate(Resources.Load("Prefabs/VFX/MechanicsSparks"), particleDeadePosition.position + new Vector3(0, 0.3f, 0), gameObject.transform.rotation) as GameObject;
			mechanicsSparcles.transform.SetParent(gameObject.transform);
		}
		// отображение очков урона
		if (damage > 0 && resultParams.HP > 0) {
			if (tag == "Player") {
				MainContextView.DispatchStrangeEvent (EventGlobal.E_HpScreenEffectSetData, this);
			}
			// Null for objects that are not a Player; it is dispatched either way.
			Player human = this as Player;
			MainContextView.DispatchStrangeEvent (EventGlobal.E_UpdatePlayerUI_EnemyPanel, human);

			if (attackInfo.crit) {
				TextPopUp (damage.ToString (), Color.red, true);
			} else {
				TextPopUp (damage.ToString (), new Color32 (255, 136, 0, 255));
			}
		}
		// обновление шкалы здоровья
		if (resultParams.HP > 0) {
			// While this buff is active, each surviving hit hides the first active child among
			// indices 1 to 3 of the scene object with that name.
			if(this.getBuffSkillByName("Warrior_T2_2_Buff") != null) {

				for (int i = 1; i < 4; i++)
				{
					if (GameObject.Find("Neiro_shield(Clone)").transform.GetChild(i).gameObject != null &&
						GameObject.Find("Neiro_shield(Clone)").transform.GetChild(i).gameObject.activeInHierarchy)
					{
						GameObject.Find("Neiro_shield(Clone)").transform.GetChild(i).gameObject.SetActive(false);
						break;
					}
				}
			}

			if (HP_Canvas != null) {
				HP_Canvas.GetComponent<HPController>().SetColor(resultParams.HP, resultParams.MaxHP);
				HP_Canvas.GetComponent<HPController>().UpdateSector(resultParams.HP, resultParams.MaxHP);
			}
			// The main player's HP is mirrored into CharacterBuildModel after each surviving hit.
			if (this.GetComponent<Player>() == TurnManager.instance.GetMainPlayer().GetComponent<Player>()) {
				CharacterBuildModel.instance.HP = resultParams.HP;
				Log.Write("resultHP" + resultParams.HP);
			}
		}
		// убийство объекта
		else {
			// The pause button is disabled when the dying object is the main player.
			if (MenuView.instance != null && 
				MenuView.instance.gameObject.GetComponent<Button>() != null && 
				TurnManager.instance.GetMainPlayer().GetComponent<IngameObject>() != null && 
				this == TurnManager.instance.GetMainPlayer().GetComponent<IngameObject>()) {
				Log.Write("block pause button");
				MenuView.instance.gameObject.GetComponent<Button>().enabled = false;
			}


			MainContextView.DispatchStrangeEvent(EventGlobal.E_DisableBlinkParallelWorldButton);
			// Rating failures are only logged, so the death sequence always continues. The mission
			// index assumes seven missions per chapter: chapter 2, mission 3 gives 10.
			try {
				if (this.tag == "Enemy") {
					AchievmentandLeaderbordManager.SetAchievment(AchievmentandLeaderbordManager.AchievmentsID.CYBERUNITY_FIRST_BLOOD, null);
					int murderRating = RatingModel.instance.OneMurderRating((CharacterBuildModel.instance.chapterToLoad - 1) * 7 + (CharacterBuildModel.instance.missionToLoad), this.GetComponent<AIPlayer>().raiting);
					RatingModel.instance.murdersCurrentSum += murderRating;
					if (murderRating > 0) {
						RatingPopUp(murderRating.ToString());
						Log.Write("Show Damage " + murderRating);
					}
				}
			}
			catch (System.Exception ex) {
				Log.Write(ex.ToString());
			}

			// Untagging happens before Dead runs, so tag checks made afterwards no longer treat
			// this object as an Enemy or Player.
			this.tag = "Untagged";

			// Players leave the turn order right away, before any death animation.
			if (this as Player != null) {
				TurnManager.instance.RemovePlayer (this as Player);
			}
			// Hit value 1 is the death hit for animated objects; static objects skip the animator.
			if (staticObject == false)
			{
				animator.SetTrigger("HitTrigger");
				animator.SetInteger("Hit", 1);
				Log.Write(attackInfo.hitEnum.ToString());
			}

            // DestroyableObject instances skip Dead and its tile freeing and turn cleanup.
            if (this as DestroyableObject == null )
            {
				this.Dead ();
			}

		}

		// анимация получения урона
		if (resultParams.HP > 0) {
			// Only surviving objects play the directional hit and fall animation.
			HitAnimation (attackInfo);
		}
     
		Log.Write("Result Params HP (2) = Name:" + this.name + "---" + resultParams.HP, "size=20");
	}


	/// <summary> Анимация при уклонении </summary>
	public void Evade(bool side)
	{
		// Only the main player's dodges count toward the evade achievement; any object shows the
		// MISS popup.
		if (TurnManager.instance.GetMainPlayer() == gameObject) {
			MainContextView.DispatchStrangeEvent(EventGlobal.E_Achivement, new UpdateAchiveData(UpdateAchivementType.IncrementCounter, Achive.evade, 0));
		}

		TextPopUp("MISS",Color.red);
	}

	public virtual void DefaultStats() {

		// Each parameter comes from BalanceManager with the fallback shown beside it.
		baseParams.actionPointsMax = BalanceManager.Instance.GetI ("Default.Character.actionPointsMax", 10);
		baseParams.armorODmodifier = BalanceManager.Instance.GetF ("Default.Character.armorODmodifier", 0);
		baseParams.MaxHP = BalanceManager.Instance.GetI ("Default.Character.MaxHP", 100);
        baseParams.HP = BalanceManager.Instance.GetI("Default.Character.HP", 100);
        baseParams.shieldMaxHP = BalanceManager.Instance.GetI("Default.Character.shieldMaxHP", 0);
        baseParams.shieldHP = BalanceManager.Instance.GetI("Default.Character.shieldHP", 0);
        baseParams.attackRange = BalanceManager.Instance.GetI("Default.Character.attackRange", 0);
        baseParams.attackChanceModifier = BalanceManager.Instance.GetF ("Default.Character.attackChanceModifier", 1.0f);
		baseParams.visionRange = BalanceManager.Instance.GetF ("Default.Character.visionRange", 15);
        baseParams.evasionValue = BalanceManager.Instance.GetF("Default.Character.evasionValue", 0);
		baseParams.evasion = BalanceManager.Instance.GetF ("Default.Character.evasion", 0);
		baseParams.critChance = BalanceManager.Instance.GetF ("Default.Character.critChance", 0);
		baseParams.critDamage = BalanceManager.Instance.GetF ("Default.Character.critDamage", 1.5f);
        baseParams.critReduction = BalanceManager.Instance.GetF("Default.Character.critReduction", 0);
        baseParams.armor = BalanceManager.Instance.GetF("Default.Character.armor", 0);
        baseParams.damageReduction = BalanceManager.Instance.GetF("Default.Character.damageReduction", 0);
        baseParams.damageMultiplier = BalanceManager.Instance.GetF("Default.Character.damageMultiplier", 1.0f);
        baseParams.damageAdd = BalanceManager.Instance.GetF("Default.Character.damageAdd", 0);
        baseParams.armorPenetration = BalanceManager.Instance.GetF("Default.Character.armorPenetration", 0);
        baseParams.armorPenetrationFlat = BalanceManager.Instance.GetF("Default.Character.armorPenetrationFlat", 0);
        baseParams.reflection = BalanceManager.Instance.GetF("Default.Character.reflection", 0);
        baseParams.Absorbation = BalanceManager.Instance.GetF("Default.Character.Absorbation", 0);
        baseParams.Concentration = BalanceManager.Instance.GetF("Default.Character.Concentration", 0);
        baseParams.Possesion = BalanceManager.Instance.GetF("Default.Character.Possesion", 0);
        baseParams.HP_regen = BalanceManager.Instance.GetF("Default.Character.HP_regen", 1);
        baseParams.Shield_regen = BalanceManager.Instance.GetF("Default.Character.Shield_regen", 1);
        baseParams.synt_damage_modifier = BalanceManager.Instance.GetF("Default.Character.synt_damage_modifier", 1f);
        baseParams.organic_damage_modifier = BalanceManager.Instance.GetF("Default.Character.organic_damage_modifier", 1f);
        baseParams.melee_damage_modifier = BalanceManager.Instance.GetF("Default.Character.melee_damage_modifier", 1f);
        baseParams.granade_damage_modifier = BalanceManager.Instance.GetF("Default.Character.granade_damage_modifier", 1f);
        baseParams.physical_damage_modifier = BalanceManager.Instance.GetF("Default.Character.physical_damage_modifier", 1f);
        baseParams.energy_damage_modifier = BalanceManager.Instance.GetF("Default.Character.energy_damage_modifier", 1f);
        // Movement range is fixed at 8 rather than read from balance.
        baseParams.MovementRange = 8;
        baseParams.moveSpeed = BalanceManager.Instance.GetF("Default.Character.moveSpeed", 6.2f);
        baseParams.rotateSpeed = BalanceManager.Instance.GetF("Default.Character.rotateSpeed", 9.5f);
        baseParams.MovementRangeModifier = BalanceManager.Instance.GetF("Default.Character.MovementRangeModifier", 1f);

		// HP and shield start full, so the separately read Default.Character.HP and shieldHP
		// values are overwritten.
		baseParams.HP = baseParams.MaxHP;
		baseParams.shieldHP = baseParams.shieldMaxHP;
	}

	//бафает, пассивки, дебафает существо после расчета его запарметров от оружия, брони и т.д.
	public virtual void recalcStatsAndParams(bool useDataWeapon = true)
	{
		// если новые базовые параметры были расчитаны, то необходимо пересчитать текущее здоровье и щит,
		// так как оно могло измениться из-за новых способностей игрока - например, усиление брони, снижающее текущее здоровье
		//сохранение процента новых xp и shieldHp от общих
		if (resultParams != null) {
			// Keeps the current HP fraction when MaxHP changes. For example, 50 of 100 with a new
			// base MaxHP of 120 gives 60. This relies on baseParams already holding the new
			// maximums, and zero maximums are skipped to avoid dividing by zero.
			if (resultParams.MaxHP != 0) {
				float newHPpercent = (float)resultParams.HP / resultParams.MaxHP;
				baseParams.HP = Mathf.RoundToInt (baseParams.MaxHP * newHPpercent);
			}
			if (resultParams.shieldMaxHP != 0) {
				float newShieldHPpercent = (float)resultParams.shieldHP / resultParams.shieldMaxHP;
				baseParams.shieldHP = Mathf.RoundToInt (baseParams.shieldMaxHP * newShieldHPpercent);
			}
		}

		// новое присваиваение результирующих пераметров, если новые базовые параметры были расчитаны
		resultParams = new ParamsStruct (baseParams);

		// сопротивление от брони
		float coef = BalanceManager.Instance.GetFloatValue ("Balance.damageReductionFromArmorCoef", string.Empty, 0.02f);
		// Armor gives diminishing reduction that approaches 1. With coef 0.02 and armor 50, 1 / (1
		// + 1) = 0.5.
		float damageReductionByArmor = coef * resultParams.armor / (coef * resultParams.armor + 1);
		resultParams.damageReduction += damageReductionByArmor;

		// список пассивок
		foreach (PassiveSkill skill in passiveSkills) {
			// Skills receive the Player component, which is null on objects that are not players.
			// Passives apply first, then buffs, then debuffs.
			skill.use (this.gameObject.GetComponent<Player> ());
		}
		// список баффов
		foreach (BuffSkill skill in buffs) {
			skill.use (this.gameObject.GetComponent<Player> ());
		}
		// список дебаффов
		foreach (DebuffSkill skill in debuffs) {
			skill.use (this.gameObject.GetComponent<Player> ());
		}

		// модификатор сопротивления уроны от поглощения
		float coefficient = BalanceManager.Instance.GetFloatValue ("Balance.AbsorbationToDamageReductionCoef", string.Empty, 0.02f);
		float damageReductionByAbsorbation = coefficient * resultParams.Absorbation / (coefficient * resultParams.Absorbation + 1f);
		// Absorption reduces only the share that is still unreduced. For example, damageReduction
		// 0.5 and an absorption reduction of 0.5 give 0.5 + 0.5 * 0.5 = 0.75.
		resultParams.damageReduction = resultParams.damageReduction + damageReductionByAbsorbation * (1 - resultParams.damageReduction);

		// уворот высчитывается исходя из навыка агента
		float coeff = BalanceManager.Instance.GetFloatValue ("Balance.EvasionValueToEvasionCoef", string.Empty, 0.04f);
		// Evasion is recomputed from evasionValue and overwrites any value already present, so
		// skills must raise evasionValue to have an effect. For example, 25 with coeff 0.04 gives
		// 1 / 2 = 0.5.
		resultParams.evasion = coeff * resultParams.evasionValue / (coeff * resultParams.evasionValue + 1);
	}



	/******** Method Update ********/
	protected virtual void Update () {
	}





	/******** Method Dead ********/
	protected virtual void Dead()
	{
		Log.Write ("Dead");
		// Credits the kill to the last attacker when that attacker is a Player.
		if (this.lastAttackInfo.enemy != null && (this.lastAttackInfo.enemy as Player) != null) {
			(this.lastAttackInfo.enemy as Player).OnEnemyKill (this);
		}

		// Each buff and debuff is marked as expired before the lists are cleared.
		foreach (BuffSkill buff in buffs) {
			buff.TimePassed = buff.TimeOfEffect;
		}
		foreach (DebuffSkill debuff in debuffs) {
			debuff.TimePassed = debuff.TimeOfEffect;
		}
		buffs.Clear();
		debuffs.Clear();

		// Runs the death handling locally under this object's own name, so DeadeRPC uses this
		// object without a scene search.
		DeadeRPC(this.gameObject.name);

		// The tiles are released and the current player's move highlights are redrawn, because the
		// dead object no longer blocks paths. This needs a current player with a tile.
		FreeTiles();
		MapManager.instance.removeTileHighlights();
		MapManager.instance.highlightTilesAt (TurnManager.instance.GetCurrPlayer().onTile.indexList, TurnManager.instance.GetCurrPlayer().resultParams.MovementRange);

        // Removes the HelperBar when a UserPlayer that is not the main player dies while an enemy
        // is taking its turn.
        if ((TurnManager.instance.GetCurrPlayer() != TurnManager.instance.GetMainPlayer().GetComponent<Player>()) && (TurnManager.instance.GetCurrPlayer().tag == "Enemy" && this.GetComponent<UserPlayer>() != null))
        {
            Log.Write("this.tag = " + this.tag);
            Log.Write("TurnManager.instance.GetCurrPlayer()" + TurnManager.instance.GetCurrPlayer().tag);
            Log.Write("DESTROY HELPER PANEL");
            Destroy(GameObject.Find("HelperBar"));
        }

		// Disables the navmesh obstacle child so navigation can pass through the corpse's
		// position.
		if (this.transform.FindChild("NavMeshObs") != null) {
			this.transform.FindChild("NavMeshObs").GetComponent<NavMeshObstacle>().enabled = false;
		}
	}

	/// <summary> Анимация смерти </summary>
	public void DeadeAnimation()
	{
		Log.Write("DeadeAnimation");
		// Acts only when HP is at or below zero, so a call on a living object does nothing.
		if (resultParams.HP <= 0) {
			if (HP_Canvas != null) {
				HP_Canvas.SetActive(false);
			}

			StartCoroutine(SetDeadeMaterial());



			// If the dead object holds the current turn, the turn is passed on immediately.
			if (TurnManager.instance.GetCurrPlayer() == this)
				TurnManager.instance.NextTurn (false, false);
		
			// Synt units are removed after 0.3 s; others stay for 4 s so the organic death
			// material can play.
			if (synt == true) {
				
				StartCoroutine (closeDoorAfterDeathAndDie(0.3f));
			} else {
				StartCoroutine (closeDoorAfterDeathAndDie(4.0f));
			}
			GameManager.instance.Death(this);
		}
	}

	private IEnumerator closeDoorAfterDeathAndDie(float sec) {
		// Waits the delay given by DeadeAnimation before clearing a door and removing the object.
		yield return new WaitForSeconds(sec);

		// A body standing in a doorway releases the tile and closes the door. The close coroutine
		// runs on LevelParams because Unity stops coroutines owned by a destroyed object.
		if (onTile.door != null) {
			DoorBehaviour doorToClose = onTile.door.GetComponent<DoorBehaviour>();
			onTile = null;
			GameObject.Find("LevelLogic").GetComponent<LevelParams>().StartCoroutine(doorToClose.Close());
		}
		// A delay of 0 destroys the object at the end of the frame.
		Destroy(gameObject, 0);
	}

	/// <summary> Эффект смерти </summary>
	public IEnumerator SetDeadeMaterial()
	{
		// Synt deaths spawn an explosion whose particle size is scaled by the collider width.
		if (synt == true) {// диссонанс
			GameObject particle = Instantiate (Resources.Load ("Prefabs/VFX/Explosion"), particleDeadePosition.position + new Vector3(0, 0.3f, 0), gameObject.transform.rotation) as GameObject;
			foreach (ParticleSystem ps in particle.GetComponentsInChildren<ParticleSystem>()) {
				ps.startSize *= GetComponent<Collider> ().bounds.size.x;
			}
			// отключение прожектора от стелс способности
			foreach(Canvas canvas in gameObject.GetComponentsInChildren<Canvas>())
				canvas.enabled = false;
			foreach(Light light in gameObject.GetComponentsInChildren<Light>())
				light.enabled = false;
			foreach(Projector shadow in gameObject.GetComponentsInChildren<Projector>())
				shadow.enabled = false;
			// The explosion is removed after 3 s; the synt branch does not yield.
			Destroy (particle, 3f);
		} else {
			// Organic deaths wait one second, then replace every material with the red-tinted
			// death material, animated as a 10x10 sprite sheet and faded out.
			Material deathMat = Resources.Load ("Materials/Death") as Material;

			yield return new WaitForSeconds(1f);

			// Re-records the current materials, overwriting the entries SetInvis stored.
			this.meshRenderers.Clear();
			foreach(MeshRenderer mr in GetComponentsInChildren<MeshRenderer>()) {
				this.meshRenderers.Add(mr.gameObject, mr.material);
			}
			foreach(SkinnedMeshRenderer mr in GetComponentsInChildren<SkinnedMeshRenderer>()) {
				this.meshRenderers.Add(mr.gameObject, mr.material);
			}

			GameObject particle = null;
			if (particleDeade != null) {
				particle = Instantiate (particleDeade, particleDeadePosition.position, gameObject.transform.rotation) as GameObject;
			}

			// изменение материала для трупа
			deathMat.SetColor("_TintColor", Color.red);

			foreach(MeshRenderer mr in GetComponentsInChildren<MeshRenderer>()) {
				mr.material = deathMat;
				mr.gameObject.AddComponent<SpriteSheet>().frame = 25;
				mr.gameObject.GetComponent<SpriteSheet>().columns = 10;
				mr.gameObject.GetComponent<SpriteSheet>().rows = 10;
				mr.gameObject.GetComponent<SpriteSheet>().plaingImages = 100;
				StartCoroutine (mr.gameObject.GetComponent<SpriteSheet>().Play());
				mr.gameObject.AddComponent<FadeOuttransparent> ().speed = 1.5f;
				mr.gameObject.GetComponent<FadeOuttransparent> ().delay = 1f;
				mr.gameObject.GetComponent<FadeOuttransparent> ().FadeOutPlay ();
			}
			foreach(SkinnedMeshRenderer mr in GetComponentsInChildren<SkinnedMeshRenderer>()) {
				mr.material = deathMat;
				mr.gameObject.AddComponent<SpriteSheet>().frame = 25;
				mr.gameObject.GetComponent<SpriteSheet>().columns = 10;
				mr.gameObject.GetComponent<SpriteSheet>().rows = 10;
				mr.gameObject.GetComponent<SpriteSheet>().plaingImages = 100;
				StartCoroutine (mr.gameObject.GetComponent<SpriteSheet>().Play());
				mr.gameObject.AddComponent<FadeOuttransparent> ().speed = 1.5f;
				mr.gameObject.GetComponent<FadeOuttransparent> ().delay = 1f;
				mr.gameObject.GetComponent<FadeOuttransparent> ().FadeOutPlay ();
			}

			// отключение прожектора от стелс способности
			foreach(Canvas canvas in gameObject.GetComponentsInChildren<Canvas>())
				canvas.enabled = false;
			foreach(Light light in gameObject.GetComponentsInChildren<Light>())
				light.enabled = false;
			foreach(Projector shadow in gameObject.GetComponentsInChildren<Projector>())
				shadow.enabled = false;

			// Spins the particle's second child every frame until the timed Destroy removes it.
			// Unity's bool conversion ends the loop once it is gone.
			if (particle != null) {
				Destroy(particle, 3f);
				while (particle)
				{
					particle.transform.GetChild(1).transform.Rotate(Vector3.forward * Time.deltaTime * 100);
					yield return null;
				}
			}
		}
	}

	/// <summary> Анимация при попадании </summary>
	private void HitAnimation(AttackInfo attackInfo)
	{
		
		// Same attacker-angle calculation as HitDamage, with 0 used when the attacker object is
		// gone.
		float angle = 0;

		try{
			if (attackInfo.enemy != null) {
				angle = Vector3.Angle (transform.forward, attackInfo.enemy.transform.position - transform.position);
			}
		} catch (MissingReferenceException) {
			angle = 0;
		}

		if (staticObject == false)
		{
			animator.SetTrigger("HitTrigger");
			// Angles above 110 degrees pick hit direction 1; anything else picks 2.
			if (angle > 110 || angle < -110)
				animator.SetFloat("HitAngle", 1);
			else
				animator.SetFloat("HitAngle", 2);

			Player player = GetComponent<Player> ();
			// Only characters that started as Player shake the camera and play a gender-specific
			// hit sound.
			if (player != null && player.initialTag == "Player") {
				MainContextView.DispatchStrangeEvent (EventGlobal.E_CameraShake);
				if (gender == GenderState.Man)
					SFXManager.PlaySFX ("Man_Hit", transform);
				else
					SFXManager.PlaySFX ("Woman_Hit", transform);
			}
			
			animator.SetInteger("Hit", (int)attackInfo.hitEnum);
			// A fall starts only on a surviving, not already falling unit. RisePlayer then clears
			// it.
			if (attackInfo.fall && !Fall && resultParams.HP > 0) {
				animator.SetBool("Fall", attackInfo.fall);
				Fall = attackInfo.fall;
				StartCoroutine(RisePlayer());
			}
		}
	}




	/******** Method UI ********/
	// вывод сообщения на экран
	void TextPopUp(string text,Color color, bool crit = false)
	{
		// The popup prefab is placed 0.3 units above HitPosition, and its second child shows the
		// text.
		GameObject newDamageTextCanvas = GameObject.Instantiate<GameObject>(Resources.Load("Prefabs/UI/DamagePoints") as GameObject);
		newDamageTextCanvas.GetComponent<RectTransform>().position = HitPosition.position + new Vector3(0, 0.3f, 0);
		newDamageTextCanvas.transform.GetChild(1).GetComponent<Text>().text = text;
		// Widens the background to fit the number of characters. One character and five or more
		// keep the prefab's size; two to four use the preset widths.
		switch (text.ToCharArray ().Length) {
		case 1:
			break;
		case 2:
			newDamageTextCanvas.transform.GetChild (0).GetComponent<RectTransform> ().sizeDelta = new Vector2 (181, 115.1f);
			break;
		case 3:
			newDamageTextCanvas.transform.GetChild (0).GetComponent<RectTransform> ().sizeDelta = new Vector2 (296.3f, 115.1f);
			break;
		case 4:
			newDamageTextCanvas.transform.GetChild (0).GetComponent<RectTransform> ().sizeDelta = new Vector2 (366.2f, 115.1f);
			break;
		default:
			break;
		}
		// The crit decoration under the text stays visible only for crits.
		if (!crit)
			newDamageTextCanvas.transform.GetChild(1).GetChild(0).gameObject.SetActive(false);

		// Floats the popup three units up; it is destroyed after 2 s.
		UIMoveAnimation moveObject = newDamageTextCanvas.AddComponent<UIMoveAnimation>();
		moveObject.MoveFromCurrentPosition = true;
		moveObject.to = newDamageTextCanvas.GetComponent<RectTransform>().localPosition + new Vector3(0, 3, 0);

		moveObject.speed = 1.7f;
		moveObject.Play(null);

		StartCoroutine(FadeDamagePoints(newDamageTextCanvas));
		Destroy(newDamageTextCanvas, 2f);
	}

	void RatingPopUp(string text) {
		// Same floating popup for kill rating, with a smaller rise and no background resizing.
		GameObject newDamageTextCanvas = GameObject.Instantiate<GameObject>(Resources.Load("Prefabs/UI/RatingPoints") as GameObject);
		newDamageTextCanvas.GetComponent<RectTransform>().position = HitPosition.position + new Vector3(0, 0.3f, 0);
		newDamageTextCanvas.transform.GetChild(1).GetComponent<Text>().text = text;
		UIMoveAnimation moveObject = newDamageTextCanvas.AddComponent<UIMoveAnimation>();
		moveObject.MoveFromCurrentPosition = true;
		moveObject.to = newDamageTextCanvas.GetComponent<RectTransform>().localPosition + new Vector3(0, 2.5f, 0);
		moveObject.speed = 1.5f;
		moveObject.Play(null);

		StartCoroutine(FadeDamagePoints(newDamageTextCanvas));
		Destroy(newDamageTextCanvas, 2f);
	}

	private IEnumerator FadeDamagePoints(GameObject damagePoints) {

		if (damagePoints != null) {
			// Lowers the outline alpha by 0.001 each frame. At 60 fps the 2 s lifetime is 120
			// frames, about 0.12 alpha, so the loop usually ends when the object is destroyed
			// rather than at zero.
			while (damagePoints != null && damagePoints.transform.GetChild(1).GetComponent<Outline>().effectColor.a > 0) {
				Outline outline = damagePoints.transform.GetChild(1).GetComponent<Outline>();
				outline.effectColor -= new Color(0, 0, 0, 0.001f);
				yield return null;
			}
		}
	}


	/// <summary> Анимация вставания </summary>
	private IEnumerator RisePlayer()
	{
		// Units marked notFalling reset the fall flags at once instead of waiting for the rise
		// animation.
		if (notFalling) {
			animator.SetBool("Fall", false);
			animator.SetInteger("Hit", 0);
			Fall = false;
			yield break;
		}
		// Polls layer 0 every 0.05 s until the rise animation returns to its idle state, then
		// clears the fall flags.
		while (true) {

			AnimatorStateInfo stateInfo = animator.GetCurrentAnimatorStateInfo(0);
			if (stateInfo.nameHash == Animator.StringToHash("Fall_And_Rise.Idle"))
			{
				animator.SetBool("Fall", false);
				animator.SetInteger("Hit", 0);
				Fall = false;
				yield break;
			}
			yield return new WaitForSeconds(0.05f);
		}
	}


	/******** Method RPC ********/
	public void DeadeRPC(string deadGOname)
	{
		// Clears the current player's clicked tile and hides the tile cursor, but only when all
		// the singletons and the tile exist.
		if (CameraController.instance != null && TurnManager.instance != null && TurnManager.instance.GetCurrPlayer() != null && TurnManager.instance.GetCurrPlayer().onTile != null)
		{

			CameraController.instance.ClearClickedTile(TurnManager.instance.GetCurrPlayer().onTile);
			MapManager.instance.tileCursor.Hide();
		}

		//Затычка
		CapsuleCollider ccol = GetComponent<CapsuleCollider>();
		if (ccol != null) {
			ccol.enabled = false;
		}

        Log.Write("DeadePRC");
		// Uses this object when the name is its own; otherwise looks the object up by name.
		GameObject deadGO = deadGOname == gameObject.name ? gameObject : GameObject.Find(deadGOname);
		// Returns early when no object with that name exists.
		if (deadGO == null) {
			return;
		}
		// Forces the found object's HP to 0 so DeadeAnimation's HP check passes.
		deadGO.GetComponent<IngameObject>().resultParams.HP = 0;
		// Static objects other than the big turret start their death effects here; the remaining
		// objects get the animator death flags below.
		if (staticObject == true && GetComponent<AIPlayer_Enemy_turret_big>() == null) {
            DeadeAnimation();
        }

		if (HP_Canvas != null && deadGO.GetComponent<IngameObject>().HP_Canvas != null) {
			deadGO.GetComponent<IngameObject>().HP_Canvas.SetActive(false);
		}

		// Dead players are removed from the enemy panel and have their action points zeroed.
		if (deadGO.GetComponent<Player>() != null) {
			Player player = deadGO.GetComponent<Player>();
			MainContextView.DispatchStrangeEvent (EventGlobal.E_RemoveEnemyToList_EnemyPanel, player);

            if (player.initialTag == "Player") {
				// A main-player death outside the tutorial reports a defeat with the scene name
				// and the seconds since the mission started.
				if (player.gameObject == TurnManager.instance.GetMainPlayer()) {
					if (CharacterBuildModel.instance != null && !CharacterBuildModel.instance.isTutorial) {
						Dictionary<string, string> eventParameters = new Dictionary<string, string>();
						eventParameters.Add("Location ", SceneManager.GetActiveScene().name);
						eventParameters.Add("TimeSpent", (Time.unscaledTime - player.StartMissionTime).ToString ());
						AnalyticManager.ReportEvent("defeat_mission", eventParameters);
					}
					// An active room also reports its progression event as failed, with the
					// seconds spent since it began.
					if (player.room != null) {
						Dictionary<string, string> eventParameters = new Dictionary<string, string>();
						eventParameters.Add("LocationName", player.room.GetGlobalRoomName);
						eventParameters.Add("SuccessfulCompletion", "False");
						eventParameters.Add("TimeSpent", (Time.unscaledTime - player.room.timeStartProgressionEvent).ToString ());
						AnalyticManager.ReportEvent("EndProgressionEvent", eventParameters);
					}
				}
				if (gender == GenderState.Man)
					SFXManager.PlaySFX ("Man_Death", transform);
				else
					SFXManager.PlaySFX ("Woman_Death", transform);
			}

			player.actionPoints = 0;
			// This condition is the complement of the DeadeAnimation check above: animated objects
			// and the big turret get the death animator flags here.
			if (staticObject == false || GetComponent<AIPlayer_Enemy_turret_big>() != null) {
				player.animator.SetInteger ("Hit", 1);
				player.animator.SetBool ("IsDeade", true);
				player.animator.SetBool ("Fall", true);
			}
		}
	}
}
