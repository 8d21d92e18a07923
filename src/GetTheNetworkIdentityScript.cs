using UnityEngine;
using Mirror;

public class GetTheNetworkIdentityScript : NetworkBehaviour
{

    public bool TheIsLocalPlayerBool;
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {

        // Public Copy Of isLocalPlayer, Refreshed And Logged Every Frame.
        TheIsLocalPlayerBool = isLocalPlayer;

        print("Is " + this.gameObject.name + " Local? : " + isLocalPlayer);
    }
}
