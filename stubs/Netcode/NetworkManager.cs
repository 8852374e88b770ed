// Stand-in for Netcode for GameObjects (Unity.Netcode): one process as host (server and client
// with id 0), no transport. A client start fails, as there is no host to reach. The real
// networking library and a game server are not rebuilt here.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Unity.Netcode
{
    public class NetworkManager : MonoBehaviour
    {
        public GameObject PlayerPrefab;
        [NonSerialized] internal readonly List<NetworkObject> spawned = new List<NetworkObject>();
        [NonSerialized] private readonly List<ulong> _connectedClientsIds = new List<ulong>();
        [NonSerialized] private bool _connecting;

        public static NetworkManager Singleton { get; internal set; }

        public event Action<ulong> OnClientDisconnectCallback;
        public NetworkSceneManager SceneManager { get; } = new NetworkSceneManager();
        public IReadOnlyList<ulong> ConnectedClientsIds => _connectedClientsIds;
        public ulong LocalClientId => 0;
        public bool IsServer { get; private set; }
        public bool IsClient { get; private set; }
        public bool IsHost => IsServer && IsClient;
        public string DisconnectReason { get; private set; } = "";

        private void Awake()
        {
            Singleton = this;
            DontDestroyOnLoad(gameObject);
        }

        public bool StartHost()
        {
            IsServer = IsClient = true;
            _connectedClientsIds.Add(LocalClientId);
            if (PlayerPrefab != null)
            {
                Instantiate(PlayerPrefab).GetComponent<NetworkObject>().SpawnWithOwnership(LocalClientId);
            }
            return true;
        }

        public bool StartClient()
        {
            IsClient = true;
            _connecting = true;
            return true;
        }

        private void Update()
        {
            if (_connecting)
            {
                // No transport reaches a host: the attempt ends in a disconnect with no reason given.
                _connecting = IsClient = false;
                OnClientDisconnectCallback?.Invoke(LocalClientId);
            }
        }

        public void Shutdown()
        {
            spawned.ForEach(networkObject => Destroy(networkObject.gameObject));
            spawned.Clear();
            _connectedClientsIds.Clear();
            IsServer = IsClient = _connecting = false;
        }
    }

    public class NetworkSceneManager
    {
        /// <summary>
        /// Server only: the host loads the scene, which every client would follow.
        /// </summary>
        public void LoadScene(string sceneName, LoadSceneMode loadSceneMode)
        {
            if (NetworkManager.Singleton.IsServer)
            {
                UnityEngine.SceneManagement.SceneManager.LoadScene(sceneName, loadSceneMode);
            }
        }
    }

    public class NetworkObject : MonoBehaviour
    {
        public ulong OwnerClientId { get; private set; }

        /// <summary>
        /// Server side: spawns this object for the given owner, kept across scenes.
        /// </summary>
        public void SpawnWithOwnership(ulong clientId)
        {
            OwnerClientId = clientId;
            NetworkManager.Singleton.spawned.Add(this);
            DontDestroyOnLoad(gameObject);
        }
    }

    public class NetworkBehaviour : MonoBehaviour
    {
        private static NetworkManager Manager => NetworkManager.Singleton;

        public bool IsOwner
        {
            get
            {
                var networkObject = gameObject.GetComponentInParent<NetworkObject>();
                return networkObject != null && Manager != null && Manager.IsClient && networkObject.OwnerClientId == Manager.LocalClientId;
            }
        }

        public bool IsHost => Manager != null && Manager.IsHost;
        public bool IsServer => Manager != null && Manager.IsServer;
        public bool IsClient => Manager != null && Manager.IsClient;
    }

    public class NetworkVariable<T>
    {
        public T Value { get; set; }
    }

    [AttributeUsage(AttributeTargets.Method)]
    public class ServerRpcAttribute : Attribute
    {
        public bool RequireOwnership = true;
    }

    /// <summary>
    /// On the host an RPC runs at once as a plain call, so the default sender is the local client, 0.
    /// </summary>
    public struct ServerRpcParams
    {
        public ServerRpcReceiveParams Receive;
    }

    public struct ServerRpcReceiveParams
    {
        public ulong SenderClientId;
    }
}

namespace Unity.Netcode.Components
{
    public class NetworkTransform : NetworkBehaviour
    {
        /// <summary>
        /// Whoever may commit the transform: the server when authoritative, else the owner.
        /// </summary>
        public bool CanCommitToTransform => OnIsServerAuthoritative() ? IsServer : IsOwner;

        protected virtual bool OnIsServerAuthoritative()
        {
            return true;
        }
    }
}
