using UnityEngine;

public class CharacterAnimationEventsScript : MonoBehaviour
{

    public GameObject EnemyScriptHoldingObject;

    // Start is called before the first frame update
    void Start()
    {
        
    }


    /// <summary>
    /// Called By The Model's Attack Animation Event. It Forwards To EnemyScript, Which Allows The
    /// Next Attack.
    /// </summary>
    public void AttackEvent()
    {
        EnemyScriptHoldingObject.GetComponent<EnemyScript>().AttackEvent();
    }
}
