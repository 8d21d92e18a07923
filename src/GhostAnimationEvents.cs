using UnityEngine;

public class GhostAnimationEvents : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        
    }


    /// <summary>
    /// Animation Event Receiver For The Ghost. It Only Logs, So Ghost Attacks Deal No Damage.
    /// </summary>
    public void AttackEvent()
    {
        print("Ghosts Attack Event");
    }
}
