// Stand-in for Mirror networking, written from the calls in src/. There is one process and no
// transport: a [Command] or [ClientRpc] method runs where it is called, as it does for a host's
// own player.
using System;
using UnityEngine;

namespace Mirror
{
    [AttributeUsage(AttributeTargets.Method)]
    public class CommandAttribute : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Method)]
    public class ClientRpcAttribute : Attribute
    {
    }

    public class NetworkConnection
    {
        internal bool IsLocal;
        internal GameObject PlayerObject;
    }

    public static class NetworkClient
    {
        public static bool active;
    }

    public static class NetworkServer
    {
        public static bool active;

        // Joins the player object to the connection; on this process's own connection its
        // NetworkBehaviours become the local player's.
        public static void AddPlayerForConnection(NetworkConnection conn, GameObject player)
        {
            conn.PlayerObject = player;
            foreach (Component c in player.Components)
            {
                if (c is NetworkBehaviour b)
                {
                    b.isLocalPlayer = conn.IsLocal;
                }
            }
        }
    }

    public class NetworkBehaviour : MonoBehaviour
    {
        public bool isLocalPlayer { get; internal set; }

        public bool isClientOnly { get { return NetworkClient.active == true && NetworkServer.active == false; } }
    }

    public class NetworkManager : MonoBehaviour
    {
        public GameObject playerPrefab;
        NetworkConnection LocalConnection;

        public virtual void OnServerAddPlayer(NetworkConnection conn)
        {
        }

        // Takes away the connection's player object.
        public virtual void OnServerDisconnect(NetworkConnection conn)
        {
            if (conn.PlayerObject != null)
            {
                Destroy(conn.PlayerObject);
            }
            conn.PlayerObject = null;
        }

        public void StartHost()
        {
            NetworkServer.active = true;
            Connect();
        }

        public void StartClient()
        {
            NetworkServer.active = false;
            Connect();
        }

        void Connect()
        {
            NetworkClient.active = true;
            LocalConnection = new NetworkConnection();
            LocalConnection.IsLocal = true;
            OnServerAddPlayer(LocalConnection);
        }

        public void StopHost()
        {
            OnServerDisconnect(LocalConnection);
            NetworkServer.active = false;
            NetworkClient.active = false;
        }
    }
}
