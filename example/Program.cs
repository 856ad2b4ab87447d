// The start: loads the menu scene, takes each argument as a click, and after each prints what the
// screen shows. The ad, analytics and sound lines come between, as the stand-ins write them.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

Console.WriteLine("== start");
Application.LoadLevel(0);
Scenes.Frames();
Print();
foreach (string click in args) {
	Console.WriteLine("== " + click);
	try {
		Scenes.Click(click);
	} catch (ArgumentException e) {
		Console.WriteLine(e.Message);
		return 1;
	}
	Print();
}
// The engine saves PlayerPrefs when the game quits.
PlayerPrefs.Save();
return 0;

static void Print() {
	List<Image> sized = SceneHost.live.Select(g => g.GetComponent<WidthImageAtText>()).Where(w => w != null).Select(w => w.bg).ToList();
	foreach (GameObject root in SceneHost.live.Where(g => g.transform.parent == null && g.activeSelf).ToList()) { Show(root, "", sized); }
	if (UFE.GetPlayer1() != null) { Console.WriteLine("Fight: player 1 life " + UFE.GetPlayer1().currentLifePoints); }
	if (Application.loadedLevel == 0) {
		Console.WriteLine("Camera: " + Scenes.camera.position);
		Console.WriteLine("Fog: " + RenderSettings.fogColor);
	}
}

// A line an element that is visible: labels, bars, sized images, buttons, toggles and fighters with
// their parts; plain models are named on their parent's line.
static void Show(GameObject g, string indent, List<Image> sized) {
	// A fighter's parts are named on its own line.
	bool fighter = g.GetComponent<FighterManager>() != null;
	List<GameObject> children = g.transform.Cast<Transform>().Select(t => t.gameObject).Where(c => c.activeSelf && !fighter).ToList();
	List<GameObject> models = children.Where(c => Describe(c, sized) == "" && !c.transform.Cast<Transform>().Any()).ToList();
	string line = Describe(g, sized) + (models.Count > 0 ? " " + string.Join(" ", models.Select(c => c.name)) : "");
	if (line != "" || children.Count > 0) { Console.WriteLine(indent + g.name + ":" + line); }
	foreach (GameObject child in children.Except(models)) { Show(child, indent + "  ", sized); }
}

static string Describe(GameObject g, List<Image> sized) {
	string shown = "";
	Text text = g.GetComponent<Text>();
	Image image = g.GetComponent<Image>();
	Button button = g.GetComponent<Button>();
	Toggle toggle = g.GetComponent<Toggle>();
	FighterManager fighter = g.GetComponent<FighterManager>();
	if (text != null) { shown += " \"" + text.text + "\""; }
	if (image != null && image.enabled) {
		Vector2 size = ((RectTransform)g.transform).sizeDelta;
		shown += g.name.EndsWith("Bar") ? " fill " + image.fillAmount.ToString("0.##") : sized.Contains(image) ? " size " + size.x + " x " + size.y : " [image]";
	}
	if (button != null) { shown += button.interactable ? " [button]" : " [button, disabled]"; }
	if (toggle != null) { shown += toggle.isOn ? " [on]" : " [off]"; }
	if (fighter != null) {
		shown += " \"" + fighter.nameModel + "\" wearing " + string.Join(" ", g.transform.Cast<Transform>().Where(p => p.gameObject.activeSelf).Select(p => p.name));
	}
	return shown;
}
