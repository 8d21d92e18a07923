/*
 * Unit tests pin down the game rules that the job tests depend on, each against a fresh scene from
 * JobTests.StartGame or a standalone object. Equipment damage is checked through its computed
 * array and its requirement and info strings. Player healthbars are checked for health loss,
 * ailment buildup, full recovery and stamina spending. Shrine selection and single-fire button
 * presses are checked as well.
 */
using UnityEngine;
using Xunit;

/// <summary>
/// The rules that the jobs rest on: weapon damage, damage and ailments, stamina costs, the map's
/// shrine selection and button presses.
/// </summary>
public class RuleTests
{
    [Fact]
    public void WeaponDamageScalesFromTheAttributesOverItsRequirements()
    {
        // Strength 8, Intelligence 6 required; 40 physical, 25 fire, 20 poison.
        EquipmentStats Sword = new EquipmentStats(0, 8, 0, 6, 0, 0, 40, 0, 0, 0, 0, 20, 0, 0, 0, "Sword");
        float[] Damage = Sword.CalculateEquipmentStats(0, 5, 3, 0, 4, 0);
        Assert.Equal(25, Damage[0]);
        Assert.Equal(0, Damage[1]);
        // Cunning 4 over and Intelligence 6 under sum to -2.
        Assert.Equal(16, Damage[5]);
        // These strings pair each base value with its attribute offset: a Strength of 8 + -3 means
        // 5 was given, and physical 40 + -15 yields the 25 asserted in Damage[0].
        Assert.Contains("Strength: 8 + -3", Sword.GetRequirementsString());
        Assert.Contains("PhysicalDamage: 40 + -15 ", Sword.GetInfoString());
        Assert.Contains("PoisonDamage: 20 + -4 ", Sword.GetInfoString());

        // With every attribute well under its requirement, the offsets would push damage negative,
        // but the test expects the results to stop at zero.
        Damage = Sword.CalculateEquipmentStats(0, -2, 0, -5, 0, 0);
        Assert.Equal(0, Damage[0]);
        Assert.Equal(0, Damage[5]);
    }

    [Fact]
    public void AttacksLoseTheirDefenceAndBuildUpAilments()
    {
        SoulslikeScene S = JobTests.StartGame();
        AllHealthbarsScript Healthbars = S.PlayerHealthbars;
        // Strength 5 gives 7.5 physical defence, and no other defence is set.
        Healthbars.AttackThis(new float[] { 5, 60, 0, 0, 0, 0, 0, 0, 0 });
        JobTests.Near(40, S.PlayerStats.CurrentHealth);
        // Only the first of the three buildup slots holds the 60, and no ailment has triggered
        // yet.
        Assert.Equal(new float[] { 60, 0, 0 }, Healthbars.GetAllCurrentBuildupLevelsAsFloatArray());
        Assert.False(Healthbars.IsFireActive);

        Healthbars.AttackThis(new float[] { 0, 40, 100, 0, 0, 99, 0, 0, 0 });
        Assert.True(Healthbars.IsFireActive);
        Assert.True(Healthbars.IsIceActive);
        Assert.False(Healthbars.IsPoisonActive);
        // The test expects health to settle at exactly zero rather than going negative.
        Assert.Equal(0, S.PlayerStats.CurrentHealth);

        Healthbars.FullyReplenishHealthAndRemoveStatusEffects();
        Assert.Equal(100, S.PlayerStats.CurrentHealth);
        Assert.False(Healthbars.IsFireActive || Healthbars.IsIceActive);
        Assert.Equal(new float[] { 0, 0, 0 }, Healthbars.GetAllCurrentBuildupLevelsAsFloatArray());
    }

    [Fact]
    public void StaminaCostsAreSpentOnlyWhenCoveredUnlessDrainingAnyway()
    {
        SoulslikeScene S = JobTests.StartGame();
        S.PlayerStats.CurrentStamina = 30;
        Assert.True(S.PlayerHealthbars.TryAndDamageStamina(20, false));
        Assert.Equal(10, S.PlayerStats.CurrentStamina);
        Assert.False(S.PlayerHealthbars.TryAndDamageStamina(20, false));
        Assert.Equal(10, S.PlayerStats.CurrentStamina);
        // Draining anyway still reports failure, but it spends the remaining 10 and clamps stamina
        // at zero instead of leaving it untouched.
        Assert.False(S.PlayerHealthbars.TryAndDamageStamina(20, true));
        Assert.Equal(0, S.PlayerStats.CurrentStamina);
    }

    [Fact]
    public void ShrineSelectionStepsThroughActiveShrinesAndWrapsBothWays()
    {
        SoulslikeScene S = JobTests.StartGame();
        S.Shrines[0].IsActivated = true;
        S.Shrines[2].IsActivated = true;
        // Shrine 1 stays inactive, so stepping forward must skip it. After shrine 2, the next step
        // wraps around to shrine 0.
        int[] Expected = { 2, 0 };
        foreach (int Shrine in Expected)
        {
            S.GameManager.SelectNextShrine(true);
            Assert.Equal(Shrine, S.GameManager.ShrineCurrentSelection);
        }
        // Stepping backward from shrine 0 wraps to shrine 2, and the map flag moves with the
        // selection.
        S.GameManager.SelectNextShrine(false);
        Assert.Equal(2, S.GameManager.ShrineCurrentSelection);
        Assert.False(S.Shrines[0].IsSelectedOnMap);
        Assert.True(S.Shrines[2].IsSelectedOnMap);
    }

    [Fact]
    public void AHeldButtonFiresOncePerPress()
    {
        ButtonInputClass Button = new ButtonInputClass();
        Assert.True(Button.UpdateGetWhenPressed(true));
        // A press only counts on the frame it starts, so holding the button returns false. It must
        // be released before the next press fires again.
        Assert.False(Button.UpdateGetWhenPressed(true));
        Assert.False(Button.UpdateGetWhenPressed(false));
        Assert.True(Button.UpdateGetWhenPressed(true));
    }
}
