/*
 * Menu helpers that add 500 money or wipe all saved prefs and then resync the menu manager; the
 * listed buttons are destroyed on Awake.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
public class Cheats : MonoBehaviour {
	public GameObject[] buttons;
	void Awake () {
		foreach(GameObject button in buttons){
			Destroy(button);
		}
	}
	public void AddMoney(){
		FindObjectOfType<FighterMenuManager>().money=FindObjectOfType<FighterMenuManager>().money+500;
		FindObjectOfType<FighterMenuManager>().Save();
	}
	public void ResetAll(){
		PlayerPrefs.DeleteAll();
		PlayerPrefs.Save();
		FindObjectOfType<FighterMenuManager>().Load();
	}
}
