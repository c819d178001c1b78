/*
 * Singleton that shows or hides the overlay panel object set in the inspector.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class OverLayPanelView : MonoBehaviour {

	public static OverLayPanelView instance;
	public GameObject overLayPanelGameObject;   //For referencing in the inspector
	public Image flash;
	void Awake(){
		instance = this;
	}

	public void Enable(){
		overLayPanelGameObject.SetActive (true);
	}

	public void Disable(){
		overLayPanelGameObject.SetActive (false);
	}

}
