/*
 * Drives one puzzle item through a finite state machine and keeps its sprites in step with its
 * color, symbol and link state. Awake builds the state graph. Some states are made in code; others
 * come from child objects under "FSMStates", and their transitions are wired only when that child
 * exists. Events from ProcessEvent move the machine, and Update ticks it each frame. Sprite
 * setters pick entries from PuzzleData arrays indexed by m_colorIndex and m_symbolIndex, where a
 * negative index means the item has no color or no symbol. Static helpers fade out an item and its
 * links, using LeanTween delayed callbacks, before destroying them.
 */
using UnityEngine;
using System.Collections.Generic;

public class SimpleItem : LinkableItem
{
    /// <summary>
    /// Names passed to GetState to find the matching child under "FSMStates".
    /// </summary>
    public static readonly string StateNameFall = "Fall";
    public static readonly string StateNameMoveUp = "MoveUp";

    /// <summary>
    /// SetColorAndSymbol and related methods use m_back and m_symbol with no null check. The
    /// shadow, stroke, mask and sparkle references are tested before each use.
    /// </summary>
    public GameObject m_back;
    public GameObject m_backShadow;
    public GameObject m_symbol;
    public GameObject m_symbolGlow;
    public GameObject m_symbolMask;
    public GameObject m_strokeBack;
    public GameObject m_strokeSymbol;
    public SpriteRenderer m_symbolElectricSparkle;
    public SpriteRenderer m_backElectricSparkle;
    public SpriteRenderer m_outlineMask;
    public ParticleSystem m_linkedParticles;

    public GameObject SymbolGlow {
        get { return m_symbolGlow; }
    }

    /// <summary>
    /// Created inline and serialized, so the machine exists before Awake calls Start on it.
    /// </summary>
    [SerializeField]
    private FSM m_fsm = new FSM();
    public FSM FSM {
        get { return m_fsm; }
    }

    private LevelGrid m_grid;
    private Animator m_animator;

    /// <summary>
    /// base.Awake runs first so the base class is set up before the state graph reads HatcheryRow
    /// and the link helpers. LevelManager.Instance must already exist at this point.
    /// </summary>
    protected override void Awake()
    {
        base.Awake();
        m_grid = LevelManager.Instance.Grid;
        m_animator = GetComponent<Animator>();
        m_fsm.Start(BuildFSM(), gameObject);
    }

    /// <summary>
    /// Returns InQueue, which Start uses as the initial state. Drop and Idle are used without a
    /// null check, so those children must exist. Fall, Link, Burn and MoveUp may be missing, and
    /// each transition that touches them is added only when they were found. The += appends to
    /// whatever onEnter the Drop child already has.
    /// </summary>
    private FSM.State BuildFSM()
    {
        FSM.State stateInQueue = new FSM.State() { name = "InQueue", fsm = m_fsm };
        FSM.State stateFirstInQueue = new FSM.State() { name = "FirstInQueue", fsm = m_fsm, onEnter = FirstInQueueEnter, onExit = FirstInQueueExit };
        FSM.State stateDrag = new FSM.State() { name = "Drag", fsm = m_fsm, onEnter = DragEnter };
        FSM.State stateDestroying = new FSM.State() { name = "Destroying", fsm = m_fsm, onEnter = (state) => DestroyWithAnimation(this) };
        FSM.State stateMidasTouch = new FSM.State() { name = "MidasTouch", fsm = m_fsm, onEnter = (state) => MidasTouchEnter(this) };
        FSM.State stateDrop = GetState("Drop");
        stateDrop.onEnter += (state) => { SetDropShadow(true); };
        FSM.State stateIdle = GetState(StateNameIdle);
        FSM.State stateFall = GetState(StateNameFall);
        FSM.State stateLink = GetState("Link");
        FSM.State stateBurn = GetState("Burn");
        FSM.State stateMoveUp = GetState(StateNameMoveUp);
        if (stateMoveUp != null)
            stateMoveUp.fsm = m_fsm;
        FSM.State stateHitTheRoof = new FSM.State() { name = "HitTheRoof", fsm = m_fsm, onEnter = HitTheRoofEnter };

        // From every state, ItemDestroy leads to Destroying and MidasTouchItem leads to
        // MidasTouch.
        m_fsm.AnyState.AddTransition(new FSM.Transition() { to = stateDestroying, processEvent = (eventId) => { return eventId == Events.ItemDestroy; } });
        m_fsm.AnyState.AddTransition(new FSM.Transition() { to = stateMidasTouch, processEvent = (eventId) => { return eventId == Events.MidasTouchItem; } });

        stateInQueue.AddTransition(new FSM.Transition() { to = stateDrag, processEvent = (eventId) => { return eventId == Events.DragItem; } });
        stateInQueue.AddTransition(new FSM.Transition() { to = stateFirstInQueue, processEvent = (eventId) => { return eventId == Events.FirstItemInQueue; } });
        if (stateMoveUp != null) {
            stateInQueue.AddTransition(new FSM.Transition() { to = stateMoveUp, processEvent = (eventId) => { return eventId == Events.MoveUpItem; } });
        }
        stateInQueue.AddTransition(new FSM.Transition() { to = stateIdle, processEvent = (eventId) => { return eventId == Events.WakeUp; } });

        stateFirstInQueue.AddTransition(new FSM.Transition() { to = stateDrag, processEvent = (eventId) => { return eventId == Events.DragItem; } });
        stateFirstInQueue.AddTransition(new FSM.Transition() { to = stateInQueue, processEvent = (eventId) => { return eventId == Events.CancelFirstItemInQueue; } });

        stateDrag.AddTransition(new FSM.Transition() { to = stateFirstInQueue, processEvent = (eventId) => { return eventId == Events.FirstItemInQueue; } });
        stateDrag.AddTransition(new FSM.Transition() { to = stateDrop, processEvent = (eventId) => { return eventId == Events.ItemDropped; } });

        stateDrop.AddTransition(new FSM.Transition() { to = stateIdle, processEvent = (eventId) => { return eventId == Events.AnimationComplete; } });
        if (stateFall != null) {
            stateIdle.AddTransition(new FSM.Transition() { to = stateFall, processEvent = (eventId) => { return eventId == Events.FallItem; } });
        }
        if (stateLink != null) {
            // Idle reaches Link in two ways: on the CreateLinks event, and through a second
            // transition, added by the chained call, whose condition comes from the Link child's
            // StateItemLink component rather than from an event.
            stateIdle.AddTransition(new FSM.Transition() { to = stateLink, processEvent = (eventId) => { return eventId == Events.CreateLinks; } })
                .AddTransition(new FSM.Transition() { to = stateLink, condition = GetStateBehaviour<StateItemLink>("Link").IdleToLinkStateCondition });
        }
        if (stateBurn != null) {
            stateIdle.AddTransition(new FSM.Transition() { to = stateBurn, processEvent = (eventId) => { return eventId == Events.BurnItem; } });
        }
        if (stateMoveUp != null) {
            stateIdle.AddTransition(new FSM.Transition() { to = stateMoveUp, processEvent = (eventId) => { return eventId == Events.MoveUpItem; } });
        }

        if (stateFall != null) {
            stateFall.AddTransition(new FSM.Transition() { to = stateIdle, processEvent = (eventId) => { return eventId == Events.AnimationComplete; } });
        }
        if (stateLink != null) {
            stateLink.AddTransition(new FSM.Transition() { to = stateIdle, processEvent = (eventId) => { return eventId == Events.AnimationComplete; } });
        }
        if (stateBurn != null) {
            stateBurn.AddTransition(new FSM.Transition() { to = stateIdle, processEvent = (eventId) => { return eventId == Events.AnimationComplete; } });
        }
        if (stateMoveUp != null) {
            // When MoveUp's animation completes, HatcheryRow chooses the next state. For example,
            // HatcheryRow 2 returns the item to InQueue, while -1 sends it to Idle. ItemHitTheRoof
            // leaves MoveUp for HitTheRoof at any point.
            stateMoveUp.AddTransition(new FSM.Transition() { to = stateInQueue, processEvent = (eventId) => { return eventId == Events.AnimationComplete && HatcheryRow >= 0; } })
                .AddTransition(new FSM.Transition() { to = stateIdle, processEvent = (eventId) => { return eventId == Events.AnimationComplete && HatcheryRow < 0; } })
                .AddTransition(new FSM.Transition() { to = stateHitTheRoof, processEvent = (eventId) => { return eventId == Events.ItemHitTheRoof; } });
        }

        return stateInQueue;
    }

    public override void ProcessEvent(Events eventId)
    {
        m_fsm.ProcessEvent(eventId);
    }

    public override bool IsIdle()
    {
        // Compares state names, so a child state must be named exactly StateNameIdle for this to
        // return true.
        return StateNameIdle.Equals(m_fsm.CurrentStateName);
    }

    private FSM.State GetState(string stateName)
    {
        // If "FSMStates" is absent, the second FindChild throws. A missing named child gives null.
        // A found state is bound to this item's machine.
        Transform stateTransform = transform.FindChild("FSMStates").FindChild(stateName);
        FSM.State state = (stateTransform != null) ? stateTransform.GetComponent<StateBehaviour>().State : null;
        if (state != null) {
            state.fsm = m_fsm;
        }
        return state;
    }

    /// <summary>
    /// No null handling: callers must first make sure the named child exists, as BuildFSM does by
    /// checking stateLink.
    /// </summary>
    private T GetStateBehaviour<T>(string stateName) where T : StateBehaviour
    {
        return transform.FindChild("FSMStates").FindChild(stateName).GetComponent<T>();
    }

    private void Update()
    {
        m_fsm.Update();
    }

    /// <summary>
    /// A negative color hides the back sprite, and a negative symbol hides the symbol sprite. The
    /// free symbol variant is used when item coloring is off or the item has no color, and only if
    /// the item sits in a cell or is a hatchery item. For example, color -1 and symbol 3 in a cell
    /// show freeSymbols[3] with the back hidden.
    /// </summary>
    public override void SetColorAndSymbol(int colorIndex, int symbolIndex)
    {
        base.SetColorAndSymbol(colorIndex, symbolIndex);

        if (m_colorIndex >= 0) {
            m_back.GetComponent<SpriteRenderer>().sprite = PuzzleData.Instance.sphereBackground[m_colorIndex];
            if (m_backShadow)
                m_backShadow.GetComponent<SpriteRenderer>().sprite = PuzzleData.Instance.sphereBackgroundShadows[m_colorIndex];            
            if (m_strokeBack)
                m_strokeBack.GetComponent<SpriteRenderer>().sprite = PuzzleData.Instance.strokeBack[m_colorIndex];
            if (m_outlineMask)
                m_outlineMask.sprite = PuzzleData.Instance.outlineMasks[m_colorIndex];
        }

        m_back.GetComponent<SpriteRenderer>().enabled = (m_colorIndex >= 0);

        if (m_symbolIndex >= 0) {
            bool showFreeSymbol = ((!LevelManager.Instance.ItemColorEnabled || m_colorIndex < 0) && (Cell != null || IsHatcheryItem));
            m_symbol.GetComponent<SpriteRenderer>().sprite = showFreeSymbol ? PuzzleData.Instance.freeSymbols[m_symbolIndex] : PuzzleData.Instance.symbols[m_symbolIndex];
            if (m_symbolMask)
                m_symbolMask.GetComponent<SpriteRenderer>().sprite = PuzzleData.Instance.symbolMasks[m_symbolIndex];
            if (m_strokeSymbol)
                m_strokeSymbol.GetComponent<SpriteRenderer>().sprite = PuzzleData.Instance.strokeSymbol[m_symbolIndex];
        }

        m_symbol.GetComponent<SpriteRenderer>().enabled = (m_symbolIndex >= 0);
    }

    /// <summary>
    /// Only plays the selection sound when dragging starts.
    /// </summary>
    private void DragEnter(FSM.State state)
    {
        Fabric.EventManager.Instance.PostEvent("Play/Game/Item/SelectedForDragging");
    }

    private void HitTheRoofEnter(FSM.State state)
    {
        // The target is a HUD position converted to a main-camera point. The item joins the level
        // wait list, waits 0.5 s, then flies for 0.35 s. When the flight ends it leaves the wait
        // list and is destroyed.
        Vector3 target = LevelCameras.WorldFromHudToMainPoint(LevelManager.Instance.TimeBonusesTarget.position);
        float timeToMove = 0.5f;
        float timeToFly = 0.35f;
        LevelManager.Instance.AddToWaitList(this);
        LeanTween.move(gameObject, target, timeToFly).setOnComplete(()=>{
            LevelManager.Instance.RemoveFromWaitList(this);
            Destroy(gameObject);
        }).setDelay(timeToMove);
        GameObject deco = (GameObject)Instantiate(PuzzleData.Instance.hitTheRoofItemDecoPrefab, transform.position, transform.rotation);
        // Parenting the decoration to the item means it is destroyed with the item. Its animation
        // is stopped when the flight begins, 0.5 s in.
        deco.transform.parent = transform;
        
        LeanTween.delayedCall (gameObject, timeToMove, () => {
            deco.GetComponent<Animation>().Stop();
        });
    }

    /// <summary>
    /// Shows the value of GetGroupScore(2) as a chain score at the item, adds it as bonus score,
    /// then destroys the item with the usual fade.
    /// </summary>
    public static void MidasTouchEnter(LinkableItem item)
    {
        int totalScore = LevelManager.Instance.GetGroupScore(2);
        Vector3 bombPosition = item.transform.position;

        ChainScore chainScore = ChainScore.Instantiate(bombPosition);
        chainScore.SetValue(totalScore);
        chainScore.Animate(0);

        LevelManager.Instance.AddBonusScore(totalScore);

        SimpleItem.DestroyWithAnimation(item);
    }

    /// <summary>
    /// Fades the "Back" and "Symbol" children over 0.25 s, then destroys the item 0.01 s later. The
    /// destroy callback checks that the item still exists first. Links are removed only when the
    /// item has a cell.
    /// </summary>
    public static void DestroyWithAnimation(LinkableItem item)
    {
        Transform back = item.transform.FindChild("Back");
        Transform symbol = item.transform.FindChild("Symbol");
        const float destroyAnimationTime = 0.25f;
        if (back) {
            LeanTween.alpha(back.gameObject, 0, destroyAnimationTime);
        }
        if (symbol) {
            LeanTween.alpha(symbol.gameObject, 0, destroyAnimationTime);
        }
        LeanTween.delayedCall(item.gameObject, destroyAnimationTime + 0.01f, delegate {
            if (item)
                Destroy(item.gameObject);
        });

        GameObject sphereExplosion = CFX_SpawnSystem.GetNextObject(PuzzleData.Instance.psSmallExplosion, true);
        // The pooled explosion is offset 3 units along negative z from the item.
        sphereExplosion.transform.position = item.transform.position - Vector3.forward * 3;
        sphereExplosion.particleSystem.Play(true);

        if (item.Cell)
        {
            DestroyLinks(item, destroyAnimationTime, LeanTweenType.linear);
        }
    }

    /// <summary>
    /// Cell is read after DestroyWithAnimation; this works because the destroy is delayed. The
    /// golden nail is placed in the same cell, parented to it, and registered with it.
    /// </summary>
    private void GoldenHammerHitEnter(FSM.State state)
    {
        DestroyWithAnimation(this);
        GameObject go = (GameObject)Instantiate(PuzzleData.Instance.m_goldenNailItemPrefab, Cell.transform.position, Quaternion.identity);
        go.transform.parent = Cell.transform;
        go.GetComponent<BaseItem>().SetCell(Cell);
    }

    private void FirstInQueueExit(FSM.State state)
    {
    }

    private void FirstInQueueEnter(FSM.State state)
    {
    }    

    /// <summary>
    /// The symbol sprite switches to its active variant, after spriteDelay seconds when positive.
    /// The delayed callback rechecks m_symbol and the index because the item may have changed or
    /// been destroyed by then.
    /// </summary>
    public override void SetSymbolLink(LinkDirection dir, GameObject newLink, GameObject linkTarget, float spriteDelay)
    {
        base.SetSymbolLink(dir, newLink, linkTarget, spriteDelay);

        if (spriteDelay > 0f) {
            LeanTween.delayedCall(spriteDelay, delegate() {
                if (m_symbol != null && m_symbolIndex >= 0)
                    m_symbol.GetComponent<SpriteRenderer>().sprite = PuzzleData.Instance.activeSymbols[m_symbolIndex];
            });
        } else {
            m_symbol.GetComponent<SpriteRenderer>().sprite = PuzzleData.Instance.activeSymbols[m_symbolIndex];
        }

        if (m_symbolElectricSparkle)
            m_symbolElectricSparkle.color = Color.cyan;

        m_animator.SetTrigger("ElectricSparkleSmall");
        PlayLinkedEffect();

        Fabric.EventManager.Instance.PostEvent("Play/Game/Item/SymbolLink");
    }

    public override void SetColorLink(LinkDirection dir, GameObject newLink, GameObject linkTarget)
    {
        // Read before the base call adds the link, so this is true only for the item's first color
        // link.
        bool justLinked = !HasColorLinks();

        base.SetColorLink(dir, newLink, linkTarget);

        // The link sprite is set only when the direction index fits m_colorLinks; diagonal
        // directions use the diagonal sprite set.
        if ((int)dir < m_colorLinks.Length) {

            SpriteRenderer sprite = newLink.transform.Find("Link").GetComponent<SpriteRenderer>();

            if (LevelGrid.IsDiagonalDirection(dir)) {
                sprite.sprite = PuzzleData.Instance.colorDiagonalLinks[m_colorIndex];
            } else {
                sprite.sprite = PuzzleData.Instance.colorLinks[m_colorIndex];
            }
        }

        if (justLinked) {
            m_animator.SetTrigger("ShowOutline");

            if (m_backElectricSparkle) {
                m_backElectricSparkle.color = PuzzleData.Instance.electricityColors[ColorIndex];
                m_animator.SetTrigger("ElectricSparkle");
            }
        }

        PlayLinkedEffect();

        // The background turns to its linked variant 0.2 s later, provided m_back is still set.
        LeanTween.delayedCall(0.2f, delegate() {
            if (m_back) {
                m_back.GetComponent<SpriteRenderer>().sprite = PuzzleData.Instance.backgroundLinked[m_colorIndex];
            }
        } );

        Fabric.EventManager.Instance.PostEvent("Play/Game/Item/ColorLink");

        SetDropShadow(false);
    }

    /// <summary>
    /// Plays the linked particles at most once per turn for each item. This happens only when
    /// ItemStateParams.TurnIndex equals the level's current turn and IsFirstLinkAnimated is still
    /// false. Setting the flag stops later links in the same turn from replaying the effect.
    /// ItemStateParams must be present whenever m_linkedParticles is assigned.
    /// </summary>
    private void PlayLinkedEffect()
    {
        if (m_linkedParticles)
        {
            ItemStateParams itemParams = GetComponent<ItemStateParams>();
            if (itemParams.TurnIndex == LevelManager.Instance.TurnIndex && !itemParams.IsFirstLinkAnimated)
            {
                itemParams.IsFirstLinkAnimated = true;

                if (!m_linkedParticles.isPlaying)
                {
                    m_linkedParticles.Play();
                }
            }
        }
    }

    /// <summary>
    /// Acts only on colored items that have a shadow. Turning the shadow on also tweens its alpha
    /// to 1 over one second; turning it off just disables the renderer.
    /// </summary>
    public void SetDropShadow(bool shadowState)
    {
        if (m_colorIndex >= 0 && m_backShadow) {
            m_backShadow.GetComponent<SpriteRenderer>().enabled = shadowState;
            if (shadowState) {
                LeanTween.alpha(m_backShadow, 1.0f, 1);
            }
        }
    }

    public void SetFreeSymbol()
    {
        if (m_symbolIndex >= 0) {
            m_symbol.GetComponent<SpriteRenderer>().sprite = PuzzleData.Instance.freeSymbols[m_symbolIndex];
        }        
    }

    /// <summary>
    /// Rebuilds sprites from the links that remain. For the symbol, any symbol link gives the
    /// active sprite, otherwise a colored item gets the normal sprite, otherwise the free one. For
    /// the back, any color link gives the linked background.
    /// </summary>
    public void UpdateSpritesOfLinkedState()
    {
        if (m_symbolIndex >= 0) {
            if (HasSymbolLinks()) {
                m_symbol.GetComponent<SpriteRenderer>().sprite = PuzzleData.Instance.activeSymbols[m_symbolIndex];
            } else if (HasColor) {
                m_symbol.GetComponent<SpriteRenderer>().sprite = PuzzleData.Instance.symbols[m_symbolIndex];
            } else {
                m_symbol.GetComponent<SpriteRenderer>().sprite = PuzzleData.Instance.freeSymbols[m_symbolIndex];
            }
        }

        if (m_colorIndex >= 0) {
            if (HasColorLinks()) {
                m_back.GetComponent<SpriteRenderer>().sprite = PuzzleData.Instance.backgroundLinked[m_colorIndex];
            } else {
                m_back.GetComponent<SpriteRenderer>().sprite = PuzzleData.Instance.sphereBackground[m_colorIndex];
            }
        }
    }

    /// <summary>
    /// Hides the back and its shadow and switches the symbol to its free variant, matching how an
    /// uncolored item is drawn.
    /// </summary>
    public override void DestroyColor()
    {
        base.DestroyColor();
        m_back.SetActive(false);
        if (m_backShadow) {
            m_backShadow.SetActive(false);
        }
        if (m_symbolIndex >= 0) {
            m_symbol.GetComponent<SpriteRenderer>().sprite = PuzzleData.Instance.freeSymbols[m_symbolIndex];
        }
    }

    public override void DestroySymbol()
    {
        base.DestroySymbol();
        m_symbol.SetActive(false);
    }

    /// <summary>
    /// After a link is removed, sprites are refreshed so they reflect the links that are left.
    /// </summary>
    public override void DestroyColorLink(LinkDirection dir)
    {
        base.DestroyColorLink(dir);
        UpdateSpritesOfLinkedState();
    }

    public override void DestroySymbolLink(LinkDirection dir)
    {
        base.DestroySymbolLink(dir);
        UpdateSpritesOfLinkedState();
    }

    /// <summary>
    /// Each link's "Link" child fades first. The link itself is destroyed only in the tween's
    /// completion callback, so it stays in place during the fade.
    /// </summary>
    private static void DestroyLinksWithAnimation(LinkableItem item, LinkDirection dir, float tweenTime, LeanTweenType tweenType)
    {
        GameObject colorLink = item.GetColorLinkInDirection(dir);
        if (colorLink != null) {
            LeanTween.alpha(colorLink.transform.Find("Link").gameObject, 0, tweenTime)
                .setEase(tweenType)
                .setOnComplete(delegate() {
                    item.DestroyColorLink(dir);
                });
        }

        GameObject symbolLink = item.GetSymbolLinkInDirection(dir);
        if (symbolLink != null) {
            LeanTween.alpha(symbolLink.transform.Find("Link").gameObject, 0, tweenTime)
                .setEase(tweenType)
                .setOnComplete(delegate() {
                    item.DestroySymbolLink(dir);
                });
        }
    }

    /// <summary>
    /// For directions 4 to 7, the link is removed from the neighbor in that direction, using the
    /// opposite direction. For directions 0 to 3, it is removed from the item itself. Cells with no
    /// neighbor or no linkable item are skipped.
    /// </summary>
    public static void DestroyLinks(LinkableItem item, float tweenTime, LeanTweenType tweenType)
    {
        GridCell itemCell = item.Cell;
        LevelGrid grid = LevelManager.Instance.Grid;

        for (int i = 4; i < 8; ++i) {
            LinkDirection dir = (LinkDirection)i;
            GridCell cell = grid.CellInDirection(itemCell, dir);
            if (cell) {
                LinkableItem linkedItem = cell.GetCellItem<LinkableItem>();
                if (linkedItem) {
                    DestroyLinksWithAnimation(linkedItem, LevelGrid.GetOppositeLinkDirection(dir), tweenTime, tweenType);
                }
            }
        }

        for (int i = 0; i < 4; ++i) {
            LinkDirection dir = (LinkDirection)i;
            DestroyLinksWithAnimation(item, dir, tweenTime, tweenType);
        }
    }

	/// <summary>
	/// Editor aid: draws one-cell lines up-left and up-right for those symbol links. It needs
	/// m_grid, which Awake sets.
	/// </summary>
	private void OnDrawGizmos()
	{
        if (m_symbolLinks != null && m_symbolLinks.Length > 0) {
            if (UpLeftSymbolLink && m_grid)
                Gizmos.DrawLine(transform.position, transform.position + Vector3.left * m_grid.CellSize + Vector3.up * m_grid.CellSize);

            if (UpRightSymbolLink && m_grid)
                Gizmos.DrawLine(transform.position, transform.position + Vector3.right * m_grid.CellSize + Vector3.up * m_grid.CellSize);
        }
	}

    /// <summary>
    /// Only in play mode, an original index of -2 becomes a random color or symbol from
    /// LevelManager, and other values are used as they are. For example, color -2 and symbol 4 give
    /// a random color with symbol 4. Outside play mode the sprites are left unchanged.
    /// </summary>
    public override void SetData(Dictionary<string, object> data)
    {
        base.SetData(data);

        PuzzleData puzzleData = PuzzleData.Instance;

        if (Application.isPlaying)
        {
            int colorIndex = (m_originalColorIndex == -2) ? LevelManager.Instance.GetRandomColor() : m_originalColorIndex;
            int symbolIndex = (m_originalSymbolIndex == -2) ? LevelManager.Instance.GetRandomSymbol() : m_originalSymbolIndex;
            SetColorAndSymbol(colorIndex, symbolIndex);
        }
    }
}
