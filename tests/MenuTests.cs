/*
 * Drives the main menu the way a player would and checks what it writes to PlayerPrefs and what it
 * puts on screen. Each test gets a wiped save and a freshly started menu from PlayTest. It clicks
 * named buttons of named layers, holds them, presses keys or plays an ad. The assertions then read
 * the stored ints, the screen labels in drawing order, and which scene objects are active.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class MenuTests : PlayTest
{
    [Fact]
    public void FirstStartGivesCoinsFiresAndTheFreeBirdAndWorldOnlyOnce()
    {
        // A new save holds 50 coins in info2, 10 in info21, bird0 and world0 owned and bird1 not
        // owned, and the first labels show the two counts before PLAY.
        Assert.Equal(new[] { 50, 10, 1, 1, 0 }, new[] { "info2", "info21", "bird0", "world0", "bird1" }.Select(k => PlayerPrefs.GetInt(k)));
        Assert.Equal(new[] { "50", "10", "PLAY" }, Labels.Take(3));

        // Reloading the menu after changing the coins to 7 must show 7, so the starting grant is
        // given once only.
        PlayerPrefs.SetInt("info2", 7);
        Reload(0);
        Assert.Equal("7", Labels[0]);
    }

    [Fact]
    public void PlayFadesSavesTheChoiceAndLoadsTheGameWithIt()
    {
        PlayerPrefs.SetInt("bird2", 1);
        PlayerPrefs.SetInt("info1", 2);
        PlayerPrefs.SetInt("world1", 1);
        PlayerPrefs.SetInt("info3", 1);
        Reload(0);
        // Delete wipes the save while the menu still holds bird 2 and world 1, and play is
        // expected to write that choice back.
        Program.Key(KeyCode.Delete);
        Program.Click("home", "play");
        Assert.NotNull(Find<Menu>());
        // Right after play the menu is still there and the black screen has begun to fade in.
        // After 0.5 s the game scene has replaced it.
        Assert.True(Find<BlackScreen>().c.a > 0);

        Program.Wait(0.5f);
        Assert.Null(Find<Menu>());
        Assert.Equal((2, 1), (PlayerPrefs.GetInt("info1"), PlayerPrefs.GetInt("info3")));
        Assert.Single(Live("Phoenix(Clone)"));
        Assert.Equal(new[] { false, true }, Gen.worldVariants.Select(w => w.activeSelf));
    }

    [Fact]
    public void BirdsAreBrowsedBoughtForCoinsOrFiresAndSet()
    {
        Program.Click("home", "birds");
        Program.Click("birds", "leftbird");
        // Going left from bird0 wraps to the Phoenix, which shows DONATE instead of a price. Two
        // steps right then reach bird1 at 40 coins.
        Assert.Equal(new[] { "Phoenix", "DONATE" }, Labels.Take(2));
        Program.Click("birds", "rightbird");
        Program.Click("birds", "rightbird");
        Assert.Contains("40", Labels);

        PlayerPrefs.SetInt("info2", 39);
        Program.Click("birds", "buybird");
        // 39 coins is one short of 40, so nothing is taken and bird1 stays locked. With 50 coins,
        // 50 - 40 leaves 10.
        Assert.Equal((39, 0), (PlayerPrefs.GetInt("info2"), PlayerPrefs.GetInt("bird1")));
        PlayerPrefs.SetInt("info2", 50);
        Program.Click("birds", "buybird");
        Assert.Equal((10, 1), (PlayerPrefs.GetInt("info2"), PlayerPrefs.GetInt("bird1")));
        Assert.Contains("SET", Labels);

        Program.Click("birds", "rightbird");
        Program.Click("birds", "buybird");
        // Bird 2 is paid in fires, 10 - 5 = 5, and the coins stay at 10.
        Assert.Equal((5, 1, 10), (PlayerPrefs.GetInt("info21"), PlayerPrefs.GetInt("bird2"), PlayerPrefs.GetInt("info2")));

        Program.Click("birds", "leftbird");
        Program.Click("birds", "setbird");
        Assert.Equal(1, PlayerPrefs.GetInt("info1"));
        Assert.Equal(new[] { "10", "5", "PLAY" }, Labels.Take(3));
        Assert.Single(Live("Owl"));
        Assert.Empty(Live("Sparrow"));

        Program.Click("home", "birds");
        Program.Click("birds", "rightbird");
        Program.Click("birds", "back");
        // Back after browsing returns to the set bird 1 and to the home layer 0.
        Assert.Equal(1, Find<Menu>().currBird);
        Assert.Equal(0, Find<InterfaceManager>().interfaceLayer.currButtonLayer);
    }

    [Fact]
    public void WorldsAreBrowsedBoughtAndSetWithTheirBestRecord()
    {
        PlayerPrefs.SetInt("world0record", 12);
        Program.Click("home", "worlds");
        Assert.Contains("BEST - 12", Labels);
        Program.Click("worlds", "leftlevel");
        Assert.Equal("Mountains", Labels[0]);
        Assert.Single(Live("Mountains"));

        PlayerPrefs.SetInt("info2", 29);
        // World 1 costs 30 coins, so 29 buys nothing. 50 - 30 leaves 20, and buying also stores a
        // 0 record and a "-" stage.
        Program.Click("worlds", "buyworld");
        Assert.Equal((29, 0), (PlayerPrefs.GetInt("info2"), PlayerPrefs.GetInt("world1")));
        PlayerPrefs.SetInt("info2", 50);
        Program.Click("worlds", "buyworld");
        Assert.Equal((20, 1, 0, "-"), (PlayerPrefs.GetInt("info2"), PlayerPrefs.GetInt("world1"), PlayerPrefs.GetInt("world1record"), PlayerPrefs.GetString("world1stage")));
        Assert.Contains("BEST - 0", Labels);

        Program.Click("worlds", "setworld");
        Assert.Equal(1, PlayerPrefs.GetInt("info3"));
        Program.Click("home", "worlds");
        Program.Click("worlds", "rightlevel");
        Assert.Equal("Forest", Labels[0]);
        Program.Click("worlds", "back");
        // Back restores the set world 1 and keeps its Mountains object active.
        Assert.Equal(1, Find<Menu>().currWorld);
        Assert.Single(Live("Mountains"));
    }

    [Fact]
    public void HoldingDeveloperTenSecondsTogglesTheMoneyButtons()
    {
        // Nine seconds of holding is not enough; ten toggles the money buttons on, and another ten
        // toggles them off.
        Program.Hold("home", "developer", 9);
        Assert.DoesNotContain("+100 COINS", Labels);
        Program.Hold("home", "developer", 10);
        Program.Click("home", "addmoney");
        Program.Click("home", "addfires");
        // 50 + 100 coins and 10 + 5 fires.
        Assert.Equal(new[] { "150", "15" }, Labels.Take(2));
        Assert.Equal((150, 15), (PlayerPrefs.GetInt("info2"), PlayerPrefs.GetInt("info21")));
        Program.Hold("home", "developer", 10);
        Assert.DoesNotContain("+5 FIRES", Labels);
    }

    [Fact]
    public void DeleteKeyWipesTheSavedData()
    {
        Program.Key(KeyCode.Delete);
        Assert.Equal((0, 0), (PlayerPrefs.GetInt("isf"), PlayerPrefs.GetInt("info2")));
    }

    [Fact]
    public void F12WritesAScreenshotNamedAsTheCodeNamesIt()
    {
        string before = Directory.GetCurrentDirectory(), dir = Directory.CreateTempSubdirectory().FullName;
        Directory.SetCurrentDirectory(dir);
        try
        {
            Program.Key(KeyCode.F12);
            string shot = Assert.Single(Directory.GetFiles(dir));
            // The file name is "as", then digits, then ".png". In this host the file holds the
            // screen's text, one label per line.
            Assert.Matches(@"/as\d+\.png$", shot);
            Assert.Contains("PLAY", File.ReadAllLines(shot));
        }
        finally
        {
            Directory.SetCurrentDirectory(before);
        }
    }

    [Fact]
    public void RewardedVideoAddsTheRewardToTheFires()
    {
        Program.Ad();
        // 10 starting fires plus a reward of 3.
        Assert.Equal(13, PlayerPrefs.GetInt("info21"));
        Assert.Equal("13", Labels[1]);
    }

    [Fact]
    public void BoomLabelShowsOneOfItsLabels()
    {
        BoomLable boom = Find<BoomLable>();
        Assert.Contains(boom.text.text, boom.labels.Select(l => l.text));
        // The shadow copies the chosen text and draws it at size 50.
        Assert.Equal((boom.text.text, 50), (boom.shadow.text, boom.shadow.fontSize));
        Assert.Contains(boom.text.text, Labels);
    }
}
