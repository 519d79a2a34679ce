/*
 * Prism pub/sub event that delivers the list of players' final scores.
 */
using Prism.Events;
using Yaht3D.SharedGame.ChallengeManagers;

namespace Yaht3D.SharedGame.Events;

public class GameFinishedEvent : PubSubEvent<List<PlayerFinalScore>>
{
}
