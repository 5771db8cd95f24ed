using System;

using UnityEngine;

/// <summary>
/// Базовый абстрактный класс для любого оружия в игре
/// </summary>
public abstract class Weapons : Item
{
    /// <summary>
    /// Типы оружия для турелей
    /// </summary>
    public enum TurretWeapons
    {
        /// <summary>
        /// Unity saves these fields by integer value, so add new members only at the end.
        /// Reordering changes what existing prefabs hold.
        /// </summary>
        None,
        TurretBig,
        TurretWalker,
        Turret,
        FlyingDrone
    }

    /// <summary>
    /// Типы анимаций оружия
    /// </summary>
    public enum WeaponAnimation
    {
        /// <summary>
        /// Also stored as integers, so new animation types go after Two_Pistol.
        /// </summary>
        Non,
        Pistol,
        Automatic_Pistol,
        Automat,
        Winchester,
        Sniper_Riffle,
        Machine_Gun,
        Rocket,
        Granat_Gun,
        Two_Pistol
    }

    public enum WeaponClasses
    {
        Non,
        FireArm,
        Skill
    }

    /// <summary>
    /// Класс оружия по месту в слотах
    /// </summary>
    public enum WeaponType
    {
        Primary,
        Secondary
    }

    /// <summary>
    /// Вес оружия
    /// </summary>
    public enum WeaponWeight
    {
        /// <summary>
        /// Also saved by integer value. None is 0, which is what an unset field holds.
        /// </summary>
        None,
        Light,
        Average,
        Heavy
    }

    public WeaponClasses classes;

    /// <summary>
    /// Имя префаба для неиспользуемого оружия
    /// </summary>
    public string prefabName;

    /// <summary>
    /// Базовое имя ID действия выстрела мечом
    /// </summary>
    [Header("Weapon:")]
    [SerializeField] private string nameActionPointsForXML;
    /// <summary>
    /// Количество очков действия которое нужно тратить для использования данного оружия
    /// </summary>
    [SerializeField]
    public int ActionPoints;

    public string NameActionPointsForXML
    {
        get { return nameActionPointsForXML; }
    }

    /// <summary>
    /// Урон зависимый от силы
    /// </summary>
    public float weaponDamageMaxBasic;

    /// <summary>
    /// Всего попаданий 
    /// </summary>

    protected int hitCount;

    public virtual int HitCount
    {
        get { return hitCount; }
        set { this.hitCount = value; }
    }
    [Header("Recalc params:")]
    public float weaponDamageMin;
    public float weaponDamageMax;

    /// <summary>
    /// Свойство урона в случайном диапазоне
    /// </summary>
    protected float damage
    {
        // Each read draws a fresh value, so read Damage once per hit and reuse it.
        get
        {
            // In a networked session no random draw is made and damage is fixed at half the
            // minimum, e.g. weaponDamageMin 12 gives 6.
            if (NetworkingDataCacheModel.instance != null && NetworkingDataCacheModel.instance.isNetworking)
            {
                return weaponDamageMin/2;
            }
            // The float overload includes both ends, so with min 10 and max 20 the result can be
            // anything from 10 to 20.
            return UnityEngine.Random.Range(weaponDamageMin, weaponDamageMax);
        }
    }
    /// <summary>
    /// Множитель расстояния атаки
    /// </summary>
    public float rangeModifier;
    /// <summary>
    /// Базовый множитель шанса попадания
    /// </summary>
    [Header("Weapon params:")]
    public float deltaBasic = 0.5f;
    //Множитель шанса выпадения 
    public float weaponCritChanceModifier;
    //Сила множителя шанса выпадения 
    public float weaponCritPower;
    //Бонус за владения определенним оружием
    public int PossesionBonus;
    /// <summary>
    /// Точность
    /// </summary>
    [SerializeField]
    [Range(0.1f, 1f)]
    protected float accuracy;
    /// <summary>
    /// The Range attribute limits accuracy to 0.1–1 only in the Inspector. Values set from code are
    /// not clamped.
    /// </summary>
    public float Accuracy
    {
        get { return accuracy; }
    }
    /// <summary>
    /// Данные об уроне
    /// </summary>
    [SerializeField]
    protected WeaponDamageType weaponDamageType = WeaponDamageType.Physics;

    /// <summary>
    /// Опрокидывание
    /// </summary>
    [SerializeField]
    protected bool fall;
    public bool Fall
    {
        get { return fall; }
    }
    /// <summary>
    /// Урон конкретного пистолета
    /// </summary>
    public float Damage
    {
        get { return damage; }
    }

    /// <summary>
    /// Звук выстрела
    /// </summary>
    [SerializeField]
    protected AudioClip sound;
    public AudioClip Sound
    {
        get { return sound; }
    }

    /// <summary>
    /// Партикл взрыва
    /// </summary>
    [SerializeField]
    protected GameObject particle;
    public GameObject Particle
    {
        get { return particle; }
    }

    [SerializeField]
    protected GameObject particle2;

    [SerializeField]
    private int LayerAnimator;

    /// <summary>
    /// Анимация персонажа с данным оружием
    /// </summary>
    [SerializeField]
    protected string animationSumMachine;
    /// <summary>
    /// Тип анимации при стрельбе
    /// </summary>
    [SerializeField]
    protected WeaponAnimation weaponAnimationType;
    /// <summary>
    /// Тип оружия - вес оружия
    /// </summary>
    [SerializeField]
    protected WeaponWeight weaponWeight;
    /// <summary>
    /// Тип оружия - место в слоте
    /// </summary>
    [SerializeField]
    protected WeaponType weaponSlotType;
    /// <summary>
    /// Возвращает тип анимации с оружием
    /// </summary>
    public WeaponAnimation WeaponAnimationType
    {
        get { return this.weaponAnimationType; }
    }
    public WeaponType WeaponSlotType
    {
        get { return weaponSlotType; }
    }
    /// <summary>
    /// Возвращает тип оружия по весу
    /// </summary>
    public WeaponWeight WeaponWeightType
    {
        get { return this.weaponWeight; }
    }
    /// <summary>
    /// Тип анимации атаки при стрельбе.
    /// </summary>
    [SerializeField]
    protected int attackAnimationType; 
    public int AttackAnimationType
    {
        get { return attackAnimationType; }
    }
    public string AnimationSubMachine
    {
        get { return animationSumMachine; }
    }

    /// <summary>
    /// Тип оружия для действий турелей 
    /// </summary>
    [SerializeField]
    protected TurretWeapons turretWeapon;

    public bool attackEnded;
    /// <summary>
    /// Уворот
    /// </summary>
    protected bool evade;

    /// <summary>
    /// Ссылка на игрока
    /// </summary>
    public Player player;
    /// <summary>
    /// Ссылка на цель
    /// </summary>
    public IngameObject target;

    /// <summary>
    /// Точки привязки для IK ладоней
    /// </summary>
    [Header("IK Hands:")]
    public Transform leftHandPivot;
    public Transform rightHandPivot;

    [Header("Man:")]
    public Vector3 ofssetHandMan;
    [Header("Woamn:")]
    public Vector3 ofssetHandWoman;

    public float weightLeftHand = 1;
    public float weightRightHand = 1;

    /// <summary>
    /// Unity calls Start by name on the concrete type. A subclass that declares its own Start must
    /// call this one, or ItemSlot is not set to Weapon here.
    /// </summary>
    protected void Start()
    {
        ItemSlot = Slot.Weapon;
    }

    /// <summary>
    /// Results go into the caller's attackInfo, which is passed by ref so the caller sees them.
    /// </summary>
    public abstract void ResultDamage(ref AttackInfo attackInfo, Player _player, IngameObject _target);

    /// <summary>
    /// Only stores the attacker, the target and the evade flag for later use. Overrides should call
    /// this before relying on those fields.
    /// </summary>
    public virtual void UseWeapon(Player player, IngameObject target, bool evade)
    {
        this.player = player;
        this.target = target;
        this.evade = evade;
    }
    public void PlaySound()
    {
        
    }
}
