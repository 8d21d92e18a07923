/*
 * Mirrors one player's state to the other machine using Mirror. Every 0.2 seconds, the copy of
 * this object owned by the local player takes a snapshot of every local object tagged Enemy, plus
 * the local character's animator flags and stats. A client-only peer sends the snapshot to the
 * server as a command, and the host broadcasts it as a client RPC. Either way, DOSyncGeneral runs
 * on the receiving copies. It stores the player part for Update to drive a ghost animator, spawns
 * markers for the sender's enemies, and pushes the stats into a floating health bar display. The
 * local player's own copy hides its ghost and display and follows the local character instead.
 */
using Mirror;
using UnityEngine;
using TMPro;

public class AMultiplayerObjectScript : NetworkBehaviour
{

    public GameObject Player;
    public GameObject TheDisplayAllhealthbarsObject;
    public GameObject TemplateToShowAnotherPlayersEnemyPosition;
    public bool DOTheSyncForTesterFloatArray;
    /// <summary>
    /// Left empty is fine, because Update looks it up by the MainCamera tag on the first frame it
    /// is null.
    /// </summary>
    public GameObject MainCamera;
    public GameObject PlayerGhostObject;
    /// <summary>
    /// Holds the snapshot most recently received through DOSyncGeneral, so it describes the other
    /// side's character. Until the first sync it is the default struct, so the ghost animator gets
    /// RunSpeed 0 and every flag false.
    /// </summary>
    private PlayerData TheLocalPlayerData;

    //All Enemies
    private GameObject[] AllEnemiesArray;

    // Start is called before the first frame update
    void Start()
    {
        // Looked up only once, here. Every copy of this object on a machine finds that machine's
        // own character, which GetTheLocalPlayerData and the local-player follow in Update both
        // read.
        Player = GameObject.FindGameObjectWithTag("Player");

    }

    /// <summary>
    /// Starts at 0.2, so the first snapshot is sent roughly 0.2 seconds after the object starts
    /// updating.
    /// </summary>
    private float SynchroniseTimer = 0.2f;




    /// <summary>
    /// Each field matches, by exact name, an Animator parameter string read on the sender and
    /// written on the receiver. Renaming a field or parameter on one side alone breaks the
    /// mirroring.
    /// </summary>
    public struct AnimationData
    {
        public float RunSpeed;
        public bool IsJump;
        public bool IsAttack;
        public bool IsBlock;
        public bool IsRoll;
        public bool IsDie;
        public bool IsDrink;
        public bool IsRest;
    }

    /// <summary>
    /// One enemy's pose and animation state, sent as an array element inside the command or RPC
    /// arguments.
    /// </summary>
    public struct EnemyData
    {
        public Vector3 TheEnemyPosition;
        public Quaternion TheEnemyRotation;
        /// <summary>
        /// The enemy's position in the sender's tag search for that one snapshot, so it only
        /// identifies the enemy within that snapshot.
        /// </summary>
        public int TheEnemyArrayIndex;


        public AnimationData EnemyAnimationState;
    }


    /// <summary>
    /// Everything the receiving side needs to animate the ghost and fill its health bar display,
    /// sent as a single command or RPC argument.
    /// </summary>
    public struct PlayerData
    {
        public AnimationData PlayerAnimationState;

        /// <summary>
        /// Filled from GetAllBaseStatsAsIntArray and handed unchanged to SetAllBaseStatsAsIntArray
        /// on the receiving side.
        /// </summary>
        public int[] AllBaseStatsArray;

        //These Three Are The 'StatsDataObject'
        public float CurrentHealth;
        public float CurrentStamina;
        public float CurrentMana;

        /// <summary>
        /// Filled from GetAllCurrentBuildupLevelsAsFloatArray and handed unchanged to
        /// SetAllCurrentBuildupLevelsAsFloatArray.
        /// </summary>
        public float[] AllBuildupLevels;

        public bool IsFireActive;
        public bool IsIceActive;
        public bool IsPoisonActive;

    }


    /// <summary>
    /// Shared receive path for both the command and the RPC, so any change here affects both
    /// directions of the sync.
    /// </summary>
    private void DOSyncGeneral(EnemyData[] TheEnemyData, PlayerData ThePlayerData)
    {

        // Stored first, because Update reads it every frame for the ghost animator, not only when
        // a snapshot arrives.
        TheLocalPlayerData = ThePlayerData;

        // Spawns markers for the sender's enemies before the display is touched.
        SetAllOtherPlayersEnemyData(TheEnemyData);

            //Changing The Display
            TheDisplayAllhealthbarsObject.GetComponent<AllHealthbarsScript>().StatsDataObject.GetComponent<StatsDataScript>().CurrentHealth = ThePlayerData.CurrentHealth;
            // Stamina and mana go into the same StatsDataScript as health, found through the
            // display's StatsDataObject.
            TheDisplayAllhealthbarsObject.GetComponent<AllHealthbarsScript>().StatsDataObject.GetComponent<StatsDataScript>().CurrentStamina = ThePlayerData.CurrentStamina;
            TheDisplayAllhealthbarsObject.GetComponent<AllHealthbarsScript>().StatsDataObject.GetComponent<StatsDataScript>().CurrentMana = ThePlayerData.CurrentMana;

            TheDisplayAllhealthbarsObject.GetComponent<AllHealthbarsScript>().IsFireActive = ThePlayerData.IsFireActive;
            TheDisplayAllhealthbarsObject.GetComponent<AllHealthbarsScript>().IsIceActive = ThePlayerData.IsIceActive;
            TheDisplayAllhealthbarsObject.GetComponent<AllHealthbarsScript>().IsPoisonActive = ThePlayerData.IsPoisonActive;

            // The arrays are passed on exactly as received, so their length and order must match
            // what the sender's getters produced.
            TheDisplayAllhealthbarsObject.GetComponent<AllHealthbarsScript>().SetAllCurrentBuildupLevelsAsFloatArray(ThePlayerData.AllBuildupLevels);
            TheDisplayAllhealthbarsObject.GetComponent<AllHealthbarsScript>().SetAllBaseStatsAsIntArray(ThePlayerData.AllBaseStatsArray);
    }



    /// <summary>
    /// Mirror runs this on the server's copy of the sending client's player object. On the host,
    /// that copy is the one showing the client's ghost, enemies and health bars. It is only called
    /// from the local-player branch, which owns the object.
    /// </summary>
    [Command] void CmdDOSyncToServer(EnemyData[] TheEnemyData, PlayerData ThePlayerData)
    {

        // Runs the same receive path as the RPC.
        DOSyncGeneral(TheEnemyData, ThePlayerData);

    }



    
    /// <summary>
    /// Called by the host's local-player copy. Mirror then runs it on each client's copy of that
    /// same object, including the host's own copy, which the guard below turns away.
    /// </summary>
    [ClientRpc]
    void RpcDOSyncToClients(EnemyData[] TheEnemyData, PlayerData ThePlayerData)
    {
        //The Host's Own Player Already Has These Enemies, Only The Other Players Show Them
        if (isLocalPlayer == true)
            return;

        // Runs the same receive path as the command.
        DOSyncGeneral(TheEnemyData, ThePlayerData);
    }



    //CLIENT FUNCTIONS ONLY

    //Each Player Can Only See Enemies From The Shared Scene: One Per Spawn Point, Plus Any Already Present
    //Those Killed Here Still Count As Ragdolls, As The Other Player May Have Them Alive
    private int GetMaxShownEnemyCount()
    {
        // For example, 2 spawn points, 1 live enemy and 0 ragdolls in this scene give a cap of 3.
        return GameObject.FindGameObjectsWithTag("EnemySpawnPoint").Length + GameObject.FindGameObjectsWithTag("Enemy").Length + GameObject.FindGameObjectsWithTag("Ragdoll").Length;
    }

    //For Each Player
    private void SetAllOtherPlayersEnemyData(EnemyData[] AnotherPlayersEnemyData)
    {
        // A null or empty array spawns no markers. GetAllEnemyDataAsArray sends a zero-length
        // array when the sender has no enemies.
        if (AnotherPlayersEnemyData != null && AnotherPlayersEnemyData.Length!=0)
        {
            // For example, 5 received entries with a cap of 3 show entries 0 to 2 and drop 3 and
            // 4, so array order decides which enemies survive the cap.
            int ShownEnemyCount = Mathf.Min(AnotherPlayersEnemyData.Length, GetMaxShownEnemyCount());

            for (int i = 0; i < ShownEnemyCount; i++)
            {

                // A new marker is instantiated from the template for every shown entry on each
                // call, placed at the sender's enemy position.
                GameObject TheGenerated = Instantiate(TemplateToShowAnotherPlayersEnemyPosition, AnotherPlayersEnemyData[i].TheEnemyPosition, Quaternion.identity);
                // The rotation is applied after spawning, which replaces the identity rotation
                // given to Instantiate.
                TheGenerated.transform.rotation = AnotherPlayersEnemyData[i].TheEnemyRotation;

                // The sender's snapshot index is handed to the marker's SelfDestructScript.
                TheGenerated.GetComponent<SelfDestructScript>().ThisEnemiesIndex = AnotherPlayersEnemyData[i].TheEnemyArrayIndex;

                //Animations
                TheGenerated.GetComponent<SelfDestructScript>().TheEnemyModelObject.GetComponent<Animator>().SetFloat("RunSpeed", AnotherPlayersEnemyData[i].EnemyAnimationState.RunSpeed);
                // Each remaining parameter copies the sender's animator value onto the marker's
                // model, using the same parameter name on both sides.
                TheGenerated.GetComponent<SelfDestructScript>().TheEnemyModelObject.GetComponent<Animator>().SetBool("IsJump", AnotherPlayersEnemyData[i].EnemyAnimationState.IsJump);
                TheGenerated.GetComponent<SelfDestructScript>().TheEnemyModelObject.GetComponent<Animator>().SetBool("IsAttack", AnotherPlayersEnemyData[i].EnemyAnimationState.IsAttack);
                TheGenerated.GetComponent<SelfDestructScript>().TheEnemyModelObject.GetComponent<Animator>().SetBool("IsBlock", AnotherPlayersEnemyData[i].EnemyAnimationState.IsBlock);
                TheGenerated.GetComponent<SelfDestructScript>().TheEnemyModelObject.GetComponent<Animator>().SetBool("IsRoll", AnotherPlayersEnemyData[i].EnemyAnimationState.IsRoll);
                TheGenerated.GetComponent<SelfDestructScript>().TheEnemyModelObject.GetComponent<Animator>().SetBool("IsDie", AnotherPlayersEnemyData[i].EnemyAnimationState.IsDie);
                TheGenerated.GetComponent<SelfDestructScript>().TheEnemyModelObject.GetComponent<Animator>().SetBool("IsDrink", AnotherPlayersEnemyData[i].EnemyAnimationState.IsDrink);
                TheGenerated.GetComponent<SelfDestructScript>().TheEnemyModelObject.GetComponent<Animator>().SetBool("IsRest", AnotherPlayersEnemyData[i].EnemyAnimationState.IsRest);
            }

        }
    }


    /// <summary>
    /// Searches for Enemy-tagged objects afresh on every call and stores the result in
    /// AllEnemiesArray. Each found enemy needs an EnemyScript whose EnemyModelObject has an
    /// Animator.
    /// </summary>
    private EnemyData[] GetAllEnemyDataAsArray()
    {
        AllEnemiesArray = GameObject.FindGameObjectsWithTag("Enemy");

        // Built at exactly the found count, so with no enemies it is a zero-length array rather
        // than null.
        EnemyData[] TheDataToSend = new EnemyData[AllEnemiesArray.Length];

        if (TheDataToSend.Length != 0)
        {
            for (int i=0; i < AllEnemiesArray.Length; i++)
            {
                TheDataToSend[i].TheEnemyPosition = AllEnemiesArray[i].transform.position;
                TheDataToSend[i].TheEnemyRotation = AllEnemiesArray[i].transform.rotation;
                // The index is i, taken from this search's ordering.
                TheDataToSend[i].TheEnemyArrayIndex = i;


                // Only the animator parameters are sent, not health or stats, so a marker shows
                // the enemy's pose and animation alone.
                TheDataToSend[i].EnemyAnimationState.RunSpeed = AllEnemiesArray[i].GetComponent<EnemyScript>().EnemyModelObject.GetComponent<Animator>().GetFloat("RunSpeed");
                TheDataToSend[i].EnemyAnimationState.IsJump = AllEnemiesArray[i].GetComponent<EnemyScript>().EnemyModelObject.GetComponent<Animator>().GetBool("IsJump");
                TheDataToSend[i].EnemyAnimationState.IsAttack = AllEnemiesArray[i].GetComponent<EnemyScript>().EnemyModelObject.GetComponent<Animator>().GetBool("IsAttack");
                TheDataToSend[i].EnemyAnimationState.IsBlock = AllEnemiesArray[i].GetComponent<EnemyScript>().EnemyModelObject.GetComponent<Animator>().GetBool("IsBlock");
                TheDataToSend[i].EnemyAnimationState.IsRoll = AllEnemiesArray[i].GetComponent<EnemyScript>().EnemyModelObject.GetComponent<Animator>().GetBool("IsRoll");
                TheDataToSend[i].EnemyAnimationState.IsDie = AllEnemiesArray[i].GetComponent<EnemyScript>().EnemyModelObject.GetComponent<Animator>().GetBool("IsDie");
                TheDataToSend[i].EnemyAnimationState.IsDrink = AllEnemiesArray[i].GetComponent<EnemyScript>().EnemyModelObject.GetComponent<Animator>().GetBool("IsDrink");
                TheDataToSend[i].EnemyAnimationState.IsRest = AllEnemiesArray[i].GetComponent<EnemyScript>().EnemyModelObject.GetComponent<Animator>().GetBool("IsRest");
            }
        }

        return TheDataToSend;
    }


    /// <summary>
    /// Reads the animator directly from the Player object itself. Stats are read through
    /// PlayerScript's AllHealthbarsObject, so Player must be non-null when the local copy syncs.
    /// </summary>
    private PlayerData GetTheLocalPlayerData()
    {
        // A fresh struct, so any field not set below stays zero, false or null.
        PlayerData ToReturn = new PlayerData();

        ToReturn.PlayerAnimationState.RunSpeed = Player.GetComponent<Animator>().GetFloat("RunSpeed");
        ToReturn.PlayerAnimationState.IsJump = Player.GetComponent<Animator>().GetBool("IsJump");
        ToReturn.PlayerAnimationState.IsAttack = Player.GetComponent<Animator>().GetBool("IsAttack");
        ToReturn.PlayerAnimationState.IsBlock = Player.GetComponent<Animator>().GetBool("IsBlock");
        ToReturn.PlayerAnimationState.IsRoll = Player.GetComponent<Animator>().GetBool("IsRoll");
        ToReturn.PlayerAnimationState.IsDie = Player.GetComponent<Animator>().GetBool("IsDie");
        ToReturn.PlayerAnimationState.IsDrink = Player.GetComponent<Animator>().GetBool("IsDrink");
        ToReturn.PlayerAnimationState.IsRest = Player.GetComponent<Animator>().GetBool("IsRest");

        // The array comes straight from the getter and is sent as is.
        ToReturn.AllBaseStatsArray = Player.GetComponent<PlayerScript>().AllHealthbarsObject.GetComponent<AllHealthbarsScript>().GetAllBaseStatsAsIntArray();
        // Health, stamina and mana are the same three values DOSyncGeneral writes into the
        // receiver's StatsDataScript.
        ToReturn.CurrentHealth = Player.GetComponent<PlayerScript>().AllHealthbarsObject.GetComponent<AllHealthbarsScript>().StatsDataObject.GetComponent<StatsDataScript>().CurrentHealth;
        ToReturn.CurrentStamina = Player.GetComponent<PlayerScript>().AllHealthbarsObject.GetComponent<AllHealthbarsScript>().StatsDataObject.GetComponent<StatsDataScript>().CurrentStamina;
        ToReturn.CurrentMana = Player.GetComponent<PlayerScript>().AllHealthbarsObject.GetComponent<AllHealthbarsScript>().StatsDataObject.GetComponent<StatsDataScript>().CurrentMana;
        ToReturn.AllBuildupLevels = Player.GetComponent<PlayerScript>().AllHealthbarsObject.GetComponent<AllHealthbarsScript>().GetAllCurrentBuildupLevelsAsFloatArray();
        ToReturn.IsFireActive = Player.GetComponent<PlayerScript>().AllHealthbarsObject.GetComponent<AllHealthbarsScript>().IsFireActive;
        ToReturn.IsIceActive = Player.GetComponent<PlayerScript>().AllHealthbarsObject.GetComponent<AllHealthbarsScript>().IsIceActive;
        ToReturn.IsPoisonActive = Player.GetComponent<PlayerScript>().AllHealthbarsObject.GetComponent<AllHealthbarsScript>().IsPoisonActive;

        return ToReturn;
    }




    // Update is called once per frame
    void Update()
    {

        // Runs on every copy each frame. On the local copy the ghost is switched off further down,
        // so only remote copies show it.
        PlayerGhostObject.GetComponent<Animator>().SetFloat("RunSpeed", TheLocalPlayerData.PlayerAnimationState.RunSpeed);
        PlayerGhostObject.GetComponent<Animator>().SetBool("IsJump", TheLocalPlayerData.PlayerAnimationState.IsJump);
        PlayerGhostObject.GetComponent<Animator>().SetBool("IsAttack", TheLocalPlayerData.PlayerAnimationState.IsAttack);
        PlayerGhostObject.GetComponent<Animator>().SetBool("IsBlock", TheLocalPlayerData.PlayerAnimationState.IsBlock);
        PlayerGhostObject.GetComponent<Animator>().SetBool("IsRoll", TheLocalPlayerData.PlayerAnimationState.IsRoll);
        PlayerGhostObject.GetComponent<Animator>().SetBool("IsDie", TheLocalPlayerData.PlayerAnimationState.IsDie);
        PlayerGhostObject.GetComponent<Animator>().SetBool("IsDrink", TheLocalPlayerData.PlayerAnimationState.IsDrink);
        PlayerGhostObject.GetComponent<Animator>().SetBool("IsRest", TheLocalPlayerData.PlayerAnimationState.IsRest);


        // Looked up lazily, so a camera created after this object still gets picked up.
        if (MainCamera == null)
        {
            MainCamera = GameObject.FindGameObjectWithTag("MainCamera");
        }

        // Vector from the camera to this object; the next line drops its height.
        Vector3 TheDirectionFromCam = this.transform.position - MainCamera.transform.position;
        Vector3 Direction2D = new Vector3(TheDirectionFromCam.x, 0, TheDirectionFromCam.z);
        // For example, with the object at (0,1,5) and the camera at (0,3,0), the direction
        // (0,-2,5) becomes (0,0,5). The display then faces straight along +z and stays upright
        // instead of tilting down at the camera.
        TheDisplayAllhealthbarsObject.transform.forward = Direction2D;


        // Counts down by real frame time.
        SynchroniseTimer += -Time.deltaTime;

        if (SynchroniseTimer<=0)
        {
            // Reset to 0.2 instead of adding 0.2, so any overshoot is thrown away. A timer at
            // -0.03 restarts at 0.2, so sends are at least 0.2 seconds apart and at most one per
            // frame.
            SynchroniseTimer = 0.2f;

            //If Not The Host
            if (isClientOnly == true)
            {

                //Send Command To Server To Do This
                if (isLocalPlayer == true)
                {
                    // Both snapshots are taken on this client, so the server receives this
                    // client's enemies and character.
                    CmdDOSyncToServer(GetAllEnemyDataAsArray(), GetTheLocalPlayerData());
                }
            }
            else
            {

                //If The Host
                //Send Command To All Clients
                if (isLocalPlayer == true)
                {

                    // The host snapshots its own enemies and character and sends them to every
                    // client's copy of this object.
                    RpcDOSyncToClients(GetAllEnemyDataAsArray(), GetTheLocalPlayerData());
                }

            }
        }



        // This check comes after the sync block on purpose. Moving the early return above it would
        // stop the local copy from ever sending.
        if (isLocalPlayer==true)
        {
            // Only the activeSelf check is needed, since Update keeps running while the ghost is
            // inactive.
            if (PlayerGhostObject.activeSelf == true)
                PlayerGhostObject.SetActive(false);

            // Puts this network object on the local character every frame.
            this.transform.position = Player.transform.position;
            this.transform.rotation = Player.transform.rotation;

            // The local player's own bars are not shown on this object; the early return keeps the
            // line below from turning them back on.
            TheDisplayAllhealthbarsObject.SetActive(false);
            return;
        }

        // Remote copies re-enable the display each frame.
        TheDisplayAllhealthbarsObject.SetActive(true);
    }
}
