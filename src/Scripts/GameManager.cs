/*
 * Runs one play session. Awake calls bs.SetScreen, resets Time.timeScale, spawns the saved player
 * variant with its egg and starts the Generator. Each Update then picks the active interface layer
 * (0 in play, 1 paused, 2 game over), fills its texts from Generator state and this class's
 * counters, and reacts to that layer's buttons. Leaving takes at least two frames: a button sets
 * goplay or gomenu and calls bs.SetScreen, and a later Update loads scene 1 or 0 once bs.IsWork()
 * is false, adding addCF coins first.
 */
using AppodealAds.Unity.Api;
using UnityEngine;

public class GameManager : MonoBehaviour
{
	public InterfaceManager im;
	public Generator gen;
	public PlayerVariant[] playerVariants;
    public Player currPlayer;
    public BlackScreen bs;
	[HideInInspector] public bool gameOver;
    [HideInInspector] public bool pause;
	/// <summary>
	/// These are exit requests, and goplay is checked before gomenu when both are set.
	/// </summary>
	[HideInInspector] public bool goplay;
    [HideInInspector] public bool gomenu;
	public string gameOverLable;
	public int coins;
	/// <summary>
	/// These are the coins granted on exit. During game over this tracks the saved run score times
	/// the world's acf, truncated, so 37 points at acf 0.5 give 18.
	/// </summary>
	public int addCF;
	public int fires;
	public float timerShowStage;
	public AudioClip soundStageUp;
	public AudioClip buttons;
	public float volumeStageUp;
	public float buttonsVolume;
	public bool showAds;
	/// <summary>
	/// This is the cooldown after an ad: showAds stays true, blocking ShowAdds, until it reaches
	/// zero.
	/// </summary>
	public float timerAds;
	public int currAds;
    public float timeNoAds = 120f;
    private string AP_KEY = "YOUR_APPODEAL_APP_KEY";

	[System.Serializable]
	public struct PlayerVariant
	{
		public int id;
		public Transform player;
		public Transform egg;
		public Vector2 startPos;
		public Vector2 startEggPos;
	}

	void Awake()
	{
        goplay = gomenu = false;
        bs.SetScreen(false, 5f, 1f);
		// Time.timeScale survives scene loads, and pause sets it to 0, so it is restored here
		// before play.
		Time.timeScale = 1f;
        pause = gameOver = false;
		// LoadPlayer runs before the Generator starts so the player exists first; it also sets
		// gen.startGame itself.
		LoadPlayer();
		gen.StartGame();
    }

	void Start()
	{
		currAds = 0;
		showAds = false;
		timerAds = 0f;
		Appodeal.disableLocationPermissionCheck();
		Appodeal.initialize(AP_KEY, Appodeal.REWARDED_VIDEO | 3);
	}

	/// <summary>
	/// Shows at most one ad per cooldown. With currAds at 0 to 3 it shows the non-rewarded type and
	/// increments; at 4 it shows a rewarded video and resets, so every fifth show is rewarded.
	/// Update calls this on every game-over frame, so timeNoAds alone spaces the ads.
	/// </summary>
	public void ShowAdds()
	{
		if (showAds == false)
		{
			if(currAds >= 4)
			{
				Appodeal.show(Appodeal.REWARDED_VIDEO);
				currAds = 0;
			}
			else
			{
				Appodeal.show(3);
				currAds++;
			}
			timerAds = timeNoAds;
			showAds = true;			
		}
	}

	public void ShowStage(float time)
	{
		// The target is the current stage's scoreLine.y, or "never" on the last stage: with three
		// stages and currStageIndex 2, 2 + 1 >= 3.
		im.interfaceLayer.buttonLayers[0].buttons[1].texts[1].text = "Next stage:  " + gen.currScore.ToString() + " / " + ((gen.currStageIndex + 1) >= gen.spawnworlds[gen.currWorld].spawnObjs.Length ? "never" : gen.spawnworlds[gen.currWorld].spawnObjs[gen.currStageIndex].scoreLine.y.ToString());
		AudioSource.PlayClipAtPoint(soundStageUp, Vector3.zero, volumeStageUp);
		timerShowStage = time;
	}

	void Update()
	{
		// The timer uses scaled time, so the cooldown freezes while pause holds timeScale at 0.
		if(timerAds > 0)
			timerAds -= 1*Time.deltaTime;
		else
			showAds = false;
		// Copies the black screen's color onto the last layer's first button image every frame.
		im.interfaceLayer.buttonLayers[im.interfaceLayer.buttonLayers.Length-1].buttons[0].images[0].Normal = bs.c;
		if(Input.GetKeyDown(KeyCode.F12))
		{
			ScreenCapture.CaptureScreenshot("as" + Random.Range(0, int.MaxValue).ToString() + ".png", 1);
		}
		if(timerShowStage > 0)
		{
			timerShowStage -= 1*Time.deltaTime;
			im.interfaceLayer.buttonLayers[0].buttons[1].show = true;
		}
		else
			im.interfaceLayer.buttonLayers[0].buttons[1].show = false;
		// Coins are added in the frame the scene loads, once bs reports it is no longer working.
		if(goplay == true)
		{
			if(bs.IsWork() == false)
			{
				AddCoins(addCF);
				Application.LoadLevel(1);
			}

		}
		else if(gomenu == true)
		{
			if(bs.IsWork() == false)
			{
				AddCoins(addCF);
				Application.LoadLevel(0);
			}
		}
		
		// Escape works in any state, including game over. The pause block runs later in this
		// method, so its layer then wins.
		if(Input.GetKeyDown(KeyCode.Escape))
		{
			AudioSource.PlayClipAtPoint(buttons, Vector3.zero, buttonsVolume);
			pause = true;
			Time.timeScale = 0f;
		}

		if(gameOver == true)
		{
			// The run total comes from PlayerPrefs, which Generator.AddScore keeps alongside
			// currScore.
			if(addCF != (int)(PlayerPrefs.GetInt("infocurrscore") * gen.spawnworlds[gen.currWorld].acf))
			{
				addCF = (int)(PlayerPrefs.GetInt("infocurrscore") * gen.spawnworlds[gen.currWorld].acf);
			}
			im.interfaceLayer.buttonLayers[2].buttons[1].texts[0].text = gen.currstage;
			im.interfaceLayer.buttonLayers[2].buttons[1].texts[6].text = gen.currScore.ToString();
			im.interfaceLayer.buttonLayers[2].buttons[1].texts[7].text = coins.ToString() + " + " + addCF.ToString();
			im.interfaceLayer.buttonLayers[2].buttons[1].texts[8].text = fires.ToString();
			// Shows the stage saved with the world record, falling back to the current stage when
			// none is stored.
			im.interfaceLayer.buttonLayers[2].buttons[1].texts[9].text = PlayerPrefs.GetString("world"+gen.currWorld.ToString()+"stage", gen.currstage);
			im.interfaceLayer.buttonLayers[2].buttons[2].images[0].texture = currPlayer.GetComponent<SpriteRenderer>().sprite.texture;
			im.interfaceLayer.currButtonLayer = 2;
			if(im.IsButtonDown("gameover", "play"))
			{
				// Only a strictly higher score is saved, and its stage name is stored with it so
				// both describe the same run.
				if(PlayerPrefs.GetInt("world"+gen.currWorld.ToString()+"record") < gen.currScore)
				{
					PlayerPrefs.SetInt("world"+gen.currWorld.ToString()+"record", gen.currScore);
					PlayerPrefs.SetString("world"+gen.currWorld.ToString()+"stage", gen.currstage);
				}
				goplay = true;
                gomenu = false;
				AudioSource.PlayClipAtPoint(buttons, Vector3.zero, buttonsVolume);
				if(bs.IsWork() == false)
				{
					bs.SetScreen(true, 5f, 0f);
				}
			}
            if(im.IsButtonDown("gameover", "menu"))
			{
				if(PlayerPrefs.GetInt("world"+gen.currWorld.ToString()+"record") < gen.currScore)
				{
					PlayerPrefs.SetInt("world"+gen.currWorld.ToString()+"record", gen.currScore);
					PlayerPrefs.SetString("world"+gen.currWorld.ToString()+"stage", gen.currstage);
				}
                Time.timeScale = 1f;
                goplay = false;
				gomenu = true;
				AudioSource.PlayClipAtPoint(buttons, Vector3.zero, buttonsVolume);
				if(bs.IsWork() == false)
				{
					bs.SetScreen(true, 2f, 0f);
				}
			}
			ShowAdds();
		}
		
		if(pause == true)
		{
			im.interfaceLayer.buttonLayers[1].buttons[0].texts[1].text = gen.currstage;
			im.interfaceLayer.buttonLayers[1].buttons[0].texts[2].text = "Next stage:  " + gen.currScore.ToString() + " / " + ((gen.currStageIndex + 1) >= gen.spawnworlds[gen.currWorld].spawnObjs.Length ? "never" : gen.spawnworlds[gen.currWorld].spawnObjs[gen.currStageIndex].scoreLine.y.ToString());
			im.interfaceLayer.currButtonLayer = 1;
			if(im.IsButtonDown("pause", "back"))
			{
				pause = false;
				Time.timeScale = 1f;
				AudioSource.PlayClipAtPoint(buttons, Vector3.zero, buttonsVolume);
			}
			if(im.IsButtonDown("pause", "menu"))
			{
				if(PlayerPrefs.GetInt("world"+gen.currWorld.ToString()+"record") < gen.currScore)
				{
					PlayerPrefs.SetInt("world"+gen.currWorld.ToString()+"record", gen.currScore);
					PlayerPrefs.SetString("world"+gen.currWorld.ToString()+"stage", gen.currstage);
				}
                Time.timeScale = 1f;
                goplay = false;
				gomenu = true;
				AudioSource.PlayClipAtPoint(buttons, Vector3.zero, buttonsVolume);
				if(bs.IsWork() == false)
				{
					bs.SetScreen(true, 2f, 0f);
				}
			}
		}
		
		// The in-play HUD runs only when neither pause nor gameOver is set, so layer 0 never
		// overrides the other layers.
		if(gen.startGame && !pause && !gameOver)
		{
			im.interfaceLayer.buttonLayers[0].buttons[0].texts[0].text = coins.ToString();
			im.interfaceLayer.buttonLayers[0].buttons[1].texts[0].text = gen.currstage;
			im.interfaceLayer.buttonLayers[0].buttons[2].texts[0].text = gen.currScore.ToString();
			im.interfaceLayer.currButtonLayer = 0;
			if(im.IsButtonDown("game", "pause"))
			{
				AudioSource.PlayClipAtPoint(buttons, Vector3.zero, buttonsVolume);
				pause = true;
				Time.timeScale = 0f;
			}
		}
	}

    public void LoadPlayer()
    {
        // PlayerPrefs gives 0 when "info1" is unset, so the first variant is the default. An id
        // outside the array spawns nothing and leaves currPlayer unchanged.
        int id = PlayerPrefs.GetInt("info1");
        for (int ix = 0; ix < playerVariants.Length; ix++)
        {
            if (ix == id)
            {
                currPlayer = Instantiate(playerVariants[id].player, new Vector3(playerVariants[id].startPos.x, playerVariants[id].startPos.y, -0.1f), Quaternion.identity).GetComponent<Player>();
                Instantiate(playerVariants[id].egg, new Vector3(playerVariants[id].startEggPos.x, playerVariants[id].startEggPos.y, 3f), Quaternion.identity).GetComponent<Egg>().gm = this;
                currPlayer.gm = this;
            }
        }
		gen.startGame = true;
    }

	/// <summary>
	/// Adds to this session's count and to the persistent total in "info2"; AddFires does the same
	/// with "info21".
	/// </summary>
	public void AddCoins(int count)
	{
		coins += count;
		int temp = PlayerPrefs.GetInt("info2");
		temp += count;
		PlayerPrefs.SetInt("info2", temp);
	}

	public void AddFires(int count)
	{

		fires += count;
		int temp = PlayerPrefs.GetInt("info21");
		temp += count;
        PlayerPrefs.SetInt("info21", temp);
	}
}
