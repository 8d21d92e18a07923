using UnityEngine;

public class BoxCollidingScript : MonoBehaviour
{

    public bool IsColliding;
    public Collider TheCollidingObject;

    // Start is called before the first frame update
    void Start()
    {
        
    }

    private void OnTriggerEnter(Collider other)
    {
        IsColliding = true;
        TheCollidingObject = other;
    }

    private void OnTriggerExit(Collider other)
    {
        IsColliding = false;
        TheCollidingObject = null;
    }
}
