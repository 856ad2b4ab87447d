/*
 * Each frame, copies another image's fill amount onto this image.
 */
using UnityEngine;
using UnityEngine.UI;
public class CopyAmount : MonoBehaviour {
	public Image ff;public Image thisImage;
	void Update () {
		thisImage.fillAmount=ff.fillAmount;
	}
}
