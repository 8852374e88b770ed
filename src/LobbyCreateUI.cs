using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Create panel opened from the lobby screen: the typed name goes to GameLobby.CreateLobby.
/// </summary>
public class LobbyCreateUI : MonoBehaviour
{
    [SerializeField] private Button createButton;
    [SerializeField] private TMP_InputField lobbyNameInputField;

    private void Awake()
    {
        createButton.onClick.AddListener(() =>
        {
            GameLobby.Instance.CreateLobby(lobbyNameInputField.text);
        });
    }

    private void Start()
    {
        Hide();
    }

    public void Show()
    {
        gameObject.SetActive(true);
    }

    private void Hide()
    {
        gameObject.SetActive(false);
    }
}
