// The engine's part: builds the menu scene (level 0) and the fight scene (level 1) in code, as the
// engine would load them, with blank placeholders for the art, and drives frames and clicks.
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Frames builds whatever level Application.LoadLevel last recorded and then runs sixty frames.
/// Click turns a text command into an activation or a handler call and then calls Frames again. So
/// a handler that loads a level has that level built within the same click.
/// </summary>
public static class Scenes {
	// The UFE config asset: one for the whole run.
	public static readonly GlobalInfo config = Config();
	/// <summary>
	/// Menu sets this each time level 0 is built, so after a reload it points at the new camera
	/// object. Print in Program reads its position.
	/// </summary>
	public static Transform camera;

	/// <summary>
	/// Only Kai is free, at price 0. Mira costs 200 and Brutus 500. Player 1 starts on Kai and
	/// player 2 on Mira, the first two entries. Each stage's width is a half-span: Harbor, for
	/// example, gets boundaries -14 and 14, while "Slot" gets 0 and 0.
	/// </summary>
	static GlobalInfo Config() {
		CharacterInfo[] characters = {
			Character("Kai", true, 0), Character("Mira", false, 200), Character("Brutus", false, 500)
		};
		return new GlobalInfo {
			characters = characters,
			stages = new[] { Stage("Slot", 0), Stage("Dojo", 10), Stage("Harbor", 14), Stage("Temple", 18) },
			p1CharStorage = characters[0],
			p2CharStorage = characters[1]
		};
	}
	/// <summary>
	/// Every character gets the same stat prices, ten steps from 10 to 100, and 100 life. It also
	/// gets one move set of four attack moves: the first has two light hits and the others one hit
	/// each. Each hit has damageScaling on and damageOnHit left at 0.
	/// </summary>
	static CharacterInfo Character(string name, bool free, int price) {
		GameObject prefab = new GameObject(name);
		FighterManager f = prefab.AddComponent<FighterManager>();
		f.freeAtStart = free;
		f.priceModel = price;
		f.statPrice = new[] { 10, 20, 30, 40, 50, 60, 70, 80, 90, 100 };
		// Slot creates its items as children of the prefab, so the prefab holds Hat0 to Hat2 and
		// Belt0 to Belt2.
		f.customize = new[] { Slot(prefab, "Hat"), Slot(prefab, "Belt") };
		return new CharacterInfo {
			characterName = name, profilePictureSmall = new Texture2D(64, 64), characterPrefab = prefab, lifePoints = 100,
			moves = new[] { new MoveSet { attackMoves = new[] {
				Move(HitStrengh.Light, HitStrengh.Light), Move(HitStrengh.Medium), Move(HitStrengh.Heavy), Move(HitStrengh.Crumple)
			} } }
		};
	}
	/// <summary>
	/// The three items cost 0, 40 and 80. The bought flags start all false, one per item, and no
	/// colour materials are given.
	/// </summary>
	static FighterManager.CustomizeObject Slot(GameObject fighter, string name) {
		return new FighterManager.CustomizeObject {
			customizeOgjectName = name,
			customObjects = Enumerable.Range(0, 3).Select(i => Child(name + i, fighter.transform)).ToArray(),
			customObjectColor = new Material[0],
			customObjectsBought = new bool[3],
			customObjectsPrice = new[] { 0, 40, 80 }
		};
	}
	/// <summary>
	/// One call lists every hit of a move: Move(Light, Light) gives an attack with two light hits.
	/// </summary>
	static AttackMove Move(params HitStrengh[] hits) {
		return new AttackMove { hits = hits.Select(h => new Hit { hitStrength = h, damageScaling = true }).ToArray() };
	}
	static Stage Stage(string name, float width) {
		return new Stage { leftBoundary = -width, rightBoundary = width, screenshot = new Texture2D(128, 72), prefab = new GameObject(name) };
	}

	/// <summary>
	/// An object made here joins the live scene only when its root is among the arrays that Menu or
	/// Fight return, because SceneHost.Load adds each root with its whole tree. The character and
	/// stage prefabs from Config are never returned, so Find never sees them.
	/// </summary>
	static GameObject Child(string name, Transform parent) {
		GameObject g = new GameObject(name);
		g.transform.SetParent(parent);
		return g;
	}
	/// <summary>
	/// The new() constraint is needed because AddComponent demands it.
	/// </summary>
	static T Add<T>(string name, Transform parent) where T : Component, new() {
		return Child(name, parent).AddComponent<T>();
	}
	/// <summary>
	/// Gives a parentless marker that has only a position. Its rotation stays the Transform
	/// default, identity.
	/// </summary>
	static Transform At(string name, float x, float y, float z) {
		Transform t = new GameObject(name).transform;
		t.position = new Vector3(x, y, z);
		return t;
	}
	// A button with its label under it.
	static Button Btn(string name, Transform parent, string label = "") {
		// The label is a Text child named after the button plus "Label", so Show prints the
		// button's line with the label's line nested under it.
		Button b = Add<Button>(name, parent);
		Add<Text>(name + "Label", b.transform).text = label;
		return b;
	}
	// A label under a parent that is shown or hidden with it.
	static Text Price(string name, Transform parent) {
		// Hiding the "Box" parent hides the price text with it. The box is not returned, so
		// callers reach it only through the text's parent.
		return Add<Text>(name, Child(name + "Box", parent).transform);
	}
	static Button Upgrade(string name, Transform parent) {
		Button b = Btn(name, parent);
		// The coin goes under the label, because the button itself has no Text and
		// GetComponentInChildren falls through to its label child.
		Add<Image>(name + "Coin", b.GetComponentInChildren<Text>().transform);
		return b;
	}

	/// <summary>
	/// Wires every UI and scene object into FighterMenuManager's fields. Only the roots in the
	/// returned array enter the scene, so each other object must hang under one of them. "Select"
	/// is not returned, so it stays out of the scene and is reachable only through
	/// buttonSelectFighter.
	/// </summary>
	static GameObject[] Menu() {
		Transform canvas = new GameObject("Canvas").transform;
		GameObject menu = new GameObject("Menu");
		menu.AddComponent<AudioSource>();
		FighterMenuManager m = menu.AddComponent<FighterMenuManager>();
		m.Ufe_Config = config;
		m.haveCustomize = true;
		// The camera starts at the same position as CamPos0.
		camera = At("Camera", 0, 1, -10);
		m.cam = camera;
		m.camPos = new[] { At("CamPos0", 0, 1, -10), At("CamPos1", 3, 1, -6), At("CamPos2", 0, 2, -4) };
		m.persons = new System.Collections.Generic.List<GameObject>();
		m.personsEnemy = new System.Collections.Generic.List<GameObject>();
		m.personPose = At("PlayerPose", -1, 0, 0);
		m.personPoseEnemy = At("EnemyPose", 1, 0, 0);
		m.personPoseEnemy.gameObject.SetActive(false);
		m.moneyText = Add<Text>("Money", canvas);
		// MoneyBg is this component's bg. That is why Program prints MoneyBg as "size x by y"
		// rather than "[image]".
		WidthImageAtText moneyBg = m.moneyText.gameObject.AddComponent<WidthImageAtText>();
		moneyBg.t = m.moneyText;
		moneyBg.bg = Add<Image>("MoneyBg", canvas);
		moneyBg.plusWidth = 20;
		moneyBg.plusHeigh = 10;

		Transform settings = Child("FighterSettings", canvas).transform;
		m.fighterSettingWindow = settings.gameObject;
		m.content = Child("Fighters", settings).transform;
		m.content.gameObject.AddComponent<ToggleGroup>();
		GameObject select = new GameObject("Select");
		select.AddComponent<Toggle>();
		select.AddComponent<SelectFighterButton>().iconFighter = Add<Image>("Icon", select.transform);
		m.buttonSelectFighter = select;
		m.namePlayerSelect = Add<Text>("FighterName", settings);
		m.statsPanel = Child("StatsPanel", settings);
		m.healthBar = Add<Image>("HealthBar", m.statsPanel.transform);
		m.healthMaxBar = Add<Image>("HealthMaxBar", m.statsPanel.transform);
		m.damageBar = Add<Image>("DamageBar", m.statsPanel.transform);
		m.damageMaxBar = Add<Image>("DamageMaxBar", m.statsPanel.transform);
		m.buttonHealthUpgrade = Upgrade("HealthUpgrade", m.statsPanel.transform);
		m.buttonDamageUpgrade = Upgrade("DamageUpgrade", m.statsPanel.transform);
		m.customizePanel = Child("CustomizePanel", settings);
		m.customizePanel.SetActive(false);
		m.customizeModules = new[] { Child("HatModule", m.customizePanel.transform), Child("BeltModule", m.customizePanel.transform) };
		// Each module's names come from replacing "Module": HatModule gives HatButton and
		// HatPrice. The button and price arrays stay index-aligned with customizeModules.
		m.buttonsCustomObject = m.customizeModules.Select(c => Btn(c.name.Replace("Module", "Button"), c.transform)).ToArray();
		m.priceCustomObjectText = m.customizeModules.Select(c => Add<Text>(c.name.Replace("Module", "Price"), c.transform)).ToArray();
		m.lockedInfo = Add<Text>("LockedInfo", settings).gameObject;
		m.lockedInfo.GetComponent<Text>().text = "buy this fighter to customize it";
		m.buttonCastomize = Btn("CustomizeButton", settings, "CUSTOMIZE").gameObject;
		m.buttonFighter = Btn("FighterButton", settings);
		m.modelPrice = Price("FighterPrice", settings);

		Transform location = Child("LocationSelect", canvas).transform;
		m.locationSelectWindow = location.gameObject;
		// The location window starts hidden, and the back button's ShowHide also refers to it.
		location.gameObject.SetActive(false);
		m.namePlayerFight = Add<Text>("PlayerName", location);
		m.nameEnemy = Add<Text>("EnemyName", location);
		m.enemyLevelText = Add<Text>("EnemyLevel", location);
		m.locationsNameText = Add<Text>("LocationName", location);
		m.buttonPreviousLocation = Btn("PreviousLocation", location, "<").gameObject;
		m.buttonNextLocation = Btn("NextLocation", location, ">").gameObject;
		m.buttonLocation = Btn("LocationButton", location);
		m.priceLocation = Price("LocationPrice", location);
		// ff points at the settings window's HealthBar. Because its name ends in "Bar", Program
		// prints MiniHealthBar as a fill amount.
		CopyAmount copy = Add<CopyAmount>("MiniHealthBar", location);
		copy.ff = m.healthBar;
		copy.thisImage = copy.gameObject.AddComponent<Image>();
		m.locBox = new GameObject("Locations").transform;
		// Names, prices and fog colours are index-aligned, three of each: Harbor costs 300 and has
		// the bluish fog.
		m.locationNames = new[] { "Dojo", "Harbor", "Temple" };
		m.locationPrice = new[] { 0, 300, 600 };
		m.fogColor = new[] { new Color(0.8f, 0.8f, 0.7f), new Color(0.4f, 0.5f, 0.7f), new Color(0.7f, 0.4f, 0.3f) };
		m.sounds = new[] { new AudioClip { name = "click" }, new AudioClip { name = "buy" }, new AudioClip { name = "fight" } };

		ShowHide back = canvas.gameObject.AddComponent<ShowHide>();
		back.menu = new[] { location.gameObject };
		back.btn1 = Btn("BackButton", canvas, "BACK").gameObject;

		Cheats cheats = new GameObject("Cheats").AddComponent<Cheats>();
		cheats.buttons = new[] { Btn("AddMoneyButton", cheats.transform, "+500").gameObject, Btn("ResetAllButton", cheats.transform, "RESET").gameObject };

		// Camera, markers, poses, locBox and Cheats are separate roots, so each must be listed
		// here or it stays out of the scene.
		return new[] { canvas.gameObject, menu, camera.gameObject, m.camPos[0].gameObject, m.camPos[1].gameObject, m.camPos[2].gameObject,
			m.personPose.gameObject, m.personPoseEnemy.gameObject, m.locBox.gameObject, cheats.gameObject };
	}

	// The fight is the engine's: only player 1's life, the pause menu and the result screen are here.
	static GameObject[] Fight() {
		// StartGame runs first, so player 1 already has Kai's 100 life. Pause and Result start
		// inactive. Activating them later with "show:Pause", "win" or "lose" runs their OnEnable
		// handlers.
		UFE.StartGame(config);
		GameObject pause = new GameObject("Pause");
		pause.AddComponent<PauseAds>();
		Add<Text>("PauseTitle", pause.transform).text = "PAUSE";
		pause.SetActive(false);
		GameObject result = new GameObject("Result");
		AdsFight ads = result.AddComponent<AdsFight>();
		ads.fightInfo = Add<Text>("FightInfo", result.transform);
		ads.rewardText = Add<Text>("Reward", result.transform);
		Btn("MenuButton", result.transform, "MENU");
		Btn("RematchButton", result.transform, "REMATCH");
		result.SetActive(false);
		return new[] { pause, result };
	}

	/// <summary>Builds the level that a script has loaded, then runs a second of frames.</summary>
	public static void Frames() {
		// The level is built only while isLoadingLevel is set. LoadLevel sets it and
		// SceneHost.Load clears it, so a click that loads nothing only runs frames. Level 0 gives
		// Menu and any other level gives Fight. Sixty frames of 1/60 s make one second of game
		// time.
		if (Application.isLoadingLevel) { SceneHost.Load(Application.loadedLevel == 0 ? Menu() : Fight()); }
		Time.deltaTime = 1f / 60;
		for (int i = 0; i < 60; i++) { SceneHost.Frame(); }
	}

	/// <summary>
	/// One click: "Object.Handler" or "Object.Handler:arg" calls a script's handler as its button does,
	/// "show:Object" and "hide:Object" show or hide it, "win" and "lose" end the fight.
	/// </summary>
	public static void Click(string click) {
		if (click == "win" || click == "lose") {
			// Life is set to 0 before Result is activated, so Result's OnEnable already sees the
			// loss. "win" leaves player 1's life untouched.
			if (click == "lose") { UFE.GetPlayer1().currentLifePoints = 0; }
			Find("Result").SetActive(true);
		} else if (click.StartsWith("show:") || click.StartsWith("hide:")) {
			// Both prefixes are five characters long, so Substring(5) leaves the object's name.
			Find(click.Substring(5)).SetActive(click.StartsWith("show:"));
		} else {
			// "Result.LoadLevel:1" splits into Result, LoadLevel and 1. The third part must parse
			// as an int; without it the handler gets null.
			string[] parts = click.Split('.', ':');
			GameObject target = Find(parts[0]);
			Toggle toggle = target.GetComponent<Toggle>();
			// The toggle is switched on before the handler runs, so the handler sees it on and the
			// others in its group already off.
			if (toggle != null) { toggle.isOn = true; }
			target.SendMessage(parts[1], parts.Length > 2 ? int.Parse(parts[2]) : null);
		}
		Frames();
	}
	static GameObject Find(string name) {
		// Program catches this ArgumentException, prints its message and ends with exit code 1.
		return SceneHost.Find(name) ?? throw new System.ArgumentException("no object named " + name + " in this scene");
	}
}
