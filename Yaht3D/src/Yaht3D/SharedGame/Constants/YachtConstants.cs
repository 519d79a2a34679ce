/*
 * Holds the string keys that name the scoring categories of the yacht rule set, together with the
 * column margin and the colors used to show possible and scored values on its scorecard.
 */
using Microsoft.Xna.Framework;

namespace Yaht3D.SharedGame.Constants
{
	public static class YachtConstants
	{
		#region Game Score Descriptions
		public const string GAMENAME = "yacht";
		public const string ONES = "ones";
		public const string TWOS = "twos";
		public const string THREES = "threes";
		public const string FOURS = "fours";
		public const string FIVES = "fives";
		public const string SIXES = "sixes";
		public const string CHOICE = "choice";
		public const string FULLHOUSE = "yachtFullHouse";
		public const string FOUROFAKIND = "4ofAKind";
		public const string SMALL1TO5 = "small1To5";
		public const string LARGE2TO6 = "large2To6";
		public const string YACHT = "yacht";
		/// <summary>
		/// The straight keys run up to values 8 to 12, which dice with at least twelve sides are
		/// needed to reach.
		/// </summary>
		public const string STRAIGHT1TO5 = "straight1To5";
		public const string STRAIGHT2TO6 = "straight2To6";
		public const string STRAIGHT3TO7 = "straight3To7";
		public const string STRAIGHT4TO8 = "straight4To8";
		public const string STRAIGHT5TO9 = "straight5To9";
		public const string STRAIGHT6TO10 = "straight6To10";
		public const string STRAIGHT7TO11 = "straight7To11";
		public const string STRAIGHT8TO12 = "straight8To12";
		#endregion

		/// <summary>
		/// Gap placed between adjacent scorecard columns.
		/// </summary>
		public const int MarginBetweenScorecardColumns = 5;

		/// <summary>
		/// FromNonPremultiplied takes straight alpha from 0 to 255, so 102 draws possible scores in
		/// a faint black, about 40 percent opaque.
		/// </summary>
		public static readonly Color PossibleScoreFontColor = Color.FromNonPremultiplied(0, 0, 0, 102);
		/// <summary>
		/// Scored values draw in a near-opaque red, with alpha 238 of 255.
		/// </summary>
		public static readonly Color ActualScoreFontColor = Color.FromNonPremultiplied(170, 17, 17, 238);
		/// <summary>
		/// A light green wash with alpha 45 of 255, about 18 percent.
		/// </summary>
		public static readonly Color PossibleScoreHighlightColor = Color.FromNonPremultiplied(50, 75, 50, 45);
	}
}
