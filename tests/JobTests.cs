using System;
using System.IO;
using UnityEngine;
using UnityEngine.InputSystem;
using Xunit;

// The scene and its engine stand-in are shared by the whole process, so tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// One test for each job of shared/JOBS.md, played on the example's scene.
/// </summary>
public class JobTests
{
    /// <summary>
    /// Every job test starts from a fresh scene running as host, with two frames already played.
    /// </summary>
    internal static SoulslikeScene StartGame()
    {
        SoulslikeScene S = new SoulslikeScene();
        S.NetworkManager.StartHost();
        S.Play("2");
        return S;
    }

    /// <summary>
    /// Frame-by-frame float steps drift slightly, so values only need to match within 0.01.
    /// </summary>
    internal static void Near(double expected, double actual)
    {
        Assert.True(Math.Abs(expected - actual) < 0.01, "expected " + expected + ", got " + actual);
    }

    /// <summary>
    /// Compares the distance between the two vectors, not each component on its own.
    /// </summary>
    internal static void Near(Vector3 expected, Vector3 actual)
    {
        Assert.True((expected - actual).magnitude < 0.01f, "expected " + expected + ", got " + actual);
    }

    /// <summary>
    /// The stats are not on the healthbars object itself but on the object it points to.
    /// </summary>
    static StatsDataScript StatsOf(GameObject AllHealthbars)
    {
        return AllHealthbars.GetComponent<AllHealthbarsScript>().StatsDataObject.GetComponent<StatsDataScript>();
    }

    static GameObject Enemy()
    {
        // Returns null once no object carries the tag, which several tests assert.
        return GameObject.FindGameObjectWithTag("Enemy");
    }

    // Walks towards the enemy's spawn point until the enemy, chasing, is in reach.
    static GameObject MeetEnemy(SoulslikeScene S)
    {
        // The enemy stands towards negative z from the start, so the stick is held backwards
        // first.
        S.Play("120 leftStick=0,-1");
        // The 1000-frame cap stops a test from looping forever if the enemy never comes within 2
        // units.
        for (int i = 0; i < 1000 && (Enemy().transform.position - S.Player.transform.position).magnitude > 2; i++)
        {
            S.Play("1");
        }
        return Enemy();
    }

    [Fact]
    public void StartPlaysInputLinesAndPrintsStatus()
    {
        // The console is swapped for the run and restored in the finally block, so a failing Main
        // does not leave later tests writing into this buffer.
        TextReader In = Console.In;
        TextWriter Out = Console.Out;
        StringWriter Output = new StringWriter();
        // The second line cannot be read and must be reported without stopping the run.
        Console.SetIn(new StringReader("60 leftStick=0,1\nnonsense\n"));
        Console.SetOut(Output);
        try
        {
            Program.Main(new string[0]);
        }
        finally
        {
            Console.SetIn(In);
            Console.SetOut(Out);
        }
        Assert.Contains("TheTesterSword Damage", Output.ToString());
        Assert.Contains("frame 62 position (0.00, 0.00, 4.00) health 100/100", Output.ToString());
        Assert.Contains("Cannot read the input line 'nonsense'", Output.ToString());
    }

    [Fact]
    public void LeftStickWalksFourUnitsASecond()
    {
        SoulslikeScene S = StartGame();
        S.Play("60 leftStick=0,1");
        // 60 frames at 4 units a second give 4 units, so one frame is a sixtieth of a second.
        Near(new Vector3(0, 0, 4), S.PlayerContainer.transform.position);

        // An unplugged gamepad reads as released: the player stops running.
        Gamepad.current = null;
        // A single frame with no input line.
        EngineLoop.RunFrame();
        Assert.Equal(0, S.Player.GetComponent<Animator>().GetFloat("RunSpeed"));
    }

    [Fact]
    public void HorseModeWalksFortyUnitsASecond()
    {
        SoulslikeScene S = StartGame();
        // One frame of the stick click switches to horse mode, ten times the walking speed.
        S.Play("1 leftStickButton");
        S.Play("60 leftStick=0,1");
        Assert.True(S.ThePlayerScript.IsHorseMovementMode);
        Near(new Vector3(0, 0, 40), S.PlayerContainer.transform.position);
    }

    [Fact]
    public void RightStickTurnsTheCameraAndWalkingFollowsIt()
    {
        SoulslikeScene S = StartGame();
        S.Play("60 rightStick=1,0");
        // After a second of right stick, the camera's forward has turned from +z to +x.
        Near(new Vector3(1, 0, 0), S.CamAttatchedObject.transform.forward);
        S.Play("60 leftStick=0,1");
        // Walking forward now follows the camera, so the 4 units go along x.
        Near(new Vector3(4, 0, 0), S.PlayerContainer.transform.position);
        Near(S.Player.transform.position, S.CamAttatchedObject.transform.position);
    }

    [Fact]
    public void LockOnFacesTheNearestEnemy()
    {
        SoulslikeScene S = StartGame();
        S.Play("1 rightStickButton");
        Assert.True(S.ThePlayerScript.DoLockon);
        Assert.Single(S.ThePlayerScript.AllEnemies);
        // The only enemy lies towards -z, so lock-on turns both player and camera that way.
        Near(new Vector3(0, 0, -1), S.Player.transform.forward);
        Near(new Vector3(0, 0, -1), S.CamAttatchedObject.transform.forward);
    }

    [Fact]
    public void AttackSpendsStaminaAndHitsTheEnemyUnlessStaminaIsShort()
    {
        SoulslikeScene S = StartGame();
        StatsDataScript EnemyStats = StatsOf(MeetEnemy(S).GetComponent<EnemyScript>().AllHealthbarsObject);
        float Stamina = S.PlayerStats.CurrentStamina;
        // The attack needs two frames to land.
        S.Play("2 rightShoulder");
        // Strength 5 and the sample weapon give 40 physical and 10 fire; the enemy has no defence.
        Near(50, EnemyStats.CurrentHealth);
        // An attack costs 20 stamina.
        Near(Stamina - 20, S.PlayerStats.CurrentStamina);

        // 10 stamina is short of the 20 an attack costs, so the attack neither starts nor spends
        // anything.
        S.PlayerStats.CurrentStamina = 10;
        S.ThePlayerScript.AttackEvent();
        Near(50, EnemyStats.CurrentHealth);
        Near(10, S.PlayerStats.CurrentStamina);
        Assert.False(S.Player.GetComponent<Animator>().GetBool("IsAttack"));
    }

    [Fact]
    public void AKilledEnemyBecomesARagdollAndGivesItsXP()
    {
        SoulslikeScene S = StartGame();
        GameObject TheEnemy = MeetEnemy(S);
        // The empty frame between the presses releases the button, because a held button fires
        // only once.
        S.Play("1 rightShoulder");
        S.Play("1");
        S.Play("1 rightShoulder");
        S.Play("3");
        // A destroyed engine object compares equal to null while the C# reference still exists,
        // hence == rather than Assert.Null.
        Assert.True(TheEnemy == null);
        Assert.Single(GameObject.FindGameObjectsWithTag("Ragdoll"));
        Assert.Equal("XP: 100", S.ThePlayerScript.HeldXPPointsTextDisplay.text);
    }

    [Fact]
    public void BlockTakesStaminaInsteadOfHealthWhileItLasts()
    {
        SoulslikeScene S = StartGame();
        // 20 physical and 35 fire, the same hit the enemy deals.
        float[] Hit = { 20, 35, 0, 0, 0, 0, 0, 0, 0 };
        S.Play("2 leftShoulder");
        float Stamina = S.PlayerStats.CurrentStamina;
        S.ThePlayerScript.AttackPlayer(Hit);
        Near(100, S.PlayerStats.CurrentHealth);
        // A covered block keeps all health and costs 20 stamina.
        Near(Stamina - 20, S.PlayerStats.CurrentStamina);

        // Holding drains 5 a second against the 4 a second that fill again.
        Stamina = S.PlayerStats.CurrentStamina;
        S.Play("60 leftShoulder");
        // 60 frames of holding: -5 + 4 = -1.
        Near(Stamina - 1, S.PlayerStats.CurrentStamina);

        // With only 10 stamina the block fails: the full hit lands and stamina empties to 0.
        S.PlayerStats.CurrentStamina = 10;
        S.ThePlayerScript.AttackPlayer(Hit);
        Near(100 - 12.5 - 35, S.PlayerStats.CurrentHealth);
        Near(0, S.PlayerStats.CurrentStamina);
    }

    [Fact]
    public void DrinkHealsFiftyAndRollAndJumpSetTheirFlags()
    {
        SoulslikeScene S = StartGame();
        S.PlayerStats.CurrentHealth = 30;
        S.Play("2 buttonWest");
        // Drinking heals 50: 30 becomes 80.
        Near(80, S.PlayerStats.CurrentHealth);
        S.Play("1 buttonEast buttonSouth");
        // Roll and jump pressed in the same frame both take effect.
        Assert.True(S.Player.GetComponent<Animator>().GetBool("IsRoll"));
        Assert.True(S.Player.GetComponent<Animator>().GetBool("IsJump"));
    }

    [Fact]
    public void StaminaFillsAgainUpToItsMaximum()
    {
        SoulslikeScene S = StartGame();
        S.PlayerStats.CurrentStamina = 0;
        S.Play("60");
        // From 0, one second refills 4.
        Near(4, S.PlayerStats.CurrentStamina);
        S.PlayerStats.CurrentStamina = 59.99f;
        S.Play("2");
        // From 59.99, two frames would pass 60; the value stops at exactly 60.
        Assert.Equal(60, S.PlayerStats.CurrentStamina);
    }

    [Fact]
    public void TheSpawnedEnemyChasesAPlayerInSightAndHitsIt()
    {
        SoulslikeScene S = StartGame();
        S.Play("60");
        Assert.Single(GameObject.FindGameObjectsWithTag("Enemy"));
        Near(SoulslikeScene.EnemySpawnPosition, Enemy().transform.position);
        MeetEnemy(S);
        S.Play("2");
        // 20 physical less Strength 5's 7.5 defence, and 35 fire.
        Near(100 - 12.5 - 35, S.PlayerStats.CurrentHealth);

        // The attack's event lets the enemy attack again, each time for its stamina.
        S.Play("2");
        // Two hits of 12.5 + 35 each.
        Near(100 - 2 * (12.5 + 35), S.PlayerStats.CurrentHealth);

        // Another body passing through the enemy's attack box leaves the player in it.
        S.PlayerStats.CurrentHealth = 100;
        GameObject Passer = new GameObject("Passer");
        Passer.AddComponent<BoxCollider>();
        Passer.transform.position = Enemy().GetComponent<EnemyScript>().AttackColliderBoxObject.transform.position;
        S.Play("1");
        Passer.transform.position = new Vector3(50, 0, 50);
        S.Play("1");
        // Exactly one more hit lands after the passer has left.
        Near(100 - 12.5 - 35, S.PlayerStats.CurrentHealth);
    }

    [Fact]
    public void ShrineRestActivatesItBlocksMovementAndCleansTheWorld()
    {
        SoulslikeScene S = StartGame();
        // The debug switch turns the enemy into a ragdoll and removes it.
        Enemy().GetComponent<EnemyScript>().DebugDoRagdollDeleteThisEnemy = true;
        // 1.5 seconds to the right brings the player 6 units along x, within reach of the first
        // shrine.
        S.Play("90 leftStick=1,0");
        Assert.Single(GameObject.FindGameObjectsWithTag("Ragdoll"));
        Assert.Null(Enemy());
        Assert.True(S.ThePlayerScript.PressTriangleToInteractUIObject.activeSelf);

        S.PlayerStats.CurrentHealth = 10;
        S.Play("1 buttonNorth");
        // Resting blocks movement: 30 frames of stick leave the player at x = 6.
        S.Play("30 leftStick=1,0");
        Assert.True(S.Shrines[0].IsActivated);
        Assert.True(S.Player.GetComponent<Animator>().GetBool("IsRest"));
        Near(new Vector3(6, 0, 0), S.PlayerContainer.transform.position);
        Near(100, S.PlayerStats.CurrentHealth);
        // Resting heals fully, clears the ragdolls and respawns the enemy.
        Assert.Empty(GameObject.FindGameObjectsWithTag("Ragdoll"));
        Assert.NotNull(Enemy());

        // A second press ends the rest, so walking away hides the prompt.
        S.Play("1 buttonNorth");
        S.Play("60 leftStick=1,0");
        Assert.False(S.ThePlayerScript.PressTriangleToInteractUIObject.activeSelf);
    }

    [Fact]
    public void TheMapStepsThroughActiveShrinesAndTravels()
    {
        SoulslikeScene S = StartGame();
        // With no shrine activated there is nothing to select.
        S.GameManager.SelectNextShrine(false);
        // With no shrine active, stepping backwards leaves the selection at 0.
        Assert.Equal(0, S.GameManager.ShrineCurrentSelection);

        S.Shrines[0].IsActivated = true;
        S.Shrines[2].IsActivated = true;
        S.Play("1 selectButton");
        S.Play("1 dpad.right");
        Assert.True(S.ThePlayerScript.UIObjectMaximap.activeSelf);
        Assert.False(S.ThePlayerScript.UIObjectMinimap.activeSelf);
        // Stepping right from shrine 0 skips the inactive shrine 1.
        Assert.Equal(2, S.GameManager.ShrineCurrentSelection);
        Assert.True(S.Shrines[2].IsSelectedOnMapObject.activeSelf);

        S.Play("1 buttonSouth");
        S.Play("30 leftStick=1,0");
        Near(new Vector3(0, 0, 9), S.PlayerContainer.transform.position);

        // Shrine 1 is not activated, so travelling there leaves the player where they are.
        S.GameManager.TeleportPlayerToShrine(1);
        Near(new Vector3(0, 0, 9), S.PlayerContainer.transform.position);
    }

    [Fact]
    public void DeathDropsTheXPAndReturnsToTheLastActivatedShrine()
    {
        SoulslikeScene S = StartGame();
        // This walks to the first shrine, rests, stands up and walks 4 units back to x = 2.
        S.Play("90 leftStick=1,0");
        S.Play("1 buttonNorth");
        S.Play("1");
        S.Play("1 buttonNorth");
        S.Play("60 leftStick=-1,0");
        S.ThePlayerScript.AddXPPoints(300);
        S.PlayerStats.CurrentHealth = 0;
        S.Play("1");
        // Death returns the player to the activated shrine's point with full health.
        Near(new Vector3(6, 0, 1), S.PlayerContainer.transform.position);
        Near(100, S.PlayerStats.CurrentHealth);
        Assert.Equal(0, S.ThePlayerScript.CurrentlyHeldXPPoints);
        GameObject Dropped = GameObject.FindGameObjectWithTag("XPContainer");
        // The held XP is dropped where the player died.
        Near(new Vector3(2, 0, 0), Dropped.transform.position);
        Assert.Equal(300, Dropped.GetComponent<XPContainerScript>().XPContainerValue);

        // Walking back over the drop picks the 300 XP up again and removes it.
        S.Play("60 leftStick=-1,0");
        Assert.Equal(300, S.ThePlayerScript.CurrentlyHeldXPPoints);
        Assert.True(Dropped == null);
    }

    [Fact]
    public void DeathWithNoActivatedShrineStaysWhereItIs()
    {
        SoulslikeScene S = StartGame();
        S.Play("30 leftStick=0,1");
        S.ThePlayerScript.AddXPPoints(50);
        S.PlayerStats.CurrentHealth = 0;
        S.Play("2");
        // 30 frames give 2 units; with no activated shrine the player is healed in place and keeps
        // the XP.
        Near(new Vector3(0, 0, 2), S.PlayerContainer.transform.position);
        Near(100, S.PlayerStats.CurrentHealth);
        Assert.Equal(50, S.ThePlayerScript.CurrentlyHeldXPPoints);
    }

    [Fact]
    public void TheHudShowsTheCurrentValues()
    {
        SoulslikeScene S = StartGame();
        S.PlayerStats.CurrentHealth = 50;
        S.ThePlayerScript.AddXPPoints(7);
        S.Play("1");
        HealthbarScript Health = S.PlayerHealthbars.HealthbarObject.GetComponent<HealthbarScript>();
        Assert.Equal("50 / 100", Health.HealthbarText.text);
        Assert.Equal(100, Health.HealthbarUIFrontFront.GetComponent<RectTransform>().sizeDelta.x);
        Assert.Equal("60 / 60", S.PlayerHealthbars.StaminabarObject.GetComponent<HealthbarScript>().HealthbarText.text);
        Assert.Equal("3 / 3", S.PlayerHealthbars.ManabarObject.GetComponent<HealthbarScript>().HealthbarText.text);
        Assert.Equal("XP: 7", S.ThePlayerScript.HeldXPPointsTextDisplay.text);
    }

    [Fact]
    public void StatsTakeDefaultsOnceScaleFromAttributesAndTakeWeaponDamage()
    {
        SoulslikeScene S = StartGame();
        // The defaults are applied once, then the switch is cleared.
        Assert.False(S.PlayerStats.DoSetDefaults);
        Assert.Equal(40, S.PlayerStats.PhysicalDamage);
        Assert.Equal(10, S.PlayerStats.FireDamage);
        // The weapon's base 30 plus scaling gives the 40 physical damage.
        Assert.StartsWith("TheTesterSword Damage\nPhysicalDamage: 30 + ", S.PlayerStats.StatsInfoTMPText.text);
        Assert.Contains("Strength: 5 + 0", S.PlayerStats.StatsRequirementsTMPText.text);

        S.PlayerStats.CurrentHealth = 30;
        S.PlayerStats.Vigor = 10;
        S.PlayerStats.Elemental = 50;
        S.Play("1");
        // Raising Vigor raises the maximum but does not refill current health.
        Assert.Equal(30, S.PlayerStats.CurrentHealth);
        Assert.Equal(200, S.PlayerStats.MaxHealth);
        Assert.Equal(70, S.PlayerStats.MaxStamina);
        Assert.Equal(200, S.PlayerStats.FireDefence);
        Assert.Equal(260, S.PlayerStats.FireDamage);
    }

    [Fact]
    public void TheHostsPlayerObjectFollowsAndSyncsThenLeavesOnStop()
    {
        SoulslikeScene S = StartGame();
        GameObject Mine = GameObject.FindGameObjectWithTag("NetworkPlayer");
        AMultiplayerObjectScript Multiplayer = Mine.GetComponent<AMultiplayerObjectScript>();
        S.Play("13 leftStick=0,1");
        Assert.True(Mine.GetComponent<GetTheNetworkIdentityScript>().TheIsLocalPlayerBool);
        Near(S.Player.transform.position, Mine.transform.position);
        // The local player's own healthbars are not shown on its network object.
        Assert.False(Multiplayer.TheDisplayAllhealthbarsObject.activeSelf);
        // The host's broadcast goes to the other players only: no ghost of its own enemy.
        Assert.Empty(GameObject.FindGameObjectsWithTag("EnemyGhost"));

        // A second player object, which the host treats as another player.
        GameObject Other = UnityEngine.Object.Instantiate(S.NetworkManager.playerPrefab);
        S.Play("2");
        Assert.True(Other.GetComponent<AMultiplayerObjectScript>().TheDisplayAllhealthbarsObject.activeSelf);
        Assert.True(Other.GetComponent<AMultiplayerObjectScript>().PlayerGhostObject.activeSelf);

        // Stopping the host removes its player object one frame later.
        S.NetworkManager.StopHost();
        S.Play("1");
        Assert.True(Mine == null);
    }

    [Fact]
    public void AClientSendsItsPlayerDataByCommand()
    {
        // Client only: no host is started, so the enemy data comes by command.
        SoulslikeScene S = new SoulslikeScene();
        S.NetworkManager.StartClient();
        S.Play("15 leftStick=0,1");
        AMultiplayerObjectScript Multiplayer = GameObject.FindGameObjectWithTag("NetworkPlayer").GetComponent<AMultiplayerObjectScript>();
        Assert.True(Multiplayer.isClientOnly);
        Assert.True(Multiplayer.isLocalPlayer);
        // The stand-in runs the command where it is called: the receiver is this same object.
        Assert.Equal(100, StatsOf(Multiplayer.TheDisplayAllhealthbarsObject).CurrentHealth);
        Assert.Equal(5, StatsOf(Multiplayer.TheDisplayAllhealthbarsObject).Vigor);
        Assert.Equal(1, Multiplayer.PlayerGhostObject.GetComponent<Animator>().GetFloat("RunSpeed"));
        GameObject Ghost = GameObject.FindGameObjectWithTag("EnemyGhost");
        Near(Enemy().transform.position, Ghost.transform.position);
        S.Play("13");
        Assert.True(Ghost == null);
    }

    [Fact]
    public void DebugSwitchesActOnceAndClearThemselves()
    {
        SoulslikeScene S = StartGame();
        S.GameManager.DebugDoToggleEnemySpawnpointVisibility = true;
        S.Shrines[1].IsActivated = true;
        S.GameManager.DebugTeleportPlayerToShrineNum = 1;
        S.GameManager.DebugDoTeleportPlayerToShrine = true;
        S.Shrines[2].ShrineNumber = 7;
        S.GameManager.DebugRefreshShrinesArray = true;
        S.PlayerStats.CurrentHealth = 10;
        S.GameManager.DebugDoWorldCleanup = true;
        S.ThePlayerScript.DebugRefreshEnemiesList = true;
        // All five debug switches are handled in the same frame.
        S.Play("1");
        Assert.True(S.EnemySpawnPoint.GetComponent<MeshRenderer>().enabled);
        Near(new Vector3(-6, 0, 1), S.PlayerContainer.transform.position);
        // Refreshing the shrine array renumbers shrine 2 back to its index.
        Assert.Equal(2, S.Shrines[2].ShrineNumber);
        Near(100, S.PlayerStats.CurrentHealth);
        Assert.Single(S.ThePlayerScript.AllEnemies);
        Assert.False(S.GameManager.DebugDoToggleEnemySpawnpointVisibility || S.GameManager.DebugDoTeleportPlayerToShrine || S.GameManager.DebugRefreshShrinesArray || S.GameManager.DebugDoWorldCleanup || S.ThePlayerScript.DebugRefreshEnemiesList);

        Enemy().GetComponent<EnemyScript>().DebugDoRagdollDeleteThisEnemy = true;
        S.Play("2");
        Assert.Null(Enemy());
        // A debug kill gives the same 100 XP as a killed enemy.
        Assert.Equal(100, S.ThePlayerScript.CurrentlyHeldXPPoints);
    }
}
