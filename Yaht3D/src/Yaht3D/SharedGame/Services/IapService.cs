/*
 * Wraps the in-app billing plugin to list products, buy an item and rebuild a per-product
 * purchase-state cache that WasItemPurchased and GetItemPurchaseState read without contacting the
 * store. Each store operation connects through ConnectWithRetryAsync and disconnects in a finally
 * block, so every call opens and closes its own connection. Only RefreshPurchaseStatesAsync fills
 * the cache; PurchaseItem reports its result and publishes ItemPurchasedEvent but leaves the cache
 * as it was. HandlePendingPayments reruns the refresh only while some cached entry is still
 * pending.
 */
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Plugin.InAppBilling;
using Polly;
using Prism.Events;
using Yaht3D.SharedGame.Events;

namespace Yaht3D.SharedGame.Services
{
    public class IapService : IIapService
    {
        private readonly IEventAggregator _eventAggregator;
        private readonly ConcurrentDictionary<string, Yaht3DPurchaseState> _purchaseStateByProductId = new ConcurrentDictionary<string, Yaht3DPurchaseState>();

        public IapService(InAppProduct[] inAppProducts, IEventAggregator eventAggregator)
        {
            Products = inAppProducts;
            _eventAggregator = eventAggregator;
        }

        public InAppProduct[] Products { get; }

        /// <summary>
        /// Every exception is swallowed and an empty list is returned; only the RemoveAds id is
        /// queried, not the ids held in Products.
        /// </summary>
        public async Task<List<InAppBillingProduct>> GetAllProductInfoAsync()
        {
            var validProducts = new List<InAppBillingProduct>();

            var billing = CrossInAppBilling.Current;
            try
            {
                var productIds = new[] { Yaht3dInAppProducts.RemoveAds };
                await ConnectWithRetryAsync(billing);
                var items = await billing.GetProductInfoAsync(ItemType.InAppPurchase, productIds);
                validProducts = items.ToList();
            }
            catch (InAppBillingPurchaseException)
            {
            }
            catch (System.Exception)
            {
            }
            finally
            {
                await billing.DisconnectAsync();
            }
            
            return validProducts;
        }

        public async Task<Yaht3DPurchaseState> PurchaseItem(string productId)
        {
            var purchaseState = Yaht3DPurchaseState.NotPurchased;
            var billing = CrossInAppBilling.Current;
            try
            {
                // A refused connection or a null purchase reports NotPurchased without throwing;
                // any exception is rethrown to the caller after the finally block disconnects.
                if (!await ConnectWithRetryAsync(billing)) return Yaht3DPurchaseState.NotPurchased;
                var purchase = await billing.PurchaseAsync(productId, ItemType.InAppPurchase);
                if (purchase == null) return Yaht3DPurchaseState.NotPurchased;
                // Only the Purchased state finalizes and publishes ItemPurchasedEvent with the
                // requested id; PaymentPending returns PendingPayment, and any other state stays
                // NotPurchased.
                if (purchase.State == PurchaseState.Purchased)
                {
                    billing.FinalizePurchaseAsync(purchase.TransactionIdentifier);
                    purchaseState = Yaht3DPurchaseState.Purchased;
                    _eventAggregator.GetEvent<ItemPurchasedEvent>().Publish(productId);
                }
                else if (purchase.State == PurchaseState.PaymentPending)
                {
                    purchaseState = Yaht3DPurchaseState.PendingPayment;
                }
            }
            catch (InAppBillingPurchaseException)
            {
                throw;
            }
            catch (System.Exception)
            {
                throw;
            }
            finally
            {
                await billing.DisconnectAsync();
            }
            return purchaseState;
        }

        //as per Google recommendation. https://developer.android.com/google/play/billing/security
        public async Task HandlePendingPayments()
        {
            // Only a pending entry left by the last refresh triggers another store query, so this
            // does nothing if the cache has never been filled.
            if(_purchaseStateByProductId.Any(x => x.Value == Yaht3DPurchaseState.PendingPayment))
            {
                await RefreshPurchaseStatesAsync();
            }
        }

        public async Task RefreshPurchaseStatesAsync()
        {
            var billing = CrossInAppBilling.Current;
            // Exceptions are swallowed, so a failure partway through the loop leaves the cache
            // holding only the purchases processed before it.
            try
            {
                if (!await ConnectWithRetryAsync(billing)) return;
                var purchases = await billing.GetPurchasesAsync(ItemType.InAppPurchase);
                // A null purchase list keeps the previous cache; otherwise the cache is cleared
                // and rebuilt, so a product missing from the store's list is no longer reported as
                // purchased.
                if (purchases == null) return;
                _purchaseStateByProductId.Clear();
                foreach (var purchase in purchases)
                {
                    var purchaseState = Yaht3DPurchaseState.NotPurchased;
                    if (purchase.State == PurchaseState.Purchased)
                    {
                        purchaseState = Yaht3DPurchaseState.Purchased;
                        var isAcknowledged = purchase.IsAcknowledged;
                        // A null IsAcknowledged counts as acknowledged, so only a purchase
                        // explicitly reported as unacknowledged is finalized and announced here.
                        if (!(isAcknowledged ?? true)) //if it is not acknowledged, then we should make sure that the item is finalized
                        {
                            await billing.FinalizePurchaseAsync(purchase.TransactionIdentifier);
                            //publish a ItemPurchasedEvent since sometimes google says we have a purchase even if the user hasn't made one (particularly from another device in some cases...too complicated to explain)
                            _eventAggregator.GetEvent<ItemPurchasedEvent>().Publish(purchase.ProductId);
                        }
                    }
                    else if (purchase.State == PurchaseState.PaymentPending)
                    {
                        purchaseState = Yaht3DPurchaseState.PendingPayment;
                    }
                    _purchaseStateByProductId[purchase.ProductId] = purchaseState;
                }
            }
            catch (System.Exception)
            {
            }
            finally
            {
                await billing.DisconnectAsync();
            }
        }

        public bool WasItemPurchased(string productId)
        {
            var purchased = Yaht3DPurchaseState.NotPurchased;
            // On a miss, TryGetValue overwrites the out variable with the enum's default value, so
            // an id absent from the last refresh yields that default rather than the initializer.
            _purchaseStateByProductId.TryGetValue(productId, out purchased);
            return purchased == Yaht3DPurchaseState.Purchased;
        }

        public Yaht3DPurchaseState GetItemPurchaseState(string productId)
        {
            var purchaseState = Yaht3DPurchaseState.NotPurchased;
            _purchaseStateByProductId.TryGetValue(productId, out purchaseState);
            return purchaseState;
        }

        private async Task<bool> ConnectWithRetryAsync(IInAppBilling billing)
        {
            // RetryAsync(1) retries once after an exception, so ConnectAsync runs at most twice; a
            // false return is not retried, and an exception on the second attempt propagates.
            var policy = Policy.Handle<System.Exception>().RetryAsync(1);
            return await policy.ExecuteAsync(() => billing.ConnectAsync(true));
        }
    }

    /// <summary>
    /// Immutable pairing of a store product id with its display name.
    /// </summary>
    public class InAppProduct
    {
        public InAppProduct(string id, string name)
        {
            Id = id;
            Name = name;
        }

        public string Id { get; }
        public string Name { get; }
    }
}
