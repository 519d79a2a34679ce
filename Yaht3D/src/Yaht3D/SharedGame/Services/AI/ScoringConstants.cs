/*
 * Face values and scorecard entry names used by the Yacht AI; the names are the rule sets' own.
 */
using Yaht3D.SharedGame.Constants;

namespace Yaht3D.SharedGame.Services.AI
{
    /// <summary>
    /// Gives the AI one place for face values and entry names. Every string here is taken from
    /// YachtConstants or YahtzeeConstants, so renaming an entry there renames it here too.
    /// </summary>
    public static class ScoringConstants
    {
        /// <summary>
        /// Each face-value constant equals its own number, from 1 to 12.
        /// </summary>
        public const int FACEVALUE_1 = 1;
        public const int FACEVALUE_2 = 2;
        public const int FACEVALUE_3 = 3;
        public const int FACEVALUE_4 = 4;
        public const int FACEVALUE_5 = 5;
        public const int FACEVALUE_6 = 6;
        public const int FACEVALUE_7 = 7;
        public const int FACEVALUE_8 = 8;
        public const int FACEVALUE_9 = 9;
        public const int FACEVALUE_10 = 10;
        public const int FACEVALUE_11 = 11;
        public const int FACEVALUE_12 = 12;

        /// <summary>
        /// Ones through Sixes, the four-of-a-kind, full house, yacht and every straight come from
        /// YachtConstants.
        /// </summary>
        public const string SCORECARD_ONES = YachtConstants.ONES;
        public const string SCORECARD_TWOS = YachtConstants.TWOS;
        public const string SCORECARD_THREES = YachtConstants.THREES;
        public const string SCORECARD_FOURS = YachtConstants.FOURS;
        public const string SCORECARD_FIVES = YachtConstants.FIVES;
        public const string SCORECARD_SIXES = YachtConstants.SIXES;
        /// <summary>
        /// Sevens through Twelves are the only names taken from YahtzeeConstants.
        /// </summary>
        public const string SCORECARD_SEVENS = YahtzeeConstants.SEVENS;
        public const string SCORECARD_EIGHTS = YahtzeeConstants.EIGHTS;
        public const string SCORECARD_NINES = YahtzeeConstants.NINES;
        public const string SCORECARD_TENS = YahtzeeConstants.TENS;
        public const string SCORECARD_ELEVENS = YahtzeeConstants.ELEVENS;
        public const string SCORECARD_TWELVES = YahtzeeConstants.TWELVES;
        public const string SCORECARD_4OFAKIND = YachtConstants.FOUROFAKIND;
        public const string SCORECARD_YACHTFULLHOUSE = YachtConstants.FULLHOUSE;
        public const string SCORECARD_YACHT = YachtConstants.YACHT;
        public const string SCORECARD_SMALL1TO5 = YachtConstants.SMALL1TO5;
        public const string SCORECARD_LARGE2TO6 = YachtConstants.LARGE2TO6;
        public const string SCORECARD_STRAIGHT1TO5 = YachtConstants.STRAIGHT1TO5;
        public const string SCORECARD_STRAIGHT2TO6 = YachtConstants.STRAIGHT2TO6;
        public const string SCORECARD_STRAIGHT3TO7 = YachtConstants.STRAIGHT3TO7;
        public const string SCORECARD_STRAIGHT4TO8 = YachtConstants.STRAIGHT4TO8;
        public const string SCORECARD_STRAIGHT5TO9 = YachtConstants.STRAIGHT5TO9;
        public const string SCORECARD_STRAIGHT6TO10 = YachtConstants.STRAIGHT6TO10;
        public const string SCORECARD_STRAIGHT7TO11 = YachtConstants.STRAIGHT7TO11;
        public const string SCORECARD_STRAIGHT8TO12 = YachtConstants.STRAIGHT8TO12;
    }
}
