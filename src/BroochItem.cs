/*
 * A collectible brooch on a cell, picked up when a link runs into that cell. On each
 * LinkCreatedEvent it maps the linked item onto LevelManager's small grid and checks the eight
 * small cells around it. If one of them is the brooch's cell and the item links that way, the
 * brooch is collected. Collection sends BroochCollected, adds bonus score with a floating score
 * popup, and flies along a random path to the challenge HUD icon before the brooch is destroyed.
 * Separately, Start replays an idle animation at random intervals for the brooch's lifetime.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using UnityEngine;

public class BroochItem : ColoredBaseItem
{
    public override int ColorIndex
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
    private int m_colorIndex = -1;

    [SerializeField]
    private SpriteRenderer m_back;

    [SerializeField]
    private ParticleSystem m_sparks;

    [SerializeField]
    private Animation m_animation;

    [Header("Effects")]
    [SerializeField]
    private float m_flyTime = 1.0f;

    // state
    private Vector3 m_previousFlyPosition;
    private Vector3 m_flyDirection;
    private LevelGrid m_smallGrid;
    private bool m_isCollected;

    protected override void Awake()
    {
        // Same clamp as in BombItem: out-of-range indices become the universal index ColorsCount.
        m_colorIndex = m_colorIndex < 0 || m_colorIndex > UniversalColorIndex ? UniversalColorIndex : m_colorIndex;
        // Sparks stay hidden until the fly animation enables them.
        m_sparks.gameObject.SetActive(false);
        base.Awake();
        m_smallGrid = LevelManager.Instance.SmallGrid;
        SetColor(m_colorIndex);

        EventManager.Connect<LinkCreatedEvent>(OnLinkCreated);
    }

    private IEnumerator Start()
    {
        // Waits the clip length plus 5 to 30 random seconds, so the idle clip finishes before it
        // plays again.
        float clipLen = m_animation.animation.GetClip("BroochIngameIdle1").length;

        while (true)
        {
            yield return new WaitForSeconds(clipLen + UnityEngine.Random.Range(5f, 30f));
            m_animation.animation.Play();
            Fabric.EventManager.Instance.PostEvent("Play/Game/Brooch/Idle", Fabric.EventAction.PlaySound);
        }
    }

    private IEnumerator UpdateFlyingRotation()
    {
        while (true)
        {
            // Direction is the movement since the previous frame. With no movement the last
            // rotation is kept.
            m_flyDirection = transform.position - m_previousFlyPosition;

            if (m_flyDirection != Vector3.zero)
            {
                var angle = Mathf.Atan2(m_flyDirection.y, m_flyDirection.x) * Mathf.Rad2Deg;
                // Subtracting 90 points the sprite's up axis along the flight. Example: flying
                // right gives atan2(0, 1) = 0, so the rotation is -90 about z.
                transform.rotation = Quaternion.AngleAxis(angle - 90, Vector3.forward);
            }

            m_previousFlyPosition = transform.position;

            yield return null;
        }
    }

    public override void OnDestroy()
    {
        EventManager.Disconnect<LinkCreatedEvent>(OnLinkCreated);
        base.OnDestroy();
    }

    private void OnLinkCreated(LinkCreatedEvent data)
    {
        if (!m_isCollected)
        {
            var item = data.Item;
            // The item's cell maps to a small-grid cell. Example: column 2, row 3 becomes (5, 7).
            int c = item.Cell.Column * 2 + 1;
            int r = item.Cell.Row * 2 + 1;
            var center = m_smallGrid[c, r];

            for (int i = 0; i < 8; ++i)
            {
                var cell = m_smallGrid.CellInDirection(center, (LinkDirection)i);

                // The break and m_isCollected ensure one collection even if several directions
                // match or more links follow.
                if (cell == Cell && item.HasLinkInDirection((LinkDirection)i))
                {
                    Collect(item, (LinkDirection)i);
                    break;
                }
            }
        }
    }

    private void Collect(LinkableItem item, LinkDirection dir)
    {
        EventManager.SendSimpleEvent(Events.BroochCollected);
        m_isCollected = true;

        LevelManager.Instance.AddBonusScore(LevelManager.Instance.BroochScore);
        var chainScore = ChainScore.Instantiate(transform.position);
        chainScore.SetValue(LevelManager.Instance.BroochScore);
        chainScore.Animate(0f);

        PlayFlyAnimation();
    }

    private void PlayFlyAnimation()
    {
        var target = LevelCameras.WorldFromHudToMainPoint(LevelManager.Instance.ChallengeIconGroup.position);
        target.z = transform.position.z;

        Fabric.EventManager.Instance.PostEvent("Play/Game/Brooch/Collected", Fabric.EventAction.PlaySound);

        // The path starts at the current position and ends at the HUD icon converted to world
        // space at the brooch's depth.
        var path = SmartMoveMark.GetRandomPath(transform.position, target);

        var time = m_flyTime;
        m_sparks.gameObject.SetActive(true);

        LeanTween.move(gameObject, path, time).setEase(LeanTweenType.linear).setOnComplete(() =>
        {
            // Unity's Destroy runs at the end of the frame, so detaching the sparks right after
            // still lets them outlive the brooch. Turning off looping lets them finish and stop.
            Destroy(gameObject);
            DetatchParticles();
        });

        m_animation.Play("BroochIngameFly1");
        // Seeds the previous position so the first coroutine frame measures real movement.
        m_previousFlyPosition = transform.position;
        StartCoroutine(UpdateFlyingRotation());

        // Fade effect
        LeanTween.alpha(m_back.gameObject, 0.0f, time).setEase(LeanTweenType.easeInCubic);
    }

    public void SetColor(int colorIndex)
    {
        m_colorIndex = colorIndex;
    }

    private void DetatchParticles()
    {
        m_sparks.transform.parent = null;
        m_sparks.loop = false;
    }

    /// <summary>
    /// Ignores grid events and reports idle at all times, so it never holds up the level.
    /// </summary>
    public override void ProcessEvent(Events eventId)
    {
    }

    public override bool IsIdle()
    {
        return true;
    }

    public override Dictionary<string, object> GetData()
    {
        var dict = new Dictionary<string, object>();
        dict.Add("ColorIndex", ColorIndex);

        return dict;
    }

    public override void SetData(Dictionary<string, object> data)
    {
        // A missing ColorIndex falls back to universal.
        int colorIndex = data.ContainsKey("ColorIndex") ? (int)data["ColorIndex"] : UniversalColorIndex;
        SetColor(colorIndex);
    }
}
