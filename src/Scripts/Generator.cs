/*
 * Spawns the selected world's objects from per-stage tables. StartGame, called from
 * GameManager.Awake, clears the run score, activates the world stored in "info3" and sets every
 * group timer to 3 seconds. Each Update handles every stage whose scoreLine holds currScore and
 * has no boss: it counts down each group's timer, calls CreateObjs when one expires, then rearms
 * the timer from timeSpawn. Entering a stage with a new name records it and either spawns the
 * world boss or asks GameManager for the stage banner.
 */
using UnityEngine;

public class Generator : MonoBehaviour
{
	public SpawnWorld[] spawnworlds;
	public InterfaceManager im;
	public GameManager gm;
	public GameObject[] worldVariants;
	public int currWorld;
	/// <summary>
	/// This is the index of the stage last entered; GameManager reads it to show the next
	/// threshold.
	/// </summary>
	public int currStageIndex;
	/// <summary>
	/// Compared with each active stage's timeName to detect entering a new stage.
	/// </summary>
	public string currstage;
	public int currScore;
	public bool startGame = false;

    [System.Serializable]
	public struct SpawnWorld
	{
		public string worldName;
		public float acf;
		public Transform worldBoss;
		public SpawnObj[] spawnObjs;
		
		[System.Serializable]
		public struct SpawnObj
		{
			public string timeName;
			/// <summary>
			/// This is the score range: x is inclusive and y exclusive, so (0, 50) covers scores 0
			/// to 49.
			/// </summary>
			public Vector2Int scoreLine;
			/// <summary>
			/// Percent chance, from 0 to 100, of spawning the boss on entering this stage.
			/// </summary>
			public float bossChance;
			/// <summary>
			/// Set by SpawnBoss; while it is true, Update spawns nothing for this stage.
			/// </summary>
			public bool isBoss;
			public Spawned[] spawnedPrefabs;

			[System.Serializable]
			public struct Spawned
			{
				public string nameGroup;
				public Transform[] prefabs;
				public Vector2 timeSpawn;
				public Vector2 distSpawn;
				public Vector2 speedMin;
				public Vector2 speedMax;
				public Vector2 speedRot;
				/// <summary>
				/// When true, the spawn x and addDistY are truncated toward zero, so 2.7 becomes 2
				/// and -2.7 becomes -2.
				/// </summary>
				public bool distInt;
				public float addDistY;
				public float spawnRot;
				/// <summary>
				/// Percent chance that an expired timer actually spawns anything.
				/// </summary>
				public float spawnChance;
				/// <summary>
				/// Runtime countdown, in seconds, to this group's next spawn attempt.
				/// </summary>
				public float timerSpawn;
				public int countInOnce;
			}
		}

	}

	public void StartGame()
	{
		// Reset first, because Update reloads currScore from this key on every stage change.
		PlayerPrefs.SetInt("infocurrscore", 0);
		currScore = 0;
		SetWorld();
		for(int ix = 0; ix < spawnworlds[currWorld].spawnObjs.Length; ix++ )
		{
			for(int iy = 0; iy < spawnworlds[currWorld].spawnObjs[ix].spawnedPrefabs.Length; iy++)
			{
				// Indexing writes straight into the struct array; changing a copied local element
				// would leave the array unchanged.
				spawnworlds[currWorld].spawnObjs[ix].spawnedPrefabs[iy].timerSpawn = 3f;
			}
		}
		startGame = true;
	}
	public void AddScore(int count)
	{
		// The field and the saved key both grow by count, keeping them equal within a run.
		currScore += count;
		int temp = PlayerPrefs.GetInt("infocurrscore");
		temp += count;
        PlayerPrefs.SetInt("infocurrscore", temp);
        for (int ix = 0; ix < spawnworlds[currWorld].spawnObjs.Length; ix++)
        {
            if (currScore + count >= spawnworlds[currWorld].spawnObjs[ix].scoreLine.y)
            {
				break;
            }
        }
	}

	public void CreateObjs(int indexTime, int indexspawnObj)
	{
		// Rolls 0 to 100 against spawnChance; with spawnChance 25, about a quarter of expiries
		// spawn.
		float prob = Random.Range(0f, 100f);
				if(prob <= spawnworlds[currWorld].spawnObjs[indexTime].spawnedPrefabs[indexspawnObj].spawnChance)
				{
					for (int counterOnce = 0; counterOnce < spawnworlds[currWorld].spawnObjs[indexTime].spawnedPrefabs[indexspawnObj].countInOnce; counterOnce++)
					{
						// Integer Random.Range excludes its maximum, so every index it gives is
						// inside prefabs.
						int randPrefabIndex = Random.Range(0, spawnworlds[currWorld].spawnObjs[indexTime].spawnedPrefabs[indexspawnObj].prefabs.Length);
						if(spawnworlds[currWorld].spawnObjs[indexTime].spawnedPrefabs[indexspawnObj].distInt == false)
						{
							// x is random within distSpawn, y is addDistY and z is 1. Each prefab
							// needs a Rigidbody2D for the velocity set below.
							Vector3 pos = new Vector3( Random.Range(spawnworlds[currWorld].spawnObjs[indexTime].spawnedPrefabs[indexspawnObj].distSpawn.x, spawnworlds[currWorld].spawnObjs[indexTime].spawnedPrefabs[indexspawnObj].distSpawn.y), spawnworlds[currWorld].spawnObjs[indexTime].spawnedPrefabs[indexspawnObj].addDistY, 1f );
							Rigidbody2D rb = Instantiate(spawnworlds[currWorld].spawnObjs[indexTime].spawnedPrefabs[indexspawnObj].prefabs[randPrefabIndex], pos, Quaternion.Euler(0 ,0, spawnworlds[currWorld].spawnObjs[indexTime].spawnedPrefabs[indexspawnObj].spawnRot)).GetComponent<Rigidbody2D>();
							rb.velocity = new Vector2(Random.Range(spawnworlds[currWorld].spawnObjs[indexTime].spawnedPrefabs[indexspawnObj].speedMin.x, spawnworlds[currWorld].spawnObjs[indexTime].spawnedPrefabs[indexspawnObj].speedMax.x), Random.Range(spawnworlds[currWorld].spawnObjs[indexTime].spawnedPrefabs[indexspawnObj].speedMin.y, spawnworlds[currWorld].spawnObjs[indexTime].spawnedPrefabs[indexspawnObj].speedMax.y));
							// Gives 0 or 1, so clockwise and counter-clockwise spin are equally
							// likely, with the magnitude taken from speedRot.
							int a = Random.Range(0,2);
							if(a > 0)
							{
								rb.angularVelocity = Random.Range(spawnworlds[currWorld].spawnObjs[indexTime].spawnedPrefabs[indexspawnObj].speedRot.x, spawnworlds[currWorld].spawnObjs[indexTime].spawnedPrefabs[indexspawnObj].speedRot.y);
							}
							else
							{
								rb.angularVelocity = -Random.Range(spawnworlds[currWorld].spawnObjs[indexTime].spawnedPrefabs[indexspawnObj].speedRot.x, spawnworlds[currWorld].spawnObjs[indexTime].spawnedPrefabs[indexspawnObj].speedRot.y);
							}
						}
						else
						{
							Vector3 pos = new Vector3((int)Random.Range(spawnworlds[currWorld].spawnObjs[indexTime].spawnedPrefabs[indexspawnObj].distSpawn.x, spawnworlds[currWorld].spawnObjs[indexTime].spawnedPrefabs[indexspawnObj].distSpawn.y), (int)spawnworlds[currWorld].spawnObjs[indexTime].spawnedPrefabs[indexspawnObj].addDistY, 1f );
							Rigidbody2D rb = Instantiate(spawnworlds[currWorld].spawnObjs[indexTime].spawnedPrefabs[indexspawnObj].prefabs[randPrefabIndex], pos, Quaternion.Euler(0 ,0, spawnworlds[currWorld].spawnObjs[indexTime].spawnedPrefabs[indexspawnObj].spawnRot)).GetComponent<Rigidbody2D>();
							rb.velocity = new Vector2(Random.Range(spawnworlds[currWorld].spawnObjs[indexTime].spawnedPrefabs[indexspawnObj].speedMin.x, spawnworlds[currWorld].spawnObjs[indexTime].spawnedPrefabs[indexspawnObj].speedMax.x), Random.Range(spawnworlds[currWorld].spawnObjs[indexTime].spawnedPrefabs[indexspawnObj].speedMin.y, spawnworlds[currWorld].spawnObjs[indexTime].spawnedPrefabs[indexspawnObj].speedMax.y));
							int a = Random.Range(0,2);
							if(a > 0)
							{
								rb.angularVelocity = Random.Range(spawnworlds[currWorld].spawnObjs[indexTime].spawnedPrefabs[indexspawnObj].speedRot.x, spawnworlds[currWorld].spawnObjs[indexTime].spawnedPrefabs[indexspawnObj].speedRot.y);
							}
							else
							{
								rb.angularVelocity = -Random.Range(spawnworlds[currWorld].spawnObjs[indexTime].spawnedPrefabs[indexspawnObj].speedRot.x, spawnworlds[currWorld].spawnObjs[indexTime].spawnedPrefabs[indexspawnObj].speedRot.y);
							}						
						}
					}
				}
	}

	public void SetWorld()
	{
		// Defaults to world 0, and only that variant is left active.
		currWorld = PlayerPrefs.GetInt("info3", 0);
		for(int i = 0; i < worldVariants.Length; i++)
		{
			if(i != currWorld)
			{
				worldVariants[i].SetActive(false);
			}
			else
			{
				worldVariants[currWorld].SetActive(true);
			}
		}
	}

	public void SpawnBoss(int index)
	{
		// The boss appears at (0, 7) and is told which stage it belongs to.
		Boss boss = Instantiate(spawnworlds[currWorld].worldBoss, new Vector3(0,7f, 0.01f), Quaternion.identity).GetComponent<Boss>();
		boss.currStageIndex = index;
		spawnworlds[currWorld].spawnObjs[index].isBoss = true;
	}

	void Update()
	{
		if(startGame)
		{
            // World music follows the black screen: alpha 0 gives volume 0.5, and alpha 1 gives 0.
            worldVariants[currWorld].GetComponent<AudioSource>().volume = 0.5f - gm.bs.c.a/2;
            if (!gm.gameOver)
            {
                for (int ix = 0; ix < spawnworlds[currWorld].spawnObjs.Length; ix++)
                {
                    // Every stage whose range holds the score is processed, so overlapping ranges
                    // spawn together.
                    if ((currScore >= spawnworlds[currWorld].spawnObjs[ix].scoreLine.x) && (currScore < spawnworlds[currWorld].spawnObjs[ix].scoreLine.y))
                    {
                        if (!spawnworlds[currWorld].spawnObjs[ix].isBoss)
                        {
                            for (int iy = 0; iy < spawnworlds[currWorld].spawnObjs[ix].spawnedPrefabs.Length; iy++)
                            {
                                if (spawnworlds[currWorld].spawnObjs[ix].spawnedPrefabs[iy].timerSpawn > 0)
                                    spawnworlds[currWorld].spawnObjs[ix].spawnedPrefabs[iy].timerSpawn -= 1 * Time.deltaTime;
                                else
                                {
                                    CreateObjs(ix, iy);
                                    spawnworlds[currWorld].spawnObjs[ix].spawnedPrefabs[iy].timerSpawn = Random.Range(spawnworlds[currWorld].spawnObjs[ix].spawnedPrefabs[iy].timeSpawn.x, spawnworlds[currWorld].spawnObjs[ix].spawnedPrefabs[iy].timeSpawn.y);
                                }
                            }
                        }
                        // A stage change is detected by name, so adjacent stages sharing a
                        // timeName do not trigger it.
                        if (currstage != spawnworlds[currWorld].spawnObjs[ix].timeName)
                        {
                            // currScore is resynced from the saved run total before the new stage
                            // is recorded.
                            currScore = PlayerPrefs.GetInt("infocurrscore");
                            currStageIndex = ix;
                            currstage = spawnworlds[currWorld].spawnObjs[ix].timeName;
                            float randSpawnBoss = Random.Range(0f, 100f);
                            if (randSpawnBoss <= spawnworlds[currWorld].spawnObjs[ix].bossChance)
                            {
                                SpawnBoss(ix);
                            }
                            else
                                gm.ShowStage(5f);
                        }
                    }
                }
            }
        }
	}
}
