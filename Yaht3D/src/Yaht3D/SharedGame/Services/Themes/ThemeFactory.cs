/*
 * Builds a fresh Theme for a ThemeType. Standard gives each color as separate RGB components,
 * while Classic gives packed 24-bit RGB integers that MakeColor unpacks. Both use the same texture
 * atlas name and full opacity. Every call returns a new instance, so changing one returned theme
 * does not affect another.
 */
using System;
using Microsoft.Xna.Framework;

namespace Yaht3D.SharedGame.Services.Themes
{
	public static class ThemeFactory
	{
		/// <summary>
		/// Throws NotSupportedException for any ThemeType without a case, including integers cast
		/// to the enum that match no named value.
		/// </summary>
		public static Theme MakeTheme(ThemeType themeType)
		{
			switch (themeType)
			{
				case ThemeType.Standard:
					return MakeStandardTheme();
				case ThemeType.Classic:
					return MakeClassicTheme();
				default:
					throw new NotSupportedException($"ThemeType not supported: {themeType}");
			}
		}

		private static Theme MakeStandardTheme()
		{
			// FromNonPremultiplied with alpha 255 leaves the RGB components unchanged, so these
			// are the exact colors stored.
			return new Theme
			{
				TextureAtlasFilename = "UiTextureAtlasData",
				PrimaryColor1 = Color.FromNonPremultiplied(168, 165, 150, 255),
				PrimaryColor2 = Color.FromNonPremultiplied(248, 245, 229, 255),
				PrimaryColor3 = Color.FromNonPremultiplied(94, 88, 75, 255),
				PrimaryColor4 = Color.FromNonPremultiplied(168, 163, 169, 255),
				PrimaryColor5 = Color.FromNonPremultiplied(136, 134, 121, 255),
				PrimaryColor6 = Color.FromNonPremultiplied(223, 220, 208, 255),
				PrimaryColor7 = Color.FromNonPremultiplied(127, 125, 114, 255),
				PrimaryColor8 = Color.FromNonPremultiplied(129, 119, 130, 255),
				SecondaryColor1 = Color.FromNonPremultiplied(146, 43, 43, 255),
				SecondaryColor2 = Color.FromNonPremultiplied(156, 63, 62, 255),
				SecondaryColor3 = Color.FromNonPremultiplied(114, 32, 32, 255),
				SecondaryColor4 = Color.FromNonPremultiplied(234, 106, 96, 255),
				SecondaryColor5 = Color.FromNonPremultiplied(162, 76, 75, 255),
				SecondaryColor6 = Color.FromNonPremultiplied(169, 63, 62, 255),
				SecondaryColor7 = Color.FromNonPremultiplied(186, 91, 90, 255),
				TertiaryColor1 = Color.FromNonPremultiplied(80, 66, 88, 255)
			};
		}

		private static Theme MakeClassicTheme()
		{
			return new Theme
			{
				TextureAtlasFilename = "UiTextureAtlasData",
				PrimaryColor1 = MakeColor(4073251),
				PrimaryColor2 = MakeColor(5125166),
				PrimaryColor3 = MakeColor(6111287),
				PrimaryColor4 = MakeColor(7162945),
				PrimaryColor5 = MakeColor(7951688),
				PrimaryColor6 = MakeColor(9268835),
				PrimaryColor7 = MakeColor(10586239),
				PrimaryColor8 = MakeColor(12364452),
				SecondaryColor1 = MakeColor(16775620),
				SecondaryColor2 = MakeColor(16773494),
				SecondaryColor3 = MakeColor(16771899),
				SecondaryColor4 = MakeColor(16088855),
				SecondaryColor5 = MakeColor(16635957),
				SecondaryColor6 = MakeColor(16498733),
				SecondaryColor7 = MakeColor(16361509),
				TertiaryColor1 = MakeColor(13166281)
			};
		}

		/// <summary>
		/// Takes bits 16–23 as red, 8–15 as green and 0–7 as blue; anything above bit 23 is masked
		/// off and alpha is always 255. Example: 0x123456 gives r = 0x12 (18), g = 0x34 (52), b =
		/// 0x56 (86).
		/// </summary>
		private static Color MakeColor(int hex)
		{
			int r = (hex & 0xff0000) >> 0x10;
			int g = (hex & 0xff00) >> 8;
			int b = hex & 0xff;
			return Color.FromNonPremultiplied(r, g, b, 255);
		}
	}
}
