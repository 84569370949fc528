using System.Collections.Generic;
using UnityEngine;

// A treasure box under a cell: a link made by the item on it (or the golden hammer) opens it: score, the player's
// collected boxes, the level's treasure box challenge; then it flies to the challenge icon.
public class TreasureboxItem : BaseItem
{
    [SerializeField]
    private int m_score = 300;
    [SerializeField]
    private float m_flyTime = 1f;

    public bool IsCollected { get; private set; }

    protected override void Awake()
    {
        base.Awake();
        EventManager.Connect<LinkCreatedEvent>(OnLinkCreated);
    }

    public override void OnDestroy()
    {
        EventManager.Disconnect<LinkCreatedEvent>(OnLinkCreated);
        base.OnDestroy();
    }

    private void OnLinkCreated(LinkCreatedEvent e)
    {
        if (Cell != null && e.Item.Cell == Cell)
        {
            Collect();
        }
    }

    private void Collect()
    {
        if (IsCollected)
        {
            return;
        }
        IsCollected = true;
        LevelManager level = LevelManager.Instance;
        ChainScore chainScore = ChainScore.Instantiate(transform.position);
        chainScore.SetValue(m_score);
        chainScore.Animate();
        level.AddBonusScore(m_score);
        GameProgress.Instance.AddCollectedTreasurebox(1);
        level.GetComponent<TreasureboxChallenge>().Collected();
        GetComponent<Animator>().SetTrigger("Open");
        SetCell(null);
        Vector3 target = LevelCameras.WorldFromHudToMainPoint(level.ChallengeIconGroup.position);
        target.z = transform.position.z;
        LeanTween.move(gameObject, SmartMoveMark.GetRandomPath(transform.position, target), m_flyTime).setOnComplete(() => Destroy(gameObject));
    }

    public override void ProcessEvent(Events eventId)
    {
        if (eventId == Events.GoldenHammerHitItem)
        {
            Collect();
        }
    }

    public override bool IsIdle()
    {
        return true;
    }

    public override Dictionary<string, object> GetData()
    {
        return new Dictionary<string, object>();
    }

    public override void SetData(Dictionary<string, object> data)
    {
    }
}
