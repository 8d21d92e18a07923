/*
 * Drives one melee enemy. Each frame it turns its health bar display toward the camera, turns into
 * a ragdoll and grants XP when health drops to zero, and resets its animator to idle. When the
 * player is in front of it and within 20 units, it either walks toward the player or starts an
 * attack. The attack animation's event calls AttackEvent, which re-arms attacking and hits the
 * player if the attack box is touching one.
 */
using UnityEngine;

public class EnemyScript : MonoBehaviour
{

    public GameObject Player;
    public GameObject AllHealthbarsObject;

    public bool DebugDoRagdollDeleteThisEnemy;
    public GameObject ThisEnemiesRagdollTemplate;

    public GameObject EnemyModelObject;

    /// <summary>
    /// XP passed to the player's AddXPPoints when this enemy is ragdolled.
    /// </summary>
    public int ThisEnemyXPWorth = 100;

    public GameObject AttackColliderBoxObject;

    public GameObject MainCamera;

    /// <summary>
    /// Cleared when an attack starts and set again by AttackEvent, so a new attack cannot start
    /// before the current animation fires its event.
    /// </summary>
    private bool CanTryAnotherAttack = true;

    public void RagdollDeleteThisEnemy()
    {

        if (Player==null)
        {
            Player = GameObject.FindGameObjectWithTag("Player");
        }

        // Retagged before anything else, so tag searches for Enemy stop finding this object, even
        // though Destroy only removes it at the end of the frame.
        this.tag = "null";

        Player.GetComponent<PlayerScript>().RefreshEnemyList();
        Player.GetComponent<PlayerScript>().AddXPPoints(ThisEnemyXPWorth);

        // The ragdoll takes the enemy's position but keeps the template's own rotation.
        GameObject SpawnedRagdollObject = Instantiate(ThisEnemiesRagdollTemplate);
        SpawnedRagdollObject.transform.position = this.transform.position;

        Destroy(this.gameObject);
    }

    // Start is called before the first frame update
    void Start()
    {

    }



    /// <summary>
    /// Subtracts val from health with no clamping here, so a negative val adds health. The death
    /// check in Update picks up any drop to zero or below.
    /// </summary>
    public void DamageHealth(float val)
    {
        AllHealthbarsObject.GetComponent<AllHealthbarsScript>().StatsDataObject.GetComponent<StatsDataScript>().CurrentHealth += -val;
    }



    // Update is called once per frame
    void Update()
    {

        if (MainCamera == null)
        {
            MainCamera = GameObject.FindGameObjectWithTag("MainCamera");
        }

        Vector3 TheDirectionFromCam = this.transform.position - MainCamera.transform.position;
        Vector3 Direction2D = new Vector3(TheDirectionFromCam.x, 0, TheDirectionFromCam.z);
        AllHealthbarsObject.transform.forward = Direction2D;


        // Zero counts as dead. For example, 20 health hit with DamageHealth(20) leaves 0 and
        // triggers the ragdoll on the next Update.
        if (AllHealthbarsObject.GetComponent<AllHealthbarsScript>().StatsDataObject.GetComponent<StatsDataScript>().CurrentHealth<=0)
        {
            RagdollDeleteThisEnemy();
        }

        if (DebugDoRagdollDeleteThisEnemy==true)
        {
            DebugDoRagdollDeleteThisEnemy = false;
            RagdollDeleteThisEnemy();
        }



  

        //Animations
        if (EnemyModelObject != null)
            EnemyModelObject.GetComponent<Animator>().SetFloat("RunSpeed", 0);

        if (EnemyModelObject != null)
            EnemyModelObject.GetComponent<Animator>().SetBool("IsAttack", false);





        // After finding the player, it waits until the next frame before moving.
        if (Player ==null)
        {
            Player = GameObject.FindGameObjectWithTag("Player");
            return;
        }



        //For The Position
        Vector3 TheDirectionToPlayer = Player.transform.position - this.transform.position;
        Vector3 Direction = new Vector3(TheDirectionToPlayer.x, 0, TheDirectionToPlayer.z);


        // Blends 10 percent back toward the current forward. For example, with the player 90
        // degrees to the right, the result points 81 degrees away from the old heading, so the
        // turn is nearly immediate but slightly eased.
        Vector3 TheWeightedDirection = Vector3.Slerp(Direction, new Vector3(this.transform.forward.x, 0, this.transform.forward.z), 0.1f);


        // A positive dot product means the player is in front, within 90 degrees, counting height;
        // a player behind leaves the enemy idle.
        if (Vector3.Dot(this.transform.forward, TheDirectionToPlayer) > 0)
        {
            // Between 2 and 20 units it walks. At 2 or less it attacks only while re-armed and
            // when TryAndDamageStamina(20, false) on its own bars returns true.
            if (TheDirectionToPlayer.magnitude < 20)
                {
                if (TheDirectionToPlayer.magnitude > 2) //If Far Away, Just Go Towards
                {
                    this.transform.forward = TheWeightedDirection.normalized;
                    // Moves 2 units per second along the new forward.
                    this.transform.Translate(Vector3.forward * Time.deltaTime * 2f, Space.Self);

                    //Animations
                    if (EnemyModelObject != null)
                      EnemyModelObject.GetComponent<Animator>().SetFloat("RunSpeed", 10);

                    return;
                }
                else if (CanTryAnotherAttack == true && AllHealthbarsObject.GetComponent<AllHealthbarsScript>().TryAndDamageStamina(20, false)==true) //If In Melelee Range, Try And Attack The Player
                {
                    //The Attack Animation's Event Allows The Next One
                    CanTryAnotherAttack = false;

                    //Animations
                    if (EnemyModelObject != null)
                        EnemyModelObject.GetComponent<Animator>().SetBool("IsAttack", true);
                }
                
            }
        }

    }

    /// <summary>
    /// Re-arms first, so the next attack is allowed even when this one hits nothing.
    /// </summary>
    public void AttackEvent()
    {
        CanTryAnotherAttack = true;

        // Hits only the collider the box most recently recorded, and only if it is tagged Player,
        // passing this enemy's attack types to AttackPlayer.
        if (AttackColliderBoxObject.GetComponent<BoxCollidingScript>().TheCollidingObject != null)
            if (AttackColliderBoxObject.GetComponent<BoxCollidingScript>().TheCollidingObject.gameObject.tag=="Player")
            {
                AttackColliderBoxObject.GetComponent<BoxCollidingScript>().TheCollidingObject.gameObject.GetComponent<PlayerScript>().AttackPlayer(AllHealthbarsObject.GetComponent<AllHealthbarsScript>().GetAllAttackTypesAsFloatArray());
            }
    }
}
