/*
 * The analytics events the screens report. There is no analytics service here, so each event is logged.
 */
namespace Yaht3D.SharedGame.Utilities
{
    /// <summary>
    /// An offline challenge's outcome: a pass with the number of stars earned, or a retry or quit.
    /// Only its name reaches the log.
    /// </summary>
    public enum ChallengeResult
    {
        PassNoStar,
        Pass1Star,
        Pass2Star,
        Pass3Star,
        Retry,
        Quit,
    }

    public static class AnalyticsHelper
    {
        /// <summary>
        /// Each tracker formats its arguments into one message, inserting the strings as given.
        /// </summary>
        public static void TrackPageNavigation(string screen) => Log($"page {screen}");

        public static void TrackButtonClick(string screen, string button) => Log($"button {screen}/{button}");

        public static void TrackNewOfflineGame(string rules, string players, string sides) => Log($"new offline game {rules}, {players} players, {sides}");

        public static void TrackOfflineChallengeResult(string challengeNo, ChallengeResult result) => Log($"challenge {challengeNo}: {result}");

        public static void TrackUnknownAppStore(string installer) => Log($"unknown app store {installer}");

        /// <summary>
        /// Every event ends up on the console with an "Analytics: " prefix; nothing else is
        /// recorded.
        /// </summary>
        private static void Log(string message) => Console.WriteLine("Analytics: " + message);
    }
}
