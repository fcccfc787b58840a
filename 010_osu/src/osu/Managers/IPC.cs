/*
 * Handles each connection on a shared TcpListener by closing the accepted socket at once. It then
 * refreshes song selection, or switches the game to it, and starts accepting the next connection.
 */
using System;

using System.Net.Sockets;
using osu.GameModes;

namespace osu.Managers
{
    static class IPC
    {
        internal static TcpListener tcp;

        internal static void ChangeMode(IAsyncResult ar)
        {
            tcp.EndAcceptSocket(ar).Close();
            if (GameBase.GameState == GameStates.SelectPlay)
            {
                SongSelection.Refresh();
            }
            else if (GameBase.Instance != null)
            {
                GameBase.Instance.ChangeMode(GameStates.SelectPlay);
            }

            tcp.BeginAcceptSocket(ChangeMode, null);
        }
    }
}
