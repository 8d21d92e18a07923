/*
 * Turns a held button reading into a single-frame press: it returns true only on the first call
 * after a release, and false while held or released.
 */
using UnityEngine;

public class ButtonInputClass
{
    bool Toggle = false;
    public bool UpdateGetWhenPressed(bool TheButtonInputBool)
    {
        if (TheButtonInputBool == true)
        {
            if (Toggle == false)
            {
                Toggle = true;
                return true;
            }
        }
        else
        {
            if (Toggle == true)
            {
                Toggle = false;
            }
        }

        return false;
    }
}
