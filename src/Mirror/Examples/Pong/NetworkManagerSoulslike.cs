/*
 * Spawns one player prefab instance per connecting client and registers it with the server;
 * disconnects fall through to the base manager.
 */
using UnityEngine;

namespace Mirror.Examples.Pong
{
    [AddComponentMenu("")]
    public class NetworkManagerSoulslike : NetworkManager
    {
        GameObject player;

        public override void OnServerAddPlayer(NetworkConnection conn)
        {
            player = Instantiate(playerPrefab);
            NetworkServer.AddPlayerForConnection(conn, player);

        }

        public override void OnServerDisconnect(NetworkConnection conn)
        {
            base.OnServerDisconnect(conn);
        }
    }
}
