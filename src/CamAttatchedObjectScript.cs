using UnityEngine;

public class CamAttatchedObjectScript : MonoBehaviour
{

    public GameObject ThePlayerObject;

    // Start is called before the first frame update
    void Start()
    {

    }


    // Update is called once per frame
    void Update()
    {

        // Until A Player Is Found It Searches By Tag Each Frame, And It Only Moves Once The Player
        // Is Set.
        if (ThePlayerObject!=null)
            this.transform.position = ThePlayerObject.transform.position;
        else
            ThePlayerObject = GameObject.FindGameObjectWithTag("Player");
    }
}
