using UnityEngine;

/// <summary>
/// 运输车（敌方车辆）。由 LevelController 生成并放进 m_nYunShuCheList。
/// 这里只有调用者用到的数据和最基本的行为：被点中瞄准、取消瞄准、受伤与被击毁。
/// </summary>
public class Yunshuche : MonoBehaviour
{
    public enum YunshucheType
    {
        Small,
        Big,
    }

    public YunshucheType m_State;

    // 由 tabSmallYunShuChe / tabBigYunShuChe 赋值
    public int _addScore;
    public int _reduceScore;
    public int _addGoldCount;
    public float _HPMax;
    public float _overTime;
    public float _shootTime;

    public bool _isClicked;     // 玩家正在瞄准这辆车
    public bool _isDead;

    private float _HP;

    void Start()
    {
        _HP = _HPMax;
    }

    // 玩家跳起时点中：开始瞄准
    public void OnClickMe()
    {
        if (_isDead)
        {
            return;
        }
        _isClicked = true;
    }

    // 玩家摔倒：取消瞄准
    public void resetShooterData()
    {
        _isClicked = false;
    }

    public void SetHP(int kind, float hurt, bool b)
    {
        if (_isDead)
        {
            return;
        }

        _HP -= hurt;
        if (_HP <= 0)
        {
            _HP = 0;
            YunshucheDead();
        }
    }

    // 被击毁：记分，移出列表（别处遍历列表时不能再碰到它），销毁
    private void YunshucheDead()
    {
        _isDead = true;
        _isClicked = false;

        LevelController level = LevelController.Instance;
        level._hitYunShuChe += _addScore;
        level.m_nYunShuCheList.Remove(gameObject);
        if (m_State == YunshucheType.Small)
        {
            level._smallYunshucheCount--;
        }
        else
        {
            level._bigYunshucheCount--;
        }

        Destroy(gameObject);
    }
}
