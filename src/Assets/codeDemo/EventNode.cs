using UnityEngine;

/// <summary>
/// 事件类型（还没有事件）
/// </summary>
public enum SupEventType
{
}

/// <summary>
/// 能接收 SupEventType 事件的节点
/// </summary>
public class EventNode : MonoBehaviour
{
    public virtual void OnHandler(SupEventType t, params object[] objs)
    {
    }
}
