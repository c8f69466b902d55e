/*
 * Scales GUI sizes from a 1080x1920 reference layout to the current screen by multiplying by the
 * ratio of current to reference dimensions; a zero-vector argument means "use the default" (the
 * live screen or the reference).
 */
using UnityEngine;

public class GUIR : MonoBehaviour {
    public enum ForOrientation { xy, x, y }
    public static ForOrientation orientation;
    public static Vector2 xy = new Vector2(1080, 1920);
    /// <summary>
    /// The x and y modes apply one ratio to both components, which keeps proportions; xy scales
    /// each axis separately. For example, in x mode on a 540-wide screen, (100, 50) becomes (50,
    /// 25).
    /// </summary>
    public static Vector2 Resize(Vector2 inputSize, ForOrientation forOrientation = ForOrientation.x, Vector2 curScreenSize = default(Vector2), Vector2 standartScreenSize = default(Vector2)) {
        if (curScreenSize == default(Vector2)) {
            curScreenSize = new Vector2(Screen.width, Screen.height);
        }
        if (standartScreenSize == default(Vector2)) {
            standartScreenSize = xy;
        }
        if (forOrientation == ForOrientation.x) {
            return new Vector2(inputSize.x * (curScreenSize.x / standartScreenSize.x), inputSize.y * (curScreenSize.x / standartScreenSize.x));
        }
        else if (forOrientation == ForOrientation.y) {
            return new Vector2(inputSize.x * (curScreenSize.y / standartScreenSize.y), inputSize.y * (curScreenSize.y / standartScreenSize.y));
        }
        return new Vector2(inputSize.x * (curScreenSize.x / standartScreenSize.x), inputSize.y * (curScreenSize.y / standartScreenSize.y));
    }
    /// <summary>
    /// Width ratio by default; verticalOrientation switches to the height ratio.
    /// </summary>
    public static float Resize(float inputSize, bool verticalOrientation = false, Vector2 curScreenSize = default(Vector2), Vector2 standartScreenSize = default(Vector2)) {
        if (curScreenSize == default(Vector2)) {
            curScreenSize = new Vector2(Screen.width, Screen.height);
        }
        if (standartScreenSize == default(Vector2)) {
            standartScreenSize = xy;
        }
        return inputSize * (!verticalOrientation ? curScreenSize.x / standartScreenSize.x : curScreenSize.y / standartScreenSize.y);
    }
}
