/*
 * Publishes the last awakened SkinCollider1 through the static Instance, which OnDestroy resets to
 * null.
 */
using UnityEngine;

public class SkinCollider1 : MonoBehaviour 
{
    private bool _isGround;

    private static SkinCollider1 m_Instance = null;
    public static SkinCollider1 Instance
    {
        get {  return m_Instance; }
    }

    void Awake()
    {
        m_Instance = this;
    }

    void OnDestroy()
    {
        if (m_Instance != null)
        {
            m_Instance = null;
        }
    }

    private bool isGround()
    {
        return _isGround;
    }
}
