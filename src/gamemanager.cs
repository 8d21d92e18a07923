/*
 * Handles world-level tasks. It can wipe ragdolls and enemies, re-arm every spawn point and heal
 * the player; teleport the main character to an activated shrine by number; renumber shrines; and
 * cycle a map selection through the activated ones. Update turns inspector debug flags into
 * one-shot calls, clearing each flag before acting, and fills AllShrines by tag while it is still
 * null.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class gamemanager : MonoBehaviour
{
    public GameObject TheMainCharacter;
    public GameObject[] AllShrines;

    /// <summary>
    /// Rebuilt by GetActiveShrinesArray, keeping the order the shrines have in AllShrines.
    /// </summary>
    public GameObject[] AllActiveShrines;
    /// <summary>
    /// Holds the selected shrine's ShrineNumber, which SelectNextShrine also uses as an index into
    /// AllShrines.
    /// </summary>
    public int ShrineCurrentSelection;
    /// <summary>
    /// Position of the selection within AllActiveShrines, not a shrine number.
    /// </summary>
    public int ActiveShrineCurrent;

    public bool DebugDoTeleportPlayerToShrine;
    public int DebugTeleportPlayerToShrineNum;

    public bool DebugDoToggleEnemySpawnpointVisibility;
    public bool EnemySpawnpointVisibility;

    public bool DebugRefreshShrinesArray;

    public bool DebugDoWorldCleanup;

    public GameObject Player;

    // Start is called before the first frame update
    void Start()
    {

    }

    /// <summary>
    /// Destroys every XPContainer-tagged object found at call time.
    /// </summary>
    public void DeleteAllXPContainers()
    {
        GameObject[] AllXPContainers = GameObject.FindGameObjectsWithTag("XPContainer");

        for (int i = 0; i < AllXPContainers.Length; i++)
        {
            Destroy(AllXPContainers[i]);
        }
    }

    public void DoWorldCleanup()
    {

        //Cleanup Ragdolls
        GameObject[] AllRagdolls = GameObject.FindGameObjectsWithTag("Ragdoll");
        GameObject[] AllEnemies= GameObject.FindGameObjectsWithTag("Enemy");
        GameObject[] AllEnemySpawnPoints = GameObject.FindGameObjectsWithTag("EnemySpawnPoint");


        // Destroy only takes effect at the end of the frame, so these objects still exist for the
        // rest of the current frame.
        for (int i = 0; i < AllRagdolls.Length; i++)
        {
            Destroy(AllRagdolls[i].gameObject);
        }

        //Cleanup Enemies
        for (int i = 0; i < AllEnemies.Length; i++)
        {
            Destroy(AllEnemies[i].gameObject);
        }

        //Cleanup Enemy Spawnpoints
        for (int i = 0; i < AllEnemySpawnPoints.Length; i++)
        {
            // With the flag cleared, each spawn point instantiates a fresh enemy on its next
            // Update, once it has found the game manager.
            AllEnemySpawnPoints[i].GetComponent<EnemySpawnPointScript>().HasSpawnedEnemy = false;
        }

        //Healing + Clear Down Status Ailments
        //Warning: This Currently Uses StatsData From PlayerScript
        Player = GameObject.FindGameObjectWithTag("Player");
        // Heals through the health bar object that PlayerScript points to, not through any field
        // on this class.
        Player.GetComponent<PlayerScript>().AllHealthbarsObject.GetComponent<AllHealthbarsScript>().FullyReplenishHealthAndRemoveStatusEffects();
    }


    /// <summary>
    /// Matches on ShrineNumber, which RefreshShrinesArray sets. Every match is visited, so if
    /// several activated shrines share the number, the last one in search order decides the final
    /// position. TheMainCharacter, set in the inspector, is moved, not Player.
    /// </summary>
    public void TeleportPlayerToShrine(int num)
    {
        AllShrines = GameObject.FindGameObjectsWithTag("Shrine");

        bool IfShrineFound = false;

        for (int i = 0; i < AllShrines.Length; i++)
        {
            if (AllShrines[i].GetComponent<ShrineScript>().ShrineNumber == num)
            {
                IfShrineFound = true;

                if (AllShrines[i].GetComponent<ShrineScript>().IsActivated == true)
                {
                    TheMainCharacter.transform.position = AllShrines[i].GetComponent<ShrineScript>().TeleportPointObject.transform.position;

                }
                else
                {
                    print("Shrine " + num + " Isnt Active, Cannot Teleport!");
                }
            }

        }

        if (IfShrineFound == true)
        {
            print("Found Num Shrine: " + num);
        }
        else
        {
            print("Did Not Find Num Shrine: " + num);
        }
    }

    /// <summary>
    /// Clears every map selection and numbers shrines by their index in this search, so
    /// ShrineNumber equals the shrine's position in AllShrines until the next search.
    /// </summary>
    public void RefreshShrinesArray()
    {
        AllShrines = GameObject.FindGameObjectsWithTag("Shrine");

        //Warning: This May Not Need To Be Done All The Time
        for (int i = 0; i < AllShrines.Length; i++)
        {
            AllShrines[i].GetComponent<ShrineScript>().IsSelectedOnMap = false;

            AllShrines[i].GetComponent<ShrineScript>().ShrineNumber = i;
        }
    }

    /// <summary>
    /// Counts first and fills second, so the array is exactly as long as the number of activated
    /// shrines. It relies on AllShrines already being filled.
    /// </summary>
    public void GetActiveShrinesArray()
    {
        int HowManyActiveShrinesAre = 0;

        for (int i = 0; i < AllShrines.Length; i++)
        {
            if (AllShrines[i].GetComponent<ShrineScript>().IsActivated == true)
            {
                HowManyActiveShrinesAre++;
            }
        }

        AllActiveShrines = new GameObject[HowManyActiveShrinesAre];

        int ActiveShrinePosition = 0;

        for (int i = 0; i < AllShrines.Length; i++)
        {
            if (AllShrines[i].GetComponent<ShrineScript>().IsActivated == true)
            {
                AllActiveShrines[ActiveShrinePosition] = AllShrines[i];

                ActiveShrinePosition++;
            }
        }
    }


    /// <summary>
    /// Refreshes first so numbers match indices and old selections are cleared. With 3 activated
    /// shrines, moving next from position 2 wraps to 0, and moving previous from 0 wraps to 2.
    /// </summary>
    public void SelectNextShrine(bool IsNextPositiveIndex)
    {
        RefreshShrinesArray();
        GetActiveShrinesArray();

        //No Shrine Activated Yet, So Nothing To Select
        if (AllActiveShrines.Length == 0)
        {
            return;
        }

        if (IsNextPositiveIndex==true)
        {
            if (ActiveShrineCurrent+1 < AllActiveShrines.Length)
            {
                ActiveShrineCurrent += 1;
            }
            else
            {
                ActiveShrineCurrent = 0;
            }
        }
        else
        {
            if (ActiveShrineCurrent-1 >= 0)
            {
                ActiveShrineCurrent -= 1;
            }
            else
            {
                ActiveShrineCurrent = AllActiveShrines.Length-1;
            }
        }

        // Printed before the selection is updated, so it shows the new position next to the
        // previous shrine number.
        print("ActiveShrineCurrent: " + ActiveShrineCurrent + " ShrineCurrentSelection: " + ShrineCurrentSelection);
        ShrineCurrentSelection = AllActiveShrines[ActiveShrineCurrent].GetComponent<ShrineScript>().ShrineNumber;

        // Works as an index only because RefreshShrinesArray ran at the start of this call.
        AllShrines[ShrineCurrentSelection].GetComponent<ShrineScript>().IsSelectedOnMap = true;
    }


    // Update is called once per frame
    void Update()
    {

        //Debugging
        if (DebugDoToggleEnemySpawnpointVisibility == true)
        {
            DebugDoToggleEnemySpawnpointVisibility = false;

            // Flips the stored state, then applies it to every spawn point's MeshRenderer.
            EnemySpawnpointVisibility = !EnemySpawnpointVisibility;

            GameObject[] AllEnemySpawnPoints = GameObject.FindGameObjectsWithTag("EnemySpawnPoint");

            for (int i = 0; i < AllEnemySpawnPoints.Length; i++)
            {
                AllEnemySpawnPoints[i].GetComponent<MeshRenderer>().enabled = EnemySpawnpointVisibility;
            }
        }

        if (DebugDoWorldCleanup == true)
        {
            DebugDoWorldCleanup = false;

            DoWorldCleanup();
        }


        if (DebugDoTeleportPlayerToShrine==true)
        {
            DebugDoTeleportPlayerToShrine = false;

            TeleportPlayerToShrine(DebugTeleportPlayerToShrineNum);
            
        }


        //Debugging
        if (DebugRefreshShrinesArray==true)
        {
            DebugRefreshShrinesArray = false;

            RefreshShrinesArray();
        }


        // Only fills a null array; TeleportPlayerToShrine and RefreshShrinesArray replace it on
        // their own.
        if (AllShrines==null)
        {
            AllShrines = GameObject.FindGameObjectsWithTag("Shrine");
        }


    }
}
