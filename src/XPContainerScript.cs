/*
 * Represents dropped experience placed at its owning player's position. Once that player is within
 * 2 units, it credits its value to them and destroys itself.
 */
using UnityEngine;

using UnityEngine.AI;

public class XPContainerScript : MonoBehaviour
{
    public GameObject ThisBelongsToPlayer;
    public int XPContainerValue;

    /// <summary>
    /// Call right after spawning; until an owner is set, Update does nothing.
    /// </summary>
    public void SetValues(GameObject belongplayer, int value)
    {
        ThisBelongsToPlayer = belongplayer;
        transform.position = ThisBelongsToPlayer.transform.position;
        XPContainerValue = value;
    }

    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        if (ThisBelongsToPlayer!=null)
        {
            if ((transform.position- ThisBelongsToPlayer.transform.position).magnitude<2)
            {
                ThisBelongsToPlayer.GetComponent<PlayerScript>().AddXPPoints(XPContainerValue);
                Destroy(this.gameObject);
            }
        }
    }
}
