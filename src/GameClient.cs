using System;
using System.Collections;
using System.Collections.Generic;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading.Tasks;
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

    private static readonly HttpClient s_http = new HttpClient { Timeout = TimeSpan.FromSeconds(10) };

    [SerializeField] private int m_retryCount = 2;
    [SerializeField] private float m_retryDelay = 1f;

    public string AccessToken
    {
        get { return Hatch.ServiceIdentity.AccessToken; }
    }

    public bool IsFailBuyItem { get; set; }

    void Start()
    {
        Hatch.Login();
    }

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

    public void BuyItem(string itemProductId, string uuid, int discountLevel, Action<GameRequestError, PlayerStatusResponse> callback)
    {
        if (IsFailBuyItem)
        {
            if (callback != null)
            {
                callback(GameRequestError.ServerError, null);
            }
            return;
        }
        Send(new RequestBuyItem(itemProductId, uuid, discountLevel), callback);
    }

    public void CancelBuyItem(string uuid, Action<GameRequestError, PlayerStatusResponse> callback)
    {
        Send(new RequestCancelBuyItem(uuid), callback);
    }

    public void GiftCode(int type, string installId, long serverNow, Action<GameRequestError, GiftCodeResponse> callback)
    {
        Send(new RequestGiftCode(type, installId, serverNow), callback);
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
        request.Handler = callback;
        if (request.RetryCount == 0)
        {
            request.RetryCount = m_retryCount;
        }
        StartCoroutine(DoSend(request));
    }

    // The HTTP call runs on the thread pool; its answer is handled here, on the main thread, inside a frame.
    private IEnumerator DoSend<T>(GameRequest<T> request) where T : ResponseBase
    {
        GameRequestError error;
        for (int attempt = 0; ; attempt++)
        {
            Task<KeyValuePair<int, string>> task = Fetch(request.Type, request.Url, request.PostData);
            // as a web request in Unity, the answer is handled in a later frame, never inside the call that sends it
            do
            {
                yield return null;
            }
            while (!task.IsCompleted);
            int status = task.Result.Key;
            error = status == 0 ? GameRequestError.NetworkError : GameRequestError.ServerError;
            if (status != 0)
            {
                try
                {
                    request.HandleRequestComplete(task.Result.Value);
                    if (status == 200 && request.Response != null && string.IsNullOrEmpty(request.Response.errorMessage))
                    {
                        error = GameRequestError.Ok;
                    }
                }
                catch (Exception)
                {
                }
            }
            if (error == GameRequestError.Ok)
            {
                break;
            }
            if (error != GameRequestError.NetworkError || attempt >= request.RetryCount)
            {
                request.HandleRequestFailed(task.Result.Value, error);
                break;
            }
            yield return new WaitForSeconds(m_retryDelay);
        }

        T response = request.Response as T;
        if (error == GameRequestError.Ok)
        {
            PlayerStatusResponse status = response as PlayerStatusResponse;
            if (status != null)
            {
                SingletonMonoBehaviour<GameProgress>.Instance.UpdateFromServer(status.lastLevelIndex, status.progress, status.extraLives);
                SingletonMonoBehaviour<GameProgress>.Instance.DailyRewardNextTimeMillis = status.dailyReward.nextTimeMillis;
                SingletonMonoBehaviour<Inventory>.Instance.HardCoinsCount = status.coins;
                if (OnPlayerStatusUpdate != null)
                {
                    OnPlayerStatusUpdate(status);
                }
            }
            if (response is Messages && OnMessagesStatusUpdate != null)
            {
                OnMessagesStatusUpdate(response as Messages);
            }
        }
        if (request.Handler != null)
        {
            request.Handler(error, response);
        }
    }

    private static async Task<KeyValuePair<int, string>> Fetch(HttpRequestType type, string url, byte[] postData)
    {
        try
        {
            var message = new HttpRequestMessage(type == HttpRequestType.POST ? HttpMethod.Post : HttpMethod.Get, url);
            if (postData != null)
            {
                message.Content = new ByteArrayContent(postData);
                message.Content.Headers.ContentType = new MediaTypeHeaderValue("application/json");
            }
            using (HttpResponseMessage answer = await s_http.SendAsync(message))
            {
                return new KeyValuePair<int, string>((int)answer.StatusCode, await answer.Content.ReadAsStringAsync());
            }
        }
        catch (Exception e)
        {
            return new KeyValuePair<int, string>(0, e.Message);
        }
    }
}
