// Stands in for the GameSparks SDK (GameSparks.Core, GameSparks.Api.Requests, .Responses, .Messages):
// only the members the game calls. The service has been shut down by its vendor, so the SDK is never
// available: GS.Available and GS.Authenticated stay false, Initialise reports GameSparksAvailable(false),
// no message ever arrives, and every request answers at once through its error callback, with an
// error response whose JSONString says the service is unavailable.
using System.Text.Json.Nodes;
using GameSparks.Api.Responses;
using GameSparks.Core;

namespace GameSparks.Core
{
    public interface IGSPlatform
    {
        void DebugMsg(string message);
    }

    public static class GS
    {
        public static bool Available => false;

        public static bool Authenticated => false;

        public static Action<bool> GameSparksAvailable { get; set; }

        /// <summary>
        /// This stub never invokes it; the SDK calls it with the player id once a player
        /// authenticates.
        /// </summary>
        public static Action<string> GameSparksAuthenticated { get; set; }

        public static void Initialise(IGSPlatform gSPlatform) => GameSparksAvailable?.Invoke(false);
    }

    public class GSData
    {
        private readonly JsonObject _data;

        internal GSData(JsonObject data) => _data = data;

        public string JSON => _data.ToJsonString();

        public GSData GetGSData(string name) => _data[name] is JsonObject data ? new GSData(data) : null;

        public string GetString(string name) => _data[name] is JsonValue value && value.TryGetValue(out string text) ? text : null;

        public List<GSData> GetGSDataList(string name) =>
            (_data[name] as JsonArray)?.OfType<JsonObject>().Select(data => new GSData(data)).ToList();
    }

    public abstract class GSTypedResponse
    {
        public GSData BaseData { get; internal set; }

        public string JSONString => BaseData.JSON;
    }

    public abstract class GSTypedRequest<TRequest, TResponse>
        where TRequest : GSTypedRequest<TRequest, TResponse>
        where TResponse : GSTypedResponse, new()
    {
        // Nothing is queued for a later send: there is no service to send to.
        public TRequest SetDurable(bool durable) => (TRequest)this;

        public void Send(Action<TResponse> callback, Action<TResponse> errorCallback)
        {
            var error = new JsonObject
            {
                ["@class"] = "." + typeof(TResponse).Name,
                ["error"] = new JsonObject { ["service"] = "GameSparks is no longer available" }
            };
            errorCallback?.Invoke(new TResponse { BaseData = new GSData(error) });
        }
    }
}

namespace GameSparks.Api.Requests
{
    public class DeviceAuthenticationRequest : GSTypedRequest<DeviceAuthenticationRequest, AuthenticationResponse>
    {
    }

    public class LogEventRequest : GSTypedRequest<LogEventRequest, LogEventResponse>
    {
        /// <summary>
        /// This setter and the one below ignore their arguments and return the request unchanged.
        /// The SDK stores these values in the request it sends.
        /// </summary>
        public LogEventRequest SetEventKey(string eventKey) => this;

        public LogEventRequest SetEventAttribute(string key, string value) => this;
    }

    public class LogChallengeEventRequest : GSTypedRequest<LogChallengeEventRequest, LogChallengeEventResponse>
    {
        public LogChallengeEventRequest SetEventKey(string eventKey) => this;

        public LogChallengeEventRequest SetEventAttribute(string key, string value) => this;
    }

    public class GetChallengeRequest : GSTypedRequest<GetChallengeRequest, GetChallengeResponse>
    {
        /// <summary>
        /// The id is ignored here; the SDK sends it with the request.
        /// </summary>
        public GetChallengeRequest SetChallengeInstanceId(string challengeInstanceId) => this;
    }

    public class ListChallengeRequest : GSTypedRequest<ListChallengeRequest, ListChallengeResponse>
    {
        /// <summary>
        /// Both setters ignore their arguments here; the SDK sends them with the request.
        /// </summary>
        public ListChallengeRequest SetEntryCount(long entryCount) => this;

        public ListChallengeRequest SetStates(List<string> states) => this;
    }
}

namespace GameSparks.Api.Responses
{
    public class AuthenticationResponse : GSTypedResponse
    {
    }

    public class LogEventResponse : GSTypedResponse
    {
    }

    public class LogChallengeEventResponse : GSTypedResponse
    {
    }

    public class GetChallengeResponse : GSTypedResponse
    {
        public Challenge Challenge => BaseData.GetGSData("challenge") is { } data ? new Challenge(data) : null;
    }

    public class ListChallengeResponse : GSTypedResponse
    {
        public IEnumerable<Challenge> ChallengeInstances =>
            BaseData.GetGSDataList("challengeInstances")?.Select(data => new Challenge(data));
    }

    public class Challenge
    {
        private readonly GSData _data;

        internal Challenge(GSData data) => _data = data;

        public string ChallengeId => _data.GetString("challengeId");

        public string State => _data.GetString("state");
    }
}

namespace GameSparks.Api.Messages
{
    public class ChallengeStartedMessage : GSTypedResponse
    {
        public static Action<ChallengeStartedMessage> Listener { get; set; }
    }

    public class ChallengeTurnTakenMessage : GSTypedResponse
    {
        public static Action<ChallengeTurnTakenMessage> Listener { get; set; }
    }

    public class ChallengeWonMessage : GSTypedResponse
    {
        public static Action<ChallengeWonMessage> Listener { get; set; }
    }

    public class ChallengeLostMessage : GSTypedResponse
    {
        public static Action<ChallengeLostMessage> Listener { get; set; }
    }

    public class ChallengeDrawnMessage : GSTypedResponse
    {
        public static Action<ChallengeDrawnMessage> Listener { get; set; }
    }
}
