/*
 * Entry for one recent scorer: name, side (player layer) and seconds shown.
 */
using UnityEngine;

public class PlayerGoal {

	public string playerName;
	public int playerSide;
	public float currTime;
	
	public PlayerGoal(string _name, int _side){
		playerName = _name;
		playerSide = _side;
		currTime = 0;
	}
	
	public void Update(float _deltaTime){
		currTime += _deltaTime;
	}
}
