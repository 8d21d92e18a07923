using UnityEngine;


/// <summary>
/// Applies attacks, stamina costs and status ailment build-up to one character's StatsDataScript,
/// and keeps that character's health, stamina and mana bars showing its values.
/// </summary>
public class AllHealthbarsScript : MonoBehaviour
{
    public GameObject StatsDataObject;

    public GameObject HealthbarObject;
    public GameObject StaminabarObject;
    public GameObject ManabarObject;

    // Stamina filled again per second, up to MaxStamina.
    public float StaminaRegenPerSecond = 4f;

    [Header("StatusAilments")]
    public bool IsFireActive;
    public bool IsIceActive;
    public bool IsPoisonActive;

    // Build-up order is fire, ice, poison; an ailment becomes active at a full build-up.
    float[] CurrentBuildupLevels = new float[3];
    float FullBuildupLevel = 100;


    /// <summary>
    /// True when the stamina covers the cost, which is then spent; a call that falls short still
    /// drains the stamina when DrainEvenIfShort is set, and leaves it otherwise.
    /// </summary>
    public bool TryAndDamageStamina(float val, bool DrainEvenIfShort)
    {
        StatsDataScript Stats = StatsDataObject.GetComponent<StatsDataScript>();

        if (Stats.CurrentStamina >= val)
        {
            Stats.DamageStamina(val);
            return true;
        }

        if (DrainEvenIfShort == true)
        {
            Stats.DamageStamina(val);
        }

        return false;
    }

    /// <summary>
    /// Order is physical, fire, ice, lightning, magic, poison, bleed, curse, holy.
    /// </summary>
    public float[] GetAllAttackTypesAsFloatArray()
    {
        StatsDataScript Stats = StatsDataObject.GetComponent<StatsDataScript>();

        return new float[] { Stats.PhysicalDamage, Stats.FireDamage, Stats.IceDamage, Stats.LightningDamage, Stats.MagicDamage, Stats.PoisonDamage, Stats.BleedDamage, Stats.CurseDamage, Stats.HolyDamage };
    }

    /// <summary>
    /// Each attack type less its matching defence, never below zero, comes off health; what fire,
    /// ice and poison get through adds to that ailment's build-up.
    /// </summary>
    public void AttackThis(float[] AllAttackTypes)
    {
        StatsDataScript Stats = StatsDataObject.GetComponent<StatsDataScript>();

        float[] AllDefences = new float[] { Stats.PhysicalDefence, Stats.FireDefence, Stats.IceDefence, Stats.LightningDefence, Stats.MagicDefence, Stats.PoisonDefence, Stats.BleedDefence, Stats.CurseDefence, Stats.HolyDefence };
        float[] DamageThrough = new float[9];

        for (int i = 0; i < AllDefences.Length; i++)
        {
            DamageThrough[i] = AllAttackTypes[i] - AllDefences[i];
            if (DamageThrough[i] <= 0)
            {
                DamageThrough[i] = 0;
            }

            Stats.DamageHealth(DamageThrough[i]);
        }

        // Fire, ice and poison are entries 1, 2 and 5 of the attack types.
        CurrentBuildupLevels[0] = Mathf.Min(CurrentBuildupLevels[0] + DamageThrough[1], FullBuildupLevel);
        CurrentBuildupLevels[1] = Mathf.Min(CurrentBuildupLevels[1] + DamageThrough[2], FullBuildupLevel);
        CurrentBuildupLevels[2] = Mathf.Min(CurrentBuildupLevels[2] + DamageThrough[5], FullBuildupLevel);

        if (CurrentBuildupLevels[0] >= FullBuildupLevel)
        {
            IsFireActive = true;
        }
        if (CurrentBuildupLevels[1] >= FullBuildupLevel)
        {
            IsIceActive = true;
        }
        if (CurrentBuildupLevels[2] >= FullBuildupLevel)
        {
            IsPoisonActive = true;
        }
    }

    public float[] GetAllCurrentBuildupLevelsAsFloatArray()
    {
        return (float[])CurrentBuildupLevels.Clone();
    }

    public void SetAllCurrentBuildupLevelsAsFloatArray(float[] AllBuildupLevels)
    {
        CurrentBuildupLevels = (float[])AllBuildupLevels.Clone();
    }

    /// <summary>
    /// Order is Vigor, Strength, Elemental, Intelligence, Cunning, Mystical.
    /// </summary>
    public int[] GetAllBaseStatsAsIntArray()
    {
        StatsDataScript Stats = StatsDataObject.GetComponent<StatsDataScript>();

        return new int[] { Stats.Vigor, Stats.Strength, Stats.Elemental, Stats.Intelligence, Stats.Cunning, Stats.Mystical };
    }

    public void SetAllBaseStatsAsIntArray(int[] AllBaseStats)
    {
        StatsDataScript Stats = StatsDataObject.GetComponent<StatsDataScript>();

        Stats.Vigor = AllBaseStats[0];
        Stats.Strength = AllBaseStats[1];
        Stats.Elemental = AllBaseStats[2];
        Stats.Intelligence = AllBaseStats[3];
        Stats.Cunning = AllBaseStats[4];
        Stats.Mystical = AllBaseStats[5];
    }

    public void FullyReplenishHealthAndRemoveStatusEffects()
    {
        StatsDataScript Stats = StatsDataObject.GetComponent<StatsDataScript>();

        Stats.CurrentHealth = Stats.MaxHealth;

        IsFireActive = false;
        IsIceActive = false;
        IsPoisonActive = false;

        CurrentBuildupLevels = new float[3];
    }

    // A bar field left empty is skipped.
    void SetHealthbarValues(GameObject TheHealthbarObject, float Current, float Max)
    {
        if (TheHealthbarObject != null)
        {
            TheHealthbarObject.GetComponent<HealthbarScript>().CurrentHealthValue = Current;
            TheHealthbarObject.GetComponent<HealthbarScript>().MaxHealthValue = Max;
        }
    }

    // Start is called before the first frame update
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
        StatsDataScript Stats = StatsDataObject.GetComponent<StatsDataScript>();

        if (Stats.CurrentStamina < Stats.MaxStamina)
        {
            Stats.CurrentStamina = Mathf.Min(Stats.CurrentStamina + (StaminaRegenPerSecond * Time.deltaTime), Stats.MaxStamina);
        }

        SetHealthbarValues(HealthbarObject, Stats.CurrentHealth, Stats.MaxHealth);
        SetHealthbarValues(StaminabarObject, Stats.CurrentStamina, Stats.MaxStamina);
        SetHealthbarValues(ManabarObject, Stats.CurrentMana, Stats.MaxMana);
    }
}
