using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each test starts the game as the start does, on a new player's machine, and plays it through the example's scenes.
public abstract class PlayTest
{
    protected PlayTest()
    {
        // Every test starts from empty prefs and no input, on a 1080×1920 portrait Windows player.
        PlayerPrefs.DeleteAll();
        Input.keys.Clear();
        Input.touches.Clear();
        Screen.width = 1080;
        Screen.height = 1920;
        Application.platform = RuntimePlatform.WindowsPlayer;
        Program.Start();
        // The 0.6 s wait lets the start finish before anything is asserted.
        Program.Wait(0.6f);
    }

    protected static List<string> Labels => Host.ScreenText();
    protected static T Find<T>() => Program.Find<T>();
    protected static GameObject[] Live(string name) => Host.objects.Where(go => go.activeSelf && go.name == name).ToArray();
    protected static Player Bird => Find<Player>();
    protected static Generator Gen => Find<Generator>();

    protected static void Reload(int scene)
    {
        Host.Load(scene);
        Program.Wait(0.6f);
    }

    // plays from the menu, with the generator's own spawning kept off unless wanted
    protected static GameManager Play(bool spawning = false)
    {
        Program.Click("home", "play");
        Program.Wait(0.5f);
        // Unless spawning is wanted, every stage prefab gets a chance of −1 to keep the
        // generator's own spawning off.
        foreach (Generator.SpawnWorld w in Gen.spawnworlds)
            foreach (Generator.SpawnWorld.SpawnObj stage in w.spawnObjs)
                for (int i = 0; i < stage.spawnedPrefabs.Length && !spawning; i++)
                    stage.spawnedPrefabs[i].spawnChance = -1;
        return Find<GameManager>();
    }

    // a finger down and up at x, y from the screen's bottom left
    protected static void Touch(float x, float y)
    {
        // Each phase lasts one 1/60 s frame. Clearing the list between them means each phase is
        // seen on only one frame.
        foreach (TouchPhase phase in new[] { TouchPhase.Began, TouchPhase.Ended })
        {
            Input.touches.Add(new Touch { position = new Vector2(x, y), phase = phase });
            Program.Wait(1f / 60);
            Input.touches.Clear();
        }
    }

    // a prefab of the scene copied as the code copies it
    protected static GameObject Spawn(string prefab, float x, float y) =>
        Object.Instantiate(Host.objects.First(go => !go.activeSelf && go.name == prefab).transform, new Vector3(x, y, 1), Quaternion.identity).gameObject;
}
