/*
 * Tests the immediate-mode interface manager: its button events, layer rules, anchors, drawing,
 * text fields, resolution scaling, and the digit coder. Mouse input is fed one 1/60 s frame at a
 * time, and Events collects the five button queries for that frame. GUI.drawn records each drawn
 * rect, texture, text and colour, so positions and colours can be checked exactly.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;
using TextField = InterfaceManager.Layer.TextFieldLayer.TextField;

public class UITests : PlayTest
{
    static InterfaceManager IM => Find<InterfaceManager>();

    // one frame with the mouse at x, y from the screen's top left, pressed or not
    static void Mouse(float x, float y, bool pressed = false)
    {
        // The tests give y from the top, as the drawn rects are, while Input.mousePosition counts
        // from the bottom.
        Input.mousePosition = new Vector3(x, Screen.height - y);
        if (pressed) Input.keys.Add(KeyCode.Mouse0);
        else Input.keys.Remove(KeyCode.Mouse0);
        Program.Wait(1f / 60);
    }

    /// <summary>
    /// Order matters: down, up, enter, exit, held. The touch checks below pick entries 0, 1, 3 and
    /// 4 by index.
    /// </summary>
    static bool[] Events(string layer, string button) => new[] { IM.IsButtonDown(layer, button), IM.IsButtonUp(layer, button),
        IM.IsButtonEnter(layer, button), IM.IsButtonExit(layer, button), IM.IsButtonDownStatic(layer, button) };

    static List<GUI.Drawn> Drawn(string text) => GUI.drawn.Where(d => d.text == text).ToList();

    [Fact]
    public void ButtonEventsFireOnceAPressOnlyOnShownButtonsOfLiveLayersWhereTheyAreDrawn()
    {
        // One row per frame: hovering gives enter, pressing gives down and held, holding gives
        // held only, releasing gives up, leaving gives exit, and staying away gives nothing.
        var expected = new[] { new[] { false, false, true, false, false }, new[] { true, false, false, false, true }, new[] { false, false, false, false, true },
            new[] { false, true, false, false, false }, new[] { false, false, false, true, false }, new[] { false, false, false, false, false } };
        var seen = new List<bool[]>();
        foreach ((float y, bool pressed) in new[] { (500f, false), (500f, true), (500f, true), (500f, false), (1900f, false), (1900f, false) })
        {
            Mouse(540, y, pressed);
            seen.Add(Events("home", "title"));
        }
        Assert.Equal(expected, seen);

        // The press happens while addmoney is hidden. Showing it afterwards without another frame
        // must not report it as held.
        Mouse(540, 1570, true);
        IM.interfaceLayer.buttonLayers[0].buttons[6].show = true;
        Assert.False(IM.IsButtonDownStatic("home", "addmoney"));
        Mouse(540, 1570);

        // With layer 1 current, home buttons ignore presses unless that layer has showAlways set.
        IM.interfaceLayer.currButtonLayer = 1;
        Mouse(540, 500, true);
        Assert.False(IM.IsButtonDownStatic("home", "title"));
        Mouse(540, 500);
        IM.interfaceLayer.buttonLayers[0].showAlways = true;
        Mouse(540, 500, true);
        Assert.True(IM.IsButtonDownStatic("home", "title"));
        Mouse(540, 500);

        // Anchoring the title to the right and bottom edges moves where it is drawn to (90, 1320),
        // and presses follow the drawn rect.
        IM.interfaceLayer.buttonLayers[0].buttons[5].xRightFather = IM.interfaceLayer.buttonLayers[0].buttons[5].yBottomFather = true;
        Mouse(540, 500);
        Rect drawn = Drawn("BIRD & EGG").Last().rect;
        Assert.Equal((90f, 1320f), (drawn.x, drawn.y));
        Mouse(drawn.x + drawn.width / 2, drawn.y + drawn.height / 2, true);
        Assert.True(IM.IsButtonDownStatic("home", "title"));
        Mouse(540, 1900);

        // On Android touches replace the mouse. A second stationary touch elsewhere does not
        // change the title's events. Began gives down and held, Stationary gives held, Ended gives
        // up, and no touch gives exit.
        Application.platform = RuntimePlatform.Android;
        seen.Clear();
        foreach (TouchPhase? phase in new TouchPhase?[] { TouchPhase.Began, TouchPhase.Stationary, TouchPhase.Ended, null })
        {
            if (phase != null)
                Input.touches.AddRange(new[] { new Touch { position = new Vector2(540, 500), phase = phase.Value },
                    new Touch { position = new Vector2(540, 20), phase = TouchPhase.Stationary } });
            Program.Wait(1f / 60);
            Input.touches.Clear();
            seen.Add(Events("home", "title"));
        }
        Assert.Equal(new[] { true, true, false, false }, seen.Select(e => e[4]));
        Assert.Equal(new[] { true, false, false, false }, seen.Select(e => e[0]));
        Assert.Equal(new[] { false, false, true, false }, seen.Select(e => e[1]));
        Assert.Equal(new[] { false, false, false, true }, seen.Select(e => e[3]));
    }

    [Fact]
    public void LookUpsFindByNameAndButtonShowAndSetButtonsViewControlTheDrawing()
    {
        // Unknown layers and buttons return -1. So do buttons in the wrong layer and texts that do
        // not match.
        Assert.Equal(new[] { 2, -1, 5, -1, 0, 0, -1 }, new[] { IM.GetIndexButtonLayer("birds"), IM.GetIndexButtonLayer("shop"), IM.GetIndexButton("birds", "setbird"),
            IM.GetIndexButton("home", "setbird"), IM.GetIndexButtonImage("birds", "picture", "picture"), IM.GetIndexButtonText("home", "play", "PLAY"),
            IM.GetIndexButtonText("home", "play", "STOP") });

        IM.ButtonShow("home", "title", false);
        IM.SetButtonsView("home", true);
        Program.Wait(1f / 60);
        Assert.DoesNotContain("BIRD & EGG", Labels);
        // SetButtonsView overlays each shown button rect with showButtonTexture, here the play
        // button at 340, 900, 400 wide.
        Assert.Contains(GUI.drawn, d => d.texture == IM.interfaceLayer.showButtonTexture && d.rect.x == 340 && d.rect.y == 900 && d.rect.width == 400);
    }

    [Fact]
    public void ImagesAndTextsAreDrawnWithShadowsInTheirStateColoursAndATextFieldKeepsWhatIsTyped()
    {
        Mouse(540, 1900);
        // The text shadow is drawn first, 4 px right and down with red 0, then the text itself
        // with red 1.
        Assert.Equal(new[] { (344f, 904f, 0f), (340f, 900f, 1f) }, Drawn("PLAY").Select(d => (d.rect.x, d.rect.y, d.color.r)));
        Mouse(540, 500);
        // Hover turns the title's blue to 0.2 and pressing turns it to 0.6.
        Assert.Equal(0.2f, Drawn("BIRD & EGG").Last().color.b);
        Mouse(540, 500, true);
        Assert.Equal(0.6f, Drawn("BIRD & EGG").Last().color.b);
        Mouse(540, 500);

        Program.Click("home", "birds");
        IM.interfaceLayer.buttonLayers[2].buttons[8].images[0].shadow = true;
        IM.interfaceLayer.buttonLayers[2].buttons[8].images[0].shadowDist = new Vector2(10, 10);
        Program.Wait(1f / 60);
        Texture bird = Find<Menu>().birds[0].birdImage;
        // An image shadow with distance 10 is drawn first at +10, 10, then the image at 440, 750.
        Assert.Equal(new[] { (450f, 760f), (440f, 750f) }, GUI.drawn.Where(d => d.texture == bird).Select(d => (d.rect.x, d.rect.y)));

        TextField Field(float y) => new TextField { show = true, content = "", maxSymv = 5, pos = new Vector2(100, y), size = new Vector2(400, 100), style = new GUIStyle() };
        IM.interfaceLayer.textFieldLayers = new[] { new InterfaceManager.Layer.TextFieldLayer { showAlways = true, textFields = new[] { Field(100) } },
            new InterfaceManager.Layer.TextFieldLayer { textFields = new[] { Field(300) } } };
        IM.interfaceLayer.currTFLayer = 1;
        // Typing goes to the field under the mouse; nothing is pressed. At y 150 field 0 takes
        // "abc", then "defg" until maxSymv 5 gives "abcde". At 1900 no field is hit. At 350 the
        // current layer's field takes "hi".
        foreach ((float y, string typed) in new[] { (150f, "abc"), (1900f, "xyz"), (150f, "defg"), (350f, "hi") })
        {
            Input.mousePosition = new Vector3(300, Screen.height - y);
            Input.inputString = typed;
            Program.Wait(1f / 60);
        }
        Assert.Equal(("abcde", "hi"), (IM.interfaceLayer.textFieldLayers[0].textFields[0].content, IM.interfaceLayer.textFieldLayers[1].textFields[0].content));
    }

    [Fact]
    public void ResolutionControllerPicksTheResizeModeFromTheScreensRatio()
    {
        InterfaceResolutionController irc = Find<InterfaceResolutionController>();
        var seen = new List<(GUIR.ForOrientation, bool)>();
        // Portrait 1080x1920 gives xy, 1080x1600 gives y, landscape 1920x1080 gives y, and
        // 1280x1024 gives x with vertical off.
        foreach ((int w, int h, bool upright) in new[] { (1080, 1920, true), (1080, 1600, true), (1920, 1080, false), (1280, 1024, false) })
        {
            (Screen.width, Screen.height, irc.verticalRatio) = (w, h, upright);
            Program.Wait(1f / 60);
            InterfaceManager.Layer.ButtonLayer.Button b = IM.interfaceLayer.buttonLayers[2].buttons[3];
            Assert.Equal(b.screenPosResize, b.screenSizeResize);
            seen.Add((b.screenPosResize, b.STRVertical));
        }
        Assert.Equal(new[] { (GUIR.ForOrientation.xy, true), (GUIR.ForOrientation.y, true), (GUIR.ForOrientation.y, true), (GUIR.ForOrientation.x, false) }, seen);
    }

    [Fact]
    public void GUIRResizesByWidthHeightOrBoth()
    {
        Vector2 size = new Vector2(100, 200), screen = new Vector2(540, 3840);
        // The reference is 1080x1920: 100 * 540 / 1080 = 50 by width, and 200 * 3840 / 1920 = 400
        // by height. xy scales each axis by its own factor.
        Assert.Equal(new Vector2(50, 100), GUIR.Resize(size, GUIR.ForOrientation.x, screen));
        Assert.Equal(new Vector2(200, 400), GUIR.Resize(size, GUIR.ForOrientation.y, screen));
        Assert.Equal(new Vector2(50, 400), GUIR.Resize(size, GUIR.ForOrientation.xy, screen));
        Screen.width = 2160;
        // Without a mode, both axes scale by width: 2160 / 1080 = 2. Resize(100f, true) uses
        // height 1920 / 1920 = 1 and keeps 100.
        Assert.Equal(new Vector2(200, 400), GUIR.Resize(size));
        Assert.Equal((200f, 100f), (GUIR.Resize(100f), GUIR.Resize(100f, true)));
    }

    [Fact]
    public void IOFEncodesDigitsAndDashAndReadsThemBack()
    {
        // Digits and dash survive the round trip. A string with none of them decodes back to "".
        string code = IOF.Enccoder("-1234567890");
        Assert.Equal("fbhg34", IOF.LoadFromString(code, 5));
        Assert.Equal("-1234567890", IOF.Deccoder(code));
        Assert.Equal("", IOF.Deccoder(IOF.Enccoder("x")));
    }
}
