using UnityEngine;

public class EnemySpawnPointScript : MonoBehaviour
{

    public GameObject EnemyTemplate;
    public bool HasSpawnedEnemy;

    public GameObject GameManager;


    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {

        // Nothing Spawns Until An Object Tagged Gamemanager Exists. DoWorldCleanup Clears
        // HasSpawnedEnemy So The Point Spawns Again.
        if (GameManager==null)
        {
            GameManager = GameObject.FindGameObjectWithTag("Gamemanager");
            return;
        }

        if (HasSpawnedEnemy==false)
        {
            Instantiate(EnemyTemplate, this.transform.position, Quaternion.identity);
            HasSpawnedEnemy = true;
        }
    }
}
