/*
 * Sets up the two lobby buttons. Create starts a host and then loads the character selection scene
 * through the networked scene manager, so connected clients follow the scene change. Join starts a
 * client.
 */
using Unity.Netcode;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class LobbyUI : MonoBehaviour
{

    [SerializeField] private Button CreateGame;
    [SerializeField] private Button JoinGame;

    private void Awake()
    {
        CreateGame.onClick.AddListener(() =>
        {
            GameMultiplayer.Instance.StartHost();
            // The scene is loaded after StartHost because the network scene manager is only used
            // once a host is running.
            NetworkManager.Singleton.SceneManager.LoadScene("CharacterSelection", LoadSceneMode.Single);
        });
        JoinGame.onClick.AddListener(() =>
        {
            GameMultiplayer.Instance.StartClient();
        });
    }
}
