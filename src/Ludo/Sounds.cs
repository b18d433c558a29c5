/*
 * Each value is an index into SoundManager.sounds, so the clips must be listed in the same order.
 */
namespace Ludo
{
    public enum Sounds
    {
        Click,
        Dice,
        Turn,
        TokenMove,
        TokenKill,
        TokenPass,
        TokenSafeArea
    }
}
