/*
 * Handles one shrine each frame. It shows its number and map highlight, detects the player in its
 * trigger box to offer the interact prompt, and mirrors its activated state onto its visual
 * objects and its map marker. The player toggles IsActivated from its triangle press, using the
 * reference this script writes into it.
 */
using UnityEngine;
using TMPro;

public class ShrineScript : MonoBehaviour
{
    public GameObject TeleportPointObject;

    public int ShrineNumber;
    public GameObject MapViewObject;

    public TMP_Text ShrineNumberText;

    public bool IsActivated;
    public GameObject IfShrineIsActiveObject;

    public GameObject ShrineColliderObject;

    public GameObject Player;

    public GameObject IsSelectedOnMapObject;
    public bool IsSelectedOnMap;

    // Start is called before the first frame update
    void Start()
    {
    
    }

    // Update is called once per frame
    void Update()
    {

        if (IsSelectedOnMap==true)
        {
            IsSelectedOnMapObject.SetActive(true);
        }else
        {
            IsSelectedOnMapObject.SetActive(false);
        }

        ShrineNumberText.text=ShrineNumber.ToString();

        // Until a Player-tagged object is found, the collision check is skipped for that frame.
        if (Player == null)
        {
            Player = GameObject.FindGameObjectWithTag("Player");
        }
        else
        {
            if (ShrineColliderObject.GetComponent<BoxCollidingScript>().TheCollidingObject != null)
            {
                if (ShrineColliderObject.GetComponent<BoxCollidingScript>().TheCollidingObject.gameObject.tag == "Player")
                {
                    // This is refreshed every frame of contact, which keeps the player's
                    // 0.1-second prompt timer from expiring. The player also learns which shrine a
                    // triangle press would activate.
                    ShrineColliderObject.GetComponent<BoxCollidingScript>().TheCollidingObject.gameObject.GetComponent<PlayerScript>().SetUIPressTriangleToInteractObjectActive(true);
                    ShrineColliderObject.GetComponent<BoxCollidingScript>().TheCollidingObject.gameObject.GetComponent<PlayerScript>().MostRecentlyVisitedShrine = this.gameObject;

                    // The shrine is only recorded as the respawn point once it is activated, so an
                    // unactivated shrine never becomes the death return point.
                    if (IsActivated == true)
                    {

                        ShrineColliderObject.GetComponent<BoxCollidingScript>().TheCollidingObject.gameObject.GetComponent<PlayerScript>().MostRecentlyVisitedActivatedShrine = this.gameObject;

                    }
                }
            }
        }

        // The active-state visuals and the map marker follow IsActivated every frame, and
        // SetActive is only called on an actual change.
        if (IsActivated == true)
        {
            if (IfShrineIsActiveObject.activeSelf == false) {
                IfShrineIsActiveObject.SetActive(true);
            }


            if (MapViewObject.activeSelf == false)
            {
                MapViewObject.SetActive(true);
            }
        }
        else
        {
            if (IfShrineIsActiveObject.activeSelf == true) {
                IfShrineIsActiveObject.SetActive(false);
            }

            if (MapViewObject.activeSelf == true)
            {
                MapViewObject.SetActive(false);
            }
            
        }
    }
}
