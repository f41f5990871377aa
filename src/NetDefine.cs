/*
 * Connection states, plus client and server message types that are short-backed and have no
 * members.
 */
namespace SydaTia.Game
{
    public enum netState
    {
        None,
        ToConnect,
        Connected,
        ToDisconnect,
        DisConnected,
    }

    public enum ClientMsgType : short
    {
    }

    public enum ServerMsgType : short
    {
    }
}
