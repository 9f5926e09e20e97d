/*
 * Loads Resources/folder+name and returns a fresh instance on every call, with nothing pooled or
 * reused; a missing prefab logs a message and returns null.
 */
using UnityEngine;

namespace ObreFen
{
    /// <summary>
    /// 取物体：每次都新建 Resources 里 folder + name 预制体的实例（调用者自己改名、挂父节点和销毁）
    /// </summary>
    public class ObjPool : Singleton<ObjPool>
    {
        public GameObject OnGetObj(string name, string folder)
        {
            string path = folder + name;
            GameObject prefab = Resources.Load<GameObject>(path);
            if (prefab == null)
            {
                Debug.Log("ObjPool: no prefab Resources/" + path);
                return null;
            }
            return Object.Instantiate(prefab);
        }
    }
}
