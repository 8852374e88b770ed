/*
 * Lobby ready-check singleton. Clients call SetPlayerReady, which sends a server RPC marking the
 * sender as ready in playerReadyDictionary. When every connected client is marked, the server
 * loads the game scene for everyone. The host also publishes a seed and refreshes the player and
 * ready counts through network variables that every client displays.
 */
using System.Collections.Generic;
using Unity.Netcode;
using UnityEngine;
using TMPro;
using UnityEngine.SceneManagement;

public class CharacterSelectReady : NetworkBehaviour
{
    
    public static CharacterSelectReady Instance { get; private set; }
    public Dictionary<ulong, bool> playerReadyDictionary;
    public NetworkVariable<int> randomSeed = new NetworkVariable<int>();
    public NetworkVariable<int> playersCount = new NetworkVariable<int>();
    public NetworkVariable<int> playersreadyCount = new NetworkVariable<int>();
    [SerializeField] private TextMeshProUGUI playerCountText;
    
    private void Awake()
    {
        Instance = this;
        playerReadyDictionary = new Dictionary<ulong, bool>();
    }
    
    private void Start()
    {
        if (IsHost)
        {
            // The seed is the sum of the current millisecond, second, minute, hour and day, so it
            // always lies between 1 and 1171.
            randomSeed.Value = System.DateTime.Now.Millisecond + 
                               System.DateTime.Now.Second + 
                               System.DateTime.Now.Minute + 
                               System.DateTime.Now.Hour + 
                               System.DateTime.Now.Day;
        }
        Debug.Log(randomSeed.Value + " Info seed 1");
    }

    private int GetAllReadyPlayers()
    {
        int playersreadyCount2 = 0;
        foreach (ulong clientId in NetworkManager.Singleton.ConnectedClientsIds)
        {
            if (playerReadyDictionary.ContainsKey(clientId) && playerReadyDictionary[clientId])
            {
                playersreadyCount2++;
            }
        }
        return playersreadyCount2;
    }

    private int GetPlayersCount()
    {
        return NetworkManager.Singleton.ConnectedClientsIds.Count;
    }

    public void SetPlayerReady()
    {
        SetPlayerReadyServerRpc();
    }

    private void Update()
    {
        // Only the host writes the network variables; every client reads them for the label.
        if (IsHost) 
        {
            UpdateText();
        }
        playerCountText.text = "Waiting for all players... " + playersreadyCount.Value + "/" + playersCount.Value;
    }

    private void UpdateText()
    {
        playersCount.Value = GetPlayersCount();
        playersreadyCount.Value = GetAllReadyPlayers();
    }

    [ServerRpc(RequireOwnership = false)]
    private void SetPlayerReadyServerRpc(ServerRpcParams serverRpcParams = default)
    {
        // A repeated call from the same client leaves its entry true. The host's next Update
        // recomputes playersreadyCount from the dictionary, replacing this increment.
        playerReadyDictionary[serverRpcParams.Receive.SenderClientId] = true;
        playersreadyCount.Value++;
        bool allClientReady = true;
        // Clients missing from the dictionary count as not ready, so one unready connection blocks
        // the scene load.
        foreach (ulong clientId in NetworkManager.Singleton.ConnectedClientsIds)
        {
            if (!playerReadyDictionary.ContainsKey(clientId) || !playerReadyDictionary[clientId])
            {
                allClientReady = false;
                break;
            }
        }
        if (allClientReady) 
        {
            NetworkManager.Singleton.SceneManager.LoadScene("DemoBackGroundParallax", LoadSceneMode.Single);
        }
    }
}
