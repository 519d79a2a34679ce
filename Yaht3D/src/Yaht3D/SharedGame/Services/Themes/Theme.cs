/*
 * Holds one set of UI colors plus the name of the texture atlas to load with it, grouped as eight
 * primary, seven secondary and one tertiary color.
 */
using Microsoft.Xna.Framework;

namespace Yaht3D.SharedGame.Services.Themes
{
	public class Theme
	{
		/// <summary>
		/// Global, mutable and null until first set; ThemeService replaces it on each
		/// ThemeChangingEvent and its style methods read it whenever a style is applied.
		/// </summary>
		public static Theme Current { get; set; }

		public string TextureAtlasFilename { get; set; }

		public Color PrimaryColor1 { get; set; }

		public Color PrimaryColor2 { get; set; }

		public Color PrimaryColor3 { get; set; }

		public Color PrimaryColor4 { get; set; }

		public Color PrimaryColor5 { get; set; }

		public Color PrimaryColor6 { get; set; }

		public Color PrimaryColor7 { get; set; }

		public Color PrimaryColor8 { get; set; }

		public Color SecondaryColor1 { get; set; }

		public Color SecondaryColor2 { get; set; }

		public Color SecondaryColor3 { get; set; }

		public Color SecondaryColor4 { get; set; }

		public Color SecondaryColor5 { get; set; }

		public Color SecondaryColor6 { get; set; }

		public Color SecondaryColor7 { get; set; }

		public Color TertiaryColor1 { get; set; }
	}
}
