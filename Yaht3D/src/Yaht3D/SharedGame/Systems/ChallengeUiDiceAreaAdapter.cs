/*
 * Exposes the challenge screen's dice rectangle through IDiceArea, reading
 * ChallengeGameUi.DiceArea on every access rather than caching it.
 */
using Microsoft.Xna.Framework;
using Yaht3D.SharedGame.Screens.ChallengeGame;

namespace Yaht3D.SharedGame.Systems;

public class ChallengeUiDiceAreaAdapter : IDiceArea
{
    private readonly ChallengeGameUi _challengeGameUi;

    public ChallengeUiDiceAreaAdapter(ChallengeGameUi challengeGameUi)
    {
        _challengeGameUi = challengeGameUi;
    }

    public Rectangle DiceArea => _challengeGameUi.DiceArea;
}
