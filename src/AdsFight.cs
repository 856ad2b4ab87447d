/*
 * After a fight, labels it Win or Lose from player 1's life points and adds a reward scaled by
 * enemy level to the saved money.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class AdsFight : MonoBehaviour {
	public Text fightInfo;
	public Text rewardText;
	int reward;
	void Start () {
		GBNHZshow.Instance.ShowNow();
		if(UFE.GetPlayer1().currentLifePoints<=0){
			fightInfo.text="Lose";
			// A missing enemyLvl reads as 0, so a loss gives ceil(12.5)=13 and a win gives 50.
			reward= Mathf.CeilToInt(10+((PlayerPrefs.GetInt("enemyLvl")+1)*2.5f));
		}else{
			fightInfo.text="Win";
			reward= 40+((PlayerPrefs.GetInt("enemyLvl")+1)*10);
		}
		
		rewardText.text="reward: "+reward;
		PlayerPrefs.SetInt("money", PlayerPrefs.GetInt("money")+reward);
		LANRIDORFlurry.Instance.pSetEventStr(fightInfo.text);
	}

	public void LoadLevel(int id){
		UFE.EndGame();
		Application.LoadLevel(id);
	}
}
