/*
 * Static lookups by tag, repeated on every call; GetController requires a Player-tagged object
 * that carries a PlayerController.
 */
using UnityEngine;

public class GlobalConsts {

    public static PlayerController GetController()
    {
        return GameObject.FindGameObjectWithTag("Player").GetComponent<PlayerController>();
    }

    public static GameObject GetControllerGameObject()
    {
        return GameObject.FindGameObjectWithTag("Player");
    }

    public static GameObject GetMainCameraGameObject()
    {
        return GameObject.FindGameObjectWithTag("MainCamera");
    }

}
