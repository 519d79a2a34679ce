/*
 * Immutable pair of an icon region and an entry name. SetEntry in the scorecard looks entries up
 * by that name.
 */
using MonoGame.Extended.TextureAtlases;

namespace Yaht3D.SharedGame.UI
{
	public class ScorecardEntry
	{
		public ScorecardEntry(TextureRegion2D icon, string entryName)
		{
			Icon = icon;
			EntryName = entryName;
		}

		public TextureRegion2D Icon { get; }
		public string EntryName { get; }
	}
}
