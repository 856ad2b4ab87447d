/*
 * Each frame, shows both buttons while any listed menu is active and hides them otherwise. btn2
 * may be null, and SetActive runs only when the state has to change.
 */
using UnityEngine;

public class ShowHide : MonoBehaviour {
	public GameObject[] menu; 
	public GameObject btn1;
	public GameObject btn2;

	bool anyMenuActive;
	void Update () {
		anyMenuActive=false;
		foreach(GameObject menuObject in menu){ if(menuObject.activeSelf){anyMenuActive=true;}}
		
		if(anyMenuActive==true){
			if(!btn1.activeSelf){btn1.SetActive(true);}
			if(btn2!=null&&!btn2.activeSelf){btn2.SetActive(true);}
		}else{
			if(btn1.activeSelf){btn1.SetActive(false);}
			if(btn2!=null&&btn2.activeSelf){btn2.SetActive(false);}
		}
		
	}
}
