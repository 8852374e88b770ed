/*
 * Runs the owning player's in-game menus. The menu input toggles a pause menu, and public methods
 * resume, quit to the main menu, open settings, show a victory screen, or move the player through
 * the spawn-point component. The paused flag decides whether the menu key opens or closes the
 * menu; Update sets it and Resume clears it. The input action set is created in Awake and is
 * enabled together with the component.
 */
using Unity.Netcode;
using UnityEngine;
using UnityEngine.SceneManagement;


public class PlayerUI : NetworkBehaviour
{
    [SerializeField] private GameObject PauseMenu;
    [SerializeField] private GameObject victoryMenu;
    [SerializeField] private GameObject settingsMenu;
    [SerializeField] private AudioSource uiSource;
    [SerializeField] private PlayerSpawnPoint script;

    public AudioClip pauseSound;
    public AudioClip unpauseSound;

    private bool paused;
    private PlayerActionsControls _playerActionsControls;

    [SerializeField] private Vector3 boss1;


    [SerializeField] private GameObject cheatButon1;
    [SerializeField] private GameObject cheatButon2;
    [SerializeField] private GameObject cheatButon3;
    private void Awake()
    {
        _playerActionsControls = new PlayerActionsControls();
    }

    private void OnEnable()
    {
        _playerActionsControls.Enable();
    }

    private void OnDisable()
    {
        _playerActionsControls.Disable();
    }


    void Start()
    {
    }

    void Update()
    {
        // Non-owned player objects return early, so a key press only opens the menu of the local
        // player.
        if (!IsOwner) return;

        if (_playerActionsControls.Land.IngameMenu.WasPressedThisFrame())
        {
            if (paused)
            {
                Resume();
            }
            else
            { 
                // Each time the pause menu opens, the cursor is freed and the three cheat buttons
                // are hidden again.
                Cursor.lockState = CursorLockMode.None;
                Cursor.visible = true;
                PauseMenu.SetActive(true);
                cheatButon1.SetActive(false);
                cheatButon2.SetActive(false);
                cheatButon3.SetActive(false);
                uiSource.PlayOneShot(pauseSound);
                paused = true;
            }
        }

    }

    public void Resume()
    {
        // Resume hides the cursor but does not change its lock state, which stays None after
        // pausing.
        Cursor.visible = false;
        PauseMenu.SetActive(false);
        uiSource.PlayOneShot(unpauseSound);
        paused = false;
    }

    public void Quit()
    {
        // The network session is shut down before the menu scene loads, so this client leaves the
        // game and does not keep its connection into the menu.
        NetworkManager.Singleton.Shutdown();
        SceneManager.LoadScene("Menu");
    }

    public void Respawn()
    {
        script.GotoSpawnPoint();
    }

    public void GoToBoss1()
    {
        script.Goto(boss1);
    }

    public void GoToLevel2()
    {
        // The target is a fixed world position here, whereas GoToBoss1 uses a position set in the
        // inspector.
        script.Goto(new Vector3(998, -3.5f, 0));
    }

    public void Settings()
    {
        settingsMenu.SetActive(true);
    }

    /// <summary>
    /// The victory screen frees the cursor in the same way as pausing, but it leaves paused
    /// unchanged, so the menu key still opens the pause menu on top of it.
    /// </summary>
    public void VictoryUI()
    {
        victoryMenu.SetActive(true);
        Cursor.lockState = CursorLockMode.None;
        Cursor.visible = true;
    }
}
