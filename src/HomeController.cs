using UnityEngine;
using ObreFen;

/// <summary>
/// Singleton component whose Start and Update do nothing.
/// </summary>
public class HomeController : SingletonMono<HomeController> {

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
