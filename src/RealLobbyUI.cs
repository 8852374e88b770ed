/*
 * Sets up the lobby screen buttons. The main menu button loads the Menu scene, the create button
 * shows the lobby creation panel, and the join button passes the typed code to GameLobby. All
 * listeners are attached once, in Awake.
 */
using TMPro;
using Unity.Services.Lobbies;
using Unity.Services.Lobbies.Models;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class RealLobbyUI : MonoBehaviour
{

    [SerializeField] private Button mainMenuButton;
    [SerializeField] private Button createLobbyButton;
    [SerializeField] private Button joinLobbyButton;
    [SerializeField] private LobbyCreateUI _lobbyCreateUI;
    [SerializeField] private TMP_InputField joinCodeInputField;
    private void Awake()
    { 
        mainMenuButton.onClick.AddListener(() => 
        {
            SceneManager.LoadScene("Menu");
        });

        createLobbyButton.onClick.AddListener(() =>
        {
            _lobbyCreateUI.Show();
        });

        joinLobbyButton.onClick.AddListener(() => 
        {
            // The field's text is passed exactly as typed; no trimming or empty check happens
            // here.
            GameLobby.Instance.JoinWithCode(joinCodeInputField.text);
        });
    }
}
