/*
 * Implements a coloured mirror tile that an item can break when its colour matches the mirror or
 * the mirror is universal. A one-state FSM moves to a destroying state on ItemDestroy or a golden
 * hammer hit. That state plays effects, fades the back, spawns a score popup and sends five
 * fragments flying to the challenge HUD icon. Only the first fragment awards the score. A flip
 * mirror toggles a curtain at every turn end, and while flipped it ignores Break. Colour and flip
 * settings are saved and restored through GetData and SetData.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class MirrorItem : BaseItem
{
    [SerializeField] GameObject m_back;
    [SerializeField] GameObject m_fragment;
    [SerializeField] List<GameObject> m_fragments;
    [SerializeField] float m_fragmentOffsetZ = -0.1f;
    [SerializeField] float m_fragmentScale = 0.5f;
    [SerializeField] bool m_isFlipMirror = false;
    [SerializeField] SpriteRenderer m_flipCurtain;
    [SerializeField] bool m_isFlipped = false;
    [SerializeField] GameObject m_flipMark;                       //Mark for level editor

    /// <summary>
    /// -1 is replaced with a random colour in Awake; a value equal to PuzzleData's ColorsCount
    /// marks the universal mirror.
    /// </summary>
    [SerializeField] int m_colorIndex = -1;
    [SerializeField] FSM m_fsm = new FSM();

    public int ColorIndex { get { return m_colorIndex; } }
    public bool IsUniversal { get { return m_colorIndex == PuzzleData.Instance.ColorsCount; } }
    
    public bool IsFlipped
    {
        get
        {
            return m_isFlipped;
        }
    }

    protected override void Awake()
    {
        base.Awake();

        // Pick a colour before the curtain update below, which indexes the curtain colour table
        // with it.
        if (m_colorIndex == -1)
        {
            SetColor(GetRandomColorIndex());
        }
        // Immediate mode snaps the curtain to its current state instead of animating a flip.
        UpdateFlipCurtainState(true);

        // Paired with the Disconnect in OnDestroy so a destroyed mirror stops receiving turn-end
        // callbacks.
        EventManager.Connect(Events.LevelTurnEnd, OnTurnEnd);

        m_fsm.Start(BuildFSM(), gameObject);
    }

    public override void OnDestroy()
    {
        base.OnDestroy();

        EventManager.Disconnect(Events.LevelTurnEnd, OnTurnEnd);
    }

    void OnTurnEnd()
    {
		// Only flip mirrors react: each turn end inverts the flipped state and plays the curtain
		// Flip trigger.
		if (m_isFlipMirror) 
		{
			Fabric.EventManager.Instance.PostEvent("Play/Game/Mirror/Turn", Fabric.EventAction.PlaySound);
			m_isFlipped = !m_isFlipped;
			UpdateFlipCurtainState(false);
		}
    }

    void UpdateFlipCurtainState(bool immediate = false)
    {
        m_flipCurtain.gameObject.SetActive(m_isFlipMirror);

        if (m_isFlipMirror)
        {
            if (immediate)
            {
                Color curtainColor = PuzzleData.Instance.mirrorFlipCurtainColors[m_colorIndex];

                // Outside play mode the Animator does not run, so alpha is forced to 1 when
                // flipped and 0 when open to show the state at once.
                if (Application.isEditor && !Application.isPlaying)
                {
                    //Режим редактирования, показываем сразу же нужное состояние кулисы
                    curtainColor.a = m_isFlipped ? 1f : 0f;
                }

                m_flipCurtain.color = curtainColor;
                m_flipCurtain.GetComponent<Animator>().Play(m_isFlipped ? "Closed" : "Opened");
            }
            else
            {
                m_flipCurtain.GetComponent<Animator>().SetTrigger("Flip");
            }
        }
    }

    int GetRandomColorIndex()
    {
        // The upper bound is exclusive, so the result is 0 to ColorsCount inclusive and may pick
        // the universal colour.
        return Random.Range(0, PuzzleData.Instance.ColorsCount + 1);
    }

    public override void ProcessEvent(Events eventId)
    {
        m_fsm.ProcessEvent(eventId);
    }

    public override bool IsIdle()
    {
        return StateNameIdle.Equals(m_fsm.CurrentStateName);
    }

    private FSM.State BuildFSM()
    {
        var fsm = m_fsm;
        // Idle has exits only to the two entry states, and neither of those gets any transition,
        // so IsIdle stays false once destruction starts.
        var idle = new FSM.State() { name = StateNameIdle, fsm = fsm };
        var destroying = new FSM.State() { name = "Destroying", fsm = fsm, onEnter = DestroyingEnter };
        var goldenHammerHit = new FSM.State() { name = "GoldenHammerHit", fsm = fsm, onEnter = GoldenHammerHitEnter };

        idle.AddTransition(new FSM.Transition() { to = destroying, processEvent = id => id == Events.ItemDestroy });
        idle.AddTransition(new FSM.Transition() { to = goldenHammerHit, processEvent = id => id == Events.GoldenHammerHitItem });

        return idle;
    }

    void GoldenHammerHitEnter(FSM.State state)
    {
        DestroyingEnter(state);
    }

    void DestroyingEnter(FSM.State state)
    {
        EventManager.SendSimpleEvent(Events.MirrorCollected);

        // The back renderer is hidden at once; the object itself is destroyed when the 0.2 s alpha
        // tween ends.
        m_back.renderer.enabled = false;

        GameObject go = CFX_SpawnSystem.GetNextObject(PuzzleData.Instance.psMirrorBreak, true);
        go.transform.position = transform.position + transform.forward * 0.1f;
        go.particleSystem.Play(true);

        LeanTween.alpha(m_back, 0f, 0.2f).setOnComplete(() =>
        {
            Destroy(gameObject);
        });

		Fabric.EventManager.Instance.PostEvent("Play/Game/Mirror/Break", Fabric.EventAction.PlaySound);

        Vector3 scorePos = transform.position;
        ChainScore score = ChainScore.Instantiate(scorePos);
        score.SetValue(LevelManager.Instance.MirrorScore);
        score.Animate(0.2f);

        StartCoroutine( CreateFlyingMirrorFragmentPrefabs() );
    }


    System.Collections.IEnumerator CreateFlyingMirrorFragmentPrefabs()
    {
        // Each pass waits the delay just passed to the fragment, so launches fall at about 0, 0,
        // 0.05, 0.15 and 0.3 s.
        float fragmentDelay = 0;
        for (int i = 0; i < 5; ++i)
        {
            fragmentDelay = 0.05f * i;
            StartCoroutine(CreateFlyingMirrorFragmentPrefab(i, fragmentDelay));
            yield return new WaitForSeconds(fragmentDelay);
        }
    }

    System.Collections.IEnumerator CreateFlyingMirrorFragmentPrefab(int fragmentCounter, float fragmentDelay)
    {

        GameObject fragment = CFX_SpawnSystem.GetNextObject(m_fragment, true);


        // If the spawn system returns nothing, the first fragment still grants the mirror score so
        // it is not lost.
        if (fragment == null)
        {
            if(fragmentCounter == 0)
            {
                LevelManager.Instance.AddBonusScore(LevelManager.Instance.MirrorScore);
            }

            yield break;
        }

        fragment.SetActive(true);

        var sp = fragment.GetComponent<SpriteRenderer>();
        // Sprite tables are offset by one so that colour -1 maps to entry 0.
        sp.sprite = PuzzleData.Instance.mirrorFragmentsColors[m_colorIndex + 1];

        var cellRadius = LevelManager.Instance.Grid.CellSize * 0.5f;

        // Scattered within 60% of half a cell around the mirror back, nudged in z by
        // m_fragmentOffsetZ.
        fragment.transform.position = m_back.transform.position
                                      + (Vector3)(Random.insideUnitCircle * cellRadius * 0.6f)
                                      + Vector3.forward * m_fragmentOffsetZ;
        fragment.transform.rotation = Quaternion.AngleAxis(Random.Range(0f, 360f), Vector3.forward);
        fragment.transform.localScale = Vector3.one * m_fragmentScale;

        // The HUD icon position is converted into main-camera world space, keeping the fragment's
        // depth.
        var targetPosition = LevelCameras.WorldFromHudToMainPoint(LevelManager.Instance.ChallengeIconGroup.position);
        targetPosition.z = fragment.transform.position.z;

        var targetOffset = targetPosition - fragment.transform.position;
        // Both control points pull left by the horizontal distance, and the end control also rises
        // by half the vertical distance; e.g. offset (3, 4) gives start control (-3, 0) and end
        // control (-3, 2).
        var startControlOffset = Vector3.left * Mathf.Abs(targetOffset.x);
        var endControlOffset = Vector3.left * Mathf.Abs(targetOffset.x) 
                             + Vector3.up * (Mathf.Abs(targetOffset.y) * 0.5f);

        // The control points are listed end control first, as LeanTween's bezier path takes start,
        // second control, first control, end.
        var path = new Vector3[] { fragment.transform.position,
                                   fragment.transform.position + endControlOffset,
                                   fragment.transform.position + startControlOffset,
                                   targetPosition };

        // Only fragment 0 shows the target effect and adds the score, so a mirror scores once.
        bool isAddScore = fragmentCounter == 0;
        // Flight lasts 0.5 to 1.5 s; the target effect is scheduled at the launch delay plus half
        // the flight.
        float timing = 0.5f + Random.Range(0f, 1f);
        MirrorFragment mirrorFragment = fragment.GetComponent<MirrorFragment>();
        mirrorFragment.Animate();
        if (isAddScore)
        {
            mirrorFragment.PlayEffectOnTarget(targetPosition, fragmentDelay + timing * 0.5f);
        }

        LeanTween.move(fragment, path, timing)
                 .setEase(LeanTweenType.easeOutExpo)
                 .setOnComplete(() =>
        {
            if (isAddScore)
            {
                LevelManager.Instance.AddBonusScore(LevelManager.Instance.MirrorScore);
            }
            fragment.SetActive(false);
        });
    }

    public void Break(LinkableItem itemOnMirror)
    {
        // A flip mirror ignores breaking while its curtain is closed.
        if(m_isFlipMirror && m_isFlipped)
        {
            return;
        }
        // Uses the item's own CanColorLink rule against the mirror colour; a universal mirror
        // accepts any item.
        if (IsUniversal || itemOnMirror.CanColorLink(m_colorIndex))
        {
            m_fsm.ProcessEvent(Events.ItemDestroy);
            GameProgress.Instance.AddBrokenMirror(m_colorIndex, 1);
        }
    }

    public void SetColor(int colorIndex)
    {
        m_colorIndex = colorIndex;

        // The sprite index is shifted by one like the fragment sprites, so -1 shows entry 0.
        m_back.GetComponent<SpriteRenderer>().sprite = PuzzleData.Instance.mirrorColors[m_colorIndex + 1];
    }

    void Update()
    {
        m_fsm.Update();
    }

    public override Dictionary<string, object> GetData()
    {
        var data = new Dictionary<string, object>();
        data.Add("ColorIndex", ColorIndex);
        data.Add("isFlipMirror", m_isFlipMirror);
        data.Add("isFlipped", m_isFlipped);
        return data;
    }

    public override void SetData(Dictionary<string, object> data)
    {
        int colorIndex = (int)data["ColorIndex"];
        // In the editor -1 is kept so the level data stays unresolved; only in play mode is it
        // randomized.
        if (Application.isPlaying && colorIndex == -1)
        {
            colorIndex = GetRandomColorIndex();
        }
        SetColor(colorIndex);

        // Flip keys are optional, so data without them keeps the current flip settings.
        if (data.ContainsKey("isFlipMirror"))
            m_isFlipMirror = (bool)data["isFlipMirror"];

        if (data.ContainsKey("isFlipped"))
            m_isFlipped = (bool)data["isFlipped"];

        UpdateFlipCurtainState(true);
    }

    public void SetFlipMirror(bool isFlipMirror, bool isFlipped)
    {
        // The editor mark is optional and just mirrors whether this is a flip mirror.
        if (m_flipMark != null) { m_flipMark.SetActive(isFlipMirror); }

        m_isFlipMirror = isFlipMirror;
        m_isFlipped = isFlipped;
        UpdateFlipCurtainState(true);
    }
}
