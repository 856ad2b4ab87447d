/*
 * Keeps one fighter's stat levels and cosmetic slots in step with PlayerPrefs. Load takes the name
 * from the menu manager's config and picks player or enemy keys. It then reads the levels, each
 * slot's selection and bought flags, and activates each slot's chosen object. SaveCustomize writes
 * the slot data back under the same keys.
 */
using UnityEngine;

public class FighterManager : MonoBehaviour {
	public string nameModel;
	public int idFighterModel;
	public bool freeAtStart;
	public bool isPlayer;
	public int priceModel;
	public CustomizeObject[] customize;
	public int healthLvl;
	public int healthLvlMax=10;
	public int damageLvl;
	public int damageLvlMax=10;
	public int[] statPrice=new int[10];
	public bool haveColorCustomize;
	public int idColor;

	/// <summary>
	/// One cosmetic slot: idObject indexes customObjects, and customObjectsBought[k] records
	/// whether entry k is bought.
	/// </summary>
	[System.Serializable]
	public class CustomizeObject{
		public string customizeOgjectName;
		public bool isExist;
		public int idObject;
		public int idObjectSelected;
		public GameObject[] customObjects;
		public Material[] customObjectColor;
		public bool[] customObjectsBought;
		public int[] customObjectsPrice;
	}
	public void Load () {
		nameModel=FighterMenuManager.Instance.Ufe_Config.characters[idFighterModel].characterName;
		// Outside scene 0, the parent's name decides the role. Any other parent name keeps the
		// inspector value of isPlayer, and a parent must exist.
		if(Application.loadedLevel!=0){
			if(transform.parent.name=="Player1"){
				isPlayer=true;
			}
			if(transform.parent.name=="Player2"){
				isPlayer=false;
			}
		}


		if(isPlayer==true){
		//stat
			healthLvl=PlayerPrefs.GetInt("healthLvl"+idFighterModel,healthLvl);
			damageLvl=PlayerPrefs.GetInt("damageLvl"+idFighterModel,damageLvl);
		//customizeGo item
			for(int l=0;l<customize.Length;l++){//customize
				if(customize[l].customObjects.Length>0){//if exist
										customize[l].isExist=true;
					// Keys are the id followed by the slot name: id 2 with slot Hat gives 2Hat,
					// with bought flags 2Hat0 and 2Hat1. A missing key selects index 0, and the
					// stored index must lie within customObjects.
					customize[l].idObjectSelected=customize[l].idObject=PlayerPrefs.GetInt(idFighterModel+customize[l].customizeOgjectName);
					for(int k=0;k<customize[l].customObjectsBought.Length;k++){//bought
						// Any nonzero stored value counts as bought. After the loop, entry 0 is
						// forced to bought, so the default choice is always owned.
						if(PlayerPrefs.GetInt(idFighterModel+customize[l].customizeOgjectName+k)==0){customize[l].customObjectsBought[k]=false;}else{customize[l].customObjectsBought[k]=true;}
					}customize[l].customObjectsBought[0]=true;
					//set selected gameobject
					foreach(GameObject obj in customize[l].customObjects){
						obj.SetActive(false);
					}
					customize[l].customObjects[customize[l].idObject].SetActive(true);
				}else{customize[l].isExist=false;}
			}
		}else{
		//customizeGo item
			for(int l=0;l<customize.Length;l++){//customize
				if(customize[l].customObjects.Length>0){//if exist
					customize[l].isExist=true;
					// Enemy keys use the same layout prefixed with enemy, such as enemy2Hat, so
					// they stay apart from the player's keys.
					customize[l].idObjectSelected=customize[l].idObject=PlayerPrefs.GetInt("enemy"+idFighterModel+customize[l].customizeOgjectName);
					for(int k=0;k<customize[l].customObjectsBought.Length;k++){//bought
						if(PlayerPrefs.GetInt("enemy"+idFighterModel+customize[l].customizeOgjectName+k)==0){customize[l].customObjectsBought[k]=false;}else{customize[l].customObjectsBought[k]=true;}
					}customize[l].customObjectsBought[0]=true;
					//set selected gameobject
					foreach(GameObject obj in customize[l].customObjects){
						obj.SetActive(false);
					}
					customize[l].customObjects[customize[l].idObject].SetActive(true);
				}else{customize[l].isExist=false;}
			}
		}
	}
	public void SaveCustomize () {
		if(isPlayer==true){
			//customizeGo item
			for(int l=0;l<customize.Length;l++){//customize
				// Only slots that Load found non-empty are written, and stat levels are not saved
				// here.
				if(customize[l].isExist==true){//if exist
					PlayerPrefs.SetInt(idFighterModel+customize[l].customizeOgjectName,customize[l].idObject);
					for(int k=0;k<customize[l].customObjectsBought.Length;k++){//bought
						if(customize[l].customObjectsBought[k]==false){PlayerPrefs.SetInt(idFighterModel+customize[l].customizeOgjectName+k,0);}else{PlayerPrefs.SetInt(idFighterModel+customize[l].customizeOgjectName+k,1);}
					}
				}
			}
		}else{
		//customizeGo item
			for(int l=0;l<customize.Length;l++){//customize
				if(customize[l].isExist==true){//if exist
					PlayerPrefs.SetInt("enemy"+idFighterModel+customize[l].customizeOgjectName,customize[l].idObject);
					for(int k=0;k<customize[l].customObjectsBought.Length;k++){//bought
						if(customize[l].customObjectsBought[k]==false){PlayerPrefs.SetInt("enemy"+idFighterModel+customize[l].customizeOgjectName+k,0);}else{PlayerPrefs.SetInt("enemy"+idFighterModel+customize[l].customizeOgjectName+k,1);}
					}
				}
			}
		}
		// Flushes prefs to disk once, after every key is set.
		PlayerPrefs.Save();
	}
}
