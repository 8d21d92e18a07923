/*
 * Holds a character's attack, defence, pool and attribute values and updates them each frame
 * according to inspector flags. Each Update can rebuild a test weapon from the requirement and
 * base damage fields, show its text and copy its damage into the attack stats. It then applies
 * defaults once if DoSetDefaults is set, and finally rederives maximum pools and defences from the
 * attributes. Because scaling runs after defaults in the same frame, the default defences are
 * replaced by attribute-derived ones whenever auto scaling is on.
 */
using UnityEngine;

using TMPro;


public class StatsDataScript : MonoBehaviour
{
    [Header("AttackStats")]
    public float PhysicalDamage;
    public float FireDamage;
    public float IceDamage;
    public float LightningDamage;
    public float MagicDamage;
    public float PoisonDamage;
    public float BleedDamage;
    public float CurseDamage;
    public float HolyDamage;

    [Header("DefensiveStats")]
    public float PhysicalDefence;
    public float FireDefence;
    public float IceDefence;
    public float LightningDefence;
    public float MagicDefence;
    public float PoisonDefence;
    public float CurseDefence;
    public float HolyDefence;
    public float BleedDefence;

    [Header("BaseStats")]
    public float CurrentHealth;
    public float MaxHealth;
    public float CurrentStamina;
    public float MaxStamina;
    public float CurrentMana;
    public float MaxMana;

    [Header("GeneralStats")]
    public int Vigor;
    public int Strength;
    public int Elemental;
    public int Intelligence;
    public int Cunning;
    public int Mystical;

    public bool DoSetDefaults;

    [Header("Experimental")]
    public bool DoAutoScalingOfStatsByGeneralStats=true;

    public bool DoTryExperimentalEquipmentTest=true;



    [Header("ExperimentEquipmentStats")]
    public int VReq;
    public int StrReq;
    public int EleReq;
    public int IntReq;
    public int CunReq;
    public int MystReq;

    public float BasePhys;
    public float BaseFire;
    public float BaseIce;
    public float BaseLightning;
    public float BaseMagic;
    public float BasePoison;
    public float BaseBleed;
    public float BaseCurse;
    public float BaseHoly;

    public TMP_Text StatsInfoTMPText;
    public TMP_Text StatsRequirementsTMPText;
    
    EquipmentStats TestEq1;


    /// <summary>
    /// Clamps only at zero and never compares against MaxHealth.
    /// </summary>
    public void DamageHealth(float val)
    {
        CurrentHealth = CurrentHealth - val;
        if (CurrentHealth<=0)
        {
            CurrentHealth = 0;
        }
    }
    /// <summary>
    /// Same clamp-at-zero rule as DamageHealth, applied to stamina.
    /// </summary>
    public void DamageStamina(float val)
    {
        CurrentStamina = CurrentStamina - val;
        if (CurrentStamina <= 0)
        {
            CurrentStamina = 0;
        }
    }
    public void DamageMana(float val)
    {
        CurrentMana = CurrentMana - val;
        if (CurrentMana <= 0)
        {
            CurrentMana = 0;
        }
    }

    /// <summary>
    /// The default attributes (Vigor 5, Strength 5) make CalculateStatsByGeneralStats produce the
    /// same 100/60/3 maxima set here.
    /// </summary>
    void SetDefaults()
    {
        CurrentHealth = 100;
        MaxHealth = 100;
        CurrentStamina = 60;
        MaxStamina = 60;
        CurrentMana = 3;
        MaxMana = 3;

        PhysicalDamage = 0;
        FireDamage = 0;
        IceDamage = 0;
        LightningDamage = 0;
        MagicDamage = 0;
        PoisonDamage = 0;
        BleedDamage = 0;
        CurseDamage = 0;
        HolyDamage = 0;

        PhysicalDefence = 0;
        FireDefence = 0;
        IceDefence = 0;
        LightningDefence = 0;
        MagicDefence = 0;
        PoisonDefence = 0;
        CurseDefence = 0;
        HolyDefence = 0;
        BleedDefence = 0;

        Vigor = 5;
        Strength = 5;
        Elemental = 0;
        Intelligence = 0;
        Cunning = 0;
        Mystical = 0;
    }

    /// <summary>
    /// With Vigor 5, Strength 5 and Intelligence 0: MaxHealth 5*20=100, MaxStamina (5/5+5)*10=60,
    /// MaxMana 0*7+60/20=3.
    /// </summary>
    void CalculateStatsByGeneralStats()
    {
        MaxHealth = Vigor * 20;
            //400 at 20 vigor
        MaxStamina = ((Vigor/5f)+Strength)*10;
        // Reads the MaxStamina just computed, so the stamina line must stay above this one.
        MaxMana = (Intelligence * 7f)+(MaxStamina/20);
        
        PhysicalDefence = Strength*1.5f;
        FireDefence = Elemental * 4;
            //200 at Elemental 50
        IceDefence = Elemental * 3.8f;
            //190 at Elemental 50
        LightningDefence = Elemental * 3.2f;
            //160 at Elemental 50
        MagicDefence = Intelligence*7;
            //350 at Intelligence 50
        PoisonDefence = (Cunning + Intelligence) * 2;
        BleedDefence = Cunning * 3;
            //150 at Cunning 50
        CurseDefence = Mystical * 6.1f;
            //~300 at Mystical 50
        HolyDefence = Mystical * 7.9f;
            //~400 at Mystical 50
    }

    /// <summary>
    /// Maps array indices 0 to 8 to physical, fire, ice, lightning, magic, poison, bleed, curse,
    /// holy. Only physical adds an attribute bonus: Strength 10 with item physical 30 gives 50.
    /// </summary>
    void SetDamageFromEquipment(EquipmentStats e)
    {
        float[] DamageFromItem = e.CalculateEquipmentStats(Vigor, Strength, Elemental, Intelligence, Cunning, Mystical);

        PhysicalDamage = (Strength * 2)+DamageFromItem[0];
        FireDamage = DamageFromItem[1];
        IceDamage = DamageFromItem[2];
        LightningDamage = DamageFromItem[3];
        MagicDamage = DamageFromItem[4];
        PoisonDamage = DamageFromItem[5];
        BleedDamage = DamageFromItem[6];
        CurseDamage = DamageFromItem[7];
        HolyDamage = DamageFromItem[8];
    }

    // Start is called before the first frame update
    void Start()
    {
    }

    /// <summary>
    /// Creates the test item once and then refreshes it in place, so inspector edits to the
    /// requirement and base fields show the next frame. Both text fields must be assigned.
    /// </summary>
    void ExperimentalTestDoSetDamageFromEquipment()
    {
        if (TestEq1==null)
        {
            TestEq1 = new EquipmentStats(VReq, StrReq, EleReq, IntReq, CunReq, MystReq, BasePhys, BaseFire, BaseIce, BaseLightning, BaseMagic, BasePoison, BaseBleed, BaseCurse, BaseHoly, "TheTesterSword");
            
        } else
        {
            TestEq1.SetEquipmentStats(VReq, StrReq, EleReq, IntReq, CunReq, MystReq, BasePhys, BaseFire, BaseIce, BaseLightning, BaseMagic, BasePoison, BaseBleed, BaseCurse, BaseHoly, "TheTesterSword");
        }
        StatsInfoTMPText.text = TestEq1.GetInfoString();
        StatsRequirementsTMPText.text = TestEq1.GetRequirementsString();
        SetDamageFromEquipment(TestEq1);
    }

    // Update is called once per frame
    void Update()
    {
        if (DoTryExperimentalEquipmentTest)
        {
            ExperimentalTestDoSetDamageFromEquipment();
        }

        if (DoSetDefaults==true)
        {
            SetDefaults();
            // Clearing the flag makes the defaults apply once per toggle instead of every frame.
            DoSetDefaults = false;
        }

        if (DoAutoScalingOfStatsByGeneralStats==true)
        {
            CalculateStatsByGeneralStats();
        }
        
    }
}
