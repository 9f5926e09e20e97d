using UnityEngine;

namespace ObreFen
{
    /// <summary>
    /// 所有界面的基类。界面由 UIManager 打开和关闭：
    /// 每次打开在 OnEnable（首次打开还在 Start）之后调 OnLoadData，每次关闭调 OnRelease。
    /// </summary>
    public abstract class UIBase : MonoBehaviour
    {
        // UIManager 用：首次打开的 OnLoadData 是否已在等下一帧 / 是否已调过
        internal bool m_bLoadPending;
        internal bool m_bLoadDone;

        public abstract EnumUIType GetUIType();

        protected virtual void OnLoadData()
        {
        }

        protected virtual void OnRelease()
        {
        }

        internal void LoadData()
        {
            OnLoadData();
        }

        internal void Release()
        {
            OnRelease();
        }
    }
}
