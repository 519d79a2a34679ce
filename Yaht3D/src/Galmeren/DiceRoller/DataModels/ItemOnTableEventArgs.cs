/*
 * Event arguments carrying an untyped user data object that is set at construction and cannot be
 * changed.
 */
namespace Galmeren.DiceRoller.DataModels;

public class ItemOnTableEventArgs: System.EventArgs
{
    public ItemOnTableEventArgs(object userData)
    {
        UserData = userData;
    }

    public object UserData { get; }
}
