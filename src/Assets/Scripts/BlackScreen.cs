/*
 * Fades the alpha of colour c toward 1 while screenEnable is set, and toward 0 otherwise, at
 * speedScreen per second. SetScreen restarts a fade, and IsWork reports whether the fade is still
 * running.
 */
using UnityEngine;

public class BlackScreen : MonoBehaviour
{
    public Color colorScreen;
    public Color c;

    public bool screenEnable;

    public float speedScreen;
    /// <summary>
    /// True until the alpha reaches the end value that the current direction is heading for.
    /// </summary>
    public bool IsWork()
    {
        bool r = false;
        if (screenEnable)
        {
            if (c.a < 1) r = true;
            else r = false;
        }
        else
        {
            if (c.a > 0) r = true;
            else r = false;
        }

        return r;
    }
    public void SetScreen(bool setEnable, float speed, float aSet = -1)
    {
        c = colorScreen;
        speedScreen = speed;
        // The default -1 keeps colorScreen's own alpha as the starting value.
        if(aSet != -1) c.a = aSet;

        screenEnable = setEnable;
    }
    void Update()
    {
        if (screenEnable)
        {
            if (c.a < 1) c.a += speedScreen * Time.deltaTime;
            else c.a = 1;
        }
        else
        {
            if (c.a > 0) c.a -= speedScreen * Time.deltaTime;
            else c.a = 0;
        }
    }
}
