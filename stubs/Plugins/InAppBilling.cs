// Stands in for Plugin.InAppBilling (the v5/v6 API shape): only the members the game calls. There is
// no app store on the desktop: billing connects and answers each product asked for with one price,
// but holds no purchase, and a purchase fails with PurchaseError.BillingUnavailable. Nothing is ever
// bought, and it never reports a purchase. CrossInAppBilling.Current can be replaced (by tests, with a
// fake of their own); setting it to null brings back this stand-in.
namespace Plugin.InAppBilling
{
    public static class CrossInAppBilling
    {
        private static IInAppBilling _current;

        public static IInAppBilling Current
        {
            get => _current ??= new NoStoreBilling();
            set => _current = value;
        }
    }

    public interface IInAppBilling
    {
        Task<bool> ConnectAsync(bool enablePendingPurchases = true);

        Task DisconnectAsync();

        Task<IEnumerable<InAppBillingProduct>> GetProductInfoAsync(ItemType itemType, params string[] productIds);

        Task<InAppBillingPurchase> PurchaseAsync(string productId, ItemType itemType, string obfuscatedAccountId = null, string obfuscatedProfileId = null);

        Task<IEnumerable<(string Id, bool Success)>> FinalizePurchaseAsync(params string[] transactionIdentifier);

        Task<IEnumerable<InAppBillingPurchase>> GetPurchasesAsync(ItemType itemType);
    }

    public enum ItemType
    {
        InAppPurchase
    }

    public enum PurchaseState
    {
        Purchased,
        PaymentPending
    }

    public enum PurchaseError
    {
        BillingUnavailable,
        AppStoreUnavailable,
        PaymentNotAllowed,
        PaymentInvalid,
        AlreadyOwned
    }

    public class InAppBillingProduct
    {
        public string ProductId { get; set; }

        public string LocalizedPrice { get; set; }
    }

    public class InAppBillingPurchase
    {
        public string ProductId { get; set; }

        public string TransactionIdentifier { get; set; }

        public PurchaseState State { get; set; }

        public bool? IsAcknowledged { get; set; }
    }

    public class InAppBillingPurchaseException : Exception
    {
        public InAppBillingPurchaseException(PurchaseError error, string message) : base(message) => PurchaseError = error;

        public PurchaseError PurchaseError { get; }
    }

    internal sealed class NoStoreBilling : IInAppBilling
    {
        public Task<bool> ConnectAsync(bool enablePendingPurchases = true) => Task.FromResult(true);

        public Task DisconnectAsync() => Task.CompletedTask;

        public Task<IEnumerable<InAppBillingProduct>> GetProductInfoAsync(ItemType itemType, params string[] productIds) =>
            Task.FromResult(productIds.Select(id => new InAppBillingProduct { ProductId = id, LocalizedPrice = "$0.99" }));

        public Task<InAppBillingPurchase> PurchaseAsync(string productId, ItemType itemType, string obfuscatedAccountId = null, string obfuscatedProfileId = null) =>
            Task.FromException<InAppBillingPurchase>(new InAppBillingPurchaseException(PurchaseError.BillingUnavailable, "No app store: billing is unavailable."));

        public Task<IEnumerable<(string Id, bool Success)>> FinalizePurchaseAsync(params string[] transactionIdentifier) =>
            Task.FromResult(Enumerable.Empty<(string Id, bool Success)>());

        public Task<IEnumerable<InAppBillingPurchase>> GetPurchasesAsync(ItemType itemType) =>
            Task.FromResult(Enumerable.Empty<InAppBillingPurchase>());
    }
}
