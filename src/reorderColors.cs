using UnityEngine;

public class reorderColors : MonoBehaviour {
	
	//the array of colors that is used to generate the palette
	public Color[] colors;
	//the array of color picker sprites that make up the base team colors
	public tk2dSprite[] colorPickers;
	
	//the left and right color sprites for setting the opposite color
	public tk2dSprite leftColor;
	public tk2dSprite rightColor;
	
	/// <summary>
	/// Fills pickers in order from colors, skipping the other team's colour once. E.g. colors
	/// A,B,C,D,E with slot C gives four pickers A,B,D,E. colors needs one spare entry whenever the
	/// match falls inside the range.
	/// </summary>
	void OnEnable () {
		
		//this is done so you can't choose what the current color is for the other team
		Color slotColor;
		
		//if the current one we're picking for is the left one, we give our colors the color of the right one, and vice versa
		if(leftColor.gameObject == MenuController.instance.activePaintSlot) {
			slotColor = rightColor.color;
		} else {
			slotColor = leftColor.color;
		}
		
		//very important int! stores current color picker spot
		int k = 0;
		
		//we go throuh all the color pickers
		for(int j = 0; j < colorPickers.Length; j++) {
			
			//if the current color is equal to the other team's color, shift right (to make it not the equal color)
			if(colors[k] == slotColor)
				k ++;
				
			//we set the current color picker's color
			colorPickers[j].color = colors[k];
			
			//shift the color picker over
			k ++;
		}
	}
}
