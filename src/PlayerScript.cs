/*
 * Drives the player each frame from the current gamepad. It reads the sticks, turns the camera
 * rig, moves the character container relative to the camera's flattened forward, and feeds
 * Animator parameters. Edge-detected buttons toggle resting at a shrine, the map, lock-on and
 * horse speed. Animation events call AttackEvent, ShieldEvent and ItemDrinkEvent. A shrine the
 * player stands in calls SetUIPressTriangleToInteractObjectActive every frame and records itself
 * as the most recently visited shrine. When health reaches zero, PlayerDie drops the held XP into
 * a new container and sends the player back to the last activated shrine.
 */
using UnityEngine;
using UnityEngine.InputSystem;
using TMPro;
using Mirror;
using UnityEngine.UI;

public class PlayerScript : MonoBehaviour
{

    private InputDevice d = new InputDevice();
    /// <summary>
    /// The last movement heading. It keeps its value while the left stick is idle, so the facing
    /// set from it holds the last direction, which starts as world forward.
    /// </summary>
    Vector3 combinedvector = new Vector3(0f, 0f, 1f);

    private GameObject GameManager;

    public GameObject Camera;
    public GameObject CamAttatchedObject;
    public GameObject TheMainCharacterContainerObject;
    public GameObject AllHealthbarsObject;
    public GameObject ExampleAllHealthbarsObject;

    float runspeed;
    bool IsRestToggle;

    //wherever the cam is looking
    Vector3 TheCameraForwardDirection;


    ButtonInputClass R3Button = new ButtonInputClass();
    ButtonInputClass L3Button = new ButtonInputClass();
    ButtonInputClass TriangleButton = new ButtonInputClass();
    ButtonInputClass SelectButton = new ButtonInputClass();
    ButtonInputClass StartButton = new ButtonInputClass();
    ButtonInputClass DpadLeft = new ButtonInputClass();
    ButtonInputClass DpadRight = new ButtonInputClass();
    ButtonInputClass XButton = new ButtonInputClass();
    ButtonInputClass L1 = new ButtonInputClass();
    ButtonInputClass R1 = new ButtonInputClass();

    public bool DoLockon;
    bool CanPlayerMove = true;

    bool IsBlocking;

    public GameObject[] AllEnemies;
    public bool DebugRefreshEnemiesList;

    public GameObject AttackCollidingBoxObject;

    bool IsMapOpen;
    bool IsInventoryOpen;
    public bool IsHorseMovementMode;

    /// <summary>
    /// A countdown that a shrine resets to 0.1 every frame while the player is inside it, and
    /// Update counts down. A positive value means a shrine refreshed it within roughly the last
    /// tenth of a second, which both keeps the prompt shown and allows the triangle press to
    /// activate that shrine.
    /// </summary>
    float PressTriangleQuickTimerToSetOff = 0.1f;
    public GameObject PressTriangleToInteractUIObject;

    public void SetUIPressTriangleToInteractObjectActive(bool val)
    {
        //giving it a default timer before killing itself
        PressTriangleQuickTimerToSetOff = 0.1f;

        PressTriangleToInteractUIObject.SetActive(val);
    }

    public GameObject MostRecentlyVisitedShrine;
    public GameObject MostRecentlyVisitedActivatedShrine;

    /// <summary>
    /// Scans AllEnemies for the smallest straight-line distance and skips null entries, which in
    /// Unity include destroyed objects. It returns null when the array is empty or holds only
    /// nulls.
    /// </summary>
    GameObject FindNearestEnemy()
    {
        GameObject nearest_game_object = null;
        int index = 0;
        float nearest_distance_so_far = 1000000000f;

        for (index = 0; index < AllEnemies.Length; index++)
        {

            if (AllEnemies[index] != null)
            {

                Vector3 TheVectorDistanceFrom = AllEnemies[index].transform.position - transform.position;

                if (TheVectorDistanceFrom.magnitude < nearest_distance_so_far)
                {
                    nearest_game_object = AllEnemies[index];
                    nearest_distance_so_far = TheVectorDistanceFrom.magnitude;
                }
            }

        }

        return nearest_game_object;

    }

    public void RefreshEnemyList()
    {
        AllEnemies = GameObject.FindGameObjectsWithTag("Enemy");
    }

    // Start is called before the first frame update
    void Start()
    {
        GameManager = GameObject.FindGameObjectWithTag("Gamemanager");
    }

    /// <summary>
    /// Runs every frame after the rest toggle is updated. While resting it points
    /// ExampleAllHealthbarsObject at this player's healthbars object.
    /// </summary>
    void LevelUpStatsMenuLogic()
    {
        if (IsRestToggle == true)
        {
            ExampleAllHealthbarsObject = AllHealthbarsObject;
        }
    }

    /// <summary>
    /// Movement is re-derived from scratch each call, so closing the map, inventory or rest
    /// re-enables it automatically. Update calls this after the movement code, so a change takes
    /// effect on the following frame.
    /// </summary>
    void SetCanPlayerMoveUpdate()
    {

        //set the default to be true
        CanPlayerMove = true;

        //anywhere that causes it to not be able to move
        //to be permenant
        if (IsMapOpen)
        {
            CanPlayerMove = false;
        }

        if (IsInventoryOpen)
        {
            CanPlayerMove = false;
        }

        if (IsRestToggle)
        {
            CanPlayerMove = false;
        }

    }

    //Called from the model animation's AnimationEvent
    //Check 'Attack' animations for details 
    public void AttackEvent()
    {

        // The stamina check comes first: when it returns false, the hit is skipped and IsAttack is
        // cleared, which stops the attack animation from repeating.
        if (AllHealthbarsObject.GetComponent<AllHealthbarsScript>().TryAndDamageStamina(20, false) == true)
        {

            if (AttackCollidingBoxObject.GetComponent<BoxCollidingScript>().IsColliding == true)
            {
                if (AttackCollidingBoxObject.GetComponent<BoxCollidingScript>().TheCollidingObject.gameObject != null)
                {
                    if (AttackCollidingBoxObject.GetComponent<BoxCollidingScript>().TheCollidingObject.gameObject.tag == "Enemy")
                    {
                        // Passes this player's full damage array to the struck enemy's healthbars
                        // object. Only objects tagged Enemy are hit, and the enemy must carry
                        // EnemyScript.
                        AttackCollidingBoxObject.GetComponent<BoxCollidingScript>().TheCollidingObject.gameObject.GetComponent<EnemyScript>().AllHealthbarsObject.GetComponent<AllHealthbarsScript>().AttackThis(AllHealthbarsObject.GetComponent<AllHealthbarsScript>().GetAllAttackTypesAsFloatArray());
                    }
                }
            }

        }
        else
        {
            //if not enough stamina
            GetComponent<Animator>().SetBool("IsAttack", false);
        }
    }

    /// <summary>
    /// Update calls this on every frame while health is at or below zero, so each call first
    /// deletes existing XP containers before spawning a new one.
    /// </summary>
    public void PlayerDie()
    {
        GameManager.GetComponent<gamemanager>().DeleteAllXPContainers();

        GameObject TheXPContainer = Instantiate(XPContainerTemplate);
        // The new container receives the XP held at death, and then the held count is cleared.
        TheXPContainer.GetComponent<XPContainerScript>().SetValues(this.gameObject, CurrentlyHeldXPPoints);

        CurrentlyHeldXPPoints = 0;


        //go back to the last actived shrine
        //if such a shrine even exists, aka the World Generation has gone past the choice to start game in shrine 1
        GameManager.GetComponent<gamemanager>().RefreshShrinesArray();

        // With no activated shrine recorded, the player is not moved and only a message is
        // printed.
        if (MostRecentlyVisitedActivatedShrine != null)
        {
            GameManager.GetComponent<gamemanager>().TeleportPlayerToShrine(MostRecentlyVisitedActivatedShrine.GetComponent<ShrineScript>().ShrineNumber);
        }
        else
        {
            print("No Starting Shrine has been set!, cannot teleport back");
        }

        GameManager.GetComponent<gamemanager>().DoWorldCleanup();
    }



    public int CurrentlyHeldXPPoints;
    public TMP_Text HeldXPPointsTextDisplay;
    public GameObject XPContainerTemplate;
    /// <summary>
    /// No upper bound is applied, and a negative value reduces the held XP.
    /// </summary>
    public void AddXPPoints(int points)
    {
        CurrentlyHeldXPPoints = CurrentlyHeldXPPoints + points;
    }


    //Called From Model's Animation Events
    public void ShieldEvent()
    {
        print("Player Shield Event");
        IsBlocking = true;
    }

    public void ItemDrinkEvent()
    {
        // Adds a flat 50 to current health and applies no maximum here.
        AllHealthbarsObject.GetComponent<AllHealthbarsScript>().StatsDataObject.GetComponent<StatsDataScript>().CurrentHealth = AllHealthbarsObject.GetComponent<AllHealthbarsScript>().StatsDataObject.GetComponent<StatsDataScript>().CurrentHealth + 50;
    }

    public void AttackPlayer(float[] AllAttackTypes)
    {

        // IsBlocking is set only by ShieldEvent and cleared whenever the left shoulder is
        // released. A hit is fully absorbed only when blocking and the stamina call returns true.
        // Otherwise the block animation is cleared and the whole damage array is applied.
        if (IsBlocking == true)
        {
            if (AllHealthbarsObject.GetComponent<AllHealthbarsScript>().TryAndDamageStamina(20, true) == true)
            {
                //successfully blocked

                print("Player Is Blocking, Temporary until something else might be added here?");
                return;
            }

        }

        GetComponent<Animator>().SetBool("IsBlock", false);
        AllHealthbarsObject.GetComponent<AllHealthbarsScript>().AttackThis(AllAttackTypes);
    }


    public GameObject UIObjectMinimap;
    public GameObject UIObjectMaximap;
    public GameObject TheOverridingPlayerObject;

    // Update is called once per frame
    void Update()
    {

        // Skips the entire frame while the application is unfocused, including the death check and
        // all input.
        if (!Application.isFocused)
        {
            return;
        }

        HeldXPPointsTextDisplay.text = "XP: " + CurrentlyHeldXPPoints.ToString();

        if (AllHealthbarsObject.GetComponent<AllHealthbarsScript>().StatsDataObject.GetComponent<StatsDataScript>().CurrentHealth <= 0)
        {
            //dead

            PlayerDie();
        }

        if (GameManager == null)
        {
            GameManager = GameObject.FindGameObjectWithTag("Gamemanager");
        }



        // If no shrine refreshes the timer, it drops to zero within about 0.1 seconds of leaving
        // and the prompt hides.
        PressTriangleQuickTimerToSetOff = PressTriangleQuickTimerToSetOff - Time.deltaTime;
        if (PressTriangleQuickTimerToSetOff <= 0)
        {
            PressTriangleToInteractUIObject.SetActive(false);
        }



        Vector2 LeftStick = new Vector2(0, 0);
        Vector2 RightStick = new Vector2(0, 0);
        // With no gamepad connected, or one unplugged in play, every control reads as released.
        LeftStick.x = Gamepad.current?.leftStick.x.ReadValue() ?? 0;
        LeftStick.y = Gamepad.current?.leftStick.y.ReadValue() ?? 0;

        RightStick.x = Gamepad.current?.rightStick.x.ReadValue() ?? 0;
        RightStick.y = Gamepad.current?.rightStick.y.ReadValue() ?? 0;

        Vector2 CameraTurn = new Vector2(RightStick.x, RightStick.y);

        if (CamAttatchedObject != null)
        {
            CamAttatchedObject.transform.Rotate(Vector3.up, CameraTurn.x * Time.deltaTime * 90);
        }

        if (CamAttatchedObject != null)
        {
            // The Y component is dropped and the vector is renormalised, so camera pitch never
            // tilts the movement direction.
            TheCameraForwardDirection = new Vector3(CamAttatchedObject.transform.forward.x, 0, CamAttatchedObject.transform.forward.z);
            TheCameraForwardDirection.Normalize();
        }

        Vector2 Direction;

        Vector3 forwardVector = new Vector3(0, 0, 0);
        Vector3 sideVector = new Vector3(0, 0, 0);



        if (CanPlayerMove == true)
        {
            TheMainCharacterContainerObject.transform.forward = TheCameraForwardDirection;
        }




        Direction = new Vector2(LeftStick.x, LeftStick.y);
        // Normalising makes every tilt count as full speed. For example, (0.3, 0) becomes (1, 0),
        // so only direction is taken from the stick, never magnitude.
        Direction.Normalize();

        if (Mathf.Abs(Direction.x) > 0 || Mathf.Abs(Direction.y) > 0)
        {
            forwardVector = TheMainCharacterContainerObject.transform.forward * Direction.y;
            sideVector = TheMainCharacterContainerObject.transform.right * Direction.x;

            combinedvector = forwardVector + sideVector;

            // The final speed is runspeed times 4 units per second, which is 4 on foot and 40 in
            // horse mode. An idle stick sets it to 0, which also stops the run animation.
            if (IsHorseMovementMode == true)
            {
                runspeed = 10f;
            }
            else
            {
                runspeed = 1;
            }



        }
        else
        {
            runspeed = 0;
        }

        // Movement is applied in world space to the container object. This object only turns to
        // face the heading.
        if (CanPlayerMove == true)
        {
            transform.forward = combinedvector;
            TheMainCharacterContainerObject.transform.Translate(combinedvector * runspeed * 4 * Time.deltaTime, Space.World);
        }



        // Inside a shrine's range, a press marks that shrine activated and flips resting. A press
        // anywhere else always ends resting.
        if (TriangleButton.UpdateGetWhenPressed(Gamepad.current?.buttonNorth.isPressed == true) == true)
        {
            if (MostRecentlyVisitedShrine != null && PressTriangleQuickTimerToSetOff > 0)
            {
                MostRecentlyVisitedShrine.GetComponent<ShrineScript>().IsActivated = true;
                if (GameManager != null)
                {
                    GameManager.GetComponent<gamemanager>().DoWorldCleanup();
                }
                IsRestToggle = !IsRestToggle;

            }
            else
            {
                IsRestToggle = false;
            }
        }



        LevelUpStatsMenuLogic();


        if (IsMapOpen == true)
        {
            // While the map is open, the D-pad steps through shrine selection and the south button
            // teleports to the selected shrine. That same button also drives IsJump further down.
            if (DpadLeft.UpdateGetWhenPressed(Gamepad.current?.dpad.left.isPressed == true) == true)
            {
                GameManager.GetComponent<gamemanager>().SelectNextShrine(false);
            }

            if (DpadRight.UpdateGetWhenPressed(Gamepad.current?.dpad.right.isPressed == true) == true)
            {
                GameManager.GetComponent<gamemanager>().SelectNextShrine(true);
            }


            if (XButton.UpdateGetWhenPressed(Gamepad.current?.buttonSouth.isPressed == true) == true)
            {
                GameManager.GetComponent<gamemanager>().TeleportPlayerToShrine(GameManager.GetComponent<gamemanager>().ShrineCurrentSelection);
            }

            // The activeSelf checks mean SetActive is only called when the visibility actually
            // needs to change.
            if (UIObjectMinimap.activeSelf == true)
            {
                UIObjectMinimap.SetActive(false);
            }


            if (UIObjectMaximap.activeSelf == false)
            {
                UIObjectMaximap.SetActive(true);
            }

        }
        else
        {
            if (UIObjectMinimap.activeSelf == false)
            {
                UIObjectMinimap.SetActive(true);
            }


            if (UIObjectMaximap.activeSelf == true)
            {
                UIObjectMaximap.SetActive(false);
            }

        }



        // Refreshing the enemy list before toggling means lock-on always starts from the enemies
        // currently tagged in the scene.
        if (R3Button.UpdateGetWhenPressed(Gamepad.current?.rightStickButton.isPressed == true) == true)
        {

            RefreshEnemyList();
            DoLockon = !DoLockon;
        }

        if (L3Button.UpdateGetWhenPressed(Gamepad.current?.leftStickButton.isPressed == true) == true)
        {
            IsHorseMovementMode = !IsHorseMovementMode;
        }

        // This runs after movement, so for the locked target it overrides both the facing set from
        // the stick and the camera rig's heading, in the horizontal plane.
        if (DoLockon == true)
        {
            GameObject TheNearestEnemy = FindNearestEnemy();

            if (TheNearestEnemy != null)
            {
                Vector3 TheDirectionToEnemy = TheNearestEnemy.transform.position - transform.position;
                TheDirectionToEnemy.Normalize();
                CamAttatchedObject.transform.forward = new Vector3(TheDirectionToEnemy.x, 0, TheDirectionToEnemy.z);
                transform.forward = new Vector3(TheDirectionToEnemy.x, 0, TheDirectionToEnemy.z);
            }

        }

        if (DebugRefreshEnemiesList == true)
        {
            DebugRefreshEnemiesList = false;
            RefreshEnemyList();
        }

        // Fills the list on the first frame, and whenever it is null, without waiting for the
        // player to lock on.
        if (AllEnemies == null)
        {
            RefreshEnemyList();
        }

        if (SelectButton.UpdateGetWhenPressed(Gamepad.current?.selectButton.isPressed == true) == true)
        {
            IsMapOpen = !IsMapOpen;
        }



        SetCanPlayerMoveUpdate();

        // Attack and block animations can only start while stamina is above 20. Holding the left
        // shoulder drains 5 stamina per second. Once stamina is at or below 20, both animation
        // flags are forced off.
        if (AllHealthbarsObject.GetComponent<AllHealthbarsScript>().StatsDataObject.GetComponent<StatsDataScript>().CurrentStamina > 20)
        {
            if (Gamepad.current?.leftShoulder.isPressed == true)
            {
                AllHealthbarsObject.GetComponent<AllHealthbarsScript>().StatsDataObject.GetComponent<StatsDataScript>().CurrentStamina = AllHealthbarsObject.GetComponent<AllHealthbarsScript>().StatsDataObject.GetComponent<StatsDataScript>().CurrentStamina - (Time.deltaTime * 5);
            }


            GetComponent<Animator>().SetBool("IsAttack", Gamepad.current?.rightShoulder.isPressed == true);
            GetComponent<Animator>().SetBool("IsBlock", Gamepad.current?.leftShoulder.isPressed == true);
        }
        else
        {
            GetComponent<Animator>().SetBool("IsAttack", false);
            GetComponent<Animator>().SetBool("IsBlock", false);
        }


        // Releasing the block button ends blocking at once, regardless of stamina or animation
        // state.
        if (Gamepad.current?.leftShoulder.isPressed != true)
        {
            IsBlocking = false;
        }

        GetComponent<Animator>().SetFloat("RunSpeed", runspeed);

        GetComponent<Animator>().SetBool("IsRoll", Gamepad.current?.buttonEast.isPressed == true);
        GetComponent<Animator>().SetBool("IsJump", Gamepad.current?.buttonSouth.isPressed == true);
        GetComponent<Animator>().SetBool("IsDrink", Gamepad.current?.buttonWest.isPressed == true);
        GetComponent<Animator>().SetBool("IsRest", IsRestToggle);

    }
}
