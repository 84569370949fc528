/*
 * A countdown bomb on the puzzle grid. Each BombTick lowers its timer. At zero it plays an
 * explosion, and once that particle effect has run it reports the explosion to LevelManager and
 * destroys itself. Links formed right next to it count as damage if they are color links it can
 * take, or any link when the bomb is universal. After m_maxDamage of them the timer refills to
 * m_maxTime. Falling, moving up, hammer hits and destruction run through an FSM that is built in
 * Awake and fed by ProcessEvent. GetData and SetData save and restore the color and the max time.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class BombItem : BaseItem
{
    public int MaxTime
    {
        get
        {
            return m_maxTime;
        }
    }

    public int ColorIndex
    {
        get
        {
            return m_colorIndex;
        }
    }

    public bool IsUniversal
    {
        get
        {
            // The universal index is ColorsCount, one past the last real color index.
            return m_colorIndex == UniversalColorIndex;
        }
    }

    private int UniversalColorIndex
    {
        get
        {
            return PuzzleData.Instance.ColorsCount;
        }
    }

    [SerializeField]
    private int m_maxTime = 10;

    [SerializeField]
    private int m_maxDamage = 3;

    [SerializeField]
    private FSM m_fsm = new FSM();

    [SerializeField]
    private int m_colorIndex = -1;

    [SerializeField]
    private SpriteFontText m_timerText;

    [SerializeField]
    private ParticleSystem m_destroyParticles;

    [SerializeField]
    private ParticleSystem m_connectionMaskParticles;

    [SerializeField]
    private GameObject m_connectionEffectPrefab;

    [SerializeField]
    private AnimationClip m_connectionAnim;

    private int m_timer;

    private int m_damage;

    private Animator m_animator;

    private bool m_isCollectAnimationComplete;

    private bool m_isBombReset;

    private GameObject[] m_connectionEffects;

    protected override void Awake()
    {
        // Clamps an out-of-range index to universal. For example, with 5 colors both -1 and 7
        // become 5.
        m_colorIndex = m_colorIndex < 0 || m_colorIndex > UniversalColorIndex ? UniversalColorIndex : m_colorIndex;
        base.Awake();
        // One cached connection effect per LinkDirection value below 8, reused by later links from
        // the same side.
        m_connectionEffects = new GameObject[8];
        m_animator = GetComponent<Animator>();
        SetColor(m_colorIndex);
        m_timer = m_maxTime;
        m_timerText.Text = m_timer.ToString();

        // BuildFSM returns the idle state, which becomes the starting state.
        m_fsm.Start(BuildFSM(), gameObject);

        EventManager.Connect<LinkCreatedEvent>(OnLinkCreated);
        EventManager.Connect(Events.LevelReset, OnLevelReset);
        EventManager.Connect(Events.BombTick, OnBombTick);
    }

    public override void OnDestroy()
    {
        EventManager.Disconnect(Events.BombTick, OnBombTick);
        EventManager.Disconnect<LinkCreatedEvent>(OnLinkCreated);
        EventManager.Disconnect(Events.LevelReset, OnLevelReset);
        base.OnDestroy();
    }

    private void OnLevelReset()
    {
        // Cancels this object's pending LeanTween calls, including a pending explosion callback
        // and a queued shake.
        LeanTween.cancel(gameObject);
    }

    private FSM.State GetState(string stateName)
    {
        // Requires a child named FSMStates. A missing state child under it makes this return null.
        var stateGo = transform.FindChild("FSMStates").FindChild(stateName);
        var state = stateGo != null ? stateGo.GetComponent<StateBehaviour>().State : null;

        if (state != null)
        {
            // Binds the shared child state object to this bomb's machine.
            state.fsm = m_fsm;
        }

        return state;
    }

    public void SetColor(int colorIndex)
    {
        m_colorIndex = colorIndex;
    }

    /// <summary>
    /// Returns false when a ScissorItem sits on the diagonal between the bomb and the linked item;
    /// the link is handed to that scissor and causes no damage. For each diagonal, the lookup cell
    /// is the bomb's own cell, shifted one column left when going left and one row down when going
    /// down.
    /// </summary>
    private bool CheckScissors(LinkCreatedEvent e)
    {
        var grid = LevelManager.Instance.Grid;
        var dir = LevelGrid.GetNeighbourCellDirection(Cell, e.Item.Cell);

        if (LevelGrid.IsDiagonalDirection(dir))
        {
            ScissorItem scissorItem = null;

            switch (dir)
            {
                case LinkDirection.UpRight:
                    scissorItem = Cell.GetCellItem<ScissorItem>();
                    break;
                case LinkDirection.UpLeft:
                    scissorItem = grid[Cell.Column - 1, Cell.Row].GetCellItem<ScissorItem>();
                    break;
                case LinkDirection.DownRight:
                    scissorItem = grid[Cell.Column, Cell.Row - 1].GetCellItem<ScissorItem>();
                    break;
                case LinkDirection.DownLeft:
                    scissorItem = grid[Cell.Column - 1, Cell.Row - 1].GetCellItem<ScissorItem>();
                    break;
            }

            if (scissorItem)
            {
                scissorItem.HandleLink(e.Item.gameObject, gameObject);

                return false;
            }
        }

        return true;
    }

    private void OnBombTick()
    {
        // m_isBombReset is set by a damage reset in OnLinkCreated and cleared in Update, so a tick
        // arriving before the next Update does not count down.
        if (m_timer > 0 && !m_isBombReset)
        {
            --m_timer;
            m_timerText.Text = m_timer.ToString();

            if (m_timer == 0)
            {
                var part = CFX_SpawnSystem.GetNextObject(PuzzleData.Instance.psSmallExplosion, true);
                // Spawns the explosion 3 units along negative z from the bomb.
                part.transform.position = transform.position - (3 * Vector3.forward);
                part.particleSystem.Play(true);
                // The timer stays at 0 afterwards, so later ticks change nothing while this
                // callback waits.
                LeanTween.delayedCall(gameObject, part.GetComponent<ParticleSystem>().duration, () =>
                {
                    LevelManager.Instance.HandleBombExploded();
                    Destroy(gameObject);
                });

                m_animator.SetTrigger("Explode");
            }
        }

        m_isBombReset = false;
    }

    private void OnLinkCreated(LinkCreatedEvent e)
    {
        // Only the first link of a chain counts, and only from a neighbouring cell.
        if (e.IsFirstLink && LevelGrid.AreCellsNeighbors(Cell, e.Item.Cell))
        {
            // By precedence this reads (color link that the item can make with this color) OR
            // universal, so a universal bomb also accepts non-color links.
            if (e.IsColorLink && e.Item.CanColorLink(m_colorIndex) || IsUniversal)
            {
                // No damage once the countdown has ended or a scissor has taken the link.
                if (m_timer > 0 && m_damage < m_maxDamage && CheckScissors(e))
                {
                    var dir = LevelGrid.GetNeighbourCellDirection(Cell, e.Item.Cell);

                    // Directions numbered 8 or higher get no effect but still count as damage
                    // below.
                    if ((int)dir < 8)
                    {
                        var part = m_connectionEffects[(int)dir];

                        if (part == null)
                        {
                            Vector3 itemPos = e.Item.transform.position;
                            Vector3 delta = itemPos - transform.position;

                            part = m_connectionEffects[(int)dir] = (GameObject)Instantiate(m_connectionEffectPrefab);
                            part.transform.parent = transform;
                            // This serves to have the effects on a level beneath regarding the scale
                            part.transform.position = Cell.transform.position;
                            // Places the effect halfway between the two cells, keeping the
                            // prefab's own z depth.
                            Vector3 effPos = delta * 0.50f;
                            effPos.z = m_connectionEffectPrefab.transform.localPosition.z;

                            part.transform.localPosition = effPos;

                            if (LevelGrid.AreCellsDirectNeighbors(Cell, e.Item.Cell))
                            {
                                // Scales x by about 1/√2 for direct neighbours; other neighbours
                                // keep full length.
                                part.transform.localScale = new Vector3(0.707106f, 1, 1);
                            }

                            // Vector3.Angle is unsigned (0 to 180), so the z sign of the cross
                            // product makes it signed. Adding 180 turns the effect to face the
                            // bomb. Example: an item to the right gives 0 + 180 = 180, and an item
                            // straight up gives a cross z of -1, sign 1, so 90 + 180 = 270.
                            var sign = Vector3.Cross(delta, Vector3.right).z > 0 ? -1 : 1;
                            var angle = sign * Vector3.Angle(delta, Vector3.right) + 180f;
                            var rot = part.transform.localRotation.eulerAngles;
                            rot.z = angle;

                            part.transform.localRotation = Quaternion.Euler(rot);
                        }

                        if (e.IsColorLink)
                        {
                            part.GetComponent<Animator>().SetTrigger("Color");

                            // An item color outside the palette falls back to the bomb's own
                            // color, so electricityColors is indexed up to ColorsCount.
                            int colorIndex = e.Item.ColorIndex < PuzzleData.Instance.ColorsCount ? e.Item.ColorIndex : ColorIndex;

                            part.transform.FindChild("Color").GetComponent<SpriteRenderer>().color = PuzzleData.Instance.electricityColors[colorIndex];
                        }
                        else
                        {
                            part.GetComponent<Animator>().SetTrigger("Symbol");
                        }
                    }

                    ++m_damage;

                    // Example with m_maxDamage 3: the third accepted link refills the timer,
                    // zeroes the damage and sets the reset flag.
                    if (m_damage >= m_maxDamage)
                    {
                        m_timer = m_maxTime;
                        m_damage = 0;
                        m_timerText.Text = m_timer.ToString();
                        m_isBombReset = true;
                    }

                    // The shake starts at 19% of the connection clip length and is tied to
                    // gameObject, so a level reset cancels it.
                    var delay = m_connectionAnim.length * 0.19f;
                    LeanTween.delayedCall(gameObject, delay, () =>
                    {
                        m_connectionMaskParticles.Play(true);
                        m_animator.SetTrigger("Shake");
                    });
                }
            }
        }
    }

    /// <summary>
    /// AnyState moves to Destroying on ItemDestroy or ItemHitTheRoof from every state. Idle
    /// branches to fall, move-up or hammer hit, and each of those returns to idle on
    /// AnimationComplete. Destroying has no exit.
    /// </summary>
    private FSM.State BuildFSM()
    {
        var idleState = new FSM.State { name = StateNameIdle, fsm = m_fsm };
        var fallingState = GetState(SimpleItem.StateNameFall);
        var moveUpState = GetState(SimpleItem.StateNameMoveUp);
        var destroyingState = new FSM.State { name = "Destroying", fsm = m_fsm, onEnter = DestroyingEnter };
        var hammerHitState = new FSM.State { name = "GoldenHammerHit", fsm = m_fsm, onEnter = GoldenHammerHitEnter };

        m_fsm.AnyState.AddTransition(new FSM.Transition { to = destroyingState,
            processEvent = eventId => eventId == Events.ItemDestroy || eventId == Events.ItemHitTheRoof });
        idleState.AddTransition(new FSM.Transition
        {
            to = fallingState,
            processEvent = eventId => eventId == Events.FallItem
        });
        idleState.AddTransition(new FSM.Transition
        {
            to = moveUpState,
            processEvent = eventId => eventId == Events.MoveUpItem
        });
        idleState.AddTransition(new FSM.Transition
        {
            to = hammerHitState,
            processEvent = eventId => eventId == Events.GoldenHammerHitItem
        });

        fallingState.AddTransition(new FSM.Transition { to = idleState,
            processEvent = eventId => eventId == Events.AnimationComplete });
        moveUpState.AddTransition(new FSM.Transition { to = idleState,
            processEvent = eventId => eventId == Events.AnimationComplete });
        hammerHitState.AddTransition(new FSM.Transition { to = idleState,
            processEvent = eventId => eventId == Events.AnimationComplete });

        return idleState;
    }

    private void GoldenHammerHitEnter(FSM.State state)
    {
        m_destroyParticles.Play(true);
        // Detaches from the cell and the parent right away, so the grid no longer holds the bomb
        // while its particles play out before destruction.
        SetCell(null);
        gameObject.transform.SetParent(null);
        Destroy(gameObject, m_destroyParticles.duration);
    }

    private void DestroyingEnter(FSM.State state)
    {
        // Only plays the explosion effect; nothing here removes the bomb.
        var part = CFX_SpawnSystem.GetNextObject(PuzzleData.Instance.psSmallExplosion, true);
        part.transform.position = transform.position - (3 * Vector3.forward);
        part.particleSystem.Play(true);
    }

    private void Update()
    {
        m_isBombReset = false;
        m_fsm.Update();
    }

    public override bool IsIdle()
    {
        // Idle is checked by comparing state names.
        return StateNameIdle.Equals(m_fsm.CurrentStateName);
    }

    public override void ProcessEvent(Events eventId)
    {
        m_fsm.ProcessEvent(eventId);
    }

    public override Dictionary<string, object> GetData()
    {
        var dict = new Dictionary<string, object>();
        dict.Add("ColorIndex", ColorIndex);
        dict.Add("MaxTime", m_maxTime);

        return dict;
    }

    public override void SetData(Dictionary<string, object> data)
    {
        // A missing ColorIndex means universal. MaxTime must be present and stored as a boxed int,
        // or the unboxing cast throws.
        int colorIndex = data.ContainsKey("ColorIndex") ? (int) data["ColorIndex"] : UniversalColorIndex;
        SetColor(colorIndex);
        SetMaxTime((int)data["MaxTime"]);
    }

    public void SetMaxTime(int maxTime)
    {
        // Restarts the countdown but leaves accumulated damage as it is.
        m_timer = m_maxTime = maxTime;
        m_timerText.Text = m_timer.ToString();
    }
}
