/*
 * Implements a toggled shield mode as three classes that replace one another in the same skill
 * slot. Using Warrior_T2_1 plays a cast effect; its Exit then adds a Warrior_T2_1_Buff and puts
 * Warrior_T2_1_toggle_off into the slot. The buff zeroes the movement range modifier, holds shield
 * hit points and spawns its visuals. Its coroutine waits until shieldHP drops to zero or
 * TimePassed reaches TimeOfEffect, then removes itself and puts a new Warrior_T2_1 into the
 * toggle-off skill's slot. Using the toggle-off skill instead removes the buff at once, restores
 * movement and also puts Warrior_T2_1 back.
 */
using System.Collections;
using System.Collections.Generic;

using UnityEngine;

/// <summary>
/// Класс скила "Маленькая черепаха". Жмешь на иконку, Теперь можно перемещаться
/// только по 1 гекса фишкой. Таким образом можно найти наилучшее положение с точки
/// зрения укрытия с щитом. При этом если игрок щита еще не имеют, то открывается щит
/// процентов от максимального здоровья. Если игрок находится на ходу, то можно дополнительно 
/// отключить щит для сохранения очков действия.
/// </summary>
public class Warrior_T2_1 : ActiveSkill
{
    #region keys
    public const string KEY_ACTION_POINTS               = "Destructor.Skill.T2.actionPoints";
    public const string KEY_COOLDOWN                    = "Destructor.Skill.T2.cooldown";
    public const string KEY_DISABLE_SHIELD              = "Destructor.Skill.T2.disableShieldActionPoints";
    public const string KEY_HP_SHIELD_PERCENT           = "Destructor.Skill.T2.hpShieldPercent";
    public const string KEY_TREATMENT_PERCENT           = "Destructor.Skill.T2.treatmentPercent";
    public const string KEY_MIN_HP_SHIELD               = "Destructor.Skill.T2.minHpShield";
    #endregion keys

    GameObject projectile;
    GameObject projectileInstance;
    bool projectileAnimationEnd;

    public Warrior_T2_1(Player player) : base(player)
    {
        skillName = "Warrior_T2_1";

        skillForTile.Add(TileHold.Player);
        // The constructor value uses the player's current maximum as its default; Init later
        // replaces it with that maximum outright.
        actionPoints = BalanceManager.Instance.GetI(KEY_ACTION_POINTS, player.resultParams.actionPointsMax);

        descriptionLocalizationKey = "skill.Destructor.T2";
    }

    public override void Init()
    {
        actionPoints = player.resultParams.actionPointsMax;
    }

    public override void EarlyCompletion()
    {
    }

    public override void Enter()
    {
        base.Enter();
        if (player != null)
        {
            // projectileAnimationEnd is reset here and is set true by the coroutine once the
            // growth finishes.
            projectileAnimationEnd = false;
            projectile = GameManager.instance.GetComponent<SkillsManager>().Shelter_Cast_effect;
            // The cast effect is parented to the player and its local rotation is cleared, so it
            // moves and turns with the player.
            projectileInstance = GameObject.Instantiate(
                projectile,
                player.transform.position,
                projectile.transform.rotation) as GameObject;
            projectileInstance.transform.parent = player.transform;
            projectileInstance.transform.localEulerAngles = Vector3.zero;

            CoroutineExecutor.instance.Execute(projectileAnimation());
        }
    }

    public override IEnumerator Update()
    {
        // Runs base.Update to its end and passes each yielded value through.
        upd = base.Update();
        while (upd.MoveNext())
        {
            yield return upd.Current;
        }
    }

    IEnumerator projectileAnimation()
    {
        if (projectileInstance != null)
        {
            // Scale starts with z at 0. After a half-second pause it grows 4 units per second on
            // every axis while the effect drifts 1 unit per second. z passes 0.6 after about 0.15
            // s, which leaves x and y near 1.1.
            projectileInstance.transform.localScale = new Vector3(0.5f, 0.5f, 0);
            yield return new WaitForSeconds(0.5f);
            // The null check stops the loop if Exit destroys the effect first.
            while (projectileInstance != null && projectileInstance.transform.localScale.z < 0.6f)
            {
                projectileInstance.transform.localScale += Vector3.one * 4f * Time.deltaTime;
                projectileInstance.transform.localPosition += Vector3.one * 1 * Time.deltaTime;
                yield return null;
            }            
            projectileAnimationEnd = true;
        }
    }

    public override void Exit()
    {
        if (player != null)
        {
            // меняем спайп игрока на время баффа
            Warrior_T2_1_Buff buff = new Warrior_T2_1_Buff(player.gameObject);
            player.buffs.Add(buff);
            player.recalcStatsAndParams(true);
            // The slot is taken over by the toggle-off skill; its PlayerSkill is built with the
            // value of KEY_DISABLE_SHIELD, default 0.
            player.playerSkills[player.getSkillSlot(this)] = new PlayerSkill(new Warrior_T2_1_toggle_off(player), BalanceManager.Instance.GetI(KEY_DISABLE_SHIELD, 0));
        }
        if (projectileInstance != null)
        {
            GameObject.Destroy(projectileInstance);
        }
    }
}

/// <summary>
/// Класс баффа. Перемещаться можно только на 1 гекс
/// </summary>
public class Warrior_T2_1_Buff : BuffSkill
{
    private GameObject buff_effect;
    private GameObject buffEffectSurface;

    private GameObject _player;
    private Player playerClass;

    public int shieldHP = 0;
    public int shieldMaxHP = 0;
    public float shieldCoef = 0.2f;

    public Warrior_T2_1_Buff(GameObject player)
    {
        if (player == null) return;

        _player = player;

        playerClass = _player.GetComponent<Player>();

        skillName = "Warrior_T2_1_Buff";
        // With 9999 as TimeOfEffect, buffAnimation's loop ends through shieldHP falling to zero
        // unless TimePassed reaches that count.
        TimeOfEffect = 9999;
        TimePassed = 0;

        Transform buffEffectTransform = FindChild(player.transform, "Spine");

        buff_effect = GameObject.Instantiate(GameManager.instance.GetComponent<SkillsManager>().Shelter_Buff_effect_Strong,
            buffEffectTransform.position, Quaternion.identity) as GameObject;
        SFXManager.PlaySFX("ActiveSkill_" + skillName, buff_effect.transform);
        buff_effect.transform.parent = buffEffectTransform;
        buff_effect.transform.localEulerAngles = new Vector3(0, 0, 0);
        // The effect is placed 0.15 lower and 0.5 further along the Spine bone's local axes, then
        // unparented. It stays where it was spawned instead of following the bone.
        buff_effect.transform.localPosition += new Vector3(0, -0.15f, 0.5f);
        buff_effect.transform.parent = null;

        buffEffectTransform = FindChild(player.transform, "Root");

        buffEffectSurface = GameObject.Instantiate(GameManager.instance.GetComponent<SkillsManager>().WideFrontierSurface,
            buffEffectTransform.position, player.transform.rotation) as GameObject;
        // The surface effect, unlike the shield effect, stays parented to the player until the
        // buff destroys it.
        buffEffectSurface.transform.parent = player.transform;

        var shine = GameObject.Instantiate(GameManager.instance.GetComponent<SkillsManager>().multiLight, 
            buffEffectTransform.position, Quaternion.identity) as GameObject;
        if(shine != null) 
        {
            var shineParticle = shine.GetComponent<ParticleSystem>();
            if (shineParticle != null)
            {
                shineParticle.startColor = Color.cyan;
                shineParticle.startSize = 4;
                shineParticle.startLifetime = 2;
                shineParticle.Stop();
                shineParticle.Play();
            }
            // The flash is only a brief light: its particles are restarted with these settings and
            // the object is destroyed after 0.5 s.
            GameObject.Destroy(shine, 0.5f);
        }

        // The fraction is read from the shield percent key as a float, default 0.3: with 200 max HP
        // the shield is 60.
        shieldMaxHP += (int)(playerClass.resultParams.MaxHP * BalanceManager.Instance.GetF(Warrior_T2_1.KEY_HP_SHIELD_PERCENT, 0.3f));
        shieldHP += shieldMaxHP;
        // The min-shield key read as an int sets the floor, default 30: with 50 max HP the computed 15
        // is raised to 30. shieldMaxHP stays unclamped.
        if(shieldHP < BalanceManager.Instance.GetI("Destructor.Skill.T2.minHpShield", 30))
        {
            shieldHP = BalanceManager.Instance.GetI("Destructor.Skill.T2.minHpShield", 30);
        }      

        CoroutineExecutor.instance.Execute(buffAnimation());
    }

    Transform FindChild(Transform _parent, string _name)
    {
        Transform[] children = _parent.GetComponentsInChildren<Transform>();
        Transform around = null;

        for (int i = 0; i < children.Length; i++)
        {
            if (children[i].name == _name)
            {
                return children[i];
            }
        }

        around = _parent.GetComponent<IngameObject>().HitPosition;
        if (around == null)
        {
            around = _parent;
        }

        return around;
    }

    public override void use(Player player)
    {
        if (player != null)
        {
            // The modifier is set to 0 whatever its earlier value; the toggle-off skill sets it
            // back to 1.
            player.resultParams.MovementRangeModifier = 0f;
        }
    }

    public override void useEveryTurn(Player player)
    {
    }

    /// <summary>
    /// Ends the buff on request: removes it from the player's list and destroys both spawned
    /// effects.
    /// </summary>
    public void ToggleOffBuff()
    {
        if (playerClass != null)
        {
            playerClass.buffs.Remove(this);
        }

        if (buffEffectSurface != null) { Destroy(buffEffectSurface); }
        if (buff_effect != null) { Destroy(buff_effect); }
    }

    public IEnumerator buffAnimation()
    {
        if (playerClass == null) yield break;

        // Polled once per frame. The loop ends on the first frame that shieldHP is 0 or below, or
        // that TimePassed equals TimeOfEffect exactly.
        while (TimePassed != TimeOfEffect && shieldHP > 0)
        {
            yield return new WaitForEndOfFrame();
        }

        playerClass.buffs.Remove(this);
        Log.Warning("We geted to " + playerClass.getSkillByName("Warrior_T2_1_toggle_off").skillName + " value " + BalanceManager.Instance.GetI("Destructor.Skill.T2.cooldown", 10));
        // The slot is found through the toggle-off skill's name. Its cooldown is set, and then the
        // whole slot is replaced by a fresh Warrior_T2_1 built with the cooldown value, default
        // 10.
        playerClass.playerSkills[playerClass.getSkillSlot(playerClass.getSkillByName("Warrior_T2_1_toggle_off"))].cooldown = BalanceManager.Instance.GetI("Destructor.Skill.T2.cooldown", 10);
        playerClass.playerSkills[playerClass.getSkillSlot(playerClass.getSkillByName("Warrior_T2_1_toggle_off"))] = new PlayerSkill(new Warrior_T2_1(playerClass), BalanceManager.Instance.GetI("Destructor.Skill.T2.cooldown", 10));
        if (buffEffectSurface != null) { Destroy(buffEffectSurface); }
        if (buff_effect != null) { Destroy(buff_effect); }
    }
}

/// <summary>
/// Класс скила, выключения режима "маленькая черепаха"
/// </summary>
public class Warrior_T2_1_toggle_off : ActiveSkill
{
    GameObject projectile;
    GameObject projectileInstance;
    bool projectileAnimationEnd;

    public Warrior_T2_1_toggle_off(Player player) : base(player)
    {
        skillName = "Warrior_T2_1_toggle_off";

        skillForTile.Add(TileHold.Player);

        descriptionLocalizationKey = "skill.destructor.t2a";
    }

    public override void EarlyCompletion()
    {
    }

    public override IEnumerator Update()
    {
        upd = base.Update();
        while (upd.MoveNext())
        {
            yield return upd.Current;
        }
    }

    public override void Exit()
    {
        if (player == null) return;

        // Expects the player to carry a Warrior_T2_1_Buff; ToggleOffBuff removes it from the list
        // and destroys its effects.
        Warrior_T2_1_Buff buff = (Warrior_T2_1_Buff)player.getBuffSkillByName("Warrior_T2_1_Buff");
        buff.ToggleOffBuff();
        player.buffs.Remove(player.getBuffSkillByName("Warrior_T2_1_Buff"));
        // The modifier is set back to 1 before recalcStatsAndParams. The tile highlights are then
        // rebuilt from the player's tile with the resulting MovementRange.
        player.resultParams.MovementRangeModifier = 1f;

        player.recalcStatsAndParams(true);
        MapManager.instance.removeTileHighlights();
        MapManager.instance.highlightTilesAt(player.onTile.indexList, player.resultParams.MovementRange);

        // The slot holding this toggle-off skill goes back to a new Warrior_T2_1 with the cooldown
        // value, default 10.
        player.playerSkills[player.getSkillSlot(player.getSkillByName("Warrior_T2_1_toggle_off"))] = new PlayerSkill(new Warrior_T2_1(player), BalanceManager.Instance.GetI("Destructor.Skill.T2.cooldown", 10));
    }
}
