/*
 * Plain data for one scorecard cell: where it is drawn, the score text and its color, and two
 * highlight flags.
 */
using Microsoft.Xna.Framework;

namespace Yaht3D.SharedGame.Services.Rendering
{
	public class ScorecardEntry
	{
		public Rectangle DrawingRectangle { get; set; }

		public string ScoreToDisplay { get; set; }

		public Color ColorForScore { get; set; }

		public bool DrawPossibleScoreHighlight { get; set; }

		public bool IsSelectedScore { get; set; }
	}
}
