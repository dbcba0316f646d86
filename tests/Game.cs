using System;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// The game as a player starts it: a fresh data folder, the statics as at a first start, the example's scene, and
/// what it prints.
/// </summary>
public sealed class Game : IDisposable
{
    public readonly string dataPath = Path.Combine(Path.GetTempPath(), "lava-tests", Guid.NewGuid().ToString("N"));
    private readonly StringWriter output = new StringWriter();
    private readonly TextWriter console = Console.Out;
    public Scene scene;

    public Game(int seed = 1)
    {
        Environment.SetEnvironmentVariable(Application.DataFolderSetting, dataPath);
        Console.SetOut(output);
        UnityEngine.Random.InitState(seed);
        Start();
    }

    /// <summary>What the game printed since the last call.</summary>
    public string Printed()
    {
        string text = output.ToString();
        output.GetStringBuilder().Clear();
        return text;
    }

    /// <summary>The app closed and started again on the same data.</summary>
    public void Restart()
    {
        scene.Quit();
        Start();
    }

    private void Start()
    {
        Engine.Reset();
        CharactersControl.characters.Clear();
        CharactersControl.charactersControl = null;
        GameControl.gameControl = null;
        ChallengeControl.challengeControl = null;
        GameManager.BOATS_SHOULD_MOVE = true;
        GameManager.BOATS_SHOULD_ACCELERATE = false;
        GameManager.PLAYER_IS_JUMPING = false;
        foreach (string store in new[] { "m_StoreController", "m_StoreExtensionProvider" })
        {
            typeof(PurchaseManager).GetField(store, BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
        }
        scene = Scene.Load();
        scene.Wait(0.1f);
    }

    public T Get<T>() => scene.Get<T>();

    public GameObject[] Pillars() => Engine.Objects.Where(o => o.GetComponent<CubeBehaviour>() != null && o.transform.parent == null)
        .OrderBy(o => o.transform.position.z).ToArray();

    /// <summary>The pillar that many after the player's.</summary>
    public GameObject NextPillar(int ahead = 1)
    {
        GameObject[] pillars = Pillars();
        return pillars[Array.FindIndex(pillars, p => Math.Abs(p.transform.position.z - 18f) < 0.5f) + ahead];
    }

    /// <summary>The colour button of the next pillar.</summary>
    public string NextColor() => NextPillar().name.Replace("Cube", "");

    /// <summary>Jumps on until the condition holds, at most that many times.</summary>
    public void JumpUntil(Func<bool> condition, int most = 200)
    {
        for (int i = 0; i < most && !condition(); i++) Jump(1);
        Assert.True(condition());
    }

    public GameObject NearestBoat() => Engine.Objects.Where(o => o.GetComponent<BoatBehaviour>() != null)
        .OrderBy(o => o.transform.position.z).FirstOrDefault();

    /// <summary>The progress that the game service holds for an achievement.</summary>
    public static double Achievement(string id)
    {
        double progress = -1;
        Social.Active.LoadAchievements(all => progress = all.Single(a => a.id == id).percentCompleted);
        return progress;
    }

    public void Jump(int times)
    {
        for (int i = 0; i < times; i++)
        {
            scene.Press(NextColor());
            scene.Wait(0.2f);
        }
    }

    /// <summary>A wrong colour, then the dead screen slides in.</summary>
    public void Die()
    {
        string wrong = new[] { "Red", "Green", "Blue", "Yellow" }.First(c => c != NextColor());
        scene.Press(wrong);
        scene.Wait(2f);
    }

    public void Dispose()
    {
        Console.SetOut(console);
        Directory.Delete(dataPath, true);
        Assert.Empty(Engine.errors);
    }
}
