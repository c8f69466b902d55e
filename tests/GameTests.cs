/*
 * xUnit play tests that run the scenes from Scenes through the PlayTest base and Program, feeding
 * keys, drags, touches, clicks and simulated time. They then check live objects, interface labels,
 * scores and PlayerPrefs. Expected numbers come from the scene data: the egg at -4.5, the stage
 * score ranges ending at 5, 15 and 30, trap hp and score ranges, and the boss's 5 hp and 10
 * points. Several tests reach into interface layers and stage arrays by index, so they rely on the
 * order Scenes builds them in.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class GameTests : PlayTest
{
    [Fact]
    public void GameStartsWithTheChosenBirdEggAndWorldAndTheHud()
    {
        // The asserts show info1 choosing the bird (1 is Owl) and info3 the world (1 is Mountains,
        // the second world variant).
        PlayerPrefs.SetInt("info1", 1);
        PlayerPrefs.SetInt("info3", 1);
        Reload(0);
        GameManager gm = Play();
        Assert.Same(gm, Bird.gm);
        Assert.Equal("Owl(Clone)", Bird.gameObject.name);
        GameObject egg = Assert.Single(Live("Egg(Clone)"));
        Assert.Equal(("egghome", -4.5f), (egg.tag, egg.transform.position.y));
        Assert.Same(gm, egg.GetComponent<Egg>().gm);
        Assert.Equal(new[] { false, true }, Gen.worldVariants.Select(w => w.activeSelf));
        // Labels lists every text in order, including the hidden stage button's: coins, stage
        // name, progress toward Stage 1's end of 5, score, pause.
        Assert.Equal(new[] { "0", "Stage 1", "Next stage:  0 / 5", "0", "II" }, Labels);
    }

    [Fact]
    public void BirdMovesWithinBoundsFacingItsWayAndShootsAfterEachAttack()
    {
        Play();
        Program.Drag(75, 0, 0.5f);
        float x = Bird.transform.position.x;
        Assert.InRange(x, 0.6f, 1.1f);
        Program.Drag(-400, 400, 3);
        // A long drag pins the bird at x -2.5 and about y 5, and facing left sets localScale.x to
        // -1.
        Assert.Equal((-2.5f, -1f), (Bird.transform.position.x, Bird.transform.localScale.x));
        Assert.InRange(Bird.transform.position.y, 4.9f, 5.1f);
        Program.Wait(0.5f);

        Program.Key(KeyCode.Space);
        Assert.Single(Live("Bullet(Clone)"));
        // A second press within Sparrow's 0.4 s attack adds no bullet. The one bullet is gone 0.1
        // s later, and 0.4 s after the first press a press fires again.
        Program.Key(KeyCode.Space);
        Assert.Single(Live("Bullet(Clone)"));
        Program.Wait(0.1f);
        Assert.Empty(Live("Bullet(Clone)"));
        Program.Wait(0.3f);
        Program.Key(KeyCode.Space);
        Assert.Single(Live("Bullet(Clone)"));
    }

    [Fact]
    public void OnAndroidATouchPressesTheMenuButtonsShootsAndATouchDragMovesTheBird()
    {
        Application.platform = RuntimePlatform.Android;
        Touch(540, 740);
        // Damage is a birds-layer label, so this touch has moved the menu from home to the birds
        // layer.
        Assert.Contains("Damage", Labels);
        Reload(0);
        Touch(540, 940);
        Program.Wait(0.5f);
        Input.touches.Add(new Touch { position = new Vector2(540, 960), phase = TouchPhase.Began });
        Program.Wait(1f / 60);
        Assert.Single(Live("Bullet(Clone)"));
        Input.touches[0] = new Touch { position = new Vector2(940, 560), phase = TouchPhase.Moved };
        Program.Wait(0.5f);
        // Dragging the touch toward the lower right moves the bird right and down; ending and then
        // clearing the touch must bring its velocity back to zero.
        Assert.True(Bird.transform.position.x > 1 && Bird.transform.position.y < -1);
        Input.touches[0] = new Touch { position = new Vector2(940, 560), phase = TouchPhase.Ended };
        Program.Wait(1f / 60);
        Input.touches.Clear();
        Program.Wait(0.1f);
        Assert.Equal(Vector2.zero, Bird.rg.velocity);
    }

    [Fact]
    public void ObjectsSpawnOnTheirTimersAndEachStageShowsTheNext()
    {
        Play(spawning: true);
        // Forest's Stage 1 traps start on a 2.5 s timer, so none exist yet at 2.5 s.
        Program.Wait(2.5f);
        Assert.Empty(Live("Spikes(Clone)").Concat(Live("Stone(Clone)")));
        Program.Wait(0.4f);
        Assert.NotEmpty(Live("Spikes(Clone)").Concat(Live("Stone(Clone)")));

        // Reaching 5 ends Stage 1's range (0, 5), so the HUD shows Stage 2 and its end, 15.
        Gen.AddScore(5);
        Program.Wait(2f / 60);
        Assert.Equal(new[] { "Stage 2", "Next stage:  5 / 15" }, Labels.Skip(1).Take(2));
        // Zeroing the boss stage's chance lets a jump to 30 pass straight into Stage 4, whose end
        // of 1000000 shows as never.
        Gen.spawnworlds[0].spawnObjs[2].bossChance = 0;
        Gen.AddScore(25);
        Program.Wait(2f / 60);
        Assert.Equal(new[] { "Stage 4", "Next stage:  30 / never" }, Labels.Skip(1).Take(2));
        Assert.Equal(30, PlayerPrefs.GetInt("infocurrscore"));
    }

    [Fact]
    public void ABulletKillsATrapForItsScoreOrIsBlockedByItsHp()
    {
        Play();
        GameObject spikes = Spawn("Spikes", 0, 3);
        Program.Key(KeyCode.Space);
        Program.Wait(0.4f);
        // Spikes have 1 hp, so Sparrow's 1-damage shot kills them, scores from their (1, 3) range
        // and leaves an explosion.
        Assert.False(spikes);
        Assert.InRange(Gen.currScore, 1, 2);
        Assert.Equal(Gen.currScore, PlayerPrefs.GetInt("infocurrscore"));
        Assert.Single(Live("Explosion(Clone)"));

        int score = Gen.currScore;
        Trap stone = Spawn("Stone", 0, 3).GetComponent<Trap>();
        Program.Key(KeyCode.Space);
        Program.Wait(0.4f);
        Assert.True(stone);
        // Stone has 3 hp: a hit takes 1, adds no score and uses up the bullet. At damage 2 the
        // same hit drops it from 3 to 1.
        Assert.Equal((2, score), (stone.hp, Gen.currScore));
        Assert.Empty(Live("Bullet(Clone)"));

        Bird.bullets[0].damage = 2;
        stone.hp = 3;
        Program.Key(KeyCode.Space);
        Program.Wait(0.4f);
        Assert.Equal(1, stone.hp);
        Assert.Empty(Live("Bullet(Clone)"));
    }

    [Fact]
    public void CoinsAndFiresPickedUpAddToTheCountersAndTotals()
    {
        GameManager gm = Play();
        Spawn("Coin", 0, 0.5f);
        Spawn("Fire", 0, -0.5f);
        Program.Wait(1f / 60);
        Assert.Empty(Live("Coin(Clone)"));
        // The coin count (1, 4) and fire count (1, 2) give these values; the totals info2 and
        // info21 rise from 50 and 10.
        Assert.InRange(gm.coins, 1, 3);
        Assert.Equal((50 + gm.coins, 1, 11), (PlayerPrefs.GetInt("info2"), gm.fires, PlayerPrefs.GetInt("info21")));
        Assert.Equal(gm.coins.ToString(), Labels[0]);
    }

    [Fact]
    public void TheBossStopsSpawningShootsAndWhenKilledAddsItsScore()
    {
        Play(spawning: true);
        // Score 15 enters the boss stage, whose bossChance is 100.
        Gen.AddScore(15);
        Program.Wait(1f / 60);
        Boss boss = Find<Boss>();
        Assert.True(Gen.spawnworlds[0].spawnObjs[2].isBoss);
        boss.transform.position = new Vector3(0, 4);
        boss.randSpeedX = boss.randSpeedY = Vector2.zero;
        boss.randTimeAttack = new Vector2(100, 100);
        // Holds the boss at (0, 4) and sends its bullets straight down at 3.
        boss.bullets[0].speedMin = boss.bullets[0].speedMax = new Vector2(0, -3);
        Program.Wait(0.1f);
        Assert.Single(Live("BossBullet(Clone)"));
        Program.Key(KeyCode.Space);
        Program.Wait(0.3f);
        // The bird's shot and the boss bullet both vanish, and the bird lives.
        Assert.Empty(Live("BossBullet(Clone)").Concat(Live("Bullet(Clone)")));
        Assert.False(Bird.death);
        Program.Wait(3);
        // No traps spawn while the boss lives.
        Assert.Empty(Live("Spikes(Clone)").Concat(Live("Stone(Clone)")));

        Bird.bullets[0].damage = 2;
        Bullet2 shield = Spawn("BossBullet", 0, 2).GetComponent<Bullet2>();
        // A boss bullet given 3 hp takes the damage-2 shot meant for the boss: it keeps 1 hp and
        // the boss keeps all 5.
        shield.StartLife(Vector2.zero, Vector2.zero, 3);
        Program.Key(KeyCode.Space);
        Program.Wait(0.4f);
        Assert.Equal((1, 5), (shield.hp, boss.hp));
        UnityEngine.Object.Destroy(shield.gameObject);
        boss.hp = 3;
        Program.Key(KeyCode.Space);
        Program.Wait(0.4f);
        Assert.Equal(1, boss.hp);
        Assert.Empty(Live("Bullet(Clone)"));

        boss.hp = 1;
        Program.Key(KeyCode.Space);
        Program.Wait(0.5f);
        // 15 from AddScore plus the boss's addScore of 10.
        Assert.Equal(25, Gen.currScore);
        // After the boss dies, its Obj animation is on and its collider off; isBoss clears and
        // traps return after about 3 s.
        Assert.True(boss.death && boss.GetComponent<Obj>().enabled && !boss.GetComponent<Collider2D>().enabled);
        Assert.False(Gen.spawnworlds[0].spawnObjs[2].isBoss);
        Program.Wait(3.1f);
        Assert.NotEmpty(Live("Spikes(Clone)").Concat(Live("Stone(Clone)")));
    }

    [Fact]
    public void DeathByATrapShowsTheGameOverScreen()
    {
        GameManager gm = Play();
        Gen.AddScore(4);
        Spawn("Spikes", 0, 0.5f);
        Program.Wait(1f / 60);
        Assert.True(gm.gameOver && Bird.death);
        // The game-over text is one of the trap's overLabels.
        Assert.Contains(gm.gameOverLable, new[] { "Caught by Spikes", "Ouch!" });
        Assert.Equal(new[] { "GAME OVER", "Stage 1", "Stage", "Score", "Coins", "Fires", "Best stage", "4", "0 + 2", "0", "Stage 1", "PLAY", "MENU" }, Labels);
        InterfaceManager im = Find<InterfaceManager>();
        // Layer 2 is gameover and button 2 is its picture, following GameScene's order.
        Assert.Same(Bird.deathImage.texture, im.interfaceLayer.buttonLayers[2].buttons[2].images[0].texture);
    }

    [Fact]
    public void ABossBulletOrAnythingReachingTheEggEndsTheRun()
    {
        GameManager gm = Play();
        Spawn("BossBullet", 0, 0.3f).GetComponent<Bullet2>().StartLife(Vector2.zero, Vector2.zero, 1);
        Program.Wait(1f / 60);
        Assert.True(gm.gameOver);

        Reload(1);
        gm = Find<GameManager>();
        // After the reload, a coin placed at y -4 reaches the egg at -4.5 and ends the run too.
        Spawn("Coin", 0, -4);
        Program.Wait(1f / 60);
        Assert.True(gm.gameOver);
    }

    [Fact]
    public void GameOverSavesABeatenRecordAddsTheBonusOnceAndPlaysOrGoesToTheMenu()
    {
        GameManager gm = Play();
        Gen.AddScore(4);
        Spawn("Spikes", 0, 0.5f);
        Program.Wait(1);
        Program.Click("gameover", "play");
        Program.Wait(0.5f);
        Assert.NotSame(gm, Find<GameManager>());
        // Score 4 is saved as the world 0 record with its stage, and info2 grows from 50 to 52.
        // The later score of 2 leaves the record at 4, while info2 reaches 53, which the menu's
        // coin counter shows.
        Assert.Equal((4, "Stage 1", 52), (PlayerPrefs.GetInt("world0record"), PlayerPrefs.GetString("world0stage"), PlayerPrefs.GetInt("info2")));

        Gen.AddScore(2);
        Spawn("Spikes", 0, 0.5f);
        Program.Wait(1);
        Program.Click("gameover", "menu");
        Program.Wait(1);
        Assert.NotNull(Find<Menu>());
        Assert.Equal((4, 53), (PlayerPrefs.GetInt("world0record"), PlayerPrefs.GetInt("info2")));
        Assert.Equal("53", Labels[0]);
    }

    [Fact]
    public void PauseStopsTimeUntilBackAndMenuSavesTheRecord()
    {
        Play();
        Program.Key(KeyCode.Escape);
        // Escape pauses: time stops and layer 1, pause, becomes current; a drag then leaves the
        // bird at x 0.
        Assert.Equal((0f, 1), (Time.timeScale, Find<InterfaceManager>().interfaceLayer.currButtonLayer));
        Assert.Equal(new[] { "PAUSE", "Stage 1", "Next stage:  0 / 5", "RESUME", "MENU" }, Labels);
        Program.Drag(300, 0, 0.5f);
        Assert.Equal(0, Bird.transform.position.x);
        Program.Click("pause", "back");
        Assert.Equal(1f, Time.timeScale);

        Gen.AddScore(3);
        Program.Click("game", "pause");
        Assert.Equal(0f, Time.timeScale);
        Program.Click("pause", "menu");
        Program.Wait(1);
        Assert.NotNull(Find<Menu>());
        // Leaving through the pause menu also stores the record.
        Assert.Equal((3, "Stage 1"), (PlayerPrefs.GetInt("world0record"), PlayerPrefs.GetString("world0stage")));
    }

    [Fact]
    public void GameOverShowsAnInterstitialEveryFifthARewardedVideoAndNoneWithin120s()
    {
        TextWriter console = Console.Out;
        var shown = new StringWriter();
        // The Appodeal stub reports each ad as a console line, so the output is captured here and
        // restored in finally even when an assert fails.
        Console.SetOut(shown);
        try
        {
            Play();
            Spawn("Spikes", 0, 0.5f);
            Program.Wait(119);
            // The first game over shows an interstitial at once, and no further ad follows within
            // 119 s.
            Assert.Equal(new[] { "Appodeal: interstitial shown" }, shown.ToString().Split('\n', StringSplitOptions.RemoveEmptyEntries));
            Program.Wait(370);
            Assert.Equal(4, shown.ToString().Split("interstitial").Length - 1);
            Assert.Equal(1, shown.ToString().Split("rewarded video").Length - 1);
            Assert.Equal(13, PlayerPrefs.GetInt("info21"));
        }
        finally
        {
            Console.SetOut(console);
        }
    }

    [Fact]
    public void ObjFramesAdvanceLoopOrDestroyAndFallenObjectsGo()
    {
        Play();
        // The explosion's Obj does not loop and the spikes' does, while the stone starts at y
        // -10.5, far below play.
        GameObject explosion = Spawn("Explosion", 0, 3), spikes = Spawn("Spikes", 2, 3), stone = Spawn("Stone", 2, -10.5f);
        Obj frames = explosion.GetComponent<Obj>();
        Program.Wait(1f / 60);
        Assert.Equal((1, frames.frames[1].sprite), (frames.currFrame, explosion.GetComponent<SpriteRenderer>().sprite));
        Program.Wait(0.15f);
        Assert.Equal(2, frames.currFrame);
        // The stone placed below play is gone within about 0.17 s.
        Assert.False(stone);
        Program.Wait(0.15f);
        // The non-looping explosion destroys itself after its last frame, while the looping spikes
        // are back at frame 0 and still present.
        Assert.False(explosion);
        Assert.Equal(0, spikes.GetComponent<Obj>().currFrame);
        Assert.True(spikes);
    }
}
