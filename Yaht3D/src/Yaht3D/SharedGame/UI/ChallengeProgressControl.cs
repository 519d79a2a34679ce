/*
 * Shows a stage name over a progress bar whose fill and three star markers follow a score that
 * animates toward CurrentScore. On each update the AnimatedDouble advances, and the bar's progress
 * is set from the current value. Each star is marked awarded once that value reaches its threshold
 * and is moved to sit over its threshold on the bar. The caller sets MinValue, MaxValue and the
 * three star scores. All parts share one grid cell and are positioned by margins.
 */
using MonoGame.Extended;
using MonoGame.Extended.Gui.Controls;
using Yaht3D.SharedGame.ResolutionIndependence;
using Yaht3D.SharedGame.Resources;
using Yaht3D.SharedGame.Screens;
using Yaht3D.SharedGame.Services;
using Yaht3D.SharedGame.UI.Core;
using Yaht3D.SharedGame.Utilities;

namespace Yaht3D.SharedGame.UI;

public class ChallengeProgressControl : ContentControl
{
    private const int ProgressBarLeftMargin = 20;
    private const int ProgressBarRightMargin = 20;
    private const int StarTopMargin = 18;

    private readonly Label _stageLabel;
    private readonly ProgressBar _progressBar;
    private readonly ChallengeProgressStarControl _star1;
    private readonly ChallengeProgressStarControl _star2;
    private readonly ChallengeProgressStarControl _star3;
    private readonly AnimatedDouble _animatedNumber = new AnimatedDouble(50);

    public ChallengeProgressControl(IResolutionAwareFonts resolutionAwareFonts,
        ITextureRegionService textureRegionService, IDeferredParticleRenderer deferredParticleRenderer)
    {
        _stageLabel = new Label("TEST LABEL");
        _stageLabel.Margin = new Thickness(20, 1, 0, 0);
        _stageLabel.Font = resolutionAwareFonts.LoadFont(StyleGuide.GameFont14);
        _stageLabel.HorizontalAlignment = HorizontalAlignment.Left;

        _star1 = UiFactory.MakeChallengeProgressStarControl(deferredParticleRenderer,5);
        _star2 = UiFactory.MakeChallengeProgressStarControl(deferredParticleRenderer,7);
        _star3 = UiFactory.MakeChallengeProgressStarControl(deferredParticleRenderer,10);

        _progressBar = new ProgressBar();
        _progressBar.Margin = new Thickness(ProgressBarLeftMargin, 29, ProgressBarRightMargin, 0);
        _progressBar.HorizontalAlignment = HorizontalAlignment.Stretch;
        _progressBar.BackgroundRegion =
            textureRegionService.GetX1TextureRegion("UI/9patch-loading-bar-challenge-1-FIXED");
        _progressBar.BarRegion = textureRegionService.GetX1TextureRegion("UI/9patch-loading-bar-challenge-2-FIXED");

        var rootGrid = new Grid();

        rootGrid.Items.Add(_stageLabel);
        rootGrid.Items.Add(_star1);
        rootGrid.Items.Add(_star2);
        rootGrid.Items.Add(_star3);
        rootGrid.Items.Add(_progressBar);

        Content = rootGrid;
    }

    protected override void OnUpdate(IGuiContext context, float dt)
    {
        base.OnUpdate(context, dt);

        _animatedNumber.Update(dt);

        // Progress is the animated value divided by MaxValue − MinValue as a float: with a range
        // of 0 to 200 and a value of 50, it is 0.25.
        _progressBar.Progress = (float)_animatedNumber.CurrentNumber / (MaxValue - MinValue);
        // A star is awarded when the animated value reaches its score, not the target, so the
        // stars light up in turn as the bar fills.
        _star1.IsStarAwarded = Star1Score <= _animatedNumber.CurrentNumber;
        _star2.IsStarAwarded = Star2Score <= _animatedNumber.CurrentNumber;
        _star3.IsStarAwarded = Star3Score <= _animatedNumber.CurrentNumber;

        // Positions are recomputed every frame because they depend on the bar's ActualSize, which
        // can change with layout.
        UpdateStarPosition(_star1, Star1Score);
        UpdateStarPosition(_star2, Star2Score);
        UpdateStarPosition(_star3, Star3Score);
    }

    public string StageName
    {
        get { return _stageLabel.Content as string; }
        set { _stageLabel.Content = value; }
    }

    public int MinValue { get; set; }

    public int MaxValue { get; set; }

    public int CurrentScore
    {
        get { return _animatedNumber.TargetNumber; }
        set { _animatedNumber.TargetNumber = value; }
    }

    public int Star1Score { get; set; }

    public int Star2Score { get; set; }

    public int Star3Score { get; set; }

    private void UpdateStarPosition(ChallengeProgressStarControl star, int starScore)
    {
        // Maps the star score onto the bar's width and rounds by adding 0.5 before truncating. A
        // score of 100 on a 0–200 range with a 280 px bar gives 140.
        var adjustedStarScorePx =
            (int)((starScore * _progressBar.ActualSize.Width) / (float)(MaxValue - MinValue) + 0.5f);

        // Adds the bar's left margin and subtracts half the star's width so the star is centred on
        // that point. Continuing the example with a 20 px star, the left margin is 140 + 20 − 10 =
        // 150.
        star.Margin = new Thickness(adjustedStarScorePx + ProgressBarLeftMargin - star.Width / 2,
            StarTopMargin, 0, 0);
    }
}
