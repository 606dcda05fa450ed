/*
 * Animates the renderer's _Cutoff material value from 0 up to about 1 over timeToComplete seconds.
 */
using UnityEngine;
using System.Collections;

public class LoadStartScene : MonoBehaviour {
	public int timeToComplete = 3 ;
	// Use this for initialization
	void Start () {
		StartCoroutine(RadialProgress(timeToComplete));
	}

	IEnumerator RadialProgress (float time)
    {
        // Example: with 3 seconds the rate is 1/3, so at 60 frames per second each frame adds
        // about 0.0056; the last step can push the value slightly past 1.
        float rate = 1.0f / time;
        float cutoff = 0f;
        while (cutoff < 1)
        {
            cutoff += Time.deltaTime * rate;
            gameObject.GetComponent<Renderer>().material.SetFloat("_Cutoff", cutoff);
            yield return 0;
        }
    }
}
