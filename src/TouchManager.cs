/*
 * Follows one press across frames. pressed and isOut carry it: the down frame picks the button,
 * and each later frame compares the button now under the pointer with that one.
 */
using UnityEngine;

//Hands taps to the GameButton under them: press, stay, move out/in, and click or release.
public class TouchManager : MonoBehaviour {

	GameButton pressed;
	bool isOut;
	RaycastHit hit;

	GameButton ButtonUnderTouch(){
		if(Physics.Raycast(Camera.main.ScreenPointToRay(Input.mousePosition), out hit))
			return hit.collider.GetComponent<GameButton>();
		return null;
	}

	void Update () {
		if(Input.GetMouseButtonDown(0)){
			pressed = ButtonUnderTouch();
			isOut = false;
			if(pressed != null)
				pressed.OnPress();
		}else if(pressed == null){
			return;
		}else if(Input.GetMouseButton(0)){
			bool over = ButtonUnderTouch() == pressed;
			if(over && isOut)
				pressed.OnMoveIn();
			else if(over)
				pressed.OnStay();
			else if(!isOut)
				pressed.OnMoveOut();
			// Only the first frame outside sends OnMoveOut. The next frame back over the button
			// sends OnMoveIn instead of OnStay.
			isOut = !over;
		}else{
			if(ButtonUnderTouch() == pressed)
				pressed.OnClick();
			else
				pressed.OnRelease();
			pressed = null;
		}
	}
}
