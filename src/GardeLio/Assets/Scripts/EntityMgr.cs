/*
 * Holds one Player, created on demand by getPlayer if createPlayer was never called; calling
 * createPlayer again replaces the current player.
 */
using ObreFen;

/// <summary>
/// 实体管理：持有唯一的玩家数据
/// </summary>
public class EntityMgr : Singleton<EntityMgr>
{
    private Player _player;

    // 开始场景里调一次：按存档建玩家
    public void createPlayer()
    {
        _player = new Player();
    }

    public Player getPlayer()
    {
        // 没经过开始场景（直接进局内）时也要有玩家
        if (_player == null)
        {
            createPlayer();
        }
        return _player;
    }
}
