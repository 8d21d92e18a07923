using UnityEngine;

/// <summary>
/// Destroys its own object once the timer runs out, 0.2 seconds by default.
/// </summary>
public class SelfDestructScript : MonoBehaviour
{

    public GameObject TheEnemyModelObject;

    public int ThisEnemiesIndex;
    public float timer = 0.2f;

    // Start is called before the first frame update
    void Start()
    {


    }

    // Update is called once per frame
    void Update()
    {
        timer = timer - Time.deltaTime;

        if (timer <= 0)
        {
            Destroy(gameObject);
        }

    }
}
