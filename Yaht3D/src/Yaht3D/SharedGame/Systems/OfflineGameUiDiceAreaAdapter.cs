/*
 * Exposes the offline game screen's dice rectangle through IDiceArea, reading
 * OfflineGameUi.DiceArea on every access, so it always reflects the current layout.
 */
using Galmeren.DiceRoller.DataModels;
using Microsoft.Xna.Framework;
using Yaht3D.SharedGame.Screens.OfflineGame;

namespace Yaht3D.SharedGame.Systems;

public class OfflineGameUiDiceAreaAdapter : IDiceArea
{
    private readonly OfflineGameUi _offlineGameUi;

    public OfflineGameUiDiceAreaAdapter(OfflineGameUi offlineGameUi)
    {
        _offlineGameUi = offlineGameUi;
    }

    public Rectangle DiceArea => _offlineGameUi.DiceArea;
}
