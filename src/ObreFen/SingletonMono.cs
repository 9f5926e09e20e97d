/*
 * Lets each MonoBehaviour subclass T reach one scene object through Instance. Every constructed T
 * adds itself to a static list. When the cached value is null or destroyed, Instance takes the
 * first listed T whose object is active in the hierarchy. Only for SoundMgr does it create a new
 * object when none is found.
 */
using System.Collections.Generic;
using UnityEngine;

namespace ObreFen
{
    /// <summary>
    /// 场景单例：Instance 是场景里那个 T（第一次用到时去找，被销毁后再用时重新找）。
    /// 子类不用自己登记，也可以有自己的 Awake。SoundMgr 在场景里没有时自动创建。
    /// </summary>
    public class SingletonMono<T> : MonoBehaviour where T : MonoBehaviour
    {
        private static T _instance;

        // 建出来的每个 T（含预制体资源里的），找的时候只认场景里激活的
        private static readonly List<SingletonMono<T>> _created = new List<SingletonMono<T>>();

        protected SingletonMono()
        {
            _created.Add(this);
        }

        public static T Instance
        {
            get
            {
                // Unity's overloaded == treats a destroyed cached T as null, so a destroyed
                // instance triggers a fresh search.
                if (_instance == null)
                {
                    _instance = Find();
                }
                if (_instance == null && typeof(T) == typeof(SoundMgr))
                {
                    _instance = new GameObject(typeof(T).Name).AddComponent<T>();
                }
                return _instance;
            }
        }

        private static T Find()
        {
            _created.RemoveAll(x => x == null);   // 已销毁的
            foreach (SingletonMono<T> x in _created)
            {
                if (x != null && x.gameObject != null && x.gameObject.activeInHierarchy)
                {
                    return x as T;
                }
            }
            return null;
        }
    }
}
