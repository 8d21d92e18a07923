using System.Collections.Generic;
using UnityEngine;

public class BoxCollidingScript : MonoBehaviour
{

    public bool IsColliding;
    public Collider TheCollidingObject;

    //Every Collider Still Inside, So One Leaving Hands Back To Another That Stays
    List<Collider> AllCollidingObjects = new List<Collider>();

    // Start is called before the first frame update
    void Start()
    {
        
    }

    /// <summary>
    /// The Same Collider Can Be Added More Than Once. RemoveAll Clears Every Copy Of It On Exit.
    /// </summary>
    private void OnTriggerEnter(Collider other)
    {
        IsColliding = true;
        TheCollidingObject = other;
        AllCollidingObjects.Add(other);
    }

    private void OnTriggerExit(Collider other)
    {
        //Destroyed Ones Never Leave, So They Are Dropped Here Too
        AllCollidingObjects.RemoveAll(c => c == other || c == null);
        IsColliding = AllCollidingObjects.Count > 0;
        // Falls Back To The Newest Collider Still Inside, Or Null When None Remain.
        TheCollidingObject = IsColliding == true ? AllCollidingObjects[AllCollidingObjects.Count - 1] : null;
    }
}
