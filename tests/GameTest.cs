using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Starts the game afresh, as the example does, on empty PlayerPrefs; fails a test whose run logs
/// an error.
/// </summary>
public abstract class GameTest : IDisposable
{
	protected readonly List<string> log = new List<string>();

	protected GameTest()
	{
		Restart(null);
	}

	/// <summary>A new start of the game, on the prefs saved in the file (none: empty prefs).</summary>
	protected void Restart(string prefsFile)
	{
		PlayerPrefs.Open(prefsFile);
		typeof(StaticManager).GetField("ins", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
		StaticManager.myIAP = null;
		StaticManager.currentMapIndex = 0;
		WeaponManager.currentIndexWeapon = 0;
		CNMouseLook.fireRateValue = 0;
		Time.timeScale = 1;
		Screen.width = 800;
		Screen.height = 480;
		Store.answersPaid = false;
		UnityEngine.Random.InitState(1);
		Engine.log = log.Add;
		Program.Start();
	}

	public void Dispose()
	{
		Assert.DoesNotContain(log, l => l.StartsWith("ERROR"));
	}

	protected static void Do(params string[] commands)
	{
		foreach (string c in commands) Program.Command(c);
	}

	/// <summary>Picks map 1 and the level on the screens, then plays from the shop.</summary>
	protected static void ToLevel(int level = 1)
	{
		PlayerPrefs.SetInt("levelPass0", level);
		Do("call play", "call race", "wait 0.1", "click Button " + (level - 1), "call play", "wait 0.1");
	}

	protected static Transform At(string path)
	{
		string[] names = path.Split('/');
		return names.Skip(1).Aggregate(GameObject.Find(names[0]).transform, (t, n) => t.Find(n));
	}

	protected static T Script<T>() where T : MonoBehaviour
	{
		return Engine.objects.SelectMany(g => g.GetComponents<T>()).First();
	}

	protected static Transform Player { get { return GameObject.FindWithTag("Player").transform; } }

	protected static void StopSpawning() { Script<SpawEnemy>().enabled = false; }

	/// <summary>An enemy straight ahead of the player; one that stays put has no agent.</summary>
	protected static GameObject Enemy(float x, float z, bool stays = true)
	{
		GameObject e = UnityEngine.Object.Instantiate(Script<SpawEnemy>().objectGen1, new Vector3(x, 1, z), Quaternion.identity);
		e.GetComponent<UnityEngine.AI.NavMeshAgent>().enabled = !stays;
		return e;
	}

	protected int Count(string line) { return log.Count(l => l == line); }

	protected static string Text(string path) { return At(path).GetComponent<Text>().text; }
	protected static bool Shown(string path) { return At(path).gameObject.activeInHierarchy; }
}
