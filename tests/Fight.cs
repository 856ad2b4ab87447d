/*
 * Tests drive the fight level through Scenes. Each test clears PlayerPrefs, redirects the console
 * into a buffer, loads a level and clicks by text. It then checks labels, stored money and how
 * often a console line appears. Tests run one at a time because they share the static scene, the
 * prefs and the console.
 */
using System.IO;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each test starts from wiped PlayerPrefs; the stand-ins' console lines are kept in console.
public abstract class SceneTest {
	readonly StringWriter console = new StringWriter();
	protected SceneTest() {
		PlayerPrefs.DeleteAll();
		System.Console.SetOut(console);
	}
	protected static void Load(int level) {
		Application.LoadLevel(level);
		Scenes.Frames();
	}
	protected static void Click(params string[] clicks) {
		foreach (string click in clicks) { Scenes.Click(click); }
	}
	protected static GameObject Find(string name) { return SceneHost.Find(name); }
	protected static string Label(string name) { return Find(name).GetComponent<Text>().text; }
	protected int Lines(string line) { return Regex.Matches(console.ToString(), Regex.Escape(line)).Count; }
}

public class Fight : SceneTest {
	[Fact]
	public void ResultPaysTheRewardOfAWinAndALossThenLoadsTheMenu() {
		PlayerPrefs.SetInt("enemyLvl", 2);
		Load(1);
		Click("win");
		Assert.Equal("Win", Label("FightInfo"));
		Assert.Equal("reward: 70", Label("Reward"));
		Assert.Equal(70, PlayerPrefs.GetInt("money"));
		Assert.Equal(1, Lines("ad: shown now"));
		Assert.Equal(1, Lines("event: Win"));

		// LoadLevel:1 rebuilds the fight, so the loss's reward is added to the 70 already stored.
		Click("Result.LoadLevel:1", "lose");
		Assert.Equal("Lose", Label("FightInfo"));
		// 10 + 3 x 2.5 = 17.5, rounded up.
		Assert.Equal(70 + 18, PlayerPrefs.GetInt("money"));

		Click("Result.LoadLevel:0");
		Assert.Null(UFE.GetPlayer1());
		Assert.Equal(0, Application.loadedLevel);
		Assert.Equal("88", Label("Money"));
	}

	[Fact]
	public void EveryThirdPauseShowsAnAd() {
		Load(1);
		// Two pauses in a row show no ad, so the ad line must first appear on the third.
		Click("show:Pause", "hide:Pause", "show:Pause", "hide:Pause");
		Assert.Equal(0, Lines("ad:"));
		Click("show:Pause");
		Assert.Equal(1, Lines("ad: shown now"));
	}
}
