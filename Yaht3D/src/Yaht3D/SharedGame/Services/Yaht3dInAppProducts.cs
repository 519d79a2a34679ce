/*
 * Holds the product ids and display names handed to the billing service; RemoveAds is also the
 * only id that GetAllProductInfoAsync queries.
 */
namespace Yaht3D.SharedGame.Services
{
    public static class Yaht3dInAppProducts
    {
        public const string RemoveAds = "yaht3d_remove_ads";

        public static InAppProduct[] Products =
        {
            new InAppProduct(RemoveAds, "Remove Ads")
        };
    }
}
