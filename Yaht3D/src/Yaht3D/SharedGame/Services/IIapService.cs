/*
 * Contract for in-app purchases: it lists products, fetches store product info, buys an item,
 * handles pending payments and refreshes purchase states. It also answers per-product purchase
 * questions synchronously.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Plugin.InAppBilling;

namespace Yaht3D.SharedGame.Services
{
    public enum Yaht3DPurchaseState
    {
        /// <summary>
        /// NotPurchased has the explicit value 0, so a default Yaht3DPurchaseState reads as not
        /// purchased.
        /// </summary>
        NotPurchased = 0,
        Purchased,
        PendingPayment,
    }

    public interface IIapService
    {
        InAppProduct[] Products { get; }
        Task<List<InAppBillingProduct>> GetAllProductInfoAsync();
        Task<Yaht3DPurchaseState> PurchaseItem(string productId);
        Task HandlePendingPayments();
        Task RefreshPurchaseStatesAsync();
        /// <summary>
        /// This is a bool shortcut beside GetItemPurchaseState, which can also report
        /// PendingPayment.
        /// </summary>
        bool WasItemPurchased(string productId);
        Yaht3DPurchaseState GetItemPurchaseState(string productId);
    }
}
