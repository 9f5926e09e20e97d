/*
 * OpenUI first replaces the saved parameter strings. It then reuses the live instance for the type
 * or creates one from its prefab, activates it and schedules OnLoadData. An instance's first
 * OnLoadData is deferred one frame by a coroutine on that UI so that Start has run; later opens
 * call it at once. CloseUI calls OnRelease, hides the object and cancels a pending first load.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace ObreFen
{
    /// <summary>
    /// 界面管理：界面是 Resources/UIPrefab/界面名 的实例，根物体名就是界面名。
    /// 关闭只是隐藏，再打开时复用；切场景被销毁的界面自动丢弃。
    /// 打开时传的参数转成字符串保存（每次打开都替换），界面在 OnEnable / OnLoadData 里读。
    /// </summary>
    public class UIManager : Singleton<UIManager>
    {
        private const string PREFAB_FOLDER = "UIPrefab/";

        private Dictionary<EnumUIType, UIBase> _uiDic = new Dictionary<EnumUIType, UIBase>();
        private List<string> _params = new List<string>();

        public void OpenUI(EnumUIType type, params object[] args)
        {
            // Set before the UI is created or activated, because its OnEnable runs during those
            // steps and reads the new parameters.
            SetParams(args);

            UIBase ui = GetUI(type);
            if (ui == null)
            {
                ui = CreateUI(type);
                if (ui == null)
                {
                    return;
                }
            }
            else if (!ui.gameObject.activeSelf)
            {
                ui.gameObject.SetActive(true);
            }

            LoadData(ui);
        }

        public void OpenUICloseOthers(EnumUIType type, params object[] args)
        {
            // Keys are copied because CloseUI can remove destroyed entries from the dictionary
            // during the loop.
            foreach (EnumUIType other in new List<EnumUIType>(_uiDic.Keys))
            {
                if (other != type)
                {
                    CloseUI(other);
                }
            }
            OpenUI(type, args);
        }

        public void CloseUI(EnumUIType type)
        {
            UIBase ui = GetUI(type);
            // Closing a hidden UI does nothing, so OnRelease runs at most once per open.
            if (ui == null || !ui.gameObject.activeSelf)
            {
                return;
            }

            ui.Release();
            ui.gameObject.SetActive(false);
            // Deactivating also stops the coroutine, so the flag is cleared here to let the next
            // open schedule a new first load.
            ui.m_bLoadPending = false;
        }

        public List<string> GetParamsList()
        {
            // Returns the current list object. Each open swaps in a new list, so a reference kept
            // from an earlier open keeps the old values.
            return _params;
        }

        public void ClearParams()
        {
            _params.Clear();
        }

        /// <summary>
        /// 除主界面外没有打开的界面
        /// </summary>
        public bool UIDicIsHave()
        {
            foreach (KeyValuePair<EnumUIType, UIBase> pair in _uiDic)
            {
                if (pair.Key != EnumUIType.UIHome && pair.Value != null && pair.Value.gameObject.activeSelf)
                {
                    return false;
                }
            }
            return true;
        }

        private void SetParams(object[] args)
        {
            _params = new List<string>();
            if (args == null)
            {
                return;
            }
            foreach (object arg in args)
            {
                // Null becomes an empty string and other values use ToString: for example, an
                // EnumUIType gives its name and 3 gives "3".
                _params.Add(arg == null ? string.Empty : arg.ToString());
            }
        }

        // 还活着的界面（切场景销毁的从表里去掉）
        private UIBase GetUI(EnumUIType type)
        {
            UIBase ui;
            if (!_uiDic.TryGetValue(type, out ui))
            {
                return null;
            }
            if (ui == null)
            {
                _uiDic.Remove(type);
                return null;
            }
            return ui;
        }

        private UIBase CreateUI(EnumUIType type)
        {
            string path = PREFAB_FOLDER + type.ToString();
            GameObject prefab = Resources.Load<GameObject>(path);
            if (prefab == null)
            {
                Debug.Log("UIManager: no prefab Resources/" + path);
                return null;
            }

            // 先以隐藏状态实例化、改好名字，再激活：界面的 Awake / OnEnable 里已经能按名字找到自己
            bool prefabActive = prefab.activeSelf;
            // Deactivating the prefab makes the instance start inactive, so it is renamed before
            // Awake and OnEnable run; the prefab's own state is restored right after.
            prefab.SetActive(false);
            GameObject go = Object.Instantiate(prefab);
            prefab.SetActive(prefabActive);
            go.name = type.ToString();

            UIBase ui = go.GetComponent<UIBase>();
            if (ui == null)
            {
                Debug.Log("UIManager: prefab Resources/" + path + " has no UIBase");
                Object.Destroy(go);
                return null;
            }

            _uiDic[type] = ui;
            go.SetActive(true);
            return ui;
        }

        // OnLoadData：界面 Start 过以后立即调；第一次打开要等 Start（下一帧）之后再调
        private void LoadData(UIBase ui)
        {
            if (ui.m_bLoadDone)
            {
                ui.LoadData();
                return;
            }
            // A second open before the deferred call fires does not queue another.
            if (ui.m_bLoadPending)
            {
                return;
            }
            ui.m_bLoadPending = true;
            ui.StartCoroutine(LoadDataNextFrame(ui));
        }

        private IEnumerator LoadDataNextFrame(UIBase ui)
        {
            yield return null;
            // If the UI was closed or destroyed in the meantime, m_bLoadDone stays false and the
            // next open defers again.
            if (ui == null || !ui.m_bLoadPending || !ui.gameObject.activeInHierarchy)
            {
                yield break;
            }
            ui.m_bLoadPending = false;
            ui.m_bLoadDone = true;
            ui.LoadData();
        }
    }
}
