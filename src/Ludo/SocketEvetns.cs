/*
 * Each value names one kind of socket event. A SocketResponse carries one of these kinds with its
 * JSON data, so the handler can switch on the kind instead of the raw event name.
 */
namespace Ludo
{
    /// <summary>The socket events SocketController queues for its frame-loop handler.</summary>
    public enum SocketEvetns
    {
        CONNECT,
        DISCONNECT,
        RECONNECT_ATTEMPT,
        PLAY_GAME,
        SINGLE_PLAYER_OBJECT,
        MATCH_MAKING_COUNT_DOWN,
        ROLL_DICE_COUNT_DOWN,
        ON_DICE_RESULT_FOUND,
        ON_TOKEN_MOVE_EVENT_FOUND,
        TOKEN_MOVE_DELAY,
        ON_RECONNECTED,
        ON_MESSAGE_FOUND,
        ON_ROOM_DETAILS_FOUND,
        IS_BOT_WINNER,
        ONLINE_PLAYER_COUNT,
        SESSION_MESSAGE
    }
}
