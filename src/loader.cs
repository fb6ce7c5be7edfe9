/*
 * Waits half a second after starting, then loads the level named Scene.
 */
using UnityEngine;
using System.Collections;

public class loader : MonoBehaviour {

	// Use this for initialization
	IEnumerator Start () {
        yield return new WaitForSeconds(0.5f);
        Application.LoadLevel("Scene");
	
	}
	
	

}
