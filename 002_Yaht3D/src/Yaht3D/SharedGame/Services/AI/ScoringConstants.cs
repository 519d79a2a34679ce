/*
 * Face values and scorecard entry names used by the Yacht AI; the names are the ones ScoreSpecFactory knows.
 */
namespace Yaht3D.SharedGame.Services.AI
{
    public static class ScoringConstants
    {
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

        public const string SCORECARD_ONES = "ones";
        public const string SCORECARD_TWOS = "twos";
        public const string SCORECARD_THREES = "threes";
        public const string SCORECARD_FOURS = "fours";
        public const string SCORECARD_FIVES = "fives";
        public const string SCORECARD_SIXES = "sixes";
        public const string SCORECARD_SEVENS = "sevens";
        public const string SCORECARD_EIGHTS = "eights";
        public const string SCORECARD_NINES = "nines";
        public const string SCORECARD_TENS = "tens";
        public const string SCORECARD_ELEVENS = "elevens";
        public const string SCORECARD_TWELVES = "twelves";
        public const string SCORECARD_4OFAKIND = "4ofAKind";
        public const string SCORECARD_YACHTFULLHOUSE = "yachtFullHouse";
        public const string SCORECARD_YACHT = "yacht";
        public const string SCORECARD_SMALL1TO5 = "small1To5";
        public const string SCORECARD_LARGE2TO6 = "large2To6";
        public const string SCORECARD_STRAIGHT1TO5 = "straight1To5";
        public const string SCORECARD_STRAIGHT2TO6 = "straight2To6";
        public const string SCORECARD_STRAIGHT3TO7 = "straight3To7";
        public const string SCORECARD_STRAIGHT4TO8 = "straight4To8";
        public const string SCORECARD_STRAIGHT5TO9 = "straight5To9";
        public const string SCORECARD_STRAIGHT6TO10 = "straight6To10";
        public const string SCORECARD_STRAIGHT7TO11 = "straight7To11";
        public const string SCORECARD_STRAIGHT8TO12 = "straight8To12";
    }
}
