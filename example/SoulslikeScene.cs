/*
 * Creates the whole game world in code as GameObjects whose public fields point at one another,
 * then advances it frame by frame from text lines. The constructor builds the parts in a fixed
 * order, with the stats HUD before the player. Every object goes through the small builders at the
 * bottom, so each gets its name, tag, parent and local position the same way. The enemy, network
 * player, XP container, ragdoll and enemy ghost are built as templates that stay out of the
 * running scene until copied. Play turns one line into a new Gamepad, installs it and runs that
 * many engine frames, while Status only reads the resulting state back.
 */
using System;
using System.Globalization;
using System.Reflection;
using UnityEngine;
using UnityEngine.InputSystem;
using TMPro;
using Mirror.Examples.Pong;

/// <summary>
/// Builds the scene as the Unity editor would hold it, wiring every public field that the scripts
/// read, and plays gamepad input on it. The example and the tests both start from here.
/// </summary>
public class SoulslikeScene
{
    /// <summary>
    /// One shrine is built per entry, in this order, and the entry's index becomes its
    /// ShrineNumber, so a fourth position would add shrine 3.
    /// </summary>
    public static Vector3[] ShrinePositions = { new Vector3(6, 0, 0), new Vector3(-6, 0, 0), new Vector3(0, 0, 8) };
    // Behind the player and facing it, just out of the enemy's 20 units of sight.
    public static Vector3 EnemySpawnPosition = new Vector3(0, 0, -25);

    public gamemanager GameManager;
    public GameObject CamAttatchedObject;
    public GameObject PlayerContainer;
    public GameObject Player;
    public PlayerScript ThePlayerScript;
    public AllHealthbarsScript PlayerHealthbars;
    public StatsDataScript PlayerStats;
    public ShrineScript[] Shrines;
    public GameObject EnemySpawnPoint;
    public NetworkManagerSoulslike NetworkManager;
    /// <summary>
    /// Counts the frames run by Play across all calls, and Status prints it: Play("2") followed by
    /// a line of 60 frames reads frame 62.
    /// </summary>
    public int Frame;

    public SoulslikeScene()
    {
        // This comes before any object is made, because each new GameObject adds itself to
        // EngineLoop.Objects. The fresh pad means no control held by an earlier Play carries over.
        EngineLoop.Reset();
        Gamepad.current = new Gamepad();

        GameObject GameManagerObject = Make("GameManager", null, Vector3.zero, "Gamemanager");
        GameManager = GameManagerObject.AddComponent<gamemanager>();

        // The HUD comes first, so the player's stats are set before PlayerScript checks them.
        GameObject Hud = Make("HUD", null, Vector3.zero, "Untagged");
        GameObject PlayerAllHealthbars = MakeAllHealthbars(Hud, Vector3.zero);
        PlayerHealthbars = PlayerAllHealthbars.GetComponent<AllHealthbarsScript>();
        // The stats script sits on the StatsData child that MakeAllHealthbars creates, so it is
        // reached through StatsDataObject and not on the health-bar object itself.
        PlayerStats = PlayerHealthbars.StatsDataObject.GetComponent<StatsDataScript>();
        PlayerStats.DoSetDefaults = true;
        PlayerStats.CurrentHealth = 100;
        PlayerStats.CurrentStamina = 60;
        PlayerStats.Vigor = 5;
        PlayerStats.Strength = 5;
        PlayerStats.StrReq = 5;
        PlayerStats.BasePhys = 30;
        PlayerStats.BaseFire = 10;
        PlayerStats.StatsInfoTMPText = MakeText("WeaponDamageText", Hud);
        PlayerStats.StatsRequirementsTMPText = MakeText("WeaponRequirementsText", Hud);

        PlayerContainer = Make("PlayerContainer", null, Vector3.zero, "Untagged");
        // Player is a solid 1x2x1 box inside PlayerContainer. The container, not this box, is what
        // Status reports the position of and what the game manager holds as the main character.
        Player = MakeBox("Player", PlayerContainer, Vector3.zero, new Vector3(1, 2, 1), false);
        Player.tag = "Player";
        Animator PlayerAnimator = Player.AddComponent<Animator>();
        // Each event is sent to Player's behaviours one frame after its bool first turns true:
        // IsAttack set during frame 10 sends AttackEvent at the end of frame 11.
        PlayerAnimator.AddAnimationEvent("IsAttack", "AttackEvent");
        PlayerAnimator.AddAnimationEvent("IsBlock", "ShieldEvent");
        PlayerAnimator.AddAnimationEvent("IsDrink", "ItemDrinkEvent");

        CamAttatchedObject = Make("CamAttatchedObject", null, Vector3.zero, "Untagged");
        CamAttatchedObject.AddComponent<CamAttatchedObjectScript>().ThePlayerObject = Player;
        // As a child 2 up and 5 back, the camera moves with CamAttatchedObject and not with the
        // player directly.
        GameObject MainCamera = Make("MainCamera", CamAttatchedObject, new Vector3(0, 2, -5), "MainCamera");

        GameObject XPContainerTemplate = Make("XPContainer", null, Vector3.zero, "XPContainer");
        // Instantiate does not carry IsTemplate over, so copies join the scene while this original
        // stays out of it.
        XPContainerTemplate.IsTemplate = true;
        XPContainerTemplate.AddComponent<XPContainerScript>();

        ThePlayerScript = Player.AddComponent<PlayerScript>();
        ThePlayerScript.Camera = MainCamera;
        ThePlayerScript.CamAttatchedObject = CamAttatchedObject;
        ThePlayerScript.TheMainCharacterContainerObject = PlayerContainer;
        ThePlayerScript.AllHealthbarsObject = PlayerAllHealthbars;
        // The attack box is a trigger one unit in front of the player and wider than its body;
        // being a trigger, MakeBox also gives it a BoxCollidingScript.
        ThePlayerScript.AttackCollidingBoxObject = MakeBox("AttackBox", Player, new Vector3(0, 0, 1), new Vector3(1.5f, 2, 1.5f), true);
        ThePlayerScript.PressTriangleToInteractUIObject = Make("PressTriangleToInteract", Hud, Vector3.zero, "Untagged");
        ThePlayerScript.UIObjectMinimap = Make("Minimap", Hud, Vector3.zero, "Untagged");
        ThePlayerScript.UIObjectMaximap = Make("Maximap", Hud, Vector3.zero, "Untagged");
        ThePlayerScript.HeldXPPointsTextDisplay = MakeText("XPText", Hud);
        ThePlayerScript.XPContainerTemplate = XPContainerTemplate;
        GameManager.TheMainCharacter = PlayerContainer;

        Shrines = new ShrineScript[ShrinePositions.Length];
        for (int i = 0; i < Shrines.Length; i++)
        {
            GameObject Shrine = Make("Shrine " + i, null, ShrinePositions[i], "Shrine");
            Shrines[i] = Shrine.AddComponent<ShrineScript>();
            Shrines[i].ShrineNumber = i;
            // Local (0,0,1) under an unrotated shrine puts shrine 0's teleport point at world
            // (6,0,1).
            Shrines[i].TeleportPointObject = Make("TeleportPoint", Shrine, new Vector3(0, 0, 1), "Untagged");
            Shrines[i].MapViewObject = Make("MapMarker", Shrine, Vector3.zero, "Untagged");
            Shrines[i].ShrineNumberText = MakeText("NumberText", Shrine);
            Shrines[i].IfShrineIsActiveObject = Make("ActiveMarker", Shrine, Vector3.zero, "Untagged");
            // With the stub's axis-aligned boxes, shrine 0's 3x2x3 trigger spans x 4.5 to 7.5 and
            // z -1.5 to 1.5.
            Shrines[i].ShrineColliderObject = MakeBox("ShrineCollider", Shrine, Vector3.zero, new Vector3(3, 2, 3), true);
            Shrines[i].IsSelectedOnMapObject = Make("SelectedMarker", Shrine, Vector3.zero, "Untagged");
        }

        EnemySpawnPoint = Make("EnemySpawnPoint", null, EnemySpawnPosition, "EnemySpawnPoint");
        EnemySpawnPoint.AddComponent<MeshRenderer>();
        // The template itself is left out of tag searches, so Status counts 0 enemies until a copy
        // exists.
        EnemySpawnPoint.AddComponent<EnemySpawnPointScript>().EnemyTemplate = MakeEnemyTemplate();

        // Program calls StartHost or StartClient on this manager only after the whole scene
        // exists.
        NetworkManager = Make("NetworkManager", null, Vector3.zero, "Untagged").AddComponent<NetworkManagerSoulslike>();
        NetworkManager.playerPrefab = MakeNetworkPlayerTemplate();
    }

    GameObject MakeEnemyTemplate()
    {
        GameObject Enemy = MakeBox("Enemy", null, Vector3.zero, new Vector3(1, 2, 1), false);
        Enemy.tag = "Enemy";
        Enemy.IsTemplate = true;
        EnemyScript TheEnemyScript = Enemy.AddComponent<EnemyScript>();

        GameObject Model = Make("EnemyModel", Enemy, Vector3.zero, "Untagged");
        Model.AddComponent<Animator>().AddAnimationEvent("IsAttack", "AttackEvent");
        // The AttackEvent from this Animator goes to the model's own behaviours, not the body's.
        // CharacterAnimationEventsScript is therefore given the enemy body, where EnemyScript
        // lives.
        Model.AddComponent<CharacterAnimationEventsScript>().EnemyScriptHoldingObject = Enemy;

        // The ragdoll is its own root template, not a child of the enemy. A copied enemy's
        // ThisEnemiesRagdollTemplate therefore still points at this one object, since
        // CopyIntoScene remaps only references to parts of the copied tree.
        GameObject Ragdoll = Make("EnemyRagdoll", null, Vector3.zero, "Ragdoll");
        Ragdoll.IsTemplate = true;

        TheEnemyScript.EnemyModelObject = Model;
        TheEnemyScript.AttackColliderBoxObject = MakeBox("EnemyAttackBox", Enemy, new Vector3(0, 0, 1), new Vector3(1.5f, 2, 1.5f), true);
        // The enemy's bars float 2.5 units above its origin, as children that follow it.
        TheEnemyScript.AllHealthbarsObject = MakeAllHealthbars(Enemy, new Vector3(0, 2.5f, 0));
        TheEnemyScript.ThisEnemiesRagdollTemplate = Ragdoll;

        StatsDataScript EnemyStats = TheEnemyScript.AllHealthbarsObject.GetComponent<AllHealthbarsScript>().StatsDataObject.GetComponent<StatsDataScript>();
        EnemyStats.DoAutoScalingOfStatsByGeneralStats = false;
        EnemyStats.DoTryExperimentalEquipmentTest = false;
        EnemyStats.CurrentHealth = 100;
        EnemyStats.MaxHealth = 100;
        EnemyStats.CurrentStamina = 60;
        EnemyStats.MaxStamina = 60;
        // GetAllAttackTypesAsFloatArray starts with these 20 physical and 35 fire. Against zero
        // defences, AttackThis takes 55 health per hit and adds 35 fire build-up: 35, 70, then
        // capped at 100, so the third hit sets fire active.
        EnemyStats.PhysicalDamage = 20;
        EnemyStats.FireDamage = 35;
        return Enemy;
    }

    /// <summary>
    /// Builds the pattern a network player is copied from: a ghost with its own Animator for the
    /// attack event, displayed health bars, and the enemy-ghost template.
    /// </summary>
    GameObject MakeNetworkPlayerTemplate()
    {
        GameObject NetworkPlayer = Make("NetworkPlayer", null, Vector3.zero, "NetworkPlayer");
        NetworkPlayer.IsTemplate = true;
        AMultiplayerObjectScript Multiplayer = NetworkPlayer.AddComponent<AMultiplayerObjectScript>();
        NetworkPlayer.AddComponent<GetTheNetworkIdentityScript>();

        Multiplayer.PlayerGhostObject = Make("PlayerGhost", NetworkPlayer, Vector3.zero, "Untagged");
        Multiplayer.PlayerGhostObject.AddComponent<Animator>().AddAnimationEvent("IsAttack", "AttackEvent");
        Multiplayer.PlayerGhostObject.AddComponent<GhostAnimationEvents>();
        Multiplayer.TheDisplayAllhealthbarsObject = MakeAllHealthbars(NetworkPlayer, new Vector3(0, 2.5f, 0));
        // Only the equipment test is switched off on these displayed stats; the rest keep their
        // defaults.
        Multiplayer.TheDisplayAllhealthbarsObject.GetComponent<AllHealthbarsScript>().StatsDataObject.GetComponent<StatsDataScript>().DoTryExperimentalEquipmentTest = false;

        // EnemyGhost is a separate root template, so copied network players keep referring to this
        // one, and Status's count of EnemyGhost objects leaves it out.
        GameObject EnemyGhost = Make("EnemyGhost", null, Vector3.zero, "EnemyGhost");
        EnemyGhost.IsTemplate = true;
        SelfDestructScript Ghost = EnemyGhost.AddComponent<SelfDestructScript>();
        Ghost.TheEnemyModelObject = Make("EnemyGhostModel", EnemyGhost, Vector3.zero, "Untagged");
        Ghost.TheEnemyModelObject.AddComponent<Animator>();
        Multiplayer.TemplateToShowAnotherPlayersEnemyPosition = EnemyGhost;
        return NetworkPlayer;
    }

    /// <summary>
    /// The parent is set before localPosition because the parent setter keeps the world position.
    /// Set the other way round, the given value would end up as the world position, not the local
    /// one.
    /// </summary>
    static GameObject Make(string name, GameObject parent, Vector3 localPosition, string tag)
    {
        GameObject o = new GameObject(name);
        o.tag = tag;
        if (parent != null)
        {
            o.transform.parent = parent.transform;
        }
        o.transform.localPosition = localPosition;
        return o;
    }

    static GameObject MakeBox(string name, GameObject parent, Vector3 localPosition, Vector3 size, bool isTrigger)
    {
        // Every box starts untagged; callers tag it afterwards where needed.
        GameObject o = Make(name, parent, localPosition, "Untagged");
        BoxCollider box = o.AddComponent<BoxCollider>();
        box.size = size;
        box.isTrigger = isTrigger;
        // Only trigger boxes get a BoxCollidingScript; solid bodies such as the player and enemy
        // boxes have none.
        if (isTrigger == true)
        {
            o.AddComponent<BoxCollidingScript>();
        }
        return o;
    }

    static TMP_Text MakeText(string name, GameObject parent)
    {
        return Make(name, parent, Vector3.zero, "Untagged").AddComponent<TMP_Text>();
    }

    // A character's health-bar object: its StatsData and health, stamina and mana bars.
    static GameObject MakeAllHealthbars(GameObject parent, Vector3 localPosition)
    {
        GameObject AllHealthbars = Make("AllHealthbars", parent, localPosition, "Untagged");
        AllHealthbarsScript Healthbars = AllHealthbars.AddComponent<AllHealthbarsScript>();
        Healthbars.StatsDataObject = Make("StatsData", AllHealthbars, Vector3.zero, "Untagged");
        Healthbars.StatsDataObject.AddComponent<StatsDataScript>();
        Healthbars.HealthbarObject = MakeBar("Health", AllHealthbars);
        Healthbars.StaminabarObject = MakeBar("Stamina", AllHealthbars);
        Healthbars.ManabarObject = MakeBar("Mana", AllHealthbars);
        return AllHealthbars;
    }

    static GameObject MakeBar(string name, GameObject parent)
    {
        // "Health" gives an object named "Healthbar" whose HealthbarName stays "Health".
        GameObject Bar = Make(name + "bar", parent, Vector3.zero, "Untagged");
        HealthbarScript Healthbar = Bar.AddComponent<HealthbarScript>();
        Healthbar.HealthbarName = name;
        Healthbar.HealthbarText = MakeText("ValueText", Bar);
        Healthbar.HealthbarNameText = MakeText("NameText", Bar);
        Healthbar.HealthbarUIFrontBack = Make("Back", Bar, Vector3.zero, "Untagged");
        // Only the back gets a size, 200 by 20; the front's RectTransform starts with no size set.
        Healthbar.HealthbarUIFrontBack.AddComponent<RectTransform>().sizeDelta = new Vector2(200, 20);
        Healthbar.HealthbarUIFrontFront = Make("Front", Bar, Vector3.zero, "Untagged");
        Healthbar.HealthbarUIFrontFront.AddComponent<RectTransform>();
        return Bar;
    }

    /// <summary>
    /// Holds the controls a line names, by their Input System names, for its number of frames,
    /// e.g. "60 leftStick=0,1 rightShoulder"; a control not named is released. False, and nothing
    /// run, when the line cannot be read.
    /// </summary>
    public bool Play(string line)
    {
        // Empty entries are dropped, so extra spaces between words do not change the line's
        // meaning.
        string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        Gamepad Pad = new Gamepad();
        // Zero frames is accepted and only installs the pad. A negative or non-numeric count fails
        // before Gamepad.current is touched.
        if (words.Length == 0 || int.TryParse(words[0], out int frames) == false || frames < 0)
        {
            return false;
        }
        for (int i = 1; i < words.Length; i++)
        {
            string[] nameAndValue = words[i].Split('=');
            object Control = Pad;
            // A dotted name walks public fields by reflection: "dpad.left" goes to Pad.dpad, then
            // .left. A part that matches no field makes Control null, and the line fails.
            foreach (string part in nameAndValue[0].Split('.'))
            {
                Control = Control?.GetType().GetField(part)?.GetValue(Control);
            }
            // A button takes no value and a stick needs exactly one x,y value, so "buttonSouth=1"
            // or a bare "leftStick" fails the line.
            if (Control is ButtonControl Button && nameAndValue.Length == 1)
            {
                Button.isPressed = true;
            }
            else if (Control is StickControl Stick && nameAndValue.Length == 2)
            {
                if (ReadStick(nameAndValue[1], Stick) == false)
                {
                    // Returning here can leave some controls of Pad set, but the pad is installed
                    // only after every word is read, so the discarded pad never takes effect.
                    return false;
                }
            }
            else
            {
                return false;
            }
        }
        Gamepad.current = Pad;
        for (int i = 0; i < frames; i++)
        {
            EngineLoop.RunFrame();
            Frame++;
        }
        return true;
    }

    static bool ReadStick(string value, StickControl Stick)
    {
        string[] xy = value.Split(',');
        // Both numbers use the invariant culture, so "0.5,-1" means x 0.5 and y -1 on any locale.
        // They are stored straight into the axis fields as given.
        return xy.Length == 2 && float.TryParse(xy[0], NumberStyles.Float, CultureInfo.InvariantCulture, out Stick.x.Value) == true && float.TryParse(xy[1], NumberStyles.Float, CultureInfo.InvariantCulture, out Stick.y.Value) == true;
    }

    public string Status()
    {
        string ActiveShrines = "";
        foreach (ShrineScript Shrine in Shrines)
        {
            // This builds the activated shrine numbers in array order, such as " 0 2", and Status
            // shows " none" when the string stays empty.
            ActiveShrines += Shrine.IsActivated == true ? " " + Shrine.ShrineNumber : "";
        }
        // The enemy count comes from FindGameObjectsWithTag, so the template is left out. A
        // destroyed enemy drops out only once its destroy takes effect at the end of the frame.
        return "frame " + Frame + " position " + PlayerContainer.transform.position
            + " health " + Pool(PlayerStats.CurrentHealth, PlayerStats.MaxHealth)
            + " stamina " + Pool(PlayerStats.CurrentStamina, PlayerStats.MaxStamina)
            + " mana " + Pool(PlayerStats.CurrentMana, PlayerStats.MaxMana)
            + " | " + ThePlayerScript.HeldXPPointsTextDisplay.text
            + " | enemies " + GameObject.FindGameObjectsWithTag("Enemy").Length
            + " | prompt " + OnOff(ThePlayerScript.PressTriangleToInteractUIObject.activeSelf)
            + " map " + OnOff(ThePlayerScript.UIObjectMaximap.activeSelf)
            + " rest " + OnOff(Player.GetComponent<Animator>().GetBool("IsRest"))
            + " lockon " + OnOff(ThePlayerScript.DoLockon)
            + " horse " + OnOff(ThePlayerScript.IsHorseMovementMode)
            + " | active shrines" + (ActiveShrines == "" ? " none" : ActiveShrines)
            + " selected " + GameManager.ShrineCurrentSelection
            + " | fire " + OnOff(PlayerHealthbars.IsFireActive)
            + " ice " + OnOff(PlayerHealthbars.IsIceActive)
            + " poison " + OnOff(PlayerHealthbars.IsPoisonActive)
            + " | enemy ghosts " + GameObject.FindGameObjectsWithTag("EnemyGhost").Length;
    }

    static string Pool(float current, float max)
    {
        // At most one decimal, in the invariant culture: stamina of 55.0667 out of 60 prints
        // 55.1/60.
        return current.ToString("0.#", CultureInfo.InvariantCulture) + "/" + max.ToString("0.#", CultureInfo.InvariantCulture);
    }

    static string OnOff(bool value)
    {
        return value == true ? "on" : "off";
    }
}
