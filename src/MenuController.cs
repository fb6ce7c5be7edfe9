/*
 * Tracks the one shown window, the one shown popup and the one shown field. Showing a new window
 * or popup hides the previous one first.
 */
using UnityEngine;

public class MenuController : MonoBehaviour {

	public GameObject activeWindow;
	public GameObject activePopUp;
	public GameObject activePaintSlot;

	public tk2dClippedSprite ballWeightCliped;
	public tk2dClippedSprite bouncinessCliped;
	public tk2dClippedSprite gravityCliped;
	public tk2dClippedSprite playerSizeCliped;

	public GameObject[] fields;
	public int currField;

	public static MenuController instance;

	void Awake () {
		instance = this;
	}

	public void ChangeWindow(GameObject window){
		if(activeWindow != null)
			activeWindow.SetActive(false);
		activeWindow = window;
		activeWindow.SetActive(true);
		// Opening the games window also rebuilds its list of hosts.
		if(window == NetworkManager.instance.gamesWindow)
			NetworkManager.instance.RefreshHostList();
	}

	public void ShowPopUpWindow(GameObject popUp){
		HidePopUpWindow();
		activePopUp = popUp;
		activePopUp.SetActive(true);
	}

	public void HidePopUpWindow(){
		if(activePopUp != null)
			activePopUp.SetActive(false);
		activePopUp = null;
	}

	public void changeField(bool previous){
		fields[currField].SetActive(false);
		// Going back adds Length - 1 so the index never turns negative. With 2 fields, 0 goes to
		// (0 + 1) % 2 = 1 either way.
		currField = (currField + (previous ? fields.Length - 1 : 1)) % fields.Length;
		fields[currField].SetActive(true);
	}
}
