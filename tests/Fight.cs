using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each test starts from wiped PlayerPrefs; the stand-ins' console lines are kept in console.
public abstract class SceneTest {
	protected readonly StringWriter console = new StringWriter();
	protected SceneTest() {
		PlayerPrefs.DeleteAll();
		System.Console.SetOut(console);
	}
	protected static void Load(int level) {
		Application.LoadLevel(level);
		Scenes.Frames();
	}
	protected static string Label(string name) { return UnityEngine.SceneManagement.SceneHost.Find(name).GetComponent<UnityEngine.UI.Text>().text; }
}

public class Fight : SceneTest {
	[Fact]
	public void ResultPaysTheRewardOfAWinAndALoss() {
		PlayerPrefs.SetInt("enemyLvl", 2);
		Load(1);
		Scenes.Click("win");
		Assert.Equal("Win", Label("FightInfo"));
		Assert.Equal("reward: 70", Label("Reward"));
		Assert.Equal(70, PlayerPrefs.GetInt("money"));
		Assert.Contains("ad: shown now", console.ToString());
		Assert.Contains("event: Win", console.ToString());

		Load(1);
		Scenes.Click("lose");
		Assert.Equal("Lose", Label("FightInfo"));
		// 10 + 3 x 2.5 = 17.5, rounded up.
		Assert.Equal(70 + 18, PlayerPrefs.GetInt("money"));
	}
}
