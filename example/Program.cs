/*
 * Drives the game from typed commands with no engine. Main calls Start to register the scenes, set
 * the rewarded-ad payout and load scene 0. It then sends each line through Run and prints the
 * labels and visible objects after each command that ran. Every command ends in calls to
 * Host.Frame of FrameLength each, so scripts get Start, Update and OnGUI as in a running game.
 * Find looks up a script on the first active object that has one.
 */
using System;
using System.Globalization;
using System.Linq;
using AppodealAds.Unity.Api;
using UnityEngine;

// The start: plays Unity's part for the game. It loads the menu, runs frames of 1/60 s, reads one command a line,
// plays it as the player would, and prints what the screen shows.
public static class Program
{
    public const float FrameLength = 1f / 60;

    public static void Main()
    {
        Start();
        Print();
        string line;
        while ((line = Console.ReadLine()) != null && line.Trim() != "quit")
        {
            string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0) continue;
            Console.WriteLine("> " + line.Trim());
            string error = Run(words);
            if (error != null) Console.WriteLine(error);
            else Print();
        }
    }

    public static void Start()
    {
        Scenes.Register();
        // what the ad network would be set up to pay for a rewarded video
        Appodeal.rewardAmount = 3;
        Appodeal.rewardCurrency = "fires";
        Host.Load(0);
        // Load sends only Awake; this frame runs Start, Update and OnGUI, so the first Print has
        // labels from OnGUI to show.
        Wait(FrameLength);
    }

    static string Run(string[] w)
    {
        float a, b, c;
        KeyCode key;
        switch (w[0])
        {
            case "click" when w.Length == 3: return Click(w[1], w[2]);
            case "hold" when w.Length == 4 && Number(w[3], out a): return Hold(w[1], w[2], a);
            case "key" when w.Length == 2 && Enum.TryParse(w[1], out key): Key(key); return null;
            case "drag" when w.Length == 4 && Number(w[1], out a) && Number(w[2], out b) && Number(w[3], out c): Drag(a, b, c); return null;
            case "wait" when w.Length == 2 && Number(w[1], out a): Wait(a); return null;
            case "ad" when w.Length == 1: return Ad();
        }
        return "unknown command: " + string.Join(" ", w) + " (click LAYER BUTTON, hold LAYER BUTTON SECONDS, key NAME, drag DX DY SECONDS, wait SECONDS, ad, quit)";
    }

    static bool Number(string s, out float f) => float.TryParse(s, NumberStyles.Float, CultureInfo.InvariantCulture, out f);

    public static void Print()
    {
        Console.WriteLine("labels: " + string.Join(" | ", Host.ScreenText()));
        Console.WriteLine("objects: " + string.Join(", ", Host.objects.Where(go => go.activeSelf && (go.GetComponent<SpriteRenderer>() != null || go.GetComponent<Collider2D>() != null))
            .Select(go => go.name + " " + (Vector2)go.transform.position)));
    }

    public static void Wait(float seconds)
    {
        // Seconds round to whole frames: 0.5 s at 1/60 s a frame gives 30 frames, and less than
        // half a frame gives none.
        for (int i = (int)Math.Round(seconds / FrameLength); i > 0; i--)
            Host.Frame(FrameLength);
    }

    public static string Click(string layer, string button) => Hold(layer, button, FrameLength);

    // the mouse goes to the centre of the button as laid out, presses, holds, releases
    public static string Hold(string layer, string button, float seconds)
    {
        InterfaceManager im = Find<InterfaceManager>();
        int l = im.GetIndexButtonLayer(layer), i = im.GetIndexButton(layer, button);
        if (i < 0) return "no button " + layer + " " + button;
        InterfaceManager.Layer.ButtonLayer.Button bt = im.interfaceLayer.buttonLayers[l].buttons[i];
        Vector2 p = GUIR.Resize(bt.pos, bt.screenPosResize), s = GUIR.Resize(bt.size, bt.screenSizeResize) * bt.perPixelSize;
        // Buttons anchored to the right or bottom count their offset from that edge: with a width
        // of 1080, p.x 20 and s.x 100, x is 960.
        float x = bt.xRightFather ? Screen.width - p.x - s.x : p.x, y = bt.yBottomFather ? Screen.height - p.y - s.y : p.y;
        // GUI y runs down and the mouse's y runs up, so the centre is flipped: y 100 and height
        // 200 on a 1920 screen put the mouse at 1720.
        Press(new Vector3(x + s.x / 2, Screen.height - y - s.y / 2), Vector2.zero, seconds);
        return null;
    }

    // the bird's joystick: down at the screen's centre, moved by dx, dy pixels, held, released
    public static void Drag(float dx, float dy, float seconds) => Press(new Vector3(Screen.width / 2f, Screen.height / 2f), new Vector2(dx, dy), seconds);

    /// <summary>
    /// A press spans 2 + round(seconds × 60) frames. The first frame has the mouse at its start,
    /// the held frames follow after it moves, and a release frame ends it, so a click takes three
    /// frames and GetKeyDown and GetKeyUp each see one frame.
    /// </summary>
    static void Press(Vector3 at, Vector2 move, float seconds)
    {
        Input.mousePosition = at;
        Input.keys.Add(KeyCode.Mouse0);
        Host.Frame(FrameLength);
        Input.mousePosition = (Vector2)at + move;
        Wait(seconds);
        Input.keys.Remove(KeyCode.Mouse0);
        Host.Frame(FrameLength);
    }

    public static void Key(KeyCode key)
    {
        Input.keys.Add(key);
        Host.Frame(FrameLength);
        Input.keys.Remove(key);
        Host.Frame(FrameLength);
    }

    // the menu scene's ad button
    public static string Ad()
    {
        Menu menu = Find<Menu>();
        if (menu == null) return "no ad button here: the menu is not loaded";
        menu.ShowAdds();
        Host.Frame(FrameLength);
        return null;
    }

    public static T Find<T>() => Host.objects.Where(go => go.activeSelf).Select(go => go.GetComponent<T>()).FirstOrDefault(t => t != null);
}
