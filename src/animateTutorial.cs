/*
 * Shows one tutorial page at a time and turns to the next every pageTime seconds while the popup
 * is enabled.
 */
using UnityEngine;
using System.Collections;

public class animateTutorial : MonoBehaviour {

	public GameObject[] pages;
	public float pageTime = 4;
	public int currPage;

	public static animateTutorial instance;

	void Awake () {
		instance = this;
	}

	//opening the tutorial starts on the first page and turns the pages by itself
	void OnEnable () {
		ShowPage(0);
		StartCoroutine("Animate");
	}

	IEnumerator Animate(){
		while(true){
			yield return new WaitForSeconds(pageTime);
			ShowNext();
		}
	}

	void ShowPage(int page){
		// Adding Length wraps both ways: with 3 pages, going back from 0 gives (-1 + 3) % 3 = 2,
		// and going forward from 2 gives 0.
		currPage = (page + pages.Length) % pages.Length;
		for(int i = 0; i < pages.Length; i++)
			pages[i].SetActive(i == currPage);
	}

	public void ShowNext(){
		ShowPage(currPage + 1);
	}

	public void ShowPrevious(){
		ShowPage(currPage - 1);
	}

	public void StopAnimation(){
		StopCoroutine("Animate");
	}
}
