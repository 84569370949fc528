/*
 * Central game-flow singleton that tracks which level branch is active, starts and finishes
 * levels, records progress, failure-driven discount counters and pending brags, and loads the map
 * and level scenes. Level results are turned into map events that build up in a shared list until
 * the next completion clears it. Server config updates can reorder the current branch's levels,
 * which also invalidates the cached tutorial level indices used to gate boosters and diamonds.
 * Progress, discounts and pending brags are kept in GameProgress, Inventory and PlayerPrefs, so
 * each method writes to those stores in a set order.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using System.Linq;
using JsonFx.Json;

public class GameManager : SingletonMonoBehaviour<GameManager>
{
    /// <summary>
    /// Lower bound on how long the map load in GoToMap lasts; LoadSceneAsync pads shorter loads up
    /// to this many seconds.
    /// </summary>
    [SerializeField]
    float m_minimumLevelLoadingTime = 3f;
    /// <summary>
    /// Index 0 is treated as the main branch and index 1 as the treasure hunt branch by the
    /// accessors below and by IsLevelAlive.
    /// </summary>
    [SerializeField]
    LevelsBranch[] m_branches;

    /// <summary>
    /// Starts at 0, so Awake and anything before SetCurrentLevelsBranchIndex work on the main
    /// branch.
    /// </summary>
    int m_currentLevelsBranchIndex;

    bool m_isNewHighscore;
    bool m_isHeroChallengeCompleted;

    public static readonly string MAP_SCENE_NAME = "MapMeltedor";
    public static readonly string LEVEL_SCENE_NAME = "GameLevel";

    public static readonly string KeyLastLevelFailed = "LastLevelFailed";
    public static readonly string KeyBoosterDiscountLevel = "BoosterDiscountLevel";
	public static readonly string KeyTurnsDiscountLevel = "TurnsDiscountLevel";
    public static readonly string KeyBragsPending = "BragsPending";

    /// <summary>
    /// -1 means not yet looked up; GetDiamondsTutorialLevelIndex fills it lazily and
    /// OnGameConfigUpdate resets it after a reorder.
    /// </summary>
    int m_diamondsTutorialLevelIndex = -1;
    /// <summary>
    /// Null means not built; rebuilt on demand by GetBoosterTutorialLevelIndex and reset to null
    /// when the level order changes.
    /// </summary>
    Dictionary<PuzzleData.BoosterId, int> m_boosterTutorialLevelIndices;

    List<MapEvent> m_mapEvents = new List<MapEvent>();

    /// <summary>
    /// Comma-joined level names of the order currently applied and its hash, compared against the
    /// server order in OnGameConfigUpdate.
    /// </summary>
    int m_curLevelOrderHash = 0;
    string m_curLevelOrderStrData;

    /// <summary>
    /// Brag attached to the level being played; its message id goes out with the level progress,
    /// and GoToMap clears it.
    /// </summary>
    BragContract m_currentBrag;

    public bool IsNewHighscore
    {
        get { return m_isNewHighscore; }
        set { m_isNewHighscore = value; }
    }

    public bool IsHeroChallengeJustCompleted
    {
        get { return m_isHeroChallengeCompleted; }
        set { m_isHeroChallengeCompleted = value; }
    }

    public List<MapEvent> MapEvents { get { return m_mapEvents; } }


    public BragContract CurrentBrag { get { return m_currentBrag; } set { m_currentBrag = value; } }

    /// <summary>
    /// Starts true and is set false by the first GoToMap; nothing in this class sets it back.
    /// </summary>
    bool m_isMapFocusingAtLastLevel = true;
    public bool IsMapFocusingAtLastLevel { get { return m_isMapFocusingAtLastLevel; } }

    public float LevelLoadingTime
    { get; private set; }

    /// <summary>
    /// Off the main branch the tutorial index is -1, so any LastLevelIndex passes and boosters are
    /// always allowed there.
    /// </summary>
    public bool IsBoosterAllowed(PuzzleData.BoosterId boosterId)
    { return SingletonMonoBehaviour<GameProgress>.Instance.LastLevelIndex >= GetBoosterTutorialLevelIndex(boosterId); }

    /// <summary>
    /// If no level uses the diamonds tutorial, the index is -1 and diamonds are allowed from the
    /// start.
    /// </summary>
    public bool IsDiamondsAllowed()
    { return SingletonMonoBehaviour<GameProgress>.Instance.LastLevelIndex >= GetDiamondsTutorialLevelIndex(); }

    

    //Branches
    public LevelsBranch[] Branches { get { return m_branches; } }
    public LevelsBranch MainLevelsBranch { get { return m_branches[0]; } }
    public LevelsBranch TreasureHuntLevelsBranch { get { return m_branches[1]; } }

    public LevelsBranch CurrentLevelsBranch { get { return m_branches[m_currentLevelsBranchIndex]; } }
    public int CurrentLevelsBranchIndex { get { return m_currentLevelsBranchIndex; } }

    //Levels
    public List<LevelData> Levels { get { return CurrentLevelsBranch.Levels;} }
    public int CurrentLevelIndex { get { return CurrentLevelsBranch.CurrentLevelIndex; } }
    public string CurrentLevelDataName { get { return CurrentLevelsBranch.CurrentLevelDataName; } }
    public int LevelsCount { get { return CurrentLevelsBranch.LevelsCount; } }
    public int LastPlayedLevelIndex { get { return CurrentLevelsBranch.LastPlayedLevelIndex; } }
    public bool IsLevelHasTutorial(int levelIndex)
    { return CurrentLevelsBranch.IsLevelHasTutorial(levelIndex); }
    public bool IsHeroChallengeLevel(int levelIndex)
    { return CurrentLevelsBranch.IsHeroChallengeLevel(levelIndex); }
    public bool IsLastLevel(int levelIndex)
    { return CurrentLevelsBranch.IsLastLevel(levelIndex); }
    public string GetLevelDataNameByLevelIndex(int levelIndex)
    { return CurrentLevelsBranch.GetLevelDataNameByLevelIndex(levelIndex); }
    public int GetLevelIndexByLevelDataName(string levelData)
    { return CurrentLevelsBranch.GetLevelIndexByLevelDataName(levelData); }
    public int GetCurrentEpisodeIndex()
    { return CurrentLevelsBranch.GetCurrentEpisodeIndex(); }
    public int GetEpisodeIndexByLevelIndex(int levelIndex)
    { return CurrentLevelsBranch.GetEpisodeIndexByLevelIndex(levelIndex); }
    public LevelManager.LevelParams GetLevelParams(int levelIndex)
    { return CurrentLevelsBranch.GetLevelParams(levelIndex); }

    public IEnumerable<LevelData> LevelsInAllBranches()
    {
        foreach (var branch in Branches)
        {
            foreach (var level in branch.Levels)
            {
                yield return level;
            }
        }
    }

    protected override void Awake()
    {
        base.Awake();

        Application.targetFrameRate = 60;

        // Branches are initialised before their Levels are read just below.
        m_branches.ForEach(x => x.Init());

        {
            // Records the shipped order of the current branch (the main branch at this point),
            // e.g. "L1,L2,L3", so a later server order can be compared against it.
            m_curLevelOrderStrData = string.Join(",", (from x in Levels select x.Name).ToArray());
            m_curLevelOrderHash = m_curLevelOrderStrData.GetHashCode();

            // Runs once here and again on every GameProgressUpdated event, since progress can be
            // loaded or changed after Awake.
            FixLastLevelIndex();

            EventManager.Connect(Events.ServerGameConfigUpdate, OnGameConfigUpdate);
            EventManager.Connect(Events.GameProgressUpdated, OnGameProgressUpdate);
        }
    }

    /// <summary>
    /// Advances LastLevelIndex by one when the level it points at already has a score. Example:
    /// LastLevelIndex 4, level 4 scored 1200, 20 levels gives 5. It moves only one step per call,
    /// and nothing happens once the index is past the last level.
    /// </summary>
    void FixLastLevelIndex()
    {
        if (SingletonMonoBehaviour<GameProgress>.Instance.LastLevelIndex < Levels.Count &&
            SingletonMonoBehaviour<GameProgress>.Instance.GetLevelScore(Levels[SingletonMonoBehaviour<GameProgress>.Instance.LastLevelIndex].Name) > 0 &&
            SingletonMonoBehaviour<GameProgress>.Instance.LastLevelIndex + 1 <= LevelsCount)
        {
            SingletonMonoBehaviour<GameProgress>.Instance.SetLastLevelIndex(SingletonMonoBehaviour<GameProgress>.Instance.LastLevelIndex + 1);
        }
    }

    void Start()
    {
		Fabric.EventManager.Instance.PostEvent("Play/Map/FirstLoaded");
    }

	void OnDestroy()
    {
        // Mirrors the two connections made in Awake.
        EventManager.Disconnect(Events.GameProgressUpdated, OnGameProgressUpdate);
        EventManager.Disconnect(Events.ServerGameConfigUpdate, OnGameConfigUpdate);
    }

    public void SetCurrentLevelsBranchIndex(int index)
    {
        m_currentLevelsBranchIndex = index;
    }

    void OnGameProgressUpdate()
    {
        FixLastLevelIndex();
    }

    void OnGameConfigUpdate()
    {
        // The order is applied when the hash differs, or the hash matches but the name string does
        // not, so a hash collision cannot hide a changed order.
        if (SingletonMonoBehaviour<GameConfig>.Instance.LevelOrderHash != m_curLevelOrderHash ||
            (SingletonMonoBehaviour<GameConfig>.Instance.LevelOrderHash == m_curLevelOrderHash && !m_curLevelOrderStrData.Equals(SingletonMonoBehaviour<GameConfig>.Instance.LevelOrderStrData)))
        {
            Dictionary<string, int> nameToIndex = new Dictionary<string, int>();

            // Maps each server level name to its position; Dictionary.Add throws if the server
            // list repeats a name.
            SingletonMonoBehaviour<GameConfig>.Instance.LevelOrder.ForEachIndex(
                (i, x) =>
                {
                    nameToIndex.Add(x.levelDataName, i);
                }
            );

            bool isMatch = true;

            // Reorders only if every local level appears in the server order; server entries with
            // no local level are ignored. One missing name leaves the order and the stored hash
            // unchanged.
            for (int i = 0; i < Levels.Count; i++)
            {
                if (!nameToIndex.ContainsKey(Levels[i].Name))
                {
                    isMatch = false;
                    break;
                }
            }

            if (isMatch)
            {
                // Example: server order B, A, C gives B:0, A:1, C:2, so local levels A, B, C
                // become B, A, C.
                Levels.Sort((LevelData l, LevelData r) =>
                {
                    return nameToIndex[l.Name].CompareTo(nameToIndex[r.Name]);
                });

                m_curLevelOrderHash = SingletonMonoBehaviour<GameConfig>.Instance.LevelOrderHash;
                m_curLevelOrderStrData = SingletonMonoBehaviour<GameConfig>.Instance.LevelOrderStrData;


                // Tutorial indices were computed against the old order, so both caches are cleared
                // to be rebuilt lazily.
                m_diamondsTutorialLevelIndex = -1;
                m_boosterTutorialLevelIndices = null;
            }
        }
    }

    public void DelayedCall(float delay, Action action)
    {
        StartCoroutine(CoDelayedCall(delay, action));
    }

    /// <summary>
    /// WaitForSeconds follows Time.timeScale, and the coroutine stops if this object is disabled or
    /// destroyed; a null action is skipped.
    /// </summary>
    private IEnumerator CoDelayedCall(float delay, Action action)
    {
        yield return new WaitForSeconds(delay);
        if (action != null)
            action();
    }

    public void DelayedLeanTweenCall(float delay, Action action)
    {
        // Estimated time makes LeanTween count real time, so this delay keeps running while
        // Time.timeScale is 0, unlike DelayedCall.
        LeanTween.delayedCall(delay, action).setUseEstimatedTime(true);
    }

    public void ClearMapEvents()
    {
        m_mapEvents.Clear();
    }

    public void HandleLevelComplete(int score, int stars)
    {
        GameAnalytics.LevelEnd(true);

        // Read before SetLevelScore at the end overwrites it, so the comparisons below use the
        // score from before this play.
        int oldScore = SingletonMonoBehaviour<GameProgress>.Instance.GetLevelScore(CurrentLevelDataName);

        m_isNewHighscore = score > oldScore;

        
        int starHero = GetLevelParams(CurrentLevelIndex).m_starLimitHero;
        // Needs the old score below and the new one strictly above the hero limit. Example: limit
        // 5000, old 4000, new 6000 is true; old 5500 is false.
        m_isHeroChallengeCompleted = oldScore < starHero && score > starHero;
        
        

        int previousStars = -1;
        // If an earlier completion event for this level is still pending, its baseline is kept so
        // the star change covers both plays rather than just the last one.
        MapEventLevelCompleted mapEvent = (MapEventLevelCompleted)m_mapEvents.Find(e => e is MapEventLevelCompleted && (e as MapEventLevelCompleted).m_levelIndex == CurrentLevelIndex);
        if (mapEvent != null)
        {
            previousStars = mapEvent.m_previousStars;
        }




        ClearMapEvents();



        // Progress only moves forward when this level is at or past the frontier. Example: level 4
        // with LastLevelIndex 4 gives a new index of 5, clamped to the level count.
        if (CurrentLevelIndex >= 0)
        {
            bool progressUpdated = CurrentLevelIndex + 1 > SingletonMonoBehaviour<GameProgress>.Instance.LastLevelIndex;
            if (progressUpdated)
            {
                int newLastLevelIndex = Mathf.Clamp(CurrentLevelIndex + 1, 0, Levels.Count);

                // Only the main branch persists LastLevelIndex, but the leaderboard submission
                // below happens for any branch.
                if (CurrentLevelsBranch.IsMain)
                {
                    SingletonMonoBehaviour<GameProgress>.Instance.SetLastLevelIndex(newLastLevelIndex);
                }

                SingletonMonoBehaviour<LeaderboardManager>.Instance.SubmitScore(LeaderboardManager.MAP_LEADERBOARD_NAME, newLastLevelIndex);

                // No activation event after the final level, since there is no next level to
                // activate.
                if (CurrentLevelIndex < Levels.Count - 1)
                {
                    m_mapEvents.Add(new MapEventLevelActivated() { m_levelIndex = newLastLevelIndex });
                }
            }
        }

        {
            string levelDataName = CurrentLevelDataName;

            // Without a pending event the baseline is the stored star count, which SetLevelStars
            // has not yet replaced.
            int previousStarsReal = previousStars == -1 ? SingletonMonoBehaviour<GameProgress>.Instance.GetLevelStars(levelDataName) : previousStars;
            // Example: baseline 1 and 3 stars earned adds an event; equal or fewer stars adds
            // none.
            if (previousStarsReal < stars)
            {
                m_mapEvents.Add(new MapEventLevelCompleted() {m_levelIndex = CurrentLevelIndex, m_previousStars = previousStarsReal});
            }

            // A first score or a better score goes to the server with the brag message id, or "0"
            // when there is no brag; otherwise only the player status is refreshed.
            if (oldScore == 0 || oldScore < score)
            {
                SingletonMonoBehaviour<LeaderboardManager>.Instance.AddMyScoresToLeaderboard(levelDataName, score);

                Dictionary<string, RequestStatusLevel.LevelProgressUpdate> progressLevel = new Dictionary<string, RequestStatusLevel.LevelProgressUpdate>();
                progressLevel.Add(levelDataName, new RequestStatusLevel.LevelProgressUpdate() { score = score, stars = stars, bragMessageId = (m_currentBrag == null ? "0" : m_currentBrag.messageId.ToString()) });
                // Sends LastLevelIndex as updated above.
                GameClient.Instance.SubmitLevelProgress(SingletonMonoBehaviour<GameProgress>.Instance.LastLevelIndex, string.Empty, progressLevel, (err, r) =>
                    {
                        if (err != GameRequestError.Ok)
                        {
                            if (m_currentBrag != null)
                            {
                                // On a failed request the brag is remembered in a JSON object of
                                // level name to message id, replacing any earlier pending brag for
                                // the same level.
                                Dictionary<string, string> bragsPending = JsonReader.Deserialize<Dictionary<string, string>>(PlayerPrefs.GetString(KeyBragsPending, "{}"));
                                bragsPending[m_currentBrag.level] = m_currentBrag.messageId.ToString();
                                PlayerPrefs.SetString(KeyBragsPending, JsonWriter.Serialize(bragsPending));
                                PlayerPrefs.Save();
                            }
                        }
                    }
                );
            }
            else
            {
                GameClient.Instance.PlayerStatus();
            }

            // Stored last, after every comparison against the old values is done.
            SingletonMonoBehaviour<GameProgress>.Instance.SetLevelScore(levelDataName, score, false);
            SingletonMonoBehaviour<GameProgress>.Instance.SetLevelStars(levelDataName, stars);
        }
    }

    public void HandleLevelFailed()
    {
        // Every failure or abandon costs one life, and analytics records which of the two it was.
        SingletonMonoBehaviour<Inventory>.Instance.SpendLives(1);
        GameAnalytics.InventoryUse(GameConfig.ItemTypes.Hearts.ToString(), 1, LevelManager.Instance.IsLevelAbandoned ? "level_abandoned" : "level_failed");

        GameAnalytics.LevelEnd(false);

		string LevelIndex = Levels[CurrentLevelIndex].Name;
		bool IncreaseBoosterDiscountIndex = true;
		Inventory Inventory = SingletonMonoBehaviour<Inventory>.Instance;
		PuzzleData.BoosterId level_boosterId = LevelManager.Instance.GetLevelBoosterId ();

		// If the level's own booster is a prismatic or golden hammer the player still holds, the
		// booster discount is not advanced; the turns discount always is.
		if(level_boosterId.Equals(PuzzleData.BoosterId.Prismatic) 
		   && Inventory.GetCountOfPrismatics() > 0)
		{
			IncreaseBoosterDiscountIndex = false;
		}

		if(level_boosterId.Equals(PuzzleData.BoosterId.GoldenHammer) 
		   && Inventory.GetCountOfGoldenHammers() > 0)
		{
			IncreaseBoosterDiscountIndex = false;
		}

        m_mapEvents.Add(new MapEventLevelFailed() { m_levelIndex = CurrentLevelIndex });

		// Repeated failures on the same level raise both counters. Example: the first fail on a
		// level sets them to 1, the second to 2, and failing a different level resets them to 1.
		if(PlayerPrefs.GetString(KeyLastLevelFailed).Equals(LevelIndex))
		{
			int booster_discount_index = PlayerPrefs.GetInt(KeyBoosterDiscountLevel, 0);
			int turns_discount_index = PlayerPrefs.GetInt(KeyTurnsDiscountLevel, 0);

			if(IncreaseBoosterDiscountIndex)
			{
				PlayerPrefs.SetInt(KeyBoosterDiscountLevel, booster_discount_index + 1);
			}

			PlayerPrefs.SetInt(KeyTurnsDiscountLevel, turns_discount_index + 1);
		}
		else
		{
			PlayerPrefs.SetString(KeyLastLevelFailed, CurrentLevelDataName);

			if(IncreaseBoosterDiscountIndex)
			{
				PlayerPrefs.SetInt(KeyBoosterDiscountLevel, 1);
			}

			PlayerPrefs.SetInt(KeyTurnsDiscountLevel, 1);
		}

        GameClient.Instance.PlayerStatus();
    }

    public void StartLevel(int index)
    {
        // On the main branch a level past the frontier cannot be started. Example: index 10 with
        // LastLevelIndex 7 starts level 7.
        if (index > SingletonMonoBehaviour<GameProgress>.Instance.LastLevelIndex && SingletonMonoBehaviour<GameManager>.Instance.CurrentLevelsBranch.IsMain)
        {
            index = SingletonMonoBehaviour<GameProgress>.Instance.LastLevelIndex;
        }

        // Also keeps the index inside the branch, so a negative index becomes 0.
        index = Mathf.Clamp(index, 0, Levels.Count - 1);

        CurrentLevelsBranch.SetLastPlayedLevelIndex(index);
        // Set before Instantiate, because CurrentLevelIndex and CurrentLevelDataName read from the
        // branch.
        CurrentLevelsBranch.SetCurrentLevelIndex(index);

        m_isNewHighscore = false;
        m_isHeroChallengeCompleted = false;

        //Kill last sceneLevelData GameObject
        GameObject objectData = GameObject.FindGameObjectWithTag("LevelData");
        // Removes the previous level's data object so only one object tagged LevelData exists when
        // the new copy is created.
        DestroyImmediate(objectData);

        //CreateLevelDataInstance
        GameObject instanceData = (GameObject)Instantiate(Levels[CurrentLevelIndex].gameObject);
        // The copy is named after the level data name rather than keeping Unity's "(Clone)"
        // suffix.
        instanceData.name = CurrentLevelDataName;

        // Restarting from the level scene skips the reload; the new data object is already in
        // place.
        LoadGameLevelScene();

        //delete "failed" status
        if (!PlayerPrefs.GetString(KeyLastLevelFailed).Equals(CurrentLevelDataName))
        {
            PlayerPrefs.DeleteKey(KeyLastLevelFailed);
            PlayerPrefs.DeleteKey(KeyBoosterDiscountLevel);
            PlayerPrefs.DeleteKey(KeyTurnsDiscountLevel);
        }
    }

    private int GetDiamondsTutorialLevelIndex()
    {
        if (m_diamondsTutorialLevelIndex < 0)
        {
            // FindIndex gives -1 when no level matches, which leaves the cache at -1, so the
            // search runs again on the next call.
            m_diamondsTutorialLevelIndex = Levels.FindIndex(x =>
                    x.m_tutorial != null &&
                    x.m_tutorial == PuzzleData.Instance.m_tutorialDiamondsPrefab);
        }

        return m_diamondsTutorialLevelIndex;
    }

    public int GetBoosterTutorialLevelIndex(PuzzleData.BoosterId boosterId)
    {
        if (!CurrentLevelsBranch.IsMain)
        {
            return -1;
        }

        if (m_boosterTutorialLevelIndices == null)
        {
            UpdateBoosterTutorialLevelIndeices();
        }

        // The dictionary indexer throws for a booster with no tutorial level in the current order.
        return m_boosterTutorialLevelIndices[boosterId];
    }

    private void UpdateBoosterTutorialLevelIndeices()
    {
        if (m_boosterTutorialLevelIndices != null)
        {
            m_boosterTutorialLevelIndices.Clear();
        }
        else
        {
            m_boosterTutorialLevelIndices = new Dictionary<PuzzleData.BoosterId, int>();
        }

        for (int i = 0; i < Levels.Count; i++)
        {
            if (Levels[i].m_tutorial)
            {
                Tutorial tut = Levels[i].m_tutorial.GetComponent<Tutorial>();
                if (tut && tut.BoosterId != PuzzleData.BoosterId.Unknown)
                {
                    // Add throws if two levels' tutorials name the same booster.
                    m_boosterTutorialLevelIndices.Add(tut.BoosterId, i);
                }
            }
        }
    }

    public void GoToMap()
    {
        m_isMapFocusingAtLastLevel = false;

        m_currentBrag = null;

        // Resets the audio success parameter before leaving the level.
        Fabric.EventManager.Instance.SetParameter("Parameters/SuccessChanged", "Success", 0f);

        // Loading starts only from the loading screen callback, so the scene switch happens behind
        // the screen.
        SingletonMonoBehaviour<PopupManager>.Instance.ShowLoadingScreen(delegate()
        {
            StartCoroutine(LoadSceneAsync(MAP_SCENE_NAME, m_minimumLevelLoadingTime));
        }, false);
    }

    void LoadGameLevelScene()
    {
        // Avoids reloading the level scene when a level is restarted from inside it.
        if (!Application.loadedLevelName.Equals(LEVEL_SCENE_NAME))
        {
            StartCoroutine(LoadSceneAsync(LEVEL_SCENE_NAME, 0f));
        }
    }

    IEnumerator LoadSceneAsync(string sceneName, float minLoadingTime = 0f)
    {
        float startLoadingTime = Time.realtimeSinceStartup;
        var async = Application.LoadLevelAsync(sceneName);

        while (!async.isDone)
        {
            yield return async.isDone;
        }

        // Only the real load time is stored here; the padding below is not included.
        LevelLoadingTime = Time.realtimeSinceStartup - startLoadingTime;

        // Resetting time scale first makes the WaitForSeconds padding run at normal speed even if
        // the previous scene paused time.
        Time.timeScale = 1f;

        // Example: a minimum of 3 s with a 1.2 s load waits 1.8 s more; level loads pass 0 and
        // never wait.
        if (minLoadingTime - LevelLoadingTime > 0f)
        {
            yield return new WaitForSeconds(minLoadingTime - LevelLoadingTime);
        }

        SingletonMonoBehaviour<PopupManager>.Instance.HideOverlayCurtain();
        SingletonMonoBehaviour<PopupManager>.Instance.Refresh();

        // Raised only after the overlay is hidden, so listeners see a fully shown scene.
        EventManager.SendSimpleEvent(Events.GameManagerSceneLoaded);
    }

    public void ProsessGiveItem(GameConfig.ItemTypes itemType, int count, bool resetDiscounts = true)
    {
        switch (itemType)
        {
            case GameConfig.ItemTypes.Hearts:
                SingletonMonoBehaviour<Inventory>.Instance.AddLives(count);
                break;
            // Turns add nothing to the inventory here; the turns discount is still reset below.
            case GameConfig.ItemTypes.Turns:
                break;
            case GameConfig.ItemTypes.Prismatic:
                SingletonMonoBehaviour<Inventory>.Instance.AddBoosters(PuzzleData.BoosterId.Prismatic, count);
                break;
            case GameConfig.ItemTypes.MidasTouch:
                SingletonMonoBehaviour<Inventory>.Instance.AddBoosters(PuzzleData.BoosterId.MidasTouch, count);
                break;
            case GameConfig.ItemTypes.GoldenHammer:
                SingletonMonoBehaviour<Inventory>.Instance.AddBoosters(PuzzleData.BoosterId.GoldenHammer, count);
                break;
            case GameConfig.ItemTypes.ExtraLife:
                SingletonMonoBehaviour<GameProgress>.Instance.AddExtraLivesCount(count);
                break;
            case GameConfig.ItemTypes.Undo:
                SingletonMonoBehaviour<Inventory>.Instance.AddBoosters(PuzzleData.BoosterId.Undo, count);
                break;
            default:
				break;
        }

        if(resetDiscounts)
        {
            // Only turns and the three discounted boosters clear a counter; hearts, extra lives
            // and undo leave the discounts untouched.
            switch(itemType)
            {
                case GameConfig.ItemTypes.Turns:
                    PlayerPrefs.DeleteKey(KeyTurnsDiscountLevel);
                    break;
                case GameConfig.ItemTypes.Prismatic:
                case GameConfig.ItemTypes.GoldenHammer:
                case GameConfig.ItemTypes.MidasTouch:
                    PlayerPrefs.DeleteKey(KeyBoosterDiscountLevel);
                    break;
            }
        }

        // Both stores are saved for every item type, even ones that changed nothing.
        SingletonMonoBehaviour<Inventory>.Instance.Save();
        SingletonMonoBehaviour<GameProgress>.Instance.Save();
    }

    #region Treasure hunt

    public bool IsLevelAlive(int levelIndex, int branchIndex = 0)
    {
        if (branchIndex == 0)//main branch - always alive
        {
            return true;
        }

        var promoParams = SingletonMonoBehaviour<GameConfig>.Instance.BranchParams[branchIndex];

        System.DateTime currentDateTime = System.DateTime.UtcNow;
        // Each level owns one period after the branch start. Example: a period of 86400 s makes
        // level 2 alive from start + 2 days to start + 3 days.
        System.DateTime startLevelDateTime = promoParams.StartDateUtc.AddSeconds(levelIndex*promoParams.levelPeriodSeconds);
        System.DateTime endLevelDateTime = promoParams.StartDateUtc.AddSeconds((levelIndex + 1) * promoParams.levelPeriodSeconds);

        // When disableIfExpired is false a level stays alive once its start has passed, with no
        // end.
        return startLevelDateTime <= currentDateTime && (promoParams.disableIfExpired ? currentDateTime <= endLevelDateTime : true);
    }

    public int GetLevelIndexOfActiveTreasureHuntLevel()
    {
        // Returns the lowest alive index, or -1 before the hunt starts.
        for (int i = 0; i < SingletonMonoBehaviour<GameManager>.Instance.TreasureHuntLevelsBranch.Levels.Count; i++)
        {
            if (SingletonMonoBehaviour<GameManager>.Instance.IsLevelAlive(i, 1))
            {
                return i;
            }
        }

        return -1;
    }

    public int LevelSecondsLeft(int levelIndex, int branchIndex = 0)
    {
        if (IsLevelAlive(levelIndex, branchIndex))
        {
            var promoParams = SingletonMonoBehaviour<GameConfig>.Instance.BranchParams[branchIndex];

            var currentDateTime = System.DateTime.UtcNow;
            var endLevelDateTime = promoParams.StartDateUtc.AddSeconds((levelIndex + 1) * promoParams.levelPeriodSeconds);

            // Seconds are truncated toward zero; with disableIfExpired false this turns negative
            // once the window has passed, while a level that is not alive gives -1.
            return (int)(endLevelDateTime.Subtract(currentDateTime).TotalSeconds);
        }
        else
        {
            return -1;
        }
    }

    //Chances
    public int GetTurnsDiscountIndex()
    {
        // Counters apply only while the current level is the last failed one; otherwise, or when
        // the key is missing, the result is 0.
        return (PlayerPrefs.GetString(KeyLastLevelFailed) == CurrentLevelDataName) ? PlayerPrefs.GetInt(KeyTurnsDiscountLevel) : 0;
    }

    public int GetBoosterDiscountIndex()
    {
        return (PlayerPrefs.GetString(KeyLastLevelFailed) == CurrentLevelDataName) ? PlayerPrefs.GetInt(KeyBoosterDiscountLevel) : 0;
    }

    #endregion

    #region Brags

    public void SetCurrentBrag(MailboxManager.MailboxMessage message)
    {
        // Kept until GoToMap clears it, so the brag id goes with the next progress submission.
        m_currentBrag = BragContract.FromMailboxMessage(message);
    }

    public void AcceptBrag(MailboxManager.MailboxMessage message)
    {
        // Scores for the bragged level are requested before the level starts, and the index found
        // for its name still passes through StartLevel's clamping.
        SingletonMonoBehaviour<LeaderboardManager>.Instance.FetchScores(message.level, "level");

        StartLevel(GetLevelIndexByLevelDataName(message.level));
    }

    #endregion
}
