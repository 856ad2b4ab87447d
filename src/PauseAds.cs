/*
 * Counts enables in prefs; on every third one it resets the count to zero and calls ShowNow.
 */
using UnityEngine;

public class PauseAds : MonoBehaviour {
	void OnEnable(){
		PlayerPrefs.SetInt("pauseCount",PlayerPrefs.GetInt("pauseCount")+1);
		if(PlayerPrefs.GetInt("pauseCount")==3){
			PlayerPrefs.SetInt("pauseCount",0);
			GBNHZshow.Instance.ShowNow ();
		}
	}
}
