/*
 * Each frame, in the editor as well, picks a resize axis and a vertical-text flag from the screen
 * aspect ratio and copies them into every button of every listed InterfaceManager. The ratio is
 * height/width when verticalRatio is set, otherwise width/height, and is compared with
 * controllRatio.
 */
using UnityEngine;

[ExecuteInEditMode]
public class InterfaceResolutionController : MonoBehaviour
{
    public GUIR.ForOrientation screenPosResize;
    public GUIR.ForOrientation screenSizeResize;
    public bool verticalLTEXT;
    public InterfaceManager[] im;
    public Vector2 standartScreen;
    public bool verticalRatio;
    public float controllRatio = 1.77f;
    public float ss = 1;
    private void Update()
    {
        if (verticalRatio)
        {
            ss = (float)Screen.height / Screen.width;
            verticalLTEXT = true;
            // In this mode vertical text is always on and only the axis changes.
            if (ss <= controllRatio)
            {
                screenSizeResize = screenPosResize = GUIR.ForOrientation.y;
            }
            else
            {
                screenSizeResize = screenPosResize = GUIR.ForOrientation.xy;
            }
        }
        else
        {
            // E.g. 1920x1080 gives 1.78 ≥ 1.77, so axis y with vertical text, while 1024x768 gives
            // 1.33, so axis x without it.
            ss = (float)Screen.width / Screen.height;
            if (ss >= controllRatio)
            {
                screenSizeResize = screenPosResize = GUIR.ForOrientation.y;
                verticalLTEXT = true;
            }
            else
            {
                screenSizeResize = screenPosResize = GUIR.ForOrientation.x;
                verticalLTEXT = false;
            }
        }
        // Runs every frame, so values set directly on these buttons are overwritten.
        for (int i = 0; i < im.Length; i++)
        {
            for (int j = 0;j < im[i].interfaceLayer.buttonLayers.Length;j++)
            {
                for (int k = 0;k < im[i].interfaceLayer.buttonLayers[j].buttons.Length;k++)
                {
                    im[i].interfaceLayer.buttonLayers[j].buttons[k].STRVertical = verticalLTEXT;
                    im[i].interfaceLayer.buttonLayers[j].buttons[k].screenPosResize = screenPosResize;
                    im[i].interfaceLayer.buttonLayers[j].buttons[k].screenSizeResize = screenSizeResize;
                }
            }
        }
    }
}
