/*
 * Maps numeric event ids to lists of handlers and calls those handlers synchronously on
 * PostDispatchEvent. NotificationCenter.Get lazily creates the one shared instance and returns it
 * as EventCenter. The enums and constant below give the same numbers under several names, so any
 * of them reaches the same listener list once cast to uint.
 */
using System.Collections.Generic;

/// <summary>
/// 事件中心：按事件号登记处理函数，发事件时同步调用该号的所有处理函数
/// </summary>
public class EventCenter
{
    private Dictionary<uint, List<NotificationCenter.NotificationDelegate>> _listeners =
        new Dictionary<uint, List<NotificationCenter.NotificationDelegate>>();

    public void AddEventListener(uint id, NotificationCenter.NotificationDelegate handler)
    {
        List<NotificationCenter.NotificationDelegate> list;
        if (!_listeners.TryGetValue(id, out list))
        {
            list = new List<NotificationCenter.NotificationDelegate>();
            _listeners[id] = list;
        }
        // Duplicates are allowed: a handler added twice is called twice, and each
        // RemoveEventListener call removes only one occurrence.
        list.Add(handler);
    }

    // 按委托相等移除（同一对象的同一方法，新建的委托也算同一个）
    public void RemoveEventListener(uint id, NotificationCenter.NotificationDelegate handler)
    {
        List<NotificationCenter.NotificationDelegate> list;
        if (_listeners.TryGetValue(id, out list))
        {
            list.Remove(handler);
        }
    }

    public void PostDispatchEvent(uint id, object param = null)
    {
        List<NotificationCenter.NotificationDelegate> list;
        if (!_listeners.TryGetValue(id, out list) || list.Count == 0)
        {
            return;
        }

        // One Notification object is passed to every handler, so a handler that changes e.param
        // affects the handlers after it.
        Notification e = new Notification();
        e.param = param;
        // 拷贝一份：处理函数里可能增删监听
        foreach (NotificationCenter.NotificationDelegate handler in list.ToArray())
        {
            // 已销毁的界面（如切场景）留下的监听直接去掉
            UnityEngine.Object owner = handler.Target as UnityEngine.Object;
            // The cast compares the raw reference, while the second test uses Unity's equality,
            // which is true for destroyed objects. Static handlers have no target and are always
            // called.
            if ((object)owner != null && owner == null)
            {
                list.Remove(handler);
                continue;
            }
            // An exception from a handler propagates and skips the remaining handlers.
            handler(e);
        }
    }
}

/// <summary>
/// 全局事件中心
/// </summary>
public class NotificationCenter : EventCenter
{
    public delegate void NotificationDelegate(Notification e);

    private static NotificationCenter _instance;

    public static EventCenter Get()
    {
        if (_instance == null)
        {
            _instance = new NotificationCenter();
        }
        return _instance;
    }
}

/// <summary>
/// 事件参数
/// </summary>
public class Notification
{
    public object param;
}

/// <summary>
/// 任务列表 / 任务地图变化的事件参数
/// </summary>
public class EventReTaskList
{
    public int MapID;
}

// 事件号：同一件事在几套名字里是同一个号
// 1 = 金币/钻石变化，2 = 任务列表 / 任务地图变化，3 = 首充完成

public static class EVENTID
{
    public const uint ReSetGoldEvent = 1;
}

public enum NotifyID
{
    UPDATA_CURRENCY = 1,
    UPDATE_TASKLIST = 2,
}

public enum NotificationID
{
    NotifyClickTask = 2,
}

public enum EventEnumEx
{
    BuyRedVersion = 1,
    PlayerFeatureData_Update = 3,
}

public enum MyUIMsgID
{
    eMsgUIFirstChargeMessage = 3,
}

namespace GameStats
{
    public enum EventID
    {
        CHANGE_TASK_MAP = 2,
    }
}
