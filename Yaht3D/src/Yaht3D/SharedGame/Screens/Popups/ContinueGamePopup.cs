/*
 * Shows a modal asking whether to resume a saved game, with YES and NO buttons. LoadContent builds
 * the message and buttons into a two-column grid, puts it in the inherited Popup and then creates
 * the UI manager for it. Each button raises its own event and then runs OnBackButton, so listeners
 * hear the choice before the popup's back handling runs.
 */
using System;
using Yaht3D.SharedGame.Resources;
using Yaht3D.SharedGame.Services;
using Yaht3D.SharedGame.Services.Themes;
using Yaht3D.SharedGame.UI;
using Yaht3D.SharedGame.UI.Core;

namespace Yaht3D.SharedGame.Screens.Popups;

public class ContinueGamePopup : PopupScreen
{
    public ContinueGamePopup() : base(true)
    {
    }

    public event EventHandler YesClicked;
    public event EventHandler NoClicked;

    public override string ScreenName => "ContinueGamePopup";

    public override void LoadContent()
    {
        // Runs first, because the lines below use Popup and the inherited texture, font and theme
        // services.
        base.LoadContent();

        Popup.Title = "CONTINUE?";
        Popup.Icon = _textureRegionService.GetX1TextureRegion("Icons/star");
        
        var continueGameMessage = new MultilineLabel(PopupMaxLineWidth, "DO YOU WANT TO CONTINUE YOUR SAVED GAME?")
        {
            Font = _resolutionAwareFonts.LoadFont(StyleGuide.PopupDescriptionFont)
        };
        // The theme is applied after the font is set, using the popup description style.
        _themeService.ApplyTheme(continueGameMessage, StyleType.PopupDescription);
        // The message sits in row 0 and spans both button columns.
        continueGameMessage.SetAttachedProperty("Row", 0);
        continueGameMessage.SetAttachedProperty("ColumnSpan", 2);

        var yesButton = UiFactory.MakeMainButton(Content, "YES");
        yesButton.HorizontalAlignment = HorizontalAlignment.Stretch;
        // Inner margins of 8 on each button leave a 16-pixel gap between the two equal-width star
        // columns.
        yesButton.Margin = new MonoGame.Extended.Thickness(0, 0, 8, 0);
        yesButton.SetAttachedProperty("Row", 2);
        yesButton.SetAttachedProperty("Column", 0);
        yesButton.Clicked += (sender, args) =>
        {
            YesClicked?.Invoke(this, EventArgs.Empty);
            OnBackButton();
        };

        var noButton = UiFactory.MakeMainButton(Content, "NO");
        noButton.HorizontalAlignment = HorizontalAlignment.Stretch;
        noButton.Margin = new MonoGame.Extended.Thickness(8, 0, 0, 0);
        noButton.SetAttachedProperty("Row", 2);
        noButton.SetAttachedProperty("Column", 1);
        noButton.Clicked += (sender, args) =>
        {
            NoClicked?.Invoke(this, EventArgs.Empty);
            OnBackButton();
        };

        var grid = new Grid
        {
            RowDefinitions =
            {
                RowDefinition.CreateAutoRow(),
                new RowDefinition(GridUnitType.Pixel, 15),
                RowDefinition.CreateAutoRow()
            },
            ColumnDefinitions =
            {
                new ColumnDefinition(GridUnitType.Star, 1),
                new ColumnDefinition(GridUnitType.Star, 1)
            },
            Items =
            {
                continueGameMessage,
                yesButton,
                noButton
            }
        };

        Popup.Content = grid;

        // Called last, after Popup.Content is assigned, so the manager is created over the
        // finished layout.
        CreateUiManager(Popup);
    }
}
