using System;
using System.Collections.Generic;
using JsonFx.Json;
using UnityEngine;

public class Inventory : SingletonMonoBehaviour<Inventory, SingletonPolicyDontDestroy>
{
    public class Rewards
    {
        public int coins;
        public int stars;
    }

    public class Data
    {
        public int lives = -1;
        public int coins = -1;
        public float secondsToNextLife = -1f;
        public long savedTicks;
        public Dictionary<PuzzleData.BoosterId, int> boosters = new Dictionary<PuzzleData.BoosterId, int>();
    }

    public const string KeyInventory = "Inventory";

    private Data m_data = new Data();

    public Rewards LastReward { get; set; }

    public int LivesCount
    {
        get { return m_data.lives; }
    }

    // The wallet: set from the player status of the server.
    public int HardCoinsCount
    {
        get { return m_data.coins; }
        set { m_data.coins = value; Save(); }
    }

    private int MaxLives
    {
        get { return GameConfig.Instance.MaxLivesCount; }
    }

    private float RefillSeconds
    {
        get { return GameConfig.Instance.TimeToRefillLifeSec; }
    }

    protected override void Awake()
    {
        base.Awake();
        if (Instance != this)
        {
            return;
        }
        string json = PlayerPrefs.GetString(KeyInventory, string.Empty);
        if (!string.IsNullOrEmpty(json))
        {
            m_data = JsonReader.Deserialize<Data>(json);
            // Lives regenerate while the game is closed too.
            m_data.secondsToNextLife -= (float)Math.Max(0, (DateTime.UtcNow - new DateTime(m_data.savedTicks)).TotalSeconds);
        }
        if (m_data.lives < 0)
        {
            m_data.lives = MaxLives;
        }
        if (m_data.coins < 0)
        {
            m_data.coins = GameConfig.Instance.InitialHardCoinsCount;
        }
        Regenerate();
    }

    private void Update()
    {
        if (m_data.lives < MaxLives)
        {
            m_data.secondsToNextLife -= Time.unscaledDeltaTime;
            Regenerate();
        }
    }

    private void Regenerate()
    {
        if (m_data.lives >= MaxLives)
        {
            m_data.secondsToNextLife = RefillSeconds;
            return;
        }
        int added = 0;
        while (m_data.secondsToNextLife <= 0f && m_data.lives + added < MaxLives)
        {
            m_data.secondsToNextLife += RefillSeconds;
            added++;
        }
        if (added > 0)
        {
            ChangeLives(added);
        }
    }

    private void OnApplicationPause(bool pause)
    {
        if (pause)
        {
            Save();
        }
    }

    // Seconds until the next soft life, or -1 when the lives are full.
    public float GetSecondsToNextLife()
    {
        return m_data.lives < MaxLives ? Mathf.Max(0f, m_data.secondsToNextLife) : -1f;
    }

    public void AddLives(int count)
    {
        ChangeLives(count);
    }

    public void SpendLives(int count)
    {
        if (m_data.lives >= MaxLives)
        {
            m_data.secondsToNextLife = RefillSeconds;
        }
        ChangeLives(-Mathf.Min(count, m_data.lives));
    }

    public void RefillSoftLives()
    {
        if (m_data.lives < MaxLives)
        {
            ChangeLives(MaxLives - m_data.lives);
        }
    }

    private void ChangeLives(int delta)
    {
        m_data.lives += delta;
        Save();
        EventManager.SendEvent(new LivesUpdatedEvent { m_count = m_data.lives, m_delta = delta });
    }

    public int GetBoostersCount(PuzzleData.BoosterId boosterId)
    {
        int count;
        return m_data.boosters.TryGetValue(boosterId, out count) ? count : 0;
    }

    public int GetCountOfPrismatics()
    {
        return GetBoostersCount(PuzzleData.BoosterId.Prismatic);
    }

    public int GetCountOfGoldenHammers()
    {
        return GetBoostersCount(PuzzleData.BoosterId.GoldenHammer);
    }

    public void AddBoosters(PuzzleData.BoosterId boosterId, int count)
    {
        SetBoosters(boosterId, GetBoostersCount(boosterId) + count);
    }

    public void SpendBoosters(PuzzleData.BoosterId boosterId, int count)
    {
        SetBoosters(boosterId, Mathf.Max(0, GetBoostersCount(boosterId) - count));
    }

    private void SetBoosters(PuzzleData.BoosterId boosterId, int count)
    {
        m_data.boosters[boosterId] = count;
        Save();
        EventManager.SendEvent(new BoosterCountUpdatedEvent { m_boosterId = boosterId, m_count = count });
    }

    public void Save()
    {
        m_data.savedTicks = DateTime.UtcNow.Ticks;
        PlayerPrefs.SetString(KeyInventory, JsonWriter.Serialize(m_data));
        PlayerPrefs.Save();
    }

    public void Reset()
    {
        int coins = m_data.coins;
        m_data = new Data { lives = MaxLives, coins = coins, secondsToNextLife = RefillSeconds };
        Save();
        EventManager.SendEvent(new LivesUpdatedEvent { m_count = m_data.lives });
    }
}
