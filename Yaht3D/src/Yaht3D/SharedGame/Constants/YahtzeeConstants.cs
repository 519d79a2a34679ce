/*
 * Holds the string keys that name the scorecard entries of the Yahtzee-style rule set, including
 * its two bonus entries, together with the column margin and the colors used for possible and
 * scored values.
 */
using Microsoft.Xna.Framework;

namespace Yaht3D.SharedGame.Constants
{
    public static class YahtzeeConstants
	{
		#region Game Component Descriptions
		public const string GAMENAME = "yahtzee";
		public const string ONES = "ones";
		public const string TWOS = "twos";
		public const string THREES = "threes";
		public const string FOURS = "fours";
		public const string FIVES = "fives";
		public const string SIXES = "sixes";
		/// <summary>
		/// Sevens through twelves give upper-section entries for dice with more than six sides.
		/// </summary>
		public const string SEVENS = "sevens";
		public const string EIGHTS = "eights";
		public const string NINES = "nines";
		public const string TENS = "tens";
		public const string ELEVENS = "elevens";
		public const string TWELVES = "twelves";
		public const string TWOOFAKIND = "2ofAKind";
		public const string THREEOFAKIND = "3ofAKind";
		public const string FOUROFAKIND = "4ofAKind";
		public const string FULLHOUSE = "fullHouse";
		public const string SMALLSTRAIGHT = "smallStraight";
		public const string LARGESTRAIGHT = "largeStraight";
		public const string YAHTZEE = "yahtzee";
		public const string CHOICE = "choice";
		/// <summary>
		/// Keys for the two bonus entries, which ScorecardSpec keeps apart from the upper and lower
		/// sections.
		/// </summary>
		public const string UPPERBONUS = "upperBonus";
		public const string YAHTZEEBONUS = "yahtzeeBonus";
		#endregion

		public const int MarginBetweenScorecardColumns = 5;

		/// <summary>
		/// Straight alpha of 102 out of 255 gives about 40 percent opaque black. All three colors
		/// match the yacht constants.
		/// </summary>
		public static readonly Color PossibleScoreFontColor = Color.FromNonPremultiplied(0, 0, 0, 102);
		public static readonly Color ActualScoreFontColor = Color.FromNonPremultiplied(170, 17, 17, 238);
		public static readonly Color PossibleScoreHighlightColor = Color.FromNonPremultiplied(50, 75, 50, 45);
	}
}
