/*
 * Runs the main menu and keeps progress in PlayerPrefs: "info1" is the saved bird, "info2" coins,
 * "info21" fires and "info3" the saved world, and "bird{i}"/"world{i}" unlock each entry. Awake
 * seeds a fresh save. Start registers for rewarded-video ads, rebuilds the unlock flags and loads
 * the saved selection. Update then polls interface buttons on layer 0 (home), 1 (worlds) and 2
 * (birds) every frame, cycling, buying or saving entries and refreshing which buttons show.
 * Pressing play starts a fade through bs, and scene 1 loads once it ends.
 */
using UnityEngine;

using AppodealAds.Unity.Api;
using AppodealAds.Unity.Common;

public class Menu : MonoBehaviour, IRewardedVideoAdListener {
    /// <summary>
    /// Filled in the inspector. open is not saved here but rebuilt from the "bird{i}" key by
    /// UpdateBirds. donate makes price payable in fires instead of coins.
    /// </summary>
    [System.Serializable]
    public struct BirdSkin {
        public string birdName;
        public Texture2D birdImage;
        public GameObject bird;
        public string birdStatus;
        public Color statusColor;
        public string damage;
        public string speedx;
        public string speedy;
        public string reloadAttack;
        public int price;
        public int birdIndex;

        public bool donate;
        public bool open;
    }
    /// <summary>
    /// The array index matches the i in the "bird{i}" PlayerPrefs key, and currBird indexes into
    /// it.
    /// </summary>
    public BirdSkin[] birds;
    public int currBird;

    [System.Serializable]
    public struct World {
        public string levelName;
        public string levelStatus;
        public Color statusColor;
        public GameObject obj;
        public int price;
        public string stages;
        public string maxCPS;
        public string maxCoinsChance;
        public string acf;
        public bool open;
    }
    public World[] worlds;
    public int currWorld;
    public AudioClip buysound;
    public AudioClip closebuysound;
    public AudioClip setsound;
    public AudioClip button;
    public float soundVolumeButtons;

    public InterfaceManager im;
    public GameObject boomLable;
    public BlackScreen bs;

    /// <summary>
    /// coins and fires mirror the stored "info2" and "info21" values. Every method that changes the
    /// stored value also sets these fields so the on-screen counts match.
    /// </summary>
    public int coins;
    public int fires;

    /// <summary>
    /// Set by the play button. Update saves the selection and loads scene 1 only after bs reports
    /// its transition has finished.
    /// </summary>
    public bool play;

    private string AP_KEY = "YOUR_APPODEAL_APP_KEY";
    void Awake() {
        developerMode = false;

        play = false;
        bs.SetScreen(false, 2, 1);
        // GetInt returns 0 for a missing key, so this block runs on a fresh save or after the
        // prefs are wiped. It writes 50 coins and 10 fires, selects index 0, and unlocks bird 0
        // and world 0 so the default selection is usable.
        int b = PlayerPrefs.GetInt("isf");
        if (b == 0) {
            PlayerPrefs.SetInt("info1", 0);
            PlayerPrefs.SetInt("info2", 50);
            PlayerPrefs.SetInt("info21", 10);
            PlayerPrefs.SetInt("info3", 0);
            PlayerPrefs.SetInt("world0", 1);
            PlayerPrefs.SetInt("bird0", 1);
            PlayerPrefs.SetInt("isf", 1);
        }

    }

    // Use this for initialization
    void Start() {
        Appodeal.disableLocationPermissionCheck();
        // Registering this object as the listener is what routes a finished video to
        // onRewardedVideoFinished, which grants fires.
        Appodeal.initialize(AP_KEY, Appodeal.REWARDED_VIDEO);

        Appodeal.setRewardedVideoCallbacks(this);

        // Unlock flags must be rebuilt before Update reads birds[currBird].open and
        // worlds[currWorld].open.
        UpdateBirds();
        UpdateWorlds();

        boomLable.SetActive(false);

        currBird = PlayerPrefs.GetInt("info1", 0);

        // Only the selected bird's model stays active. The same loop runs again when a bird is
        // set.
        for (int i = 0; i < birds.Length; i++) {
            if (i != currBird) {
                birds[i].bird.SetActive(false);
            }
            else {
                birds[currBird].bird.SetActive(true);
            }
        }

        ShowBird();

        coins = PlayerPrefs.GetInt("info2", 0);
        fires = PlayerPrefs.GetInt("info21", 0);
        currWorld = PlayerPrefs.GetInt("info3", 0);

        ShowWorlds();

        im.interfaceLayer.currButtonLayer = 0;

        boomLable.SetActive(true);
    }

    // Update is called once per frame
    void Update() {
        if (Input.GetKeyDown(KeyCode.F12)) {
            ScreenCapture.CaptureScreenshot("as" + Random.Range(0, int.MaxValue).ToString() + ".png", 1);
        }

        // Home buttons 6 and 7 are shown only in developer mode. This is re-applied every frame,
        // so toggling the mode takes effect at once.
        if (developerMode) {
            im.interfaceLayer.buttonLayers[0].buttons[6].show = true;
            im.interfaceLayer.buttonLayers[0].buttons[7].show = true;
        }
        else {
            im.interfaceLayer.buttonLayers[0].buttons[6].show = false;
            im.interfaceLayer.buttonLayers[0].buttons[7].show = false;
        }

        // While the fade runs, its colour c is copied onto the first image of the top layer's
        // first button, so that image follows the fade.
        if(bs.IsWork())
            im.interfaceLayer.buttonLayers[im.interfaceLayer.buttonLayers.Length - 1].buttons[0].images[0].Normal = bs.c;
        if (play && !bs.IsWork()) {
            PlayerPrefs.SetInt("info3", currWorld);
            PlayerPrefs.SetInt("info1", currBird);
            Application.LoadLevel(1);
        }

        if (Input.GetKeyDown(KeyCode.Delete)) {
            PlayerPrefs.DeleteAll();
            print("deleted all keys");
        }

        if (im.IsButtonDown("home", "addmoney")) {
            int m = PlayerPrefs.GetInt("info2") + 100;
            PlayerPrefs.SetInt("info2", m);
            coins = m;
        }
        if (im.IsButtonDown("home", "addfires")) {
            int m = PlayerPrefs.GetInt("info21") + 5;
            PlayerPrefs.SetInt("info21", m);
            fires = m;
        }

        // dtimer gains elapsed seconds on each frame this returns true. After 10 accumulated
        // seconds the mode flips and the timer resets. Releasing the button does not reset it, so
        // separate presses add up.
        if (im.IsButtonDownStatic("home", "developer")) {
            if(dtimer < 10) {
                dtimer += 1f * Time.deltaTime;
            }
            else {
                if (developerMode) AudioSource.PlayClipAtPoint(closebuysound, Vector3.zero, soundVolumeButtons);
                else AudioSource.PlayClipAtPoint(buysound, Vector3.zero, soundVolumeButtons);
                developerMode = !developerMode;
                dtimer = 0;
            }
        }

        // The currency labels are rewritten every frame from the fields.
        im.interfaceLayer.buttonLayers[0].buttons[0].texts[0].text = coins.ToString(); //money
        im.interfaceLayer.buttonLayers[0].buttons[0].texts[1].text = fires.ToString();

        if (im.IsButtonDown("home", "play")) {
            AudioSource.PlayClipAtPoint(button, Vector3.zero, soundVolumeButtons);
            bs.SetScreen(true, 5f, 0);
            play = true;
        }

        if (im.IsButtonDown("home", "birds")) {
            AudioSource.PlayClipAtPoint(button, Vector3.zero, soundVolumeButtons);

            ShowBird();

            im.interfaceLayer.currButtonLayer = 2;
        }
        if (im.IsButtonDown("home", "worlds")) {
            AudioSource.PlayClipAtPoint(button, Vector3.zero, soundVolumeButtons);
            ShowWorlds();
            im.interfaceLayer.currButtonLayer = 1;
        }

        if(im.IsButtonDown("worlds", "leftlevel")) {
            AudioSource.PlayClipAtPoint(button, Vector3.zero, soundVolumeButtons);
            // Wraps around: with 4 worlds, left from index 0 gives 3 and right from 3 gives 0. The
            // bird arrows below wrap the same way.
            if (currWorld - 1 >= 0)
                currWorld--;
            else
                currWorld = worlds.Length - 1;
            ShowWorlds();
        }
        if (im.IsButtonDown("worlds", "rightlevel")) {
            AudioSource.PlayClipAtPoint(button, Vector3.zero, soundVolumeButtons);
            if (currWorld + 1 <= worlds.Length - 1)
                currWorld++;
            else
                currWorld = 0;
            ShowWorlds();
        }



        if (im.IsButtonDown("birds", "leftbird")) {
            AudioSource.PlayClipAtPoint(button, Vector3.zero, soundVolumeButtons);
            if (currBird - 1 >= 0)
                currBird--;
            else
                currBird = birds.Length - 1;
            ShowBird();
        }
        if (im.IsButtonDown("birds", "rightbird")) {
            AudioSource.PlayClipAtPoint(button, Vector3.zero, soundVolumeButtons);
            if (currBird + 1 < birds.Length)
                currBird++;
            else
                currBird = 0;
            ShowBird();
        }

        if (im.IsButtonDown("worlds", "back")) {
            AudioSource.PlayClipAtPoint(button, Vector3.zero, soundVolumeButtons);
            // Leaving without setting drops the browsed index and reloads the saved one.
            currWorld = PlayerPrefs.GetInt("info3", 0);
            im.interfaceLayer.currButtonLayer = 0;
            ShowWorlds();
        }
        if (im.IsButtonDown("birds", "back")) {
            AudioSource.PlayClipAtPoint(button, Vector3.zero, soundVolumeButtons);
            currBird = PlayerPrefs.GetInt("info1", 0);
            im.interfaceLayer.currButtonLayer = 0;
            ShowWorlds();
        }

        // On the birds layer, button 5 shows for an owned bird and button 4 for a locked one.
        // Price buttons 1 (coins) and 2 (fires) appear only while locked, matching the button
        // ShowBird writes the price into.
        if (birds[currBird].open) { //check buttons
            if (im.IsButtonDown("birds", "setbird")) {
                AudioSource.PlayClipAtPoint(setsound, Vector3.zero, soundVolumeButtons);
                PlayerPrefs.SetInt("info1", currBird);
                ShowBird();
                for (int i = 0; i < birds.Length; i++) {
                    if (i != currBird) {
                        birds[i].bird.SetActive(false);
                    }
                    else {
                        birds[currBird].bird.SetActive(true);
                    }
                }
                im.interfaceLayer.currButtonLayer = 0;
            }

            im.interfaceLayer.buttonLayers[2].buttons[5].show = true;
            im.interfaceLayer.buttonLayers[2].buttons[4].show = false;

            im.interfaceLayer.buttonLayers[2].buttons[1].show = false;
            im.interfaceLayer.buttonLayers[2].buttons[2].show = false;
        }
        else {
            // BuyBird only writes the unlock key. UpdateBirds re-reads it so open turns true and
            // the next frame takes the owned branch.
            if (im.IsButtonDown("birds", "buybird")) {
                BuyBird();
                UpdateBirds();
                ShowBird();
            }

            im.interfaceLayer.buttonLayers[2].buttons[5].show = false;
            im.interfaceLayer.buttonLayers[2].buttons[4].show = true;
            if (birds[currBird].donate) {
                im.interfaceLayer.buttonLayers[2].buttons[1].show = false;
                im.interfaceLayer.buttonLayers[2].buttons[2].show = true;
            }
            else {
                im.interfaceLayer.buttonLayers[2].buttons[1].show = true;
                im.interfaceLayer.buttonLayers[2].buttons[2].show = false;
            }
        }

        // Worlds layer: button 4 shows when owned; buttons 3 and 1 (price) show when locked.
        if (worlds[currWorld].open) { //check buttons
            if (im.IsButtonDown("worlds", "setworld")) {
                AudioSource.PlayClipAtPoint(setsound, Vector3.zero, soundVolumeButtons);
                PlayerPrefs.SetInt("info3", currWorld);
                ShowWorlds();
                im.interfaceLayer.currButtonLayer = 0;
            }

            im.interfaceLayer.buttonLayers[1].buttons[4].show = true;
            im.interfaceLayer.buttonLayers[1].buttons[3].show = false;
            im.interfaceLayer.buttonLayers[1].buttons[1].show = false;
        }
        else {
            if (im.IsButtonDown("worlds", "buyworld")) {
                BuyWorld();
                UpdateWorlds();
                ShowWorlds();
            }

            im.interfaceLayer.buttonLayers[1].buttons[4].show = false;
            im.interfaceLayer.buttonLayers[1].buttons[3].show = true;
            im.interfaceLayer.buttonLayers[1].buttons[1].show = true;
        }
    }

    public void UpdateBirds() {
        for (int i = 0; i < birds.Length; i++) {
            // A missing key reads 0, so any bird without a stored unlock counts as locked.
            bool r = PlayerPrefs.GetInt("bird" + i.ToString()) > 0 ? true : false;
            if (r) {
                birds[i].open = true;
            }
            else {
                birds[i].open = false;
            }
        }
    }

    /// <summary>
    /// Copies birds[currBird] into layer 2 texts. The price goes to button 1 or 2 depending on
    /// donate, and the stat texts sit at indices 5 to 7.
    /// </summary>
    public void ShowBird() {
        im.interfaceLayer.buttonLayers[2].buttons[0].texts[0].text = birds[currBird].birdName;
        im.interfaceLayer.buttonLayers[2].buttons[0].texts[1].text = birds[currBird].birdStatus;
        im.interfaceLayer.buttonLayers[2].buttons[0].texts[1].Normal = birds[currBird].statusColor;
        if (!birds[currBird].donate) {
            im.interfaceLayer.buttonLayers[2].buttons[1].texts[0].text = birds[currBird].price.ToString();
        }
        else {
            im.interfaceLayer.buttonLayers[2].buttons[2].texts[0].text = birds[currBird].price.ToString();
        }

        im.interfaceLayer.buttonLayers[2].buttons[0].texts[5].text = birds[currBird].damage;

        im.interfaceLayer.buttonLayers[2].buttons[0].texts[6].text = birds[currBird].reloadAttack;

        im.interfaceLayer.buttonLayers[2].buttons[0].texts[7].text = birds[currBird].speedx + "/" + birds[currBird].speedy;

        im.interfaceLayer.buttonLayers[2].buttons[8].images[0].texture = birds[currBird].birdImage;
    }

    /// <summary>
    /// The balance comes from PlayerPrefs, not the field. For example, with price 30 and a balance
    /// of 50, 20 is saved, "bird{i}" is set to 1 and the field is updated. A short balance only
    /// plays closebuysound and changes nothing.
    /// </summary>
    public void BuyBird() {
        if (!birds[currBird].donate) {
            int c = PlayerPrefs.GetInt("info2");
            if (c >= birds[currBird].price) {
                AudioSource.PlayClipAtPoint(buysound, Vector3.zero, soundVolumeButtons);
                c -= birds[currBird].price;
                PlayerPrefs.SetInt("info2", c);
                PlayerPrefs.SetInt("bird" + currBird.ToString(), 1);
                coins = c;
            }
            else {
                AudioSource.PlayClipAtPoint(closebuysound, Vector3.zero, soundVolumeButtons);
            }
        }
        else {
            int c = PlayerPrefs.GetInt("info21");
            if (c >= birds[currBird].price) {
                AudioSource.PlayClipAtPoint(buysound, Vector3.zero, soundVolumeButtons);
                c -= birds[currBird].price;
                PlayerPrefs.SetInt("info21", c);
                PlayerPrefs.SetInt("bird" + currBird.ToString(), 1);
                fires = c;
            }
            else {
                AudioSource.PlayClipAtPoint(closebuysound, Vector3.zero, soundVolumeButtons);
            }
        }
    }

    public void UpdateWorlds() {
        for (int i = 0; i < worlds.Length; i++) {
            bool r = PlayerPrefs.GetInt("world" + i.ToString()) > 0 ? true : false;
            if (r) {
                worlds[i].open = true;
            }
            else {
                worlds[i].open = false;
            }
        }
    }

    /// <summary>
    /// Activates only the current world's object and fills the layer 1 texts. The best score comes
    /// from "world{i}record", which reads 0 if never stored.
    /// </summary>
    public void ShowWorlds() {
        for (int i = 0; i < worlds.Length; i++) {
            if (i != currWorld) {
                worlds[i].obj.SetActive(false);
            }
            else {
                worlds[currWorld].obj.SetActive(true);
            }
        }

        im.interfaceLayer.buttonLayers[1].buttons[0].texts[0].text = worlds[currWorld].levelName;
        im.interfaceLayer.buttonLayers[1].buttons[0].texts[1].text = worlds[currWorld].levelStatus;
        im.interfaceLayer.buttonLayers[1].buttons[0].texts[1].Normal = worlds[currWorld].statusColor;
        im.interfaceLayer.buttonLayers[1].buttons[1].texts[0].text = worlds[currWorld].price.ToString();

        im.interfaceLayer.buttonLayers[1].buttons[0].texts[5].text = worlds[currWorld].stages;

        im.interfaceLayer.buttonLayers[1].buttons[0].texts[6].text = worlds[currWorld].maxCPS;

        im.interfaceLayer.buttonLayers[1].buttons[0].texts[7].text = worlds[currWorld].maxCoinsChance;

        im.interfaceLayer.buttonLayers[1].buttons[0].texts[8].text = worlds[currWorld].acf;

        im.interfaceLayer.buttonLayers[1].buttons[4].texts[1].text = "BEST - " + PlayerPrefs.GetInt("world" + currWorld.ToString() + "record").ToString();
    }

    /// <summary>
    /// Paid in coins only. Besides unlocking, it writes a record of 0 and a stage string of "-" for
    /// the new world.
    /// </summary>
    public void BuyWorld() {
        int c = PlayerPrefs.GetInt("info2");
        if (c >= worlds[currWorld].price) {
            AudioSource.PlayClipAtPoint(buysound, Vector3.zero, soundVolumeButtons);
            c -= worlds[currWorld].price;
            PlayerPrefs.SetInt("info2", c);
            PlayerPrefs.SetInt("world" + currWorld.ToString(), 1);
            PlayerPrefs.SetInt("world" + currWorld.ToString() + "record", 0);
            PlayerPrefs.SetString("world" + currWorld.ToString() + "stage", "-");
            coins = c;
        }
        else {
            AudioSource.PlayClipAtPoint(closebuysound, Vector3.zero, soundVolumeButtons);
        }
    }

    /// <summary>
    /// Adds count to both the field and the stored value separately. No bound is checked, so a
    /// negative count subtracts.
    /// </summary>
    public void AddCoins(int count) {
        coins += count;

        int c = PlayerPrefs.GetInt("info2") + count;
        PlayerPrefs.SetInt("info2", c);
    }
    public void AddFires(int count) {
        fires += count;
        int c = PlayerPrefs.GetInt("info21") + count;
        PlayerPrefs.SetInt("info21", c);
    }

    /// <summary>
    /// Reset to false in Awake, so developer mode lasts only while this menu stays loaded.
    /// </summary>
    bool developerMode = false;
    float dtimer = 0;

    public void onRewardedVideoLoaded(bool isPrecache) {
    }

    public void onRewardedVideoFailedToLoad() {
    }

    public void onRewardedVideoShown() {
    }

    public void onRewardedVideoClosed(bool finished) {
    }

    /// <summary>
    /// amount is truncated to an int, so 2.9 grants 2 fires.
    /// </summary>
    public void onRewardedVideoFinished(double amount, string name) {
        AddFires((int)amount);
    }

    public void onRewardedVideoExpired() {
    }
    /// <summary>
    /// Only requests the rewarded video. Any reward arrives later through onRewardedVideoFinished.
    /// </summary>
    public void ShowAdds() {
        Appodeal.show(Appodeal.REWARDED_VIDEO);
    }
}
