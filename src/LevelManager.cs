using System;
using System.Collections.Generic;
using UnityEngine;

// Runs a level of the "GameLevel" scene: loads it from the LevelData object, takes the player's drops, links,
// burns and scores groups, lets items fall, counts turns or time and ends the level.
public class LevelManager : SingletonMonoBehaviour<LevelManager, SingletonPolicyBase>
{
    [Serializable]
    public class LevelParams
    {
        public int m_starLimitBronze;
        public int m_starLimitSilver;
        public int m_starLimitGold;
        public int m_starLimitHero;
        public float m_timeLimit = -1f;
        public int m_turnsCount = -1;
        public List<int> m_colors = new List<int>();
        public List<int> m_symbols = new List<int>();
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
    private HeroChallenge m_heroChallenge;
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
    private int m_comboBonusPercent = 50;
    [SerializeField]
    private float m_timeBonus = 2f;
    [SerializeField]
    private FSM m_fsm = new FSM();

    private FSM.State m_stateLevelStart;
    private FSM.State m_statePlayerMove;
    private FSM.State m_statePause;
    private FSM.State m_stateLinkItems;
    private FSM.State m_stateBurnItems;
    private FSM.State m_stateFallItems;
    private FSM.State m_stateTurnEnd;
    private FSM.State m_stateLevelComplete;
    private FSM.State m_stateLevelFailed;
    private FSM.State m_nextState;
    private FSM.State m_stateBooster;
    private bool m_isBoosterMove;
    private bool m_isRefilled;

    private List<MonoBehaviour> m_waitList = new List<MonoBehaviour>();
    private List<List<LinkableItem>> m_groups;
    private BaseItem m_draggedItem;
    private BaseItem m_droppedItem;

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
    public int TargetItemsOnField { get; private set; } = -1;
    public bool IsLevelAbandoned { get; private set; }

    public int Stars
    {
        get { return Score >= StarLimitGold ? 3 : (Score >= StarLimitSilver ? 2 : (Score >= StarLimitBronze ? 1 : 0)); }
    }

    internal static LevelData CurrentLevelData
    {
        get { return GameObject.FindGameObjectWithTag("LevelData").GetComponent<LevelData>(); }
    }

    protected override void Awake()
    {
        base.Awake();
        LoadParams();
    }

    private void Start()
    {
        LoadLevel();
        m_fsm.Start(BuildFSM(), gameObject);
        GameAnalytics.SendLevelStart();
    }

    private void Update()
    {
        m_fsm.Update();
    }

    private void LoadParams()
    {
        LevelParams levelParams = CurrentLevelData.Params;
        StarLimitBronze = levelParams.m_starLimitBronze;
        StarLimitSilver = levelParams.m_starLimitSilver;
        StarLimitGold = levelParams.m_starLimitGold;
        StarLimitHero = levelParams.m_starLimitHero;
        TimeLimit = TimeLeft = levelParams.m_timeLimit;
        MaxTurnsCount = TurnsLeft = levelParams.m_turnsCount;
        ColorsAndSymbolsConfig = new ColorsAndSymbolsConfig();
        ColorsAndSymbolsConfig.AllowedColors.AddRange(levelParams.m_colors);
        ColorsAndSymbolsConfig.AllowedSymbols.AddRange(levelParams.m_symbols);
        ItemColorEnabled = levelParams.m_colors.Count > 0;
        ItemSymbolEnabled = levelParams.m_symbols.Count > 0;
        Score = TurnIndex = ComboIndex = 0;
        IsLevelAbandoned = false;
    }

    // Every part of the level (grid, queue, hatcheries ...) takes its data from the level file under its data key.
    private void LoadLevel()
    {
        LevelData levelData = CurrentLevelData;
        foreach (IDictionarySerializable part in GetComponentsInChildren<IDictionarySerializable>())
        {
            Dictionary<string, object> data = levelData.GetData(part.GetDataKey());
            if (data != null)
            {
                part.SetData(data);
            }
        }
        ClearAllMirrors = levelData.m_type == LevelData.LevelType.Mirror;
        TargetMirrorsCount = m_grid.GetComponentsInChildren<MirrorItem>().Length;
        TargetTreasureboxesCount = levelData.m_type == LevelData.LevelType.Treasurebox ? m_grid.GetComponentsInChildren<TreasureboxItem>().Length : 0;
        TargetBroochesCount = levelData.m_type == LevelData.LevelType.Brooch ? m_smallGrid.GetComponentsInChildren<BroochItem>().Length : 0;
    }

    private void ResetLevel()
    {
        m_waitList.Clear();
        m_draggedItem = m_droppedItem = null;
        LoadParams();
        LoadLevel();
        EventManager.SendSimpleEvent(Events.LevelReset);
        GoTo(m_stateLevelStart);
    }

    private FSM.State BuildFSM()
    {
        m_stateLevelStart = AddState("LevelStart", null, UpdateLevelStart);
        m_statePlayerMove = AddState("PlayerMove", EnterPlayerMove, UpdatePlayerMove);
        m_statePause = AddState("Pause", null, null);
        m_stateLinkItems = AddState("LinkItems", null, UpdateLinkItems);
        m_stateBurnItems = AddState("BurnItems", EnterBurnItems, s => WhenSettled(m_stateFallItems));
        m_stateFallItems = AddState("FallItems", EnterFallItems, s => WhenSettled(m_stateLinkItems));
        m_stateTurnEnd = AddState("TurnEnd", EnterTurnEnd, UpdateTurnEnd);
        m_stateLevelComplete = AddState("LevelComplete", EnterLevelComplete, null);
        m_stateLevelFailed = AddState("LevelFailed", EnterLevelFailed, null);
        m_stateBooster = AddState("Booster", null, s => WhenSettled(m_stateFallItems));
        return m_stateLevelStart;
    }

    private FSM.State AddState(string name, Action<FSM.State> onEnter, Action<FSM.State> onUpdate)
    {
        FSM.State state = new FSM.State { name = name, fsm = m_fsm };
        if (onEnter != null)
        {
            state.onEnter = onEnter;
        }
        if (onUpdate != null)
        {
            state.onUpdate = onUpdate;
        }
        m_fsm.AnyState.AddTransition(new FSM.Transition { to = state, condition = (from, to) => IsNextState(to) });
        return state;
    }

    private bool IsNextState(FSM.State state)
    {
        if (m_nextState != state)
        {
            return false;
        }
        m_nextState = null;
        return true;
    }

    private void GoTo(FSM.State state)
    {
        m_nextState = state;
    }

    private void WhenSettled(FSM.State next)
    {
        if (IsSettled())
        {
            GoTo(next);
        }
    }

    // Nothing moves, burns or waits, and no item can make a new link.
    private bool IsSettled()
    {
        if (m_waitList.Count > 0)
        {
            return false;
        }
        for (int i = 0; i < m_grid.Count; i++)
        {
            LinkableItem item = m_grid[i].GetCellItem<LinkableItem>();
            if (!m_grid[i].IsAllCellItemsIdle() || (item != null && StateItemLink.Link(item, null)))
            {
                return false;
            }
        }
        return true;
    }

    private void UpdateLevelStart(FSM.State state)
    {
        EventManager.SendSimpleEvent(Events.LevelDataLoaded);
        EventManager.SendSimpleEvent(Events.ShowChallengeIcon);
        GoTo(m_statePlayerMove);
        OfferDiscountedBooster();
    }

    private void EnterPlayerMove(FSM.State state)
    {
        ComboIndex = 0;
        m_isBoosterMove = false;
        m_isRefilled = false;
        if (m_turnQueue.Items.Count > 0)
        {
            m_turnQueue.Items[0].ProcessEvent(Events.FirstItemInQueue);
        }
        EventManager.SendSimpleEvent(Events.LevelPlayerMove);
    }

    private void UpdatePlayerMove(FSM.State state)
    {
        if (m_nextState != null)
        {
            return;
        }
        if (TimeLimit >= 0f)
        {
            TimeLeft = Mathf.Max(0f, TimeLeft - Time.deltaTime);
            if (TimeLeft <= 0f)
            {
                CancelDrag();
                EndLevel();
                return;
            }
        }
        if (m_waitList.Count > 0)
        {
            return;
        }
        if (m_draggedItem == null && Input.GetKeyUp(KeyCode.Escape) && !PopupManager.Instance.IsAnyPopupOpen())
        {
            Pause();
            return;
        }
        HandleDrag();
    }

    // The player drags the first queued item with the mouse and releases it over a column.
    private void HandleDrag()
    {
        if (m_turnQueue.Items.Count == 0)
        {
            return;
        }
        BaseItem first = m_turnQueue.Items[0];
        Vector3 point = LevelCameras.MainCamera.ScreenToWorldPoint(Input.mousePosition);
        point.z = first.transform.position.z;
        if (Input.GetMouseButtonDown(0) && Vector3.Distance(point, first.transform.position) < m_grid.CellSize * 0.5f)
        {
            m_draggedItem = first;
            first.ProcessEvent(Events.DragItem);
        }
        if (m_draggedItem == null)
        {
            return;
        }
        first.transform.position = point;
        if (Input.GetMouseButtonUp(0))
        {
            int column = m_grid.ColumnAt(point.x);
            int row = column >= 0 && column < m_grid.Width ? m_grid.GetTopOpenRow(column) : -1;
            if (row < 0)
            {
                CancelDrag();
                return;
            }
            m_draggedItem = null;
            m_turnQueue.TakeFirst();
            first.SetCell(m_grid[column, row]);
            first.GetComponent<ItemStateParams>().TurnIndex = TurnIndex;
            first.ProcessEvent(Events.ItemDropped);
            EventManager.SendSimpleEvent(Events.BombTick);
            m_droppedItem = first;
            GoTo(m_stateLinkItems);
        }
    }

    private void CancelDrag()
    {
        if (m_draggedItem != null)
        {
            m_draggedItem.ProcessEvent(Events.FirstItemInQueue);
            m_draggedItem = null;
            m_turnQueue.Arrange();
        }
    }

    // Once a turn, when the board is still, the hatcheries refill it.
    private bool Refill()
    {
        bool isRefilled = !m_isRefilled && GetComponent<LevelRefill>().Refill();
        m_isRefilled = true;
        return isRefilled;
    }

    private void UpdateLinkItems(FSM.State state)
    {
        if (IsSettled())
        {
            m_groups = m_grid.GetLinkedGroups();
            GoTo(m_groups.Count > 0 ? m_stateBurnItems : (m_isBoosterMove ? m_statePlayerMove : (Refill() ? m_stateLinkItems : m_stateTurnEnd)));
        }
    }

    // Each group scores (n*n+n)*15, n counting an item once per link kind; a linked item loses the linked colour
    // or symbol, and goes when nothing is left.
    private void EnterBurnItems(FSM.State state)
    {
        int[] scores = new int[m_groups.Count];
        Vector3[] middles = new Vector3[m_groups.Count];
        for (int g = 0; g < m_groups.Count; g++)
        {
            int length = 0;
            foreach (LinkableItem item in m_groups[g])
            {
                middles[g] += item.transform.position / m_groups[g].Count;
                length += (item.HasColorLinks() ? 1 : 0) + (item.HasSymbolLinks() ? 1 : 0);
            }
            foreach (LinkableItem item in m_groups[g])
            {
                item.GetComponent<ItemStateParams>().BurnMiddlePosition = middles[g];
            }
            scores[g] = GetGroupScore(length);
        }
        GetComponent<ModifiedItemGroupsProcessor>().Process(m_groups, m_droppedItem);
        for (int g = 0; g < m_groups.Count; g++)
        {
            AddBonusScore(scores[g]);
            EventManager.SendEvent(new BurnItemsGroupEvent { groupScore = scores[g] });
            ChainScore chainScore = ChainScore.Instantiate(middles[g]);
            chainScore.SetValue(scores[g]);
            chainScore.Animate();
            foreach (LinkableItem item in m_groups[g])
            {
                bool isLeft = (item.HasColor && !item.HasColorLinks()) || (item.HasSymbol && !item.HasSymbolLinks());
                item.ProcessEvent(isLeft ? Events.BurnItem : Events.ItemDestroy);
            }
        }
    }

    private void EnterFallItems(FSM.State state)
    {
        m_droppedItem = null;
        ComboIndex++;
        m_grid.FallItems();
    }

    private void EnterTurnEnd(FSM.State state)
    {
        TurnIndex++;
        if (MaxTurnsCount > 0)
        {
            TurnsLeft--;
        }
        EventManager.SendSimpleEvent(Events.LevelTurnEnd);
    }

    private void UpdateTurnEnd(FSM.State state)
    {
        if (!IsSettled())
        {
            return;
        }
        bool canDrop = false;
        for (int column = 0; column < m_grid.Width; column++)
        {
            canDrop |= m_grid.GetTopOpenRow(column) >= 0;
        }
        if ((MaxTurnsCount > 0 && TurnsLeft <= 0) || !canDrop || LevelChallenge.AreCompleted(gameObject, false))
        {
            EndLevel();
        }
        else
        {
            GoTo(m_statePlayerMove);
        }
    }

    private void EndLevel()
    {
        GoTo(Score >= StarLimitBronze && LevelChallenge.AreCompleted(gameObject, true) ? m_stateLevelComplete : m_stateLevelFailed);
    }

    private void EnterLevelComplete(FSM.State state)
    {
        GameManager gameManager = GameManager.Instance;
        PopupLevelComplete popup = PopupManager.Instance.GetPopup<PopupLevelComplete>();
        popup.UpdateModel(gameManager.CurrentLevelIndex, Stars, Score);
        popup.Open();
        gameManager.HandleLevelComplete(Score, Stars);
    }

    private void EnterLevelFailed(FSM.State state)
    {
        GameManager gameManager = GameManager.Instance;
        if (IsLevelAbandoned)
        {
            gameManager.GoToMap();
        }
        else
        {
            PopupLevelFailed popup = PopupManager.Instance.GetPopup<PopupLevelFailed>();
            popup.UpdateModel(gameManager.CurrentLevelIndex, Retry, gameManager.GoToMap);
            popup.Open();
        }
        gameManager.HandleLevelFailed();
    }

    // Retry restarts the level in place.
    private void Retry()
    {
        GameManager.Instance.StartLevel(GameManager.Instance.CurrentLevelIndex);
        ResetLevel();
    }

    public void Pause()
    {
        if (m_fsm.IsCurrent(m_statePlayerMove) && m_nextState == null)
        {
            CancelDrag();
            GoTo(m_statePause);
            PopupLevelPause popup = PopupManager.Instance.GetPopup<PopupLevelPause>();
            popup.UpdateModel(GameManager.Instance.CurrentLevelIndex, () => GoTo(m_statePlayerMove), GiveUp, null);
            popup.Open();
        }
    }

    private void GiveUp()
    {
        IsLevelAbandoned = true;
        GoTo(m_stateLevelFailed);
    }

    public int GetRandomColor()
    {
        List<int> colors = ColorsAndSymbolsConfig.AllowedColors;
        return colors.Count > 0 ? colors[UnityEngine.Random.Range(0, colors.Count)] : -1;
    }

    public int GetRandomSymbol()
    {
        List<int> symbols = ColorsAndSymbolsConfig.AllowedSymbols;
        return symbols.Count > 0 ? symbols[UnityEngine.Random.Range(0, symbols.Count)] : -1;
    }

    public void AddToWaitList(MonoBehaviour waiter)
    {
        m_waitList.Add(waiter);
    }

    // An item that hit the roof reaches the time target last: in a timed level it brings a time bonus.
    public void RemoveFromWaitList(MonoBehaviour waiter)
    {
        m_waitList.Remove(waiter);
        if (waiter is BoosterBase && m_fsm.IsCurrent(m_statePlayerMove))
        {
            // The booster changed the board: it settles and links without taking a turn.
            m_isBoosterMove = true;
            GoTo(m_stateBooster);
        }
        if (waiter is SimpleItem && TimeLimit >= 0f)
        {
            TimeLeft += m_timeBonus;
            EventManager.SendSimpleEvent(Events.TimeBonusCollected);
        }
    }

    public int GetGroupScore(int groupLength)
    {
        return (groupLength * groupLength + groupLength) * 15;
    }

    public int GetGroupComboBonusScore(int groupScore)
    {
        return groupScore * ComboIndex * m_comboBonusPercent / 100;
    }

    public int GetMinComboBonusScore()
    {
        return GetGroupScore(2) * m_comboBonusPercent / 100;
    }

    public void AddBonusScore(int score)
    {
        Score += score;
        EventManager.SendSimpleEvent(Events.StarbarScoreUpdated);
        if (m_heroChallenge != null)
        {
            m_heroChallenge.HandleScoreUpdated();
        }
    }

    public void HandleBombExploded()
    {
        GoTo(m_stateLevelFailed);
    }

    public Rect GetAllowedInputRect()
    {
        return new Rect();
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

    // A cancelable use is paid from the inventory: with none left the player may buy one, then it is used.
    public void UseBooster(PuzzleData.BoosterId id, bool isCancelable)
    {
        if (isCancelable && Inventory.Instance.GetBoostersCount(id) <= 0)
        {
            PopupBuyBooster popup = PopupManager.Instance.GetPopup<PopupBuyBooster>();
            popup.UpdateModel(id, () => UseBooster(id, true));
            popup.Open();
            return;
        }
        BoosterBase booster = GetBoosterInChildren(id);
        booster.IsCancelable = isCancelable;
        booster.UseBooster();
    }

    // After failed tries of this level a discounted booster may be offered.
    private void OfferDiscountedBooster()
    {
        int discountIndex = GameManager.Instance.GetBoosterDiscountIndex();
        PopupExtraBoosterOrTurns popup = PopupManager.Instance.GetPopup<PopupExtraBoosterOrTurns>();
        if (discountIndex > 0 && UnityEngine.Random.value < GameConfig.Instance.DiscountBoosterProbabilityByDiscountLevelIndex(discountIndex) && popup.UpdateModel(discountIndex))
        {
            popup.Open();
        }
    }

    // The level as a turn begins (score, turns, board and queue), for the undo booster.
    public Dictionary<string, object> SaveTurn()
    {
        return new Dictionary<string, object> { { "Score", Score }, { "TurnIndex", TurnIndex }, { "TurnsLeft", TurnsLeft },
            { "Grid", m_grid.GetData() }, { "SmallGrid", m_smallGrid.GetData() }, { "TurnQueue", m_turnQueue.GetData() } };
    }

    public void RestoreTurn(Dictionary<string, object> turn)
    {
        m_grid.SetData((Dictionary<string, object>)turn["Grid"]);
        m_smallGrid.SetData((Dictionary<string, object>)turn["SmallGrid"]);
        m_turnQueue.SetData((Dictionary<string, object>)turn["TurnQueue"]);
        Score = (int)turn["Score"];
        TurnIndex = (int)turn["TurnIndex"];
        TurnsLeft = (int)turn["TurnsLeft"];
        EventManager.SendSimpleEvent(Events.StarbarScoreUpdated);
        GoTo(m_statePlayerMove);
    }

    public PuzzleData.BoosterId GetLevelBoosterId()
    {
        return CurrentLevelData.m_type == LevelData.LevelType.Classic ? PuzzleData.BoosterId.Prismatic : PuzzleData.BoosterId.GoldenHammer;
    }

    public float GetLevelCompleteness()
    {
        return StarLimitBronze > 0 ? Mathf.Clamp01((float)Score / StarLimitBronze) : 1f;
    }

    public void DebugLevelFailed()
    {
        GoTo(m_stateLevelFailed);
    }

    public void DebugLevelComplete(int stars, int extraScores)
    {
        Score = (stars >= 3 ? StarLimitGold : (stars == 2 ? StarLimitSilver : StarLimitBronze)) + extraScores;
        GoTo(m_stateLevelComplete);
    }
}
