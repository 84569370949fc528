using System;
using UnityEngine;

// Runs a level of the "GameLevel" scene: turns, score, stars, boosters and challenges.
public class LevelManager : SingletonMonoBehaviour<LevelManager, SingletonPolicyBase>
{
    [Serializable]
    public class LevelParams
    {
        public int m_starLimitBronze;
        public int m_starLimitGold;
        public int m_starLimitHero;
        public float m_timeLimit = -1f;
    }

    [SerializeField]
    private LevelGrid m_grid;
    [SerializeField]
    private LevelGrid m_smallGrid;
    [SerializeField]
    private TurnQueue m_turnQueue;
    [SerializeField]
    private Starbar m_starbar;
    [SerializeField]
    private Transform m_timeBonusesTarget;
    [SerializeField]
    private Transform m_challengeIconGroup;
    [SerializeField]
    private int m_edgeToEdgeScore;
    [SerializeField]
    private int m_diamondScore;
    [SerializeField]
    private int m_diamondFullHandScore;
    [SerializeField]
    private int m_diamondSmallFullHandScore;
    [SerializeField]
    private int m_mirrorScore;
    [SerializeField]
    private int m_broochScore;
    [SerializeField]
    private FSM m_fsm = new FSM();

    public LevelGrid Grid { get { return m_grid; } }
    public LevelGrid SmallGrid { get { return m_smallGrid; } }
    public TurnQueue TurnQueue { get { return m_turnQueue; } }
    public Starbar Starbar { get { return m_starbar; } }
    public Transform TimeBonusesTarget { get { return m_timeBonusesTarget; } }
    public Transform ChallengeIconGroup { get { return m_challengeIconGroup; } }
    public int EdgeToEdgeScore { get { return m_edgeToEdgeScore; } }
    public int DiamondScore { get { return m_diamondScore; } }
    public int DiamondFullHandScore { get { return m_diamondFullHandScore; } }
    public int DiamondSmallFullHandScore { get { return m_diamondSmallFullHandScore; } }
    public int MirrorScore { get { return m_mirrorScore; } }
    public int BroochScore { get { return m_broochScore; } }
    public string CurrentStateName { get { return m_fsm.CurrentStateName; } }

    public ColorsAndSymbolsConfig ColorsAndSymbolsConfig { get; private set; }
    public bool ItemColorEnabled { get; private set; }
    public bool ItemSymbolEnabled { get; private set; }
    public int StarLimitBronze { get; private set; }
    public int StarLimitSilver { get; private set; }
    public int StarLimitGold { get; private set; }
    public int StarLimitHero { get; private set; }
    public int Score { get; private set; }
    public int Stars { get; private set; }
    public int TurnIndex { get; private set; }
    public int TurnsLeft { get; set; }
    public int MaxTurnsCount { get; private set; }
    public int ExtraTurnsUsed { get; private set; }
    public int ComboIndex { get; private set; }
    public float TimeLimit { get; private set; } = -1f;
    public float TimeLeft { get; set; }
    public float TotalExtraTimeGiven { get; private set; }
    public bool ClearAllMirrors { get; private set; }
    public int TargetMirrorsCount { get; private set; }
    public int TargetTreasureboxesCount { get; private set; }
    public int TargetBroochesCount { get; private set; }
    public int TargetItemsOnField { get; private set; }
    public bool IsLevelAbandoned { get; private set; }

    public int GetRandomColor()
    {
        throw new NotImplementedException();
    }

    public int GetRandomSymbol()
    {
        throw new NotImplementedException();
    }

    public void AddToWaitList(MonoBehaviour waiter)
    {
        throw new NotImplementedException();
    }

    public void RemoveFromWaitList(MonoBehaviour waiter)
    {
        throw new NotImplementedException();
    }

    public int GetGroupScore(int groupLength)
    {
        throw new NotImplementedException();
    }

    public int GetGroupComboBonusScore(int groupScore)
    {
        throw new NotImplementedException();
    }

    public int GetMinComboBonusScore()
    {
        throw new NotImplementedException();
    }

    public void AddBonusScore(int score)
    {
        throw new NotImplementedException();
    }

    public void HandleBombExploded()
    {
        throw new NotImplementedException();
    }

    public Rect GetAllowedInputRect()
    {
        throw new NotImplementedException();
    }

    public BoosterBase GetBoosterInChildren(PuzzleData.BoosterId id)
    {
        foreach (BoosterBase booster in GetComponentsInChildren<BoosterBase>())
        {
            if (booster.BoosterId == id)
            {
                return booster;
            }
        }
        return null;
    }

    public void UseBooster(PuzzleData.BoosterId id, bool isCancelable)
    {
        throw new NotImplementedException();
    }

    public PuzzleData.BoosterId GetLevelBoosterId()
    {
        throw new NotImplementedException();
    }

    public float GetLevelCompleteness()
    {
        throw new NotImplementedException();
    }

    public void DebugLevelFailed()
    {
        throw new NotImplementedException();
    }

    public void DebugLevelComplete(int stars, int extraScores)
    {
        throw new NotImplementedException();
    }
}
