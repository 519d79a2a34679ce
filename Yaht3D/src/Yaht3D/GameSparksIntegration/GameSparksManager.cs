/*
 * Connects the game to GameSparks through the SDK's static GS object. Awake either sets the SDK
 * up, registering availability and sign-in callbacks and challenge message listeners before
 * starting it, or, if the SDK is already available but nobody is signed in, starts device sign-in.
 * Turn moves are fire-and-forget challenge events. Queries wrap the SDK's success and error
 * callbacks in TaskCompletionSource so callers can await them. Incoming challenge messages and
 * GetChallenge responses both pass through ParseGameData, which turns a challenge payload into a
 * GameData and raises it through the matching event.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using GameSparks.Api.Messages;
using GameSparks.Api.Requests;
using GameSparks.Core;
using Newtonsoft.Json;
using Yaht3D.SharedGame.Models.InGame;

namespace Yaht3D.GameSparksIntegration
{
    public class GameSparksManager : IGameSparksManager
    {
        public event EventHandler<bool> IsAvailableChanged;
        public event EventHandler<string> AuthenticatedUserChanged;
        public event EventHandler<GameData> ChallengeStarted;
        public event EventHandler<GameData> ChallengeTurnTaken;
        public event EventHandler<GameData> ChallengeWon;
        public event EventHandler<GameData> ChallengeLost;
        public event EventHandler<GameData> ChallengeDrawn;

        /// <summary>
        /// Passed to GS.Initialise and used for debug output; the class keeps no other state, since
        /// session state lives in the static GS.
        /// </summary>
        private readonly IGSPlatform _gsPlatform;

        public GameSparksManager(IGSPlatform gsPlatform)
        {
            _gsPlatform = gsPlatform;
        }

        /// <summary>
        /// Has three outcomes: set the SDK up when it is unavailable, start sign-in without
        /// awaiting it when it is available but unauthenticated, or do nothing when both hold.
        /// </summary>
        public void Awake()
        {
            if (!GS.Available)
            {
                this.Initialise();
            }
            else if (!GS.Authenticated)
            {
                _ = this.AuthenticateDevice();
            }
        }

        /// <summary>
        /// The task completes true on success and false on error, so it never faults; because it is
        /// returned as a plain Task, the bool is only reachable by casting to Task&lt;bool&gt;.
        /// </summary>
        public Task AuthenticateDevice()
        {
            var tcs = new TaskCompletionSource<bool>();
            new DeviceAuthenticationRequest()
                .Send((successResponse) =>
                {
                    tcs.SetResult(true);
                    return;
                }, (errorResponse) =>
                {
                    tcs.SetResult(false);
                });

            return tcs.Task;
        }

        /// <summary>
        /// Sent as a plain LogEventRequest, not a challenge event, because no challenge exists yet;
        /// the call returns before the server answers and reports nothing back to the caller.
        /// </summary>
        public void FindMatch(string matchShortCode)
        {
            new LogEventRequest()
                .SetEventKey("findMatch")
                .SetEventAttribute("matchShortCode", matchShortCode)
                .SetDurable(false)
                .Send((response) =>
                {
                    return;
                }, (error) =>
                {
                    var problem = error.JSONString;
                    return;
                });
        }

        /// <summary>
        /// Completes with the parsed GameData on success; on error the task faults with a message
        /// naming the challenge id, so awaiting callers must catch.
        /// </summary>
        public async Task<GameData> GetChallenge(string challengeId)
        {
            var tcs = new TaskCompletionSource<GameData>();
            new GetChallengeRequest()
                .SetChallengeInstanceId(challengeId)
                .Send((response) =>
                {
                    var gameData = ParseGameData(response);
                    tcs.TrySetResult(gameData);
                    return;
                }, (error) =>
                {
                    tcs.TrySetException(new Exception("Couldn't get data for challenge - " + challengeId));
                    return;
                });
            return await tcs.Task;
        }

        /// <summary>
        /// Every turn move follows this pattern: a LogChallengeEventRequest with an event key and
        /// the challengeInstanceId, marked non-durable so the SDK does not hold it for resending
        /// later, with both callbacks ignoring the result.
        /// </summary>
        public void RollDice(string challengeId)
        {
            new LogChallengeEventRequest()
                .SetEventKey("rollDice")
                .SetEventAttribute("challengeInstanceId", challengeId)
                .SetDurable(false)
                .Send((response) =>
                {
                    return;
                }, (error) =>
                {
                    return;
                });
        }

        /// <summary>
        /// dieId is sent as given; UnholdDie below sends the same attributes under the unholdDie
        /// key.
        /// </summary>
        public void HoldDie(string challengeId, string dieId)
        {
            new LogChallengeEventRequest()
                .SetEventKey("holdDie")
                .SetEventAttribute("challengeInstanceId", challengeId)
                .SetEventAttribute("dieId", dieId)
                .SetDurable(false)
                .Send((response) =>
                {
                    return;
                }, (error) =>
                {
                    return;
                });
        }

        public void UnholdDie(string challengeId, string dieId)
        {
            new LogChallengeEventRequest()
                .SetEventKey("unholdDie")
                .SetEventAttribute("challengeInstanceId", challengeId)
                .SetEventAttribute("dieId", dieId)
                .SetDurable(false)
                .Send((response) =>
                {
                    return;
                }, (error) =>
                {
                    return;
                });
        }

        /// <summary>
        /// The score choice travels as a string attribute with no check here; any resulting match
        /// change can only reach this class through the challenge message listeners.
        /// </summary>
        public void SelectScore(string challengeId, string score)
        {
            new LogChallengeEventRequest()
                .SetEventKey("selectScore")
                .SetEventAttribute("challengeInstanceId", challengeId)
                .SetEventAttribute("score", score)
                .SetDurable(false)
                .Send((response) =>
                {
                    return;
                }, (error) =>
                {
                    return;
                });
        }

        public void EndTurn(string challengeId)
        {
            new LogChallengeEventRequest()
                .SetEventKey("endTurn")
                .SetEventAttribute("challengeInstanceId", challengeId)
                .SetDurable(false)
                .Send((response) =>
                {
                    return;
                }, (error) =>
                {
                    return;
                });
        }

        /// <summary>
        /// Unlike the turn moves, this uses a plain LogEventRequest with the attribute named
        /// challengeId rather than challengeInstanceId; the int result only completes the task, and
        /// an error faults it with the server's JSON as the message.
        /// </summary>
        public async Task SurrenderChallenge(string challengeId)
        {
            var tcs = new TaskCompletionSource<int>();
            new LogEventRequest()
                .SetEventKey("surrenderChallenge")
                .SetEventAttribute("challengeId", challengeId)
                .SetDurable(false)
                .Send((response) =>
                {
                    tcs.TrySetResult(1);
                    return;
                }, (error) =>
                {
                    tcs.TrySetException(new Exception(error.JSONString));
                    return;
                });

            await tcs.Task;
        }

        /// <summary>
        /// Asks for at most 100 challenges in the RUNNING state; an error yields an empty list, so
        /// callers cannot tell a failure from having no matches.
        /// </summary>
        public async Task<List<string>> ListChallenges()
        {
            var tcs = new TaskCompletionSource<List<string>>();
            new ListChallengeRequest()
                .SetEntryCount(100)
                .SetStates(new List<string>{ "RUNNING" })
                .Send((response) =>
                {
                    tcs.TrySetResult(response.ChallengeInstances.Select(c => c.ChallengeId).ToList());
                    return;
                }, (error) =>
                {
                    tcs.TrySetResult(new List<string>());
                    return;
                });

            return await tcs.Task;
        }

        /// <summary>
        /// Returns false both for any state other than RUNNING and for a failed request, so false
        /// does not mean the challenge ended.
        /// </summary>
        public async Task<bool> IsChallengeRunning(string challengeId)
        {
            var tcs = new TaskCompletionSource<bool>();
            new GetChallengeRequest()
                .SetChallengeInstanceId(challengeId)
                .Send((response) =>
                {
                    if (response.Challenge.State == "RUNNING")
                    {
                        tcs.TrySetResult(true);
                    }
                    else
                    {
                        tcs.TrySetResult(false);
                    }
                    return;
                }, (error) =>
                {
                    tcs.TrySetResult(false);
                    return;
                });

            return await tcs.Task;
        }

        /// <summary>
        /// The removal before each addition keeps a listener from being attached twice if this runs
        /// again, since removing a handler that is not attached changes nothing; all handlers are
        /// set before GS.Initialise so notifications raised once the SDK starts reach them.
        /// </summary>
        private void Initialise()
        {
            if (!GS.Available)
            {
                GS.GameSparksAvailable = delegate (bool isAvailable)
                {
                    _gsPlatform.DebugMsg(isAvailable ? "SDK is available" : "SDK is not available");
                    IsAvailableChanged?.Invoke(this, isAvailable);
                };

                GS.GameSparksAuthenticated = delegate (string playerId)
                {
                    // A null or empty playerId means no signed-in player, and the event is still
                    // raised with that value.
                    _gsPlatform.DebugMsg(string.IsNullOrEmpty(playerId) ? "Player not authenticated." : "Authenticated player ID: " + playerId);
                    AuthenticatedUserChanged?.Invoke(this, playerId);
                };

                ChallengeStartedMessage.Listener -= this.OnChallengeStarted;
                ChallengeStartedMessage.Listener += this.OnChallengeStarted;

                ChallengeTurnTakenMessage.Listener -= this.OnChallengeTurnTaken;
                ChallengeTurnTakenMessage.Listener += this.OnChallengeTurnTaken;

                ChallengeWonMessage.Listener -= this.OnChallengeWon;
                ChallengeWonMessage.Listener += this.OnChallengeWon;

                ChallengeLostMessage.Listener -= this.OnChallengeLost;
                ChallengeLostMessage.Listener += this.OnChallengeLost;

                ChallengeDrawnMessage.Listener -= this.OnChallengeDrawn;
                ChallengeDrawnMessage.Listener += this.OnChallengeDrawn;

                GS.Initialise(_gsPlatform);
            }
        }

        /// <summary>
        /// Each message handler converts the payload with ParseGameData and re-raises it through
        /// the event of the same name; with no subscribers the parsed data is dropped.
        /// </summary>
        private void OnChallengeStarted(ChallengeStartedMessage obj)
        {
            var gameData = ParseGameData(obj);
            ChallengeStarted?.Invoke(this, gameData);
        }

        private void OnChallengeTurnTaken(ChallengeTurnTakenMessage obj)
        {
            var gameData = ParseGameData(obj);
            ChallengeTurnTaken?.Invoke(this, gameData);
        }

        private void OnChallengeWon(ChallengeWonMessage obj)
        {
            var gameData = ParseGameData(obj);
            ChallengeWon?.Invoke(this, gameData);
        }

        private void OnChallengeLost(ChallengeLostMessage obj)
        {
            var gameData = ParseGameData(obj);
            ChallengeLost?.Invoke(this, gameData);
        }

        private void OnChallengeDrawn(ChallengeDrawnMessage obj)
        {
            var gameData = ParseGameData(obj);
            ChallengeDrawn?.Invoke(this, gameData);
        }

        /// <summary>
        /// Starts from the challenge's scriptData JSON, then overwrites ChallengeId, NextPlayer,
        /// State and Players from the challenge itself, so those fields always come from the
        /// server's challenge record even if scriptData carries its own.
        /// </summary>
        private GameData ParseGameData(GSTypedResponse response)
        {
            var gameData = JsonConvert.DeserializeObject<GameData>(
                response.BaseData
                .GetGSData("challenge")
                .GetGSData("scriptData")
                .JSON
            );

            gameData.ChallengeId = response.BaseData.GetGSData("challenge").GetString("challengeId");
            gameData.NextPlayer = response.BaseData.GetGSData("challenge").GetString("nextPlayer");
            gameData.State = response.BaseData.GetGSData("challenge").GetString("state");
            gameData.Players = this.GetPlayerDetails(response);

            return gameData;
        }

        /// <summary>
        /// The challenger is always at index 0, followed by the challenged players in the order the
        /// payload lists them; a two-player match with one challenged player gives a list of two.
        /// </summary>
        private List<PlayerDetails> GetPlayerDetails(GSTypedResponse response)
        {
            var challengedPlayers = new List<PlayerDetails>();
            var challenger = new PlayerDetails();

            challenger.Id = response.BaseData.GetGSData("challenge").GetGSData("challenger").GetString("id");
            challenger.Name = response.BaseData.GetGSData("challenge").GetGSData("challenger").GetString("name");
            challengedPlayers.Add(challenger);

            foreach (var player in response.BaseData.GetGSData("challenge").GetGSDataList("challenged"))
            {
                challengedPlayers.Add(new PlayerDetails { Id = player.GetString("id"), Name = player.GetString("name")});
            }

            return challengedPlayers;
        }
    }
}
