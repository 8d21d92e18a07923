using UnityEngine;
using TMPro;
using Mirror;
using UnityEngine.UI;

/// <summary>
/// Floating bar that faces the camera each frame and scales its front fill to current over max
/// health.
/// </summary>
public class HealthbarScript : MonoBehaviour
{

    public GameObject MainCamera;
    public bool DoLookAtCamera = true;
    public float CurrentHealthValue;
    public float MaxHealthValue;
    public TMP_Text HealthbarText;
    public GameObject HealthbarUIFrontBack;
    public GameObject HealthbarUIFrontFront;
    public string HealthbarName = "no name set";
    public TMP_Text HealthbarNameText;

    // Start is called before the first frame update
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
        if (MainCamera == null)
        {
            MainCamera = GameObject.FindGameObjectWithTag("MainCamera");
        }
        else
        {
            Vector3 TheRelativePosition = (transform.position - MainCamera.transform.position);
            // Only x and z come from the camera offset, with no height, so the bar does not tilt
            // with camera pitch.
            Vector3 FlattenedPosition = new Vector3(TheRelativePosition.x, 0, TheRelativePosition.z);
            if (DoLookAtCamera == true)
            {
                transform.forward = FlattenedPosition;
            }
        }


        if (HealthbarNameText != null)
        {
            HealthbarNameText.text = HealthbarName;
        }

        HealthbarText.text = CurrentHealthValue.ToString() + " / " + MaxHealthValue.ToString();

        // Fill width is the health fraction of the back bar's width, e.g. 30 / 120 gives a
        // quarter-width fill; MaxHealthValue of zero divides by zero.
        HealthbarUIFrontFront.GetComponent<RectTransform>().sizeDelta = new Vector2((CurrentHealthValue / MaxHealthValue) * HealthbarUIFrontBack.GetComponent<RectTransform>().rect.width, HealthbarUIFrontBack.GetComponent<RectTransform>().rect.height);
    }
}
