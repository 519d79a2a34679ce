/*
 * Lays out the challenge screen as a three-row grid: a button bar with its bottom line in the
 * first auto-sized row, the page title in the second auto-sized row, and an empty grid in a star
 * row that takes the remaining height. Clicks on the button bar are re-raised as this control's
 * own events, so owners subscribe here instead of to the bar. The empty grid is exposed so the
 * owning screen can place scrolling content in it.
 */
using Microsoft.Xna.Framework.Content;
using MonoGame.Extended;
using Yaht3D.SharedGame.UI;

namespace Yaht3D.SharedGame.Screens.ChallengeSelector;

public class ChallengeScreenControl : ContentControl
{
    /// <summary>
    /// Empty grid in row 2, assigned once in the constructor; the owning screen places its scroll
    /// view content here.
    /// </summary>
    public Grid ScrollViewPlaceholder { get; private set; }

    public event EventHandler HomeButtonClicked;

    public event EventHandler ProfileButtonClicked;

    public event EventHandler SettingsButtonClicked;

    public event EventHandler FeedbackButtonClicked;

    public ChallengeScreenControl(ContentManager content)
    {
        HorizontalAlignment = UI.Core.HorizontalAlignment.Stretch;
        VerticalAlignment = UI.Core.VerticalAlignment.Stretch;

        var defaultButtonBar = UiFactory.MakeDefaultButtonBar(content, BarButtons.Home | BarButtons.Feedback);
        // Each handler re-raises with this control as sender and EventArgs.Empty, dropping the
        // bar's sender and args; the null-conditional call makes a click with no subscribers a
        // no-op.
        defaultButtonBar.HomeButtonClicked += (sender, args) => HomeButtonClicked?.Invoke(this, EventArgs.Empty);
        defaultButtonBar.ProfileButtonClicked += (sender, args) => ProfileButtonClicked?.Invoke(this, EventArgs.Empty);
        defaultButtonBar.SettingsButtonClicked += (sender, args) => SettingsButtonClicked?.Invoke(this, EventArgs.Empty);
        defaultButtonBar.FeedbackButtonClicked += (sender, args) => FeedbackButtonClicked?.Invoke(this, EventArgs.Empty);
        defaultButtonBar.SetAttachedProperty(Grid.RowProperty, 0);

        var buttonBarBottomLine = UiFactory.MakeButtonBarBottomLine();
        // Shares row 0 with the button bar rather than getting a row of its own, so both sit in
        // the same cell.
        buttonBarBottomLine.SetAttachedProperty(Grid.RowProperty, 0);

        var title = UiFactory.MakePageTitle(content, "CHALLENGES");
        title.Margin = new(20, 14, 20, 16);
        title.SetAttachedProperty(Grid.RowProperty, 1);

        ScrollViewPlaceholder = new()
        {
        };
        ScrollViewPlaceholder.SetAttachedProperty(Grid.RowProperty, 2);

        var grid = new Grid();
        var buttonBarRow = RowDefinition.CreateAutoRow();
        var titleRow = RowDefinition.CreateAutoRow();
        // A star row of weight 1 takes whatever height the two auto rows leave over.
        var scrollViewRow = new RowDefinition(GridUnitType.Star, 1);
        grid.RowDefinitions.AddRange(new[] { buttonBarRow, titleRow, scrollViewRow });
        grid.Items.Add(defaultButtonBar);
        grid.Items.Add(buttonBarBottomLine);
        grid.Items.Add(title);
        grid.Items.Add(ScrollViewPlaceholder);
        Content = grid;
    }
}
