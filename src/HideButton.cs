/*
 * Switches a button between disabled with a fully transparent Image and enabled with an opaque
 * white Image.
 */
using UnityEngine;
using UnityEngine.UI;

public class HideButton : MonoBehaviour {

	public Button button;

	public void ToggleButton(bool isToggled)
	{
		if (isToggled) 
		{
			button.enabled = false;
			button.GetComponent<Image> ().color = new Color (1f, 1f, 1f, 0f);
		} else 
		{
			button.enabled = true;
			button.GetComponent<Image> ().color = new Color (1f, 1f, 1f, 1f);
		}
	}
}
