/*
 * Shows the current lobby's name and join code on the character select screen, and lets the local
 * player mark themselves ready, which also swaps the button sprite to show the press.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class CharacterSelectUI : MonoBehaviour
{
    [SerializeField] private Button readyButton;
    [SerializeField] private TextMeshProUGUI lobbyNameText;
    [SerializeField] private TextMeshProUGUI lobbyCodeText;
    [SerializeField] private Sprite newButtonSprite;

    private void Awake()
    {
        readyButton.onClick.AddListener(() => {
            CharacterSelectReady.Instance.SetPlayerReady();
            readyButton.image.sprite = newButtonSprite;
        });
    }

    private void Start()
    {
        // The lobby is read once in Start, so these labels are not refreshed afterwards.
        Unity.Services.Lobbies.Models.Lobby lobby = GameLobby.Instance.GetLobby();

        lobbyNameText.text = "Lobby Name: " + lobby.Name;
        lobbyCodeText.text = "Lobby Code: " + lobby.LobbyCode;
    }

}
