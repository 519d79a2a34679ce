/*
 * Holds the two texture region names and the padding that describe a nine-patch image, all set
 * through the constructor and left writable.
 */
using MonoGame.Extended;

namespace Yaht3D.SharedGame.Screens
{
    public class NinePatchInfo
    {
        public NinePatchInfo(string sourceRegionName, string ninePatchRegionName, Thickness padding)
        {
            SourceRegionName = sourceRegionName;
            NinePatchRegionName = ninePatchRegionName;
            Padding = padding;
        }

        public string SourceRegionName { get; set; }
        public string NinePatchRegionName { get; set; }
        public Thickness Padding { get; set; }
    }
}
