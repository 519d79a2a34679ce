/*
 * Shows an integer as label text that follows an AnimatedNumber: setting Number only moves the
 * target, and each update rewrites the text only when the current value has changed.
 */
using Yaht3D.SharedGame.UI.Core;
using Yaht3D.SharedGame.Utilities;

namespace Yaht3D.SharedGame.UI;

public class AnimatedNumberLabel : Label
{
    private readonly AnimatedNumber _animatedNumber;
        
    public AnimatedNumberLabel(int timePerNumberMilliseconds = 20) : base("0")
    {
        _animatedNumber = new AnimatedNumber(timePerNumberMilliseconds);
    }

    public int Number
    {
        get { return _animatedNumber.TargetNumber; }
        set { _animatedNumber.TargetNumber = value; }
    }

    public bool IsAnimating
    {
        // True until the current value reaches the target, so callers can poll it to learn when
        // the animation has finished.
        get {  return !(_animatedNumber.CurrentNumber == _animatedNumber.TargetNumber); }
    }

    protected override void OnUpdate(IGuiContext context, float dt)
    {
        var oldValue = _animatedNumber.CurrentNumber;

        _animatedNumber.Update(dt);

        if (oldValue != _animatedNumber.CurrentNumber)
        {
            Content = _animatedNumber.CurrentNumber.ToString();
        }
            
        base.OnUpdate(context, dt);
    }
}
