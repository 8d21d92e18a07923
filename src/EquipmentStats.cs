/*
 * Holds one piece of equipment's stat requirements and its base damage for nine damage types, and
 * turns a character's six stat values into final damage numbers. A caller fills the fields, either
 * through the parameterised constructor or SetEquipmentStats, and then calls
 * CalculateEquipmentStats. That call stores each stat minus its requirement, derives the nine
 * damage values, and rebuilds both display strings from the same data. GetRequirementsString and
 * GetInfoString only return the text built by the most recent calculation.
 */
using UnityEngine;
using TMPro;

public class EquipmentStats
{

    public string EquipmentName;

    public int VigorRequirement;
    public int StrengthRequirement;
    public int ElementalRequirement;
    public int IntelligenceRequirement;
    public int CunningRequirement;
    public int MysticalRequirement;

    public float EquipmentBasePhysicalDamage;
    public float EquipmentBaseFireDamage;
    public float EquipmentBaseIceDamage;
    public float EquipmentBaseLightningDamage;
    public float EquipmentBaseMagicDamage;
    public float EquipmentBasePoisonDamage;
    public float EquipmentBaseBleedDamage;
    public float EquipmentBaseCurseDamage;
    public float EquipmentBaseHolyDamage;




    /// <summary>
    /// These hold the stat minus its requirement. They keep this placeholder until
    /// CalculateEquipmentStats first runs.
    /// </summary>
    int NetVigor=-100000;
    int NetStrength = -100000;
    int NetElemental = -100000;
    int NetIntelligence = -100000;
    int NetCunning = -100000;
    int NetMystical = -100000;
    
    /// <summary>
    /// Damage slots by index: 0 physical, 1 fire, 2 ice, 3 lightning, 4 magic, 5 poison, 6 bleed, 7
    /// curse, 8 holy. CalculateEquipmentStats returns this same array, so every later call
    /// overwrites the values a caller already holds.
    /// </summary>
    float[] AllCalculatedDamage = new float[9];


    /// <summary>
    /// These two placeholders are what the getters return until the first CalculateEquipmentStats
    /// call. SetInfoString is only reached from that call.
    /// </summary>
    string StatsInfoString = "nothing";
    string StatsRequirementsString = "notyet";

    //set in calculateequipmentstats

    //_________________//

    //Playerscript or if servermanager does message, sets this equipment stats
    //Then when needed, equipmentstats calculates new attack values and info strings

    public EquipmentStats()
    {
    }


    public EquipmentStats(int VReq,int StrReq, int EleReq,int IntReq, int CunReq,int MystReq, float BasePhys,float BaseFire, float BaseIce,float BaseLightning, float BaseMagic, float BasePoison, float BaseBleed, float BaseCurse, float BaseHoly, string EName)
    {
        EquipmentName = EName;

        VigorRequirement = VReq;
        StrengthRequirement = StrReq;
        ElementalRequirement = EleReq;
        IntelligenceRequirement = IntReq;
        CunningRequirement = CunReq;
        MysticalRequirement = MystReq;

        EquipmentBasePhysicalDamage = BasePhys;
        EquipmentBaseFireDamage = BaseFire;
        EquipmentBaseIceDamage = BaseIce;
        EquipmentBaseLightningDamage = BaseLightning;
        EquipmentBaseMagicDamage = BaseMagic;
        EquipmentBasePoisonDamage = BasePoison;
        EquipmentBaseBleedDamage = BaseBleed;
        EquipmentBaseCurseDamage = BaseCurse;
        EquipmentBaseHolyDamage = BaseHoly;

    }

    /// <summary>
    /// Overwrites every field, just as the constructor does. It leaves the net stats, the damage
    /// array and the strings from any earlier calculation unchanged until CalculateEquipmentStats
    /// runs again.
    /// </summary>
    public void SetEquipmentStats(int VReq, int StrReq, int EleReq, int IntReq, int CunReq, int MystReq, float BasePhys, float BaseFire, float BaseIce, float BaseLightning, float BaseMagic, float BasePoison, float BaseBleed, float BaseCurse, float BaseHoly, string EName)
    {

        EquipmentName = EName;

        VigorRequirement = VReq;
        StrengthRequirement = StrReq;
        ElementalRequirement = EleReq;
        IntelligenceRequirement = IntReq;
        CunningRequirement = CunReq;
        MysticalRequirement = MystReq;

        EquipmentBasePhysicalDamage = BasePhys;
        EquipmentBaseFireDamage = BaseFire;
        EquipmentBaseIceDamage = BaseIce;
        EquipmentBaseLightningDamage = BaseLightning;
        EquipmentBaseMagicDamage = BaseMagic;
        EquipmentBasePoisonDamage = BasePoison;
        EquipmentBaseBleedDamage = BaseBleed;
        EquipmentBaseCurseDamage = BaseCurse;
        EquipmentBaseHolyDamage = BaseHoly;

    }

    public string GetRequirementsString()
    {
        return StatsRequirementsString;
    }

    public string GetInfoString()
    {
        return StatsInfoString;
    }

    void SetInfoString()
    {
        // Each line shows the requirement followed by the surplus or shortfall. For example,
        // requirement 10 with a stat of 14 reads "10 + 4", and with a stat of 8 it reads "10 +
        // -2".
        string VigorString       = ("Vigor: " + VigorRequirement.ToString() + " + " + NetVigor.ToString());
        string StrengthString    = ("Strength: " + StrengthRequirement.ToString() + " + " + NetStrength.ToString());
        string ElementalString   = ("Elemental: " + ElementalRequirement.ToString() + " + " + NetElemental.ToString());
        string IntelligenceString= ("Intelligence: " + IntelligenceRequirement.ToString() + " + " + NetIntelligence.ToString());
        string CunningString     = ("Cunning: " + CunningRequirement.ToString() + " + " + NetCunning.ToString());
        string MysticalString    = ("Mystical: " + MysticalRequirement.ToString() + " + " + NetMystical.ToString());


        StatsRequirementsString = EquipmentName + " Requirements" + "\n" + VigorString + "\n" + StrengthString + "\n" + ElementalString + "\n" + IntelligenceString + "\n" + CunningString + "\n" + MysticalString;


        // The second number is the calculated damage minus the base, which is the bonus from
        // stats. Base 100 with a result of 120 shows "100 + 20". A type zeroed by the gate shows
        // the negated base, so base 100 shows "100 + -100".
        string PhysicalDamageString = ("PhysicalDamage: " + EquipmentBasePhysicalDamage.ToString() + " + " + (-(EquipmentBasePhysicalDamage-AllCalculatedDamage[0])).ToString() + " ");
        string FireDamageString     = ("FireDamage: " + EquipmentBaseFireDamage.ToString() + " + " + (-(EquipmentBaseFireDamage - AllCalculatedDamage[1])).ToString() + " ");
        string IceDamageString      = ("IceDamage: " + EquipmentBaseIceDamage.ToString() + " + " + (-(EquipmentBaseIceDamage - AllCalculatedDamage[2])).ToString() + " ");
        string LightningDamageString= ("LightningDamage: " + EquipmentBaseLightningDamage.ToString() + " + " + (-(EquipmentBaseLightningDamage - AllCalculatedDamage[3])).ToString() + " ");
        string MagicDamageString    = ("MagicDamage: " + EquipmentBaseMagicDamage.ToString() + " + " + (-(EquipmentBaseMagicDamage - AllCalculatedDamage[4])).ToString() + " ");
        string PoisonDamageString   = ("PoisonDamage: " + EquipmentBasePoisonDamage.ToString() + " + " + (-(EquipmentBasePoisonDamage - AllCalculatedDamage[5])).ToString() + " ");
        string BleedDamageString    = ("BleedDamage: " + EquipmentBaseBleedDamage.ToString() + " + " + (-(EquipmentBaseBleedDamage - AllCalculatedDamage[6])).ToString() + " ");
        string CurseDamageString    = ("CurseDamage: " + EquipmentBaseCurseDamage.ToString() + " + " + (-(EquipmentBaseCurseDamage - AllCalculatedDamage[7])).ToString() + " ");
        string HolyDamageString     = ("HolyDamage: " + EquipmentBaseHolyDamage.ToString() + " + " + (-(EquipmentBaseHolyDamage - AllCalculatedDamage[8])).ToString() + " ");


        StatsInfoString = EquipmentName + " Damage" + "\n" + PhysicalDamageString + "\n" + FireDamageString + "\n" + IceDamageString + "\n" + LightningDamageString + "\n" + MagicDamageString + "\n" + PoisonDamageString  + "\n" + BleedDamageString + "\n" + CurseDamageString + "\n" + HolyDamageString;
    }

    /// <summary>
    /// Clamps to a floor of zero. For example, base 20 with a net of -9 at five per point gives 20
    /// - 45 = -25, which becomes 0.
    /// </summary>
    float MakeSureIsntNegative(float val)
    {
        if (val <= 0)
        {
            val = 0;
        }

        return val;
    }

    /// <summary>
    /// Takes the character's six stats in the same order as the requirements. The net stats must be
    /// set before the damage lines, because every gate and formula reads them.
    /// </summary>
    public float[] CalculateEquipmentStats(int Vig, int Str, int Ele, int Intelli, int Cun, int Myst)
    {
        NetVigor = Vig - this.VigorRequirement;
        NetStrength = Str - this.StrengthRequirement;
        NetElemental = Ele - this.ElementalRequirement;
        NetIntelligence = Intelli - this.IntelligenceRequirement;
        NetCunning = Cun - this.CunningRequirement;
        NetMystical = Myst - this.MysticalRequirement;


        // Each type is gated the same way: the base must be positive and the governing net stat
        // must be above -10. A net of exactly -10 therefore gives 0 rather than a reduced value.
        // Example: base 100, requirement 10, strength 14 gives net 4, so 100 + 4*5 = 120. Strength
        // 1 gives net -9, so 100 - 45 = 55. Strength 0 gives net -10, so the result is 0.
        if (this.EquipmentBasePhysicalDamage > 0 && NetStrength > -10)
        {
            AllCalculatedDamage[0] = MakeSureIsntNegative( this.EquipmentBasePhysicalDamage + (NetStrength * 5f) );
        }
        else
        {
            AllCalculatedDamage[0] = 0;

        }


        // Fire, ice and lightning all scale from the elemental net. Fire and ice use 5 per point,
        // and lightning uses 3.
        if (this.EquipmentBaseFireDamage > 0 && NetElemental > -10)
        {
            AllCalculatedDamage[1] = MakeSureIsntNegative(this.EquipmentBaseFireDamage + (NetElemental * 5f));
        }
        else
        {
            AllCalculatedDamage[1] = 0;
        }

        if (this.EquipmentBaseIceDamage > 0 && NetElemental > -10)
        {
            AllCalculatedDamage[2] = MakeSureIsntNegative(this.EquipmentBaseIceDamage + (NetElemental * 5f));
        }
        else
        {
            AllCalculatedDamage[2] = 0;
        }

        if (this.EquipmentBaseLightningDamage > 0 && NetElemental > -10)
        {
            AllCalculatedDamage[3] = MakeSureIsntNegative(this.EquipmentBaseLightningDamage + (NetElemental * 3f));
        }
        else
        {
            AllCalculatedDamage[3] = 0;
        }

        if (this.EquipmentBaseMagicDamage > 0 && NetIntelligence > -10)
        {
            AllCalculatedDamage[4] = MakeSureIsntNegative(this.EquipmentBaseMagicDamage + (NetIntelligence * 5f));
        }
        else
        {
            AllCalculatedDamage[4] = 0;
        }

        // Poison is gated and scaled on the sum of the cunning and intelligence nets, at 2 per
        // point. For example, nets of -6 and -5 sum to -11, so poison is 0 even though each net
        // alone is above -10.
        if (this.EquipmentBasePoisonDamage > 0 && NetCunning + NetIntelligence > -10)
        {
            AllCalculatedDamage[5] = MakeSureIsntNegative(this.EquipmentBasePoisonDamage + ((NetCunning+NetIntelligence) * 2f));
        }
        else
        {
            AllCalculatedDamage[5] = 0;
        }

        if (this.EquipmentBaseBleedDamage > 0 && NetCunning > -10)
        {
            // Bleed scales on the cunning net at 4 per point. Curse and holy below both use the
            // mystical net, at 3.5 and 3.9 per point.
            AllCalculatedDamage[6] = MakeSureIsntNegative(this.EquipmentBaseBleedDamage + ((NetCunning) * 4f));
        }
        else
        {
            AllCalculatedDamage[6] = 0;
        }

        if (this.EquipmentBaseCurseDamage > 0 && NetMystical > -10)
        {
            AllCalculatedDamage[7] = MakeSureIsntNegative(this.EquipmentBaseCurseDamage + ((NetMystical) * 3.5f));
        }
        else
        {
            AllCalculatedDamage[7] = 0;
        }

        if (this.EquipmentBaseHolyDamage > 0 && NetMystical > -10)
        {
            AllCalculatedDamage[8] = MakeSureIsntNegative(this.EquipmentBaseHolyDamage + ((NetMystical) * 3.9f));
        }
        else
        {
            AllCalculatedDamage[8] = 0;
        }


        // The strings are rebuilt after all nine slots are filled, so the bonus each one shows
        // matches the values returned here.
        SetInfoString();
        return AllCalculatedDamage;
    }
}
