/*
 * After a 0.2 s pause, loads Scene01 asynchronously and yields once per frame until loading
 * finishes.
 */
using UnityEngine;
using System.Collections;

using UnityEngine.SceneManagement;

public class Loading : MonoBehaviour {

	// Use this for initialization
	void Awake () 
	{
		StartCoroutine(loadScene());
	}
	
	IEnumerator loadScene()
	{
		yield return new WaitForSeconds(0.2f);

		AsyncOperation asyncLoad = SceneManager.LoadSceneAsync("Scene01");
		
		while (!asyncLoad.isDone) 
		{
			yield return null;
		}
		
		print("Loaded");
	}
}
