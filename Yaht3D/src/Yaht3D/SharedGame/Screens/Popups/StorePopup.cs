/*
 * Shows an in-app store popup with one row per product from IIapService.Products. Each row is a
 * name plus three stacked right-aligned indicators: a buy/price button, a purchased tick and a
 * pending-payment label. Three dictionaries keyed by product id hold those controls, so later
 * state updates can find them. UpdatePurchasedStatusOfButton makes exactly one indicator visible
 * for each of NotPurchased, Purchased and PendingPayment. UpdatePriceListEntries fills in
 * localized prices after pending payments are handled. Purchases report store errors through an
 * ErrorPopup. On back, the popup can refresh purchases and start adverts.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Microsoft.Xna.Framework;
using Plugin.InAppBilling;
using Prism.Events;
using Yaht3D.SharedGame.UI.Core;
using Yaht3D.SharedGame.Utilities;
using Yaht3D.SharedGame.Services;
using Yaht3D.SharedGame.Services.Themes;
using Yaht3D.SharedGame.UI;
using StackPanel = Yaht3D.SharedGame.UI.StackPanel;
using Yaht3D.SharedGame.Events;

namespace Yaht3D.SharedGame.Screens.Popups
{
	public class StorePopup : PopupScreen
	{
		/// <summary>
		/// Attached-property key that stores each buy button's product id, read back in
		/// OnPurchaseButtonClicked.
		/// </summary>
		private const string ProductIdKey = "PIDKey";

		/// <summary>
		/// All three maps share product-id keys and are filled together in AddToPriceList, one
		/// entry per product.
		/// </summary>
		private readonly Dictionary<string, ButtonControl> _buttons = new Dictionary<string, ButtonControl>();
		private readonly Dictionary<string, ImageControl> _ticks = new Dictionary<string, ImageControl>();
		private readonly Dictionary<string, Label> _pendingText = new Dictionary<string, Label>();
		private IIapService _iapService;
		private readonly bool _checkGdprOnExit;
		private Label _restorePurchasesInfoLabel;

		/// <summary>
		/// When true, leaving the popup with back re-checks purchases and may initialise adverts
		/// (see OnBackButton).
		/// </summary>
		public StorePopup(bool checkGdprOnExit = false) : base(true, true)
		{
			_checkGdprOnExit = checkGdprOnExit;
		}

		public override string ScreenName => "StorePopup";

		public override void LoadContent()
		{
			base.LoadContent();
			_iapService = ScreenManager.Game.Services.GetService<IIapService>();

			Popup.Title = "THE STORE";
			Popup.Icon = UiFactory.MakeIconRegion("Icons/store");

			var buttonStackPanel = new StackPanel();
			buttonStackPanel.Spacing = 13;

			// Rows are created from Products; price and state come later from
			// GetAllProductInfoAsync, matched by id.
			foreach(var product in _iapService.Products)
			{
				AddToPriceList(product, buttonStackPanel);
			}

			Popup.Content = buttonStackPanel;
			CreateUiManager(Popup);
			// Not awaited, so LoadContent returns before prices arrive; the buttons stay hidden
			// until then. It runs after CreateUiManager because it ends with
			// UIManager.UpdateLayout.
			UpdatePriceListEntries();
		}

		private async void OnRestorePurchasesButtonClicked(object sender, EventArgs e)
		{
			_restorePurchasesInfoLabel.Content = "RESTORING PURCHASES...";
			await _iapService.RefreshPurchaseStatesAsync();
			_eventAggregator.GetEvent<PurchasesRestoredEvent>().Publish(0);
			_restorePurchasesInfoLabel.Content = "PURCHASES RESTORED";
		}

		private void AddToPriceList(InAppProduct product, LayoutPanel layoutPanel)
		{
			var detailsLabel = UiFactory.MakeSectionHeading(Content, string.Empty);
			detailsLabel.Content = product.Name.ToUpper();
			detailsLabel.HorizontalAlignment = HorizontalAlignment.Left;
			detailsLabel.VerticalAlignment = VerticalAlignment.Centre;

			// Starts hidden with placeholder text "BUY"; UpdatePriceListEntries shows it and
			// replaces the text with the price.
			var priceButton = UiFactory.MakeStoreItemButton(Content, string.Empty, false);
			priceButton.Content = "BUY";
			priceButton.IsVisible = false;
			priceButton.SetAttachedProperty(ProductIdKey, product.Id);
			priceButton.HorizontalAlignment = HorizontalAlignment.Right;
			priceButton.VerticalAlignment = VerticalAlignment.Centre;
			priceButton.Clicked += OnPurchaseButtonClicked;

			var tickImage = new ImageControl();
			tickImage.BackgroundRegion = _textureRegionService.GetX1TextureRegion("Icons/tick");
			tickImage.HorizontalAlignment = HorizontalAlignment.Right;
			tickImage.VerticalAlignment = VerticalAlignment.Centre;
			tickImage.IsVisible = false;

			var pendingLabel = UiFactory.MakeSectionHeading(Content, "PENDING\nPAYMENT");
			pendingLabel.HorizontalAlignment = HorizontalAlignment.Right;
			pendingLabel.VerticalAlignment = VerticalAlignment.Centre;
			pendingLabel.IsVisible = false;

			// A single star column with no item positioning, so the label and the three indicators
			// share one cell and visibility decides what shows. A second Add with the same product
			// id would overwrite the dictionary entries.
			var grid = new Grid();
			grid.RowDefinitions.Add(new RowDefinition(GridUnitType.Auto));
			grid.ColumnDefinitions.Add(new ColumnDefinition(GridUnitType.Star));
			grid.Items.Add(detailsLabel);
			grid.Items.Add(priceButton);
			grid.Items.Add(tickImage);
			grid.Items.Add(pendingLabel);

			layoutPanel.Items.Add(grid);

			_buttons[product.Id] = priceButton;
			_ticks[product.Id] = tickImage;
			_pendingText[product.Id] = pendingLabel;
		}

		private async Task UpdatePriceListEntries()
		{
			// Pending payments are handled before product info is fetched, so the purchase states
			// read below reflect them.
			await _iapService.HandlePendingPayments();
			var products = await _iapService.GetAllProductInfoAsync();

			foreach (var product in products)
			{
				// Ids not found in the dictionaries are skipped by the TryGetValue checks, both
				// here and in UpdatePurchasedStatusOfButton.
				var purchaseState = _iapService.GetItemPurchaseState(product.ProductId);
				UpdatePurchasedStatusOfButton(product.ProductId, purchaseState);

				// Only unpurchased items get a price, because only those show the button.
				if (purchaseState == Yaht3DPurchaseState.NotPurchased && _buttons.TryGetValue(product.ProductId, out ButtonControl priceButton))
				{
					priceButton.Content = product.LocalizedPrice.ToUpper();						
				}
			}
			UIManager.UpdateLayout();
		}

		/// <summary>
		/// States other than the three tested leave all three indicators hidden.
		/// </summary>
		private void UpdatePurchasedStatusOfButton(string productId, Yaht3DPurchaseState purchaseState)
		{
			if(_buttons.TryGetValue(productId, out ButtonControl priceButton))
			{
				priceButton.IsVisible = purchaseState == Yaht3DPurchaseState.NotPurchased;
			}

			if(_ticks.TryGetValue(productId, out ImageControl tickImage))
			{
				tickImage.IsVisible = purchaseState == Yaht3DPurchaseState.Purchased;
			}

			if(_pendingText.TryGetValue(productId, out Label pendingLabel))
			{
				pendingLabel.IsVisible = purchaseState == Yaht3DPurchaseState.PendingPayment;
			}
		}

		private async void OnPurchaseButtonClicked(object sender, EventArgs e)
		{
			try
			{
				var buttonControl = sender as ButtonControl;
				// The id was attached in AddToPriceList, so the sender must be one of this popup's
				// buy buttons.
				var productId = (string)buttonControl.GetAttachedProperty(ProductIdKey);

				var newPurchaseState = await _iapService.PurchaseItem(productId);
				// The UI is updated from the returned state first, then the service's stored
				// states are refreshed.
				UpdatePurchasedStatusOfButton(productId, newPurchaseState);
				await _iapService.RefreshPurchaseStatesAsync();
			}
			catch (InAppBillingPurchaseException iap)
			{
				var message = string.Empty;
				// Only these five errors produce a message. Any other PurchaseError leaves the
				// message empty, and no popup is shown.
				switch (iap.PurchaseError)
				{
					case PurchaseError.AppStoreUnavailable:
						message = "CURRENTLY THE APP STORE SEEMS TO BE UNAVAILABLE. TRY AGAIN LATER.";
						break;
					case PurchaseError.BillingUnavailable:
						message = "BILLING SEEMS TO BE UNAVAILABLE, PLEASE TRY AGAIN LATER.";
						break;
					case PurchaseError.PaymentInvalid:
						message = "PAYMENT SEEMS TO BE INVALID, PLEASE TRY AGAIN.";
						break;
					case PurchaseError.PaymentNotAllowed:
						message = "PAYMENT DOES NOT SEEM TO BE ENABLED/ALLOWED, PLEASE TRY AGAIN.";
						break;
					case PurchaseError.AlreadyOwned:
						message = "ALREADY OWNED.";
						break;
				}
				if (!string.IsNullOrWhiteSpace(message))
				{
					var popup = new ErrorPopup();
					popup.Text = message;
					_navigationService.AddScreen(popup);
				}
			}
		}

		protected override async void OnBackButton()
		{
			// The base handler runs before the optional purchase re-check below.
			base.OnBackButton();

			if(_checkGdprOnExit)
			{
				await _iapService.RefreshPurchaseStatesAsync();
				// Adverts are initialised only if the refreshed state shows remove-ads was not
				// bought.
				if (!_iapService.WasItemPurchased("yaht3d_remove_ads"))
				{
					var advertService = ScreenManager.Game.Services.GetService<IAdvertManagerService>();
					await advertService.Initialise();
				}
			}
		}
	}
}
