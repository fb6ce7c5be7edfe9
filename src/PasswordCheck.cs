/*
 * Singleton password popup that starts hidden and holds the host chosen for the Connect button.
 */
using UnityEngine;
public class PasswordCheck : MonoBehaviour {
	public HostData hostToConnect;
	public tk2dTextMesh password;
	
	public GameObject thisGameObject;
	
	public static PasswordCheck instance;
	// Use this for initialization
	void Awake () {
		instance = this;
		thisGameObject = gameObject;
		thisGameObject.SetActive(false);
	}
}
