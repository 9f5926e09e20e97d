/*
 * Holds shared game settings and flags in one in-process object reached through
 * Singleton<GameModel>.Instance. Every property is a plain get/set over its backing field, with no
 * validation, events or persistence, so every reader sees a write at once. Bullet reads IsPuase,
 * IsDefense, HeroAttack and MechaAttack, and CameraFollowTarget reads IsPuase and UsedMapID.
 * GameManager sets IsPuase when pausing. Defaults are 1 for both attacks and GameScaleTime, 5 for
 * ComBatTime, an empty SIMType, and false or 0 for the rest.
 */
using UnityEngine;
using ObreFen;
using LitJson;

public class GameModel : Singleton<GameModel>
{
    private bool _isPuase;

    private bool _isAttackState;

    private bool _isCanAttack;

    private JsonData _jsonSkillInfo;

    private bool _isDefense;

    /// <summary>
    /// Damage a bullet named "herobullet" applies per hit to TuLang or a Yunshuche, read at the
    /// moment of impact.
    /// </summary>
    private int _heroAttack = 1;

    /// <summary>
    /// Per-hit damage of bullets named "mechabullet", which the hit handler applies only to
    /// Yunshuche.
    /// </summary>
    private int _mechaAttack = 1;

    private bool _isHaveSupport;
    private int _bulletMaxCount;

    private int _usedHeroID;

    private int _usedMapID;

    private int _usedMechaID;

    private float _comBatTime = 5;

    private int _comBatScore;
    private float _gameScaleTime = 1;

    private bool _fristOnClickYunShuChe;

    private bool _isChangeMap;

    private bool _isOnClickBlessing;
    
    private string _SIMType = string.Empty;

    private bool _isInitSanWangSDK;

    private bool _isInitOhterSDK;

    private bool _isSDKInited;

    /// <summary>
    /// While true, Bullet and CameraFollowTarget return at the top of FixedUpdate, and GameManager
    /// skips onStartGame when entering Play.
    /// </summary>
    public bool IsPuase
    {
        get
        {
            return _isPuase;
        }

        set
        {
            _isPuase = value;
        }
    }

    public bool IsAttackState
    {
        get
        {
            return _isAttackState;
        }

        set
        {
            _isAttackState = value;
        }
    }


    public bool IsCanAttack
    {
        get
        {
            return _isCanAttack;
        }

        set
        {
            _isCanAttack = value;
        }
    }

    /// <summary>
    /// While true, enemy bullets that hit the player only shake the camera and return before they
    /// are destroyed.
    /// </summary>
    public bool IsDefense
    {
        get
        {
            return _isDefense;
        }

        set
        {
            _isDefense = value;
        }
    }

    public bool IsHaveSupport
    {
        get
        {
            return _isHaveSupport;
        }

        set
        {
            _isHaveSupport = value;
        }
    }

    public int BulletMaxCount
    {
        get
        {
            return _bulletMaxCount;
        }

        set
        {
            _bulletMaxCount = value;
        }
    }

    public int HeroAttack
    {
        get
        {
            return _heroAttack;
        }

        set
        {
            _heroAttack = value;
        }
    }

    public int MechaAttack
    {
        get
        {
            return _mechaAttack;
        }

        set
        {
            _mechaAttack = value;
        }
    }

    public int UsedHeroID
    {
        get
        {
            return _usedHeroID;
        }

        set
        {
            _usedHeroID = value;
        }
    }

    /// <summary>
    /// Used to build child and pooled particle names in CameraFollowTarget.Start; for example, 2
    /// gives "map2_1" and "Particle2_1".
    /// </summary>
    public int UsedMapID
    {
        get
        {
            return _usedMapID;
        }

        set
        {
            _usedMapID = value;
        }
    }

    public int UsedMechaID
    {
        get
        {
            return _usedMechaID;
        }

        set
        {
            _usedMechaID = value;
        }
    }

    public float ComBatTime
    {
        get
        {
            return _comBatTime;
        }

        set
        {
            _comBatTime = value;
        }
    }

    public int ComBatScore
    {
        get
        {
            return _comBatScore;
        }

        set
        {
            _comBatScore = value;
        }
    }

    public float GameScaleTime
    {
        get
        {
            return _gameScaleTime;
        }

        set
        {
            _gameScaleTime = value;
        }
    }

    public bool FristOnClickYunShuChe
    {
        get
        {
            return _fristOnClickYunShuChe;
        }

        set
        {
            _fristOnClickYunShuChe = value;
        }
    }

    public bool IsOnClickBlessing
    {
        get
        {
            return _isOnClickBlessing;
        }

        set
        {
            _isOnClickBlessing = value;
        }
    }

    public bool IsChangeMap
    {
        get
        {
            return _isChangeMap;
        }

        set
        {
            _isChangeMap = value;
        }
    }

    public string SIMType
    {
        get
        {
            return _SIMType;
        }

        set
        {
            _SIMType = value;
        }
    }

    public bool IsInitSanWangSDK
    {
        get
        {
            return _isInitSanWangSDK;
        }

        set
        {
            _isInitSanWangSDK = value;
        }
    }

    public bool IsInitOhterSDK
    {
        get
        {
            return _isInitOhterSDK;
        }

        set
        {
            _isInitOhterSDK = value;
        }
    }

    public bool IsSDKInited
    {
        get
        {
            return _isSDKInited;
        }

        set
        {
            _isSDKInited = value;
        }
    }
}
