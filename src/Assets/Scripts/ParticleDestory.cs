/*
 * Destroys its game object two seconds after Start, using a coroutine.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ParticleDestory : MonoBehaviour {

	// Use this for initialization
	void Start () {
        StartCoroutine(Free(2));
	}

    IEnumerator Free(float time)
    {
        yield return new WaitForSeconds(time);

        Destroy(gameObject);
    }
}
