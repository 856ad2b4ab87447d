/*
 * Drives the fighter menu scene through named button presses and checks the resulting state:
 * money, saved PlayerPrefs keys, visible models, labels and the config the fight scene reads. Each
 * test starts from a fresh Load(0) and reaches the menu only through Click calls and direct field
 * writes. Prices can be read off the arithmetic: the money cheat adds 500, Mira costs 200,
 * location 1 costs 300, the first hat part costs 40, and a health upgrade costs 10 times the next
 * level. Log lines counted by Lines check side effects such as ads, analytics events and sounds.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class Menu : SceneTest {
	static FighterMenuManager M { get { return FighterMenuManager.Instance; } }
	static GlobalInfo Config { get { return Scenes.config; } }
	/// <summary>
	/// Returns the FighterManager on the player-side model at index i of the menu's persons list,
	/// not the enemy copies in personsEnemy.
	/// </summary>
	static FighterManager Fighter(int i) { return M.persons[i].GetComponent<FighterManager>(); }
	/// <summary>
	/// Reads damage only from move set 0, so move is the attack slot and hit is the index within
	/// that attack.
	/// </summary>
	static float Damage(int character, int move, int hit) { return Config.characters[character].moves[0].attackMoves[move].hits[hit].damageOnHit; }

	/// <summary>
	/// xUnit builds a new instance for every Fact, so each test starts by loading scene 0 again.
	/// </summary>
	public Menu() { Load(0); }

	[Fact]
	public void OpeningBuildsTheMenuFromTheConfigAndFirstStartProgress() {
		Toggle[] toggles = M.content.Cast<Transform>().Select(t => t.GetComponent<Toggle>()).ToArray();
		Assert.Equal(new[] { true, false, false }, toggles.Select(t => t.isOn));
		Assert.All(toggles, t => Assert.Same(M.content.GetComponent<ToggleGroup>(), t.group));
		Assert.Same(Config.characters[1].profilePictureSmall, toggles[1].GetComponent<SelectFighterButton>().iconFighter.sprite.texture);
		Assert.Equal(3, M.personsEnemy.Count);
		// The enemy copies must own their own custom parts; sharing a part with the player's model
		// would let one side's hat change the other's.
		Assert.NotSame(Fighter(1).customize[0].customObjects[0], M.personsEnemy[1].GetComponent<FighterManager>().customize[0].customObjects[0]);
		Assert.Equal(new[] { true, false, false }, M.personsBought);
		Assert.Equal(new[] { true, false, false }, M.locationBought);
		Assert.Equal(0, M.money);
		Assert.True(M.persons[0].activeSelf);
		Assert.True(M.locationModels[0].activeSelf);
		// No AddMoneyButton exists after opening, so money can come only from the Cheats.AddMoney
		// press.
		Assert.Null(Find("AddMoneyButton"));
		Assert.Equal(100, Config.characters[0].lifePoints);
	}

	[Fact]
	public void PreviewShowsTheFighterPriceAndLockedNotice() {
		Click("SelectFighter_2_Brutus.SelectFigter");
		Assert.Equal("Brutus", Label("FighterName"));
		Assert.False(M.persons[0].activeSelf);
		Assert.True(M.persons[2].activeSelf);
		Assert.Equal("BUY", Label("FighterButtonLabel"));
		Assert.Equal("500", Label("FighterPrice"));
		Click("hide:StatsPanel");
		Assert.True(M.lockedInfo.activeSelf);
		Assert.False(M.customizePanel.activeSelf);
	}

	[Fact]
	public void BuyingAFighterTakesItsPriceOnlyWhenMoneySuffices() {
		// The cheat gives 500 and Mira costs 200, leaving 300; the purchase is saved under
		// personsBought plus the index.
		Click("Cheats.AddMoney", "SelectFighter_1_Mira.SelectFigter", "Menu.BuyOrSelectModel");
		Assert.Equal(300, M.money);
		Assert.Equal(1, PlayerPrefs.GetInt("personsBought1"));
		Assert.Equal("PLAY", Label("FighterButtonLabel"));
		Assert.Equal(1, Lines("ad: shown after 4.5 s"));
		Assert.Equal(1, Lines("event: Buy Fighter = 1"));

		// Brutus costs 500 and only 300 is left, so the purchase is refused with no change.
		Click("SelectFighter_2_Brutus.SelectFigter", "Menu.BuyOrSelectModel");
		Assert.Equal(300, M.money);
		Assert.False(M.personsBought[2]);
	}

	[Fact]
	public void PlayingDrawsAnotherFighterAsTheEnemyWithItsNameAndParts() {
		Click("Menu.BuyOrSelectModel");
		Assert.False(M.fighterSettingWindow.activeSelf);
		Assert.True(M.locationSelectWindow.activeSelf);
		int e = M.enemyId;
		FighterManager.CustomizeObject hat = M.personsEnemy[e].GetComponent<FighterManager>().customize[0];
		Assert.Equal(Config.characters[e].characterName, Label("EnemyName"));
		Assert.Equal(Label("EnemyName"), PlayerPrefs.GetString("EnemyName"));
		Assert.True(M.personsEnemy[e].activeInHierarchy);
		Assert.True(hat.customObjects[hat.idObject].activeSelf);
		Assert.Equal(hat.idObject, PlayerPrefs.GetInt("enemy" + e + "Hat"));
		Assert.Same(Config.characters[e], Config.p2CharStorage);
		Assert.Same(Config.characters[0], Config.p1CharStorage);
		// The draw is random, so it is repeated 30 times to make sure the player's fighter 0 is
		// never chosen as the enemy.
		for (int i = 0; i < 30; i++) {
			M.GenerateEnemy();
			Assert.NotEqual(0, M.enemyId);
		}
	}

	[Fact]
	public void UpgradesTakeTheLevelsPriceAndWriteLifeAndDamage() {
		// Levels 1 and 2 cost 10 and 20, so 470 remains; fill is level over 10, and life rises by
		// 15 per level from 100.
		Click("Cheats.AddMoney", "Menu.UpgradeStat:0", "Menu.UpgradeStat:0");
		Assert.Equal(500 - 10 - 20, M.money);
		Assert.Equal(2, PlayerPrefs.GetInt("healthLvl0"));
		Assert.Equal(0.2f, M.healthBar.fillAmount);
		Assert.Equal("30", Label("HealthUpgradeLabel"));
		Assert.Equal(130, Config.characters[0].lifePoints);
		// Neither of the first two upgrades shows an ad.
		Assert.Equal(0, Lines("ad:"));

		Click("Menu.UpgradeStat:1", "Menu.UpgradeStat:1", "Menu.UpgradeStat:1", "Menu.UpgradeStat:1");
		Assert.Equal(4, Fighter(0).damageLvl);
		// Medium 10 + 10 x 4 / 10; every hit of a move takes the first hit's strength.
		Assert.Equal(14, Damage(0, 1, 0));
		// The light move's second hit is also checked, so the rule covers hits after the first.
		Assert.Equal(7, Damage(0, 0, 1));
		Assert.False(Config.characters[0].moves[0].attackMoves[1].hits[0].damageScaling);
		Assert.Equal(2, Lines("ad: shown after"));
	}

	[Fact]
	public void UpgradesDoNothingAtTheTopWithoutMoneyOrForAFighterNotOwned() {
		// Level 10 is the top for both stats, so the upgrades below must leave money and levels
		// unchanged.
		Fighter(0).healthLvl = Fighter(0).damageLvl = 10;
		M.money = 1000;
		Click("Menu.UpgradeStat:0", "Menu.UpgradeStat:1");
		Assert.Equal(1000, M.money);
		Assert.Equal(10, Fighter(0).healthLvl);
		Assert.Equal(10, Fighter(0).damageLvl);
		Assert.Equal("MAX", Label("HealthUpgradeLabel"));
		Assert.False(M.buttonDamageUpgrade.interactable);
		Assert.False(Find("HealthUpgradeCoin").GetComponent<Image>().enabled);

		// Five coins is below the level 1 price of 10, so the health upgrade is refused.
		M.money = 5;
		Fighter(0).healthLvl = 0;
		Click("Menu.UpgradeStat:0");
		Assert.Equal(0, Fighter(0).healthLvl);

		M.money = 1000;
		// Fighter 1 is not owned, so upgrading it is refused even with enough money.
		Click("Menu.ChangeFighter:1", "Menu.UpgradeStat:0");
		Assert.Equal(0, Fighter(1).healthLvl);
		Assert.Equal(1000, M.money);
	}

	[Fact]
	public void CustomizingCyclesBuysAndSelectsParts() {
		FighterManager.CustomizeObject hat = Fighter(0).customize[0];
		Click("Cheats.AddMoney", "hide:StatsPanel");
		Assert.True(M.customizePanel.activeSelf);
		Assert.Equal("SELECTED", Label("HatButtonLabel"));
		Click("Menu.ChangeCustomizeObject:0");
		Assert.True(hat.customObjects[1].activeSelf);
		Assert.False(hat.customObjects[0].activeSelf);
		Assert.Equal("BUY", Label("HatButtonLabel"));
		Assert.Equal("40", Label("HatPrice"));

		Click("Menu.BuyOrSelectCustomizeObject:0");
		Assert.Equal(460, M.money);
		Assert.Equal("SELECTED", Label("HatButtonLabel"));
		// 0Hat holds fighter 0's chosen hat index and 0Hat1 marks part 1 as bought.
		Assert.Equal(1, PlayerPrefs.GetInt("0Hat"));
		Assert.Equal(1, PlayerPrefs.GetInt("0Hat1"));

		// Two more steps from part 1 wrap back to part 0, which is owned, so selecting it costs
		// nothing and only rewrites 0Hat.
		Click("Menu.ChangeCustomizeObject:0", "Menu.ChangeCustomizeObject:0");
		Assert.Equal(0, hat.idObjectSelected);
		Assert.Equal("SELECT", Label("HatButtonLabel"));
		Click("Menu.BuyOrSelectCustomizeObject:0");
		Assert.Equal(0, PlayerPrefs.GetInt("0Hat"));
		Assert.Equal(460, M.money);
	}

	[Fact]
	public void LocationsWrapAndShowArrowsOnlyWhereNoWrap() {
		Click("Menu.BuyOrSelectModel");
		Assert.Equal("SELECT", Label("LocationButtonLabel"));
		Assert.True(M.buttonNextLocation.activeSelf);
		Assert.False(M.buttonPreviousLocation.activeSelf);

		// Stepping back from location 0 wraps to the last one, index 2, whose fog colour is copied
		// into RenderSettings.
		Click("Menu.ChangeLocation:-1");
		Assert.Equal("Temple", Label("LocationName"));
		Assert.True(M.locationModels[2].activeSelf);
		Assert.Equal(M.fogColor[2], RenderSettings.fogColor);
		Assert.Equal("BUY", Label("LocationButtonLabel"));
		Assert.Equal("600", Label("LocationPrice"));
		// Arrows hide only at the ends: Next at the last index, Previous at the first.
		Assert.False(M.buttonNextLocation.activeSelf);
		Assert.True(M.buttonPreviousLocation.activeSelf);

		Click("Menu.ChangeLocation:1", "Menu.ChangeLocation:1");
		Assert.Equal("Harbor", Label("LocationName"));
		Assert.True(M.buttonNextLocation.activeSelf);
		Assert.True(M.buttonPreviousLocation.activeSelf);

		// With a single location both ends coincide, so both arrows hide.
		M.locationModels = new[] { M.locationModels[0] };
		Click("Menu.ChangeLocation:-1");
		Assert.False(M.buttonNextLocation.activeSelf);
		Assert.False(M.buttonPreviousLocation.activeSelf);
	}

	[Fact]
	public void BuyingALocationThenSelectingItStartsTheFight() {
		// The first press buys location 1 for 300, leaving 200, and stays in scene 0; only the
		// second press starts the fight.
		Click("Cheats.AddMoney", "Menu.BuyOrSelectModel", "Menu.ChangeLocation:1", "Menu.ChangeEnemyLevel:1", "Menu.BuyOrSelectLocation");
		Assert.Equal(200, M.money);
		Assert.Equal(1, PlayerPrefs.GetInt("locationBought1"));
		Assert.Equal(1, Lines("ad: shown after"));
		Assert.Equal(0, Application.loadedLevel);

		// The chosen stage is read before the second press, since selecting it copies its prefab,
		// screenshot and boundaries into stages[0].
		Stage chosen = Config.stages[2];
		Click("Menu.BuyOrSelectLocation");
		Assert.Equal(1, Application.loadedLevel);
		Assert.Equal(1, PlayerPrefs.GetInt("enemyLvl"));
		Assert.Same(chosen, Config.selectedStage);
		Assert.Same(chosen.prefab, Config.stages[0].prefab);
		Assert.Same(chosen.screenshot, Config.stages[0].screenshot);
		Assert.Equal(chosen.leftBoundary, Config.stages[0].leftBoundary);
		Assert.Equal(chosen.rightBoundary, Config.stages[0].rightBoundary);
		Assert.NotNull(Find("Result"));
	}

	[Fact]
	public void EnemyLevelWrapsAndSetsTheEnemysLifeAndDamage() {
		// Stepping back from level 0 wraps to the top level, 10; the enemy is drawn again so the
		// new level applies.
		Click("Menu.ChangeEnemyLevel:-1", "Menu.GenerateEnemy");
		Assert.Equal("enemy lvl: 10", Label("EnemyLevel"));
		Assert.Equal(205, Config.characters[M.enemyId].lifePoints);

		// Stepping forward from 10 wraps back to 0, so three more steps give level 3.
		Click("Menu.ChangeEnemyLevel:1");
		Assert.Equal(0, M.enemyLevel);
		Click("Menu.ChangeEnemyLevel:1", "Menu.ChangeEnemyLevel:1", "Menu.ChangeEnemyLevel:1", "Menu.GenerateEnemy");
		// Heavy: 90% of 15, plus 2 x 3.
		Assert.Equal(19.5f, Damage(M.enemyId, 2, 0), 3);
	}

	[Fact]
	public void CameraEasesToThePosition() {
		// Starting at x 0, one frame eases the camera 4/60 of the way toward x 3; further frames
		// bring it almost to 3.
		M.ChangeCamPos(1);
		UnityEngine.SceneManagement.SceneHost.Frame();
		Assert.Equal(3 * 4 / 60f, M.cam.position.x, 3);
		Scenes.Frames();
		Assert.InRange(M.cam.position.x, 2.9f, 3f);
	}

	[Fact]
	public void SoundPlaysTheClip() {
		// Sound index 2 plays the clip logged as fight.
		Click("Menu.PlayerSound:2");
		Assert.Equal(1, Lines("sound: fight"));
	}

	[Fact]
	public void ProgressComesBackWhenTheMenuIsLoadedAgain() {
		// Two cheats give 1000; buying Mira, one health level, hat part 1 and location 1 spend
		// 200, 10, 40 and 300.
		Click("Cheats.AddMoney", "Cheats.AddMoney", "SelectFighter_1_Mira.SelectFigter", "Menu.BuyOrSelectModel", "Menu.UpgradeStat:0",
			"Menu.ChangeCustomizeObject:0", "Menu.BuyOrSelectCustomizeObject:0", "Menu.BuyOrSelectModel", "Menu.ChangeLocation:1", "Menu.BuyOrSelectLocation");
		// Reloading the scene rebuilds the menu, so every value checked below must come back from
		// PlayerPrefs.
		Load(0);
		Assert.Equal(1000 - 200 - 10 - 40 - 300, M.money);
		Assert.Equal(1, M.idModel);
		Assert.True(M.persons[1].activeSelf);
		Assert.True(M.content.Cast<Transform>().ElementAt(1).GetComponent<Toggle>().isOn);
		Assert.Equal(new[] { true, true, false }, M.personsBought);
		Assert.Equal(1, Fighter(1).healthLvl);
		Assert.Equal(1, Fighter(1).customize[0].idObject);
		Assert.True(Fighter(1).customize[0].customObjectsBought[1]);
		Assert.True(M.locationBought[1]);
		Assert.True(M.locationModels[1].activeSelf);
	}

	[Fact]
	public void CheatsAddMoneyAndResetEverything() {
		Click("Cheats.AddMoney", "SelectFighter_1_Mira.SelectFigter", "Menu.BuyOrSelectModel");
		// The balance is saved under the money key right after the purchase.
		Assert.Equal(300, PlayerPrefs.GetInt("money"));
		// ResetAll clears both the live fields and the saved keys, returning to the first start
		// state.
		Click("Cheats.ResetAll");
		Assert.Equal(0, M.money);
		Assert.Equal(0, M.idModel);
		Assert.Equal(new[] { true, false, false }, M.personsBought);
		Assert.Equal(0, PlayerPrefs.GetInt("personsBought1"));
	}

	[Fact]
	public void BackButtonMirroredBarAndSizedBackgroundFollowTheirSources() {
		Assert.False(Find("BackButton").activeSelf);
		Click("Cheats.AddMoney", "Menu.BuyOrSelectModel", "Menu.UpgradeStat:0");
		Assert.True(Find("BackButton").activeSelf);
		// The mini bar mirrors the health level 1 fill of 0.1.
		Assert.Equal(0.1f, Find("MiniHealthBar").GetComponent<Image>().fillAmount);
		// "490" is 30 by 20, plus 20 by 10.
		Assert.Equal(50, ((RectTransform)Find("MoneyBg").transform).sizeDelta.x);
		Assert.Equal(30, ((RectTransform)Find("MoneyBg").transform).sizeDelta.y);
		// Hiding the location window hides the back button with it.
		Click("hide:LocationSelect");
		Assert.False(Find("BackButton").activeSelf);
	}

	[Fact]
	public void DisableAllEnemyesHidesThem() {
		Click("Menu.BuyOrSelectModel", "Menu.DisableAllEnemyes");
		Assert.All(M.personsEnemy, e => Assert.False(e.activeSelf));
	}

	[Fact]
	public void FighterManagerTakesItsSideFromItsParentOutsideLevelZero() {
		// Different hat indexes for the player key and the enemy key show which key Load read.
		PlayerPrefs.SetInt("1Hat", 2);
		PlayerPrefs.SetInt("enemy1Hat", 1);
		FighterManager f = Fighter(1);
		GameObject side = new GameObject("Player2");
		f.transform.SetParent(side.transform);
		// Outside scene 0 the side comes from the parent's name: Player2 makes an enemy that reads
		// enemy1Hat, Player1 a player that reads 1Hat.
		Application.loadedLevel = 1;
		f.Load();
		Assert.False(f.isPlayer);
		Assert.Equal(1, f.customize[0].idObject);
		side.name = "Player1";
		f.Load();
		// The level is set back to 0 before the assertions.
		Application.loadedLevel = 0;
		Assert.True(f.isPlayer);
		Assert.Equal(2, f.customize[0].idObject);
	}
}
