using System;

public class Inventory : SingletonMonoBehaviour<Inventory, SingletonPolicyDontDestroy>
{
    public class Rewards
    {
        public int coins;
        public int stars;
    }

    public Rewards LastReward { get; set; }

    public int LivesCount
    {
        get { throw new NotImplementedException(); }
    }

    public int HardCoinsCount
    {
        get { throw new NotImplementedException(); }
    }

    public float GetSecondsToNextLife()
    {
        throw new NotImplementedException();
    }

    public void AddLives(int count)
    {
        throw new NotImplementedException();
    }

    public void SpendLives(int count)
    {
        throw new NotImplementedException();
    }

    public void RefillSoftLives()
    {
        throw new NotImplementedException();
    }

    public int GetBoostersCount(PuzzleData.BoosterId boosterId)
    {
        throw new NotImplementedException();
    }

    public int GetCountOfPrismatics()
    {
        throw new NotImplementedException();
    }

    public int GetCountOfGoldenHammers()
    {
        throw new NotImplementedException();
    }

    public void AddBoosters(PuzzleData.BoosterId boosterId, int count)
    {
        throw new NotImplementedException();
    }

    public void SpendBoosters(PuzzleData.BoosterId boosterId, int count)
    {
        throw new NotImplementedException();
    }

    public void Save()
    {
        throw new NotImplementedException();
    }

    public void Reset()
    {
        throw new NotImplementedException();
    }
}
