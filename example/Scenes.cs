/*
 * Builds the menu scene and the game scene in code and registers each builder with Host under its
 * scene index. MenuScene and GameScene create their manager objects and fill them from the shared
 * BirdNames and WorldNames arrays, so index i is the same bird or world in the menu's skins, the
 * game's player variants and its spawn worlds. Prefab, Thing and Animated make inactive template
 * objects that already carry a sprite, a collider and a Rigidbody2D. The script setters read those
 * parts back with GetComponent, so a template must exist before its script is configured. B, T,
 * Layer and the button modifiers describe the interface, and UI wraps the layers into an
 * InterfaceManager.
 */
using System.Linq;
using UnityEngine;
using ButtonLayer = InterfaceManager.Layer.ButtonLayer;
using Button = InterfaceManager.Layer.ButtonLayer.Button;
using Text = InterfaceManager.Layer.ButtonLayer.Button.Text;
using Image = InterfaceManager.Layer.ButtonLayer.Button.Image;
using SpawnWorld = Generator.SpawnWorld;
using Stage = Generator.SpawnWorld.SpawnObj;
using Group = Generator.SpawnWorld.SpawnObj.Spawned;

// The two scenes the game loads by index, built as their Unity scenes would hold them. Art is blank, sounds are empty.
public static class Scenes
{
    /// <summary>
    /// A single clip object that every sound field in both scenes points at.
    /// </summary>
    public static readonly AudioClip Sound = new AudioClip();
    static readonly Color Black = new Color(0, 0, 0, 1), White = Color.white, Yellow = new Color(1, 0.9f, 0.2f, 1), Grey = new Color(0.6f, 0.6f, 0.6f, 1);
    /// <summary>
    /// Order matters here: a bird's index is its birdIndex in the menu and its PlayerVariant id in
    /// the game, and its name prefixes its sprite names, such as "Owl wings up".
    /// </summary>
    static readonly string[] BirdNames = { "Sparrow", "Owl", "Phoenix" };
    /// <summary>
    /// Index i sets each world's price, acf and trap pace: Forest (0) is free and Mountains (1)
    /// costs 30 coins.
    /// </summary>
    static readonly string[] WorldNames = { "Forest", "Mountains" };

    public static void Register()
    {
        // The numbers are scene indexes; GameTests reloads scene 1 to get a fresh GameManager.
        Host.Register(0, MenuScene);
        Host.Register(1, GameScene);
    }

    static void MenuScene()
    {
        Menu menu = new GameObject("Menu").AddComponent<Menu>();
        menu.bs = Fade();
        // The chained assignment gives all four sound fields the same clip.
        menu.buysound = menu.closebuysound = menu.setsound = menu.button = Sound;
        menu.soundVolumeButtons = 1;
        string[] status = { "FREE", "FOR COINS", "DONATE" };
        // Prices by bird index: Sparrow is free, Owl costs 40 coins, and Phoenix costs 5 with
        // donate set.
        int[] price = { 0, 40, 5 };
        // The stat strings are display copies of GameScene's numbers: speed 3 + i and damage i + 1
        // as in BirdPrefab, and reload matches timeAnimationAttack's 0.4. For Owl (i = 1) that
        // gives damage "2" and speed "4", so change both places together.
        menu.birds = BirdNames.Select((name, i) => new Menu.BirdSkin { birdName = name, birdImage = Art(name).texture, bird = Thing(name, 0, -1.5f, 0),
            birdStatus = status[i], statusColor = Yellow, damage = (i + 1).ToString(), speedx = (3 + i).ToString(), speedy = (3 + i).ToString(),
            reloadAttack = "0.4", price = price[i], birdIndex = i, donate = i == 2 }).ToArray();
        // Worlds mirror GameScene in the same way. The acf text is 0.5 + i / 2 like
        // SpawnWorld.acf, using float division, so Mountains shows "1". The price is 30 * i, and
        // "4" stages matches the four Stage entries per world.
        menu.worlds = WorldNames.Select((name, i) => new Menu.World { levelName = name, levelStatus = i == 0 ? "FREE" : "FOR COINS", statusColor = Yellow,
            obj = Thing(name, 0, 0, 0), price = 30 * i, stages = "4", maxCPS = (1 + i).ToString(), maxCoinsChance = "60%", acf = (0.5f + i / 2f).ToString() }).ToArray();

        // BoomLable gets two TextMesh objects, one for the text and one for its shadow, plus three
        // lines, each at size 50 and position (0, 3).
        BoomLable boom = new GameObject("BoomLable").AddComponent<BoomLable>();
        boom.text = new GameObject("BoomText").AddComponent<TextMesh>();
        boom.shadow = new GameObject("BoomShadow").AddComponent<TextMesh>();
        boom.labels = new[] { "Guard the egg!", "Tweet!", "Boom!" }.Select(t => new BoomLable.Lable { text = t, fontSize = 50, pos = new Vector2(0, 3) }).ToArray();
        // The menu keeps the BoomLable's GameObject, not the component.
        menu.boomLable = boom.gameObject;

        // Three layers, home, worlds and birds, to which UI appends the fade layer as a fourth.
        // The +100 COINS and +5 FIRES buttons start hidden. Some buttons share one rectangle:
        // buyworld and setworld, buybird and setbird, and price and donateprice in birds.
        menu.im = UI(
            Layer("home", B("counters", 40, 40, 600, 120, T(""), T("", 300)), B("play", 340, 900, 400, 160, T("PLAY")),
                B("birds", 340, 1100, 400, 160, T("BIRDS")), B("worlds", 340, 1300, 400, 160, T("WORLDS")), B("developer", 900, 40, 140, 140),
                B("title", 90, 400, 900, 200, T("BIRD & EGG")), Hidden(B("addmoney", 340, 1500, 400, 140, T("+100 COINS"))),
                Hidden(B("addfires", 340, 1700, 400, 140, T("+5 FIRES")))),
            Layer("worlds", B("world", 90, 200, 900, 700, T(""), T("", 0, 100), T("Stages", 0, 250), T("Max CPS", 0, 350), T("Coins chance / acf", 0, 450),
                    T("", 500, 250), T("", 500, 350), T("", 500, 450), T("", 700, 450)),
                B("price", 340, 1000, 400, 120, T("")), B("leftlevel", 40, 1250, 200, 160, T("<")), B("buyworld", 340, 1250, 400, 160, T("BUY")),
                B("setworld", 340, 1250, 400, 160, T("SET"), T("", 0, -100)), B("rightlevel", 840, 1250, 200, 160, T(">")), B("back", 340, 1650, 400, 160, T("BACK"))),
            Layer("birds", B("bird", 90, 200, 900, 500, T(""), T("", 0, 100), T("Damage", 0, 200), T("Reload", 0, 300), T("Speed", 0, 400),
                    T("", 500, 200), T("", 500, 300), T("", 500, 400)),
                B("price", 340, 1100, 400, 120, T("")), B("donateprice", 340, 1100, 400, 120, T("")), B("leftbird", 40, 1250, 200, 160, T("<")),
                B("buybird", 340, 1250, 400, 160, T("BUY")), B("setbird", 340, 1250, 400, 160, T("SET")), B("rightbird", 840, 1250, 200, 160, T(">")),
                B("back", 340, 1650, 400, 160, T("BACK")), Picture(B("picture", 440, 750, 200, 200))));
    }

    /// <summary>
    /// GameManager and Generator reference each other and share one InterfaceManager; the birds,
    /// traps, pickups and boss are all inactive templates made here.
    /// </summary>
    static void GameScene()
    {
        GameManager gm = new GameObject("GameManager").AddComponent<GameManager>();
        Generator gen = new GameObject("Generator").AddComponent<Generator>();
        gm.gen = gen;
        gen.gm = gm;
        gm.bs = Fade();
        gm.soundStageUp = gm.buttons = Sound;
        gm.volumeStageUp = gm.buttonsVolume = 1;
        // One world object per WorldNames entry, each with its own AudioSource; GameTests sees the
        // chosen one active and the other inactive.
        gen.worldVariants = WorldNames.Select(name => Thing(name, 0, 0, 0)).ToArray();
        foreach (GameObject world in gen.worldVariants) world.AddComponent<AudioSource>();

        // A single non-looping explosion template, shared by the bird bullets and the boss
        // bullets.
        Transform explosion = Animated(Prefab("Explosion", 0), false);
        // A single bullet template shared by all three birds.
        Transform bullet = Prefab("Bullet", 0.2f);
        bullet.gameObject.AddComponent<Bullet1>().explosionPrefab = explosion;
        // Each bird i gets speed 3 + i and bullet damage i + 1. Phoenix (i = 2) fires three
        // bullets at x offsets -0.3, 0 and 0.3, while the others fire one. The egg starts 4.5
        // units below the bird.
        gm.playerVariants = BirdNames.Select((name, i) => new GameManager.PlayerVariant { id = i, player = BirdPrefab(name, 3 + i, i + 1, bullet, i == 2 ? new[] { -0.3f, 0, 0.3f } : new[] { 0f }),
            egg = EggPrefab(), startPos = new Vector2(0, 0), startEggPos = new Vector2(0, -4.5f) }).ToArray();

        // Spikes have 1 hp and Stone 3, so TrapPrefab sets their addScore to (1, 3) and (3, 5).
        Transform[] traps = { TrapPrefab("Spikes", 1), TrapPrefab("Stone", 3) };
        // Pickup counts: coins (1, 4), fires (1, 2).
        Transform coin = Pickup("Coin", Money.MoneyType.coins, new Vector2Int(1, 4)), fire = Pickup("Fire", Money.MoneyType.fires, new Vector2Int(1, 2));
        Transform boss = BossPrefab(explosion);
        // Each world gets four stages keyed by score range: 0-5, 5-15, a boss stage 15-30 with
        // bossChance 100 and only traps, and 30 up to 1000000. Trap timers shrink by world: Stage
        // 1 traps start at 2.5 s in Forest but 1.5 s in Mountains, and Stage 4 at 1.5 s against 1
        // s. The boss stage stays at 2 s for both, and Stage 4 drops fires.
        gen.spawnworlds = WorldNames.Select((name, i) => new SpawnWorld { worldName = name, acf = 0.5f + i / 2f, worldBoss = boss, spawnObjs = new[] {
            new Stage { timeName = "Stage 1", scoreLine = new Vector2Int(0, 5), spawnedPrefabs = new[] { Spawn(traps, 2.5f - i, 100), Spawn(new[] { coin }, 3, 60), Spawn(new[] { fire }, 8, 30) } },
            new Stage { timeName = "Stage 2", scoreLine = new Vector2Int(5, 15), spawnedPrefabs = new[] { Spawn(traps, 2f - i, 100), Spawn(new[] { coin }, 3, 60), Spawn(new[] { fire }, 8, 30) } },
            new Stage { timeName = "Boss", scoreLine = new Vector2Int(15, 30), bossChance = 100, spawnedPrefabs = new[] { Spawn(traps, 2f, 100) } },
            new Stage { timeName = "Stage 4", scoreLine = new Vector2Int(30, 1000000), spawnedPrefabs = new[] { Spawn(traps, 1.5f - i / 2f, 100), Spawn(new[] { coin }, 3, 60) } } } }).ToArray();

        // Code relies on the layer order by index: game 0, pause 1, gameover 2, fade 3. GameTests
        // reads currButtonLayer 1 as paused and buttonLayers[2].buttons[2] as the game-over
        // picture, so inserting a layer or button ahead of these shifts them.
        gm.im = gen.im = UI(
            Layer("game", B("coins", 40, 40, 300, 120, T("")), Hidden(B("stage", 90, 400, 900, 200, T(""), T("", 0, 100))), B("score", 740, 40, 300, 120, T("")),
                Anchored(B("pause", 40, 40, 140, 140, T("II")))),
            Layer("pause", B("panel", 90, 400, 900, 400, T("PAUSE"), T("", 0, 120), T("", 0, 240)), B("back", 340, 1000, 400, 160, T("RESUME")),
                B("menu", 340, 1250, 400, 160, T("MENU"))),
            Layer("gameover", B("title", 90, 150, 900, 150, T("GAME OVER")), B("results", 90, 350, 900, 600, T("", 450), T("Stage"), T("Score", 0, 100),
                    T("Coins", 0, 200), T("Fires", 0, 300), T("Best stage", 0, 400), T("", 450, 100), T("", 450, 200), T("", 450, 300), T("", 450, 400)),
                Picture(B("picture", 440, 1000, 200, 200)), B("play", 340, 1350, 400, 160, T("PLAY")), B("menu", 340, 1600, 400, 160, T("MENU"))));
    }

    /// <summary>
    /// The every argument becomes a one-second window: Spawn(traps, 2.5f, 100) gives timeSpawn
    /// (2.5, 3.5). Each spawn places one object between x -2.5 and 2.5 with addDistY 6 and a
    /// vertical speed between -2 and -1. The chance argument goes to spawnChance: 100 for traps, 60
    /// for coins, 30 for fires.
    /// </summary>
    static Group Spawn(Transform[] prefabs, float every, float chance) => new Group { prefabs = prefabs, timeSpawn = new Vector2(every, every + 1),
        distSpawn = new Vector2(-2.5f, 2.5f), speedMin = new Vector2(0, -2), speedMax = new Vector2(0, -1), speedRot = new Vector2(30, 90), addDistY = 6,
        spawnChance = chance, countInOnce = 1 };

    /// <summary>
    /// Prefab must run first: it adds the Rigidbody2D and SpriteRenderer that rg and sr read here,
    /// and the base sprite becomes move1Image.
    /// </summary>
    static Transform BirdPrefab(string name, float speed, int damage, Transform bullet, float[] bulletXs)
    {
        Transform t = Prefab(name, 0.4f);
        Player p = t.gameObject.AddComponent<Player>();
        p.rg = t.GetComponent<Rigidbody2D>();
        p.sr = t.GetComponent<SpriteRenderer>();
        p.move1Image = p.sr.sprite;
        p.move2Image = Art(name + " wings up");
        p.attackImage = Art(name + " attack");
        p.deathImage = Art(name + " dead");
        p.timeAnimationMove = 0.2f;
        p.timeAnimationAttack = 0.4f;
        p.deathSound = p.attackSound = Sound;
        p.volumeAttack = p.volumeDeath = 1;
        p.speed = new Vector2(speed, speed);
        p.joystikDist = 150;
        // One Player.Bullet per x offset, each starting 0.5 above the bird; speedMin equals
        // speedMax, so every shot gets velocity (0, 8).
        p.bullets = bulletXs.Select(x => new Player.Bullet { bullet = bullet, damage = damage, addPos = new Vector2(x, 0.5f), speedMin = new Vector2(0, 8),
            speedMax = new Vector2(0, 8), speedRotRand = new Vector2(90, 180) }).ToArray();
        return t;
    }

    static Transform EggPrefab()
    {
        // The egg has collider radius 1, the largest of the templates, and the "egghome" tag that
        // GameTests checks on the clone.
        Transform t = Prefab("Egg", 1);
        t.gameObject.tag = "egghome";
        t.gameObject.AddComponent<Egg>();
        return t;
    }

    static Transform TrapPrefab(string name, int hp)
    {
        // Animated runs before Trap is added, so traps carry a looping Obj with frames such as
        // "Spikes 1" to "Spikes 3".
        Transform t = Animated(Prefab(name, 0.4f), true);
        Trap trap = t.gameObject.AddComponent<Trap>();
        trap.hp = hp;
        // The score range runs from hp to hp + 2: Spikes (1, 3), Stone (3, 5).
        trap.addScore = new Vector2Int(hp, hp + 2);
        trap.soundBlocked = trap.soundDeath = Sound;
        trap.randVolume = 1;
        trap.overLabels = new[] { "Caught by " + name, "Ouch!" };
        return t;
    }

    static Transform Pickup(string name, Money.MoneyType type, Vector2Int count)
    {
        // Coin and Fire differ only in name, moneyType and count.
        Transform t = Prefab(name, 0.3f);
        Money money = t.gameObject.AddComponent<Money>();
        money.moneyType = type;
        money.count = count;
        money.soundPick = Sound;
        money.volume = 1;
        return t;
    }

    static Transform BossPrefab(Transform explosion)
    {
        // The boss has radius 1 and its bullet 0.25; the bullet gets its own Bullet2 with the
        // shared explosion.
        Transform t = Prefab("Boss", 1);
        Transform bullet = Prefab("BossBullet", 0.25f);
        Bullet2 b2 = bullet.gameObject.AddComponent<Bullet2>();
        b2.explosionPrefab = explosion;
        b2.deathSound = b2.blockSound = Sound;
        b2.volumeDeath = b2.volumeBlock = 1;
        Boss boss = t.gameObject.AddComponent<Boss>();
        boss.rg = t.GetComponent<Rigidbody2D>();
        boss.sr = t.GetComponent<SpriteRenderer>();
        // Reaching the boss stage at 15 and killing the boss adds addScore 10, giving the 25 that
        // GameTests expects.
        boss.hp = 5;
        boss.addScore = 10;
        boss.move1Image = boss.sr.sprite;
        boss.move2Image = Art("Boss wings up");
        boss.attackImage = Art("Boss attack");
        boss.randTimeAttack = new Vector2(1.5f, 2.5f);
        boss.randSpeedX = new Vector2(-1.5f, 1.5f);
        boss.randSpeedY = new Vector2(-1, 1);
        // The chained assignment gives both timers the range 1 to 2.
        boss.randTimeX = boss.randTimeY = new Vector2(1, 2);
        boss.maxDistX = new Vector2(-2, 2);
        boss.maxDistY = new Vector2(2, 4.5f);
        boss.deathSound = boss.blockSound = Sound;
        boss.timeAnimationMove = 0.3f;
        boss.timeAnimationAttack = 0.5f;
        boss.volumeDeath = boss.volumeBlock = 1;
        boss.bullets = new[] { new Boss.Bullet { bullet = bullet, sound = Sound, volumeSound = 1, damage = 1, addPos = new Vector2(0, -1),
            speedMin = new Vector2(-1, -4), speedMax = new Vector2(1, -3), speedRotRand = new Vector2(90, 180) } };
        // The Obj frames "Boss 1" to "Boss 3" are added last and left disabled; GameTests expects
        // Obj enabled once the boss dies.
        Animated(t, true).GetComponent<Obj>().enabled = false;
        return t;
    }

    // an inactive object that the code copies with Instantiate
    static Transform Prefab(string name, float radius)
    {
        GameObject go = Thing(name, 0, 0, radius);
        go.AddComponent<Rigidbody2D>();
        go.SetActive(false);
        return go.transform;
    }

    /// <summary>
    /// A radius of 0 or less adds no collider, as for world and menu objects; Prefab passes its own
    /// radius through.
    /// </summary>
    static GameObject Thing(string name, float x, float y, float radius)
    {
        GameObject go = new GameObject(name);
        go.transform.position = new Vector3(x, y);
        go.AddComponent<SpriteRenderer>().sprite = Art(name);
        if (radius > 0) go.AddComponent<CircleCollider2D>().radius = radius;
        return go;
    }

    static Transform Animated(Transform t, bool loop)
    {
        Obj obj = t.gameObject.AddComponent<Obj>();
        obj.sr = t.GetComponent<SpriteRenderer>();
        // Frame names are the object's name plus 1 to 3, and each frame shows for exactly 0.1 s
        // because both ends of showTime match.
        obj.frames = Enumerable.Range(1, 3).Select(i => new Obj.Frame { sprite = Art(t.gameObject.name + " " + i), showTime = new Vector2(0.1f, 0.1f) }).ToArray();
        obj.loop = loop;
        obj.speed = 1;
        return t;
    }

    /// <summary>
    /// Each call makes a new Sprite and Texture2D, so two calls with one name give distinct
    /// objects. Identity checks, such as comparing the game-over picture to deathImage.texture,
    /// depend on passing the same instance along.
    /// </summary>
    static Sprite Art(string name) => new Sprite { name = name, texture = new Texture2D(1, 1) { name = name } };

    static BlackScreen Fade()
    {
        BlackScreen bs = new GameObject("BlackScreen").AddComponent<BlackScreen>();
        bs.colorScreen = Black;
        return bs;
    }

    // the interface, laid out in GUIR's 1080 x 1920 reference pixels; last, the fade layer shown always
    static InterfaceManager UI(params ButtonLayer[] layers)
    {
        GameObject go = new GameObject("Interface");
        InterfaceManager im = go.AddComponent<InterfaceManager>();
        im.autoDevice = true;
        // The fade button has zero size, but its one image spans the full 1080 x 1920.
        Button fade = B("fade", 0, 0, 0, 0);
        fade.images = new[] { new Image { texture = new Texture2D(1, 1), size = new Vector2(1080, 1920), perPixelSize = 1 } };
        ButtonLayer shown = Layer("fade", fade);
        shown.showAlways = true;
        // The fade layer goes last, at index layers.Length, so the caller's layers keep indexes
        // from 0.
        im.interfaceLayer.buttonLayers = layers.Append(shown).ToArray();
        // An empty array rather than null, as no text fields are used.
        im.interfaceLayer.textFieldLayers = new InterfaceManager.Layer.TextFieldLayer[0];
        InterfaceResolutionController irc = go.AddComponent<InterfaceResolutionController>();
        irc.im = new[] { im };
        irc.verticalRatio = true;
        return im;
    }

    static ButtonLayer Layer(string name, params Button[] buttons) => new ButtonLayer { name = name, buttons = buttons };

    /// <summary>
    /// Each button starts shown with no images; a button built without texts gets an empty params
    /// array.
    /// </summary>
    static Button B(string name, float x, float y, float width, float height, params Text[] texts) => new Button { name = name, show = true,
        pos = new Vector2(x, y), size = new Vector2(width, height), perPixelSize = 1, texts = texts, images = new Image[0] };

    /// <summary>
    /// Defaults for every label: size 60, centred, a black shadow at (4, 4), white normally, yellow
    /// under the cursor and grey when active.
    /// </summary>
    static Text T(string text, float x = 0, float y = 0) => new Text { text = text, pos = new Vector2(x, y), sizeButton = true, textSize = 60,
        anchor = TextAnchor.MiddleCenter, shadow = true, shadowColor = Black, shadowDist = new Vector2(4, 4), Normal = White, InCursor = Yellow,
        Active = Grey, color = White, perPixelSize = 1 };

    static Button Hidden(Button b)
    {
        b.show = false;
        return b;
    }

    static Button Anchored(Button b)
    {
        // Sets both anchor flags; the game's pause button is the only caller.
        b.xRightFather = b.yBottomFather = true;
        return b;
    }

    static Button Picture(Button b)
    {
        // One image sized to the button and set to follow its position, with no texture assigned
        // here; the game-over test finds the bird's death texture in it at run time.
        b.images = new[] { new Image { name = "picture", sizeButton = true, parentPos = true, Normal = White, InCursor = White, Active = White, color = White, perPixelSize = 1 } };
        return b;
    }
}
