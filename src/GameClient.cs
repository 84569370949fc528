using System;
using System.Collections.Generic;
using UnityEngine;
using srv;

public class GameClient : SingletonMonoBehaviour<GameClient, SingletonPolicyDontDestroy>
{
    public const string DEFAULT_SERVER_URL = "http://127.0.0.1:8787";
    public const string SERVER_URL_KEY = "GameServerUrl";

    public static event Action<PlayerStatusResponse> OnPlayerStatusUpdate;
    public static event Action<Messages> OnMessagesStatusUpdate;

    public static string GameServerUrl
    {
        get
        {
            string url = Environment.GetEnvironmentVariable("GAME_SERVER_URL");
            if (string.IsNullOrEmpty(url))
            {
                url = PlayerPrefs.GetString(SERVER_URL_KEY, DEFAULT_SERVER_URL);
            }
            return url.TrimEnd('/');
        }
    }

    public string AccessToken { get; private set; }
    public bool IsFailBuyItem { get; set; }

    public void PlayerStatus(Action<GameRequestError, PlayerStatusResponse> callback = null)
    {
        Send(new RequestPlayerStatus(), callback);
    }

    public void SubmitLevelProgress(int lastLevelIndex, string flag, Dictionary<string, RequestStatusLevel.LevelProgressUpdate> progress, Action<GameRequestError, PlayerStatusResponse> callback)
    {
        Send(new RequestStatusLevel(lastLevelIndex, flag, progress), callback);
    }

    public void CheckWallet(Action<GameRequestError, PlayerStatusResponse> callback)
    {
        Send(new RequestCurrencyReferesh(), callback);
    }

    public void SpinDailyReward(bool isVideo, Action<GameRequestError, SpinDailyResponse> callback)
    {
        Send(new RequestSpinDailyReward(isVideo), callback);
    }

    public void MessageFriend(string accountId, string messageType, int amount, string levelDataName, Action<GameRequestError, Messages> callback)
    {
        Send(new RequestMessageSend(new string[] { accountId }, messageType, amount, levelDataName), callback);
    }

    public void AcceptMessage(string messageId, Action<GameRequestError, Messages> callback)
    {
        Send(new RequestMessageAccept(messageId), callback);
    }

    public void DeleteMessage(string messageId, Action<GameRequestError, Messages> callback)
    {
        Send(new RequestMessageDelete(messageId), callback);
    }

    public void SendFeedback(string feedback)
    {
        Send<ResponseBase>(new RequestSendFeedback(feedback), null);
    }

    public void DebugPlayerSetCoins(int coins)
    {
        Send<PlayerStatusResponse>(new RequestDebugSetCoins(coins), null);
    }

    public void PlayerReset()
    {
        Send<PlayerStatusResponse>(new RequestResetPlayer(), null);
    }

    public void PlayerResetLevelProgress()
    {
        Send<PlayerStatusResponse>(new RequestResetPlayerLevelProgress(), null);
    }

    private void Send<T>(GameRequest<T> request, Action<GameRequestError, T> callback) where T : ResponseBase
    {
        throw new NotImplementedException();
    }
}
