/*
 * Turns taps into player actions through OnGUI, ignoring taps over UI. A press fires at the
 * pointer, starts an attack on TuLang's target, selects a Yunshuche, or makes the player jump; a
 * double tap while falling on the ground switches to climbing. Touch count gates the input, but
 * the action reads the mouse-style Event.current and Input.mousePosition. CanTab starts false, so
 * nothing is handled until something sets it.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using System.Collections.Generic;

using UnityEngine.SceneManagement;
using ObreFen;

public class InputMgr : SingletonMono<InputMgr>
{
    /// <summary>
    /// True from an unhandled press until release or a tap over UI; a double tap sets it again.
    /// </summary>
    public bool m_nIsClickDown;
    private PlayerController m_nPlayerCtr;

    private GameModel _gameModel;

    void Start()
    {
        _gameModel = Singleton<GameModel>.Instance;
    }

    void Update()
    {
        if (_gameModel.IsPuase)
        {
            return;
        }
    }

    void OnGUI()
    {
        if (_gameModel.IsPuase)
        {
            return;
        }

        if (LevelController.Instance.m_nStopGame)
        {
            return;
        }

        if (Input.touchCount > 0 && CanTab)
        {
            onClicks();
        }
       
    }

    void onClicks()
    {
        if (IsPointerOverUIObjectTwo(Input.GetTouch(0).position) == false)
        {
            Event e = Event.current;

            // Looked up on the first handled tap, then cached.
            if (m_nPlayerCtr == null)
            {
                m_nPlayerCtr = GlobalConsts.GetController();
            }

            if (e.isMouse && e.type == EventType.mouseDown)
            {
                // click down
                RaycastHit2D hit = Physics2D.Raycast(Camera.main.ScreenToWorldPoint(Input.mousePosition), Vector2.zero);
                // A zero-direction raycast acts as a point query for the collider under the
                // pointer; isHandled stops the later branches once one of them acts.
                bool isHandled = false;

                // Firing comes first and does not mark the tap handled, so in attack state the
                // same press also reaches the jump below.
                if (_gameModel.IsAttackState)
                {
                    if (!m_nPlayerCtr.getIsMecha())
                    {
                        if (m_nPlayerCtr._bulletCount > 0)
                        {
                            Vector3 pos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
                            // z -4 puts the aim point at a fixed depth.
                            m_nPlayerCtr._skWeapon_AttackPlay(new Vector3(pos.x, pos.y, -4));
                        }
                    }
                }

                // 土狼 射击位置 跳跃
                if (m_nPlayerCtr._state == PlayerState.PlayerState_Jump
                    || m_nPlayerCtr._state == PlayerState.PlayerState_Jumping
                    || m_nPlayerCtr._state == PlayerState.PlayerState_Init
                    )
                {
                    // Attack state is entered here, after the fire check above, so the tap that
                    // starts an attack does not also shoot.
                    if (hit.collider != null)
                    {
                        // 火力源屏障是否到达，判断屏障射击不可用 
                        if (!_gameModel.IsAttackState && hit.collider.gameObject.transform.name == "tulangshootTarget" && !m_nPlayerCtr.getIsMecha())
                        {
                            LevelController.Instance.onPlayerJump();
                            _gameModel.IsAttackState = true;
                            CameraFollowTarget.Instance._isCanShoot = 1;
                            TuLang.Instance.ShowShootObj();
                            LevelController.Instance.cancelPropSkill();
                            m_nPlayerCtr.setRotateState(false);
                            m_nPlayerCtr.initBulletCount();
                            isHandled = true;
                        }
                    }
                }

                // 运输车 射击 位置
                if (!isHandled
                    && (m_nPlayerCtr._state == PlayerState.PlayerState_Jump
                    || m_nPlayerCtr._state == PlayerState.PlayerState_Jumping
                    || m_nPlayerCtr._state == PlayerState.PlayerState_Init)
                    )
                {
                    if (hit.collider != null)
                    {
                        // 火力源屏障是否到达，判断屏障射击不可用 
                        if (!_gameModel.IsAttackState && hit.collider.gameObject.tag == "yunshuche" && !m_nPlayerCtr.getIsMecha())
                        {
                            LevelController.Instance.onPlayerJump();
                            // Unlike the TuLang target, selecting a Yunshuche leaves IsAttackState
                            // unchanged.
                            hit.collider.gameObject.GetComponent<Yunshuche>().OnClickMe();
                            LevelController.Instance.cancelPropSkill();
                            m_nPlayerCtr.setRotateState(false);
                            m_nPlayerCtr.initBulletCount();
                            isHandled = true;
                        }
                    }
                }

                // Both targets require the player in Jump, Jumping or Init, outside attack state
                // and not in mecha; any other press just jumps.
                if (!isHandled)
                {
                    m_nIsClickDown = true;
                    LevelController.Instance.onPlayerJump();
                }
            }
            else if (e.isMouse && e.type == EventType.MouseUp)
            {
                m_nIsClickDown = false;
            }

            // 判断下落是否 双击连跳
            if (m_nPlayerCtr._state == PlayerState.PlayerState_Falling
                && m_nPlayerCtr._isGround
                && e.isMouse && e.clickCount >= 2
                && e.type == EventType.mouseDown)
            {
                // This is checked after the press handling, so the second tap of a double tap may
                // first reach onPlayerJump and then switch to Climbs.
                m_nIsClickDown = true;
                LevelController.Instance.onPlayerState(PlayerState.PlayerState_Climbs);
            }
        }
        else
        {
            // A tap over UI also releases the held flag.
            m_nIsClickDown = false;
        }
    }
    private bool IsonPointerOverGameObjectOne(int fingerId)
    {
        return EventSystem.current.IsPointerOverGameObject(fingerId);
    }
    /// <summary>
    /// Raycasts through every registered raycaster at the position; any result counts, whatever
    /// object it hit.
    /// </summary>
    public bool IsPointerOverUIObjectTwo(Vector2 screenPosition)
    {
        PointerEventData eventDataCurrentPosition = new PointerEventData(EventSystem.current);
        eventDataCurrentPosition.position = new Vector2(screenPosition.x, screenPosition.y);
        List<RaycastResult> results = new List<RaycastResult>();
        EventSystem.current.RaycastAll(eventDataCurrentPosition, results);
        return results.Count > 0;
    }

    public bool CanTab { get; set; }
}
