/*
 * Drives the lobby, main menu, character selection and settings screens by loading a scene, typing
 * into inputs, clicking UI paths and stepping the host, then reading the scene name, network
 * state, log text and widget values. CreateLobby and JoinWithCode share the typing and clicking on
 * the lobby screen; CreateLobby steps twice before returning, JoinWithCode not at all, so callers
 * see the state right after the click. The settings tests read the audio mixer back to check the
 * slider-to-decibel conversion.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using TMPro;
using Unity.Netcode;
using Unity.Services.Lobbies;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

/// <summary>
/// Lobby, network and menus: jobs 1 to 8, then the lobby flow's error paths, the ready check and
/// the settings' rules.
/// </summary>
public class MenuTests : Session
{
    /// <summary>
    /// Callers pass an empty name to reach the failure path; the two steps run before any of the
    /// caller's assertions.
    /// </summary>
    private void CreateLobby(string name)
    {
        Load("Lobby");
        Click("Canvas/CreateLobby");
        Child("Canvas/LobbyCreateUI/LobbyName").GetComponent<TMP_InputField>().text = name;
        Click("Canvas/LobbyCreateUI/Create");
        Host.Step(2);
    }

    /// <summary>
    /// No step here, so the caller can see the connecting panel before the join attempt resolves.
    /// </summary>
    private void JoinWithCode(string code)
    {
        Load("Lobby");
        Child("Canvas/JoinCode").GetComponent<TMP_InputField>().text = code;
        Click("Canvas/JoinLobby");
    }

    [Fact]
    public void CreateLobbyHostsAndOpensCharacterSelection()
    {
        CreateLobby("Friday night");

        Assert.Equal("Friday night", GameLobby.Instance.GetLobby().Name);
        // Lobby codes are six characters long.
        Assert.Equal(6, GameLobby.Instance.GetLobby().LobbyCode.Length);
        Assert.True(NetworkManager.Singleton.IsHost);
        Assert.Equal("CharacterSelection", Scene);
    }

    [Fact]
    public void CreateLobbyWithEmptyNameIsLoggedAndStartsNothing()
    {
        CreateLobby("");

        // An empty name fails in the lobby service; the exception reaches only the log, and no
        // lobby, host or scene change follows.
        Assert.Contains("LobbyServiceException", Log.ToString());
        Assert.Null(GameLobby.Instance.GetLobby());
        Assert.False(NetworkManager.Singleton.IsHost);
        Assert.Equal("Lobby", Scene);
    }

    [Fact]
    public async Task JoinByCodeShowsConnectingThenTheFailure()
    {
        Host.Step();
        // A lobby made directly through the service supplies a real code to join.
        string code = (await LobbyService.Instance.CreateLobbyAsync("Other", 4)).LobbyCode;
        JoinWithCode(code);

        Assert.True(Child("Canvas/ConnectingUI").activeSelf);
        Assert.Same(code, GameLobby.Instance.GetLobby().LobbyCode);
        // One step later the attempt has failed: the connecting panel gives way to the response
        // panel with its message, and Close hides it.
        Host.Step();
        Assert.False(Child("Canvas/ConnectingUI").activeSelf);
        Assert.True(Child("Canvas/ConnectionResponseUI").activeSelf);
        Assert.Equal("Failed to connect", Text("Canvas/ConnectionResponseUI/Message"));
        Click("Canvas/ConnectionResponseUI/Close");
        Assert.False(Child("Canvas/ConnectionResponseUI").activeSelf);
    }

    [Theory]
    [InlineData("")]
    [InlineData("ZZZZZZ")]
    public void JoinWithEmptyOrUnknownCodeIsLoggedAndStartsNoClient(string code)
    {
        // An empty code and an unknown six-letter code both log "Lobby not found", start no client
        // and show no response panel.
        JoinWithCode(code);
        Host.Step();

        Assert.Contains("Lobby not found", Log.ToString());
        Assert.False(NetworkManager.Singleton.IsClient);
        Assert.False(Child("Canvas/ConnectionResponseUI").activeSelf);
    }

    [Fact]
    public void LobbyScreenGoesBackToTheMenu()
    {
        Load("Lobby");
        Click("Canvas/MainMenu");
        Host.Step();

        Assert.Equal("Menu", Scene);
    }

    [Fact]
    public void MenuHostsDirectlyOrFailsToJoin()
    {
        Load("Menu");
        int failures = 0;
        // Subscribed before the click so the single failure event is counted.
        GameMultiplayer.Instance.OnFailedToJoinGame += (sender, e) => failures++;
        Click("Canvas/JoinGame");
        Host.Step();
        Assert.Equal(1, failures);
        Assert.False(NetworkManager.Singleton.IsClient);

        // Create Game hosts at once, with no lobby, and opens character selection.
        Click("Canvas/CreateGame");
        Host.Step();
        Assert.True(NetworkManager.Singleton.IsHost);
        Assert.Equal("CharacterSelection", Scene);
    }

    [Fact]
    public void NetcodeTestPanelStartsAndHides()
    {
        Load("Menu");
        Click("Canvas/StartHost");

        Assert.True(NetworkManager.Singleton.IsHost);
        // Only the host's own client id 0 is connected, and the testing panel hides itself.
        Assert.Equal(new ulong[] { 0 }, NetworkManager.Singleton.ConnectedClientsIds);
        Assert.False(Child("Canvas/TestingNetcodeUI").activeSelf);
    }

    [Fact]
    public void CharacterSelectShowsTheLobbyAndLoadsTheLevelWhenReady()
    {
        CreateLobby("Friday night");
        Host.Step();
        string code = GameLobby.Instance.GetLobby().LobbyCode;

        Assert.Equal("Lobby Name: Friday night", Text("Canvas/LobbyName"));
        Assert.Equal("Lobby Code: " + code, Text("Canvas/LobbyCode"));
        // The count is ready players over connected clients: 0 of 1 before Ready is clicked.
        Assert.Equal("Waiting for all players... 0/1", Text("Canvas/PlayerCount"));
        Click("Canvas/Ready");
        // Clicking Ready swaps the button image to the panel's newButtonSprite.
        Assert.Same(Field<Sprite>(Object.FindObjectOfType<CharacterSelectUI>(), "newButtonSprite"), Child("Canvas/Ready").GetComponent<Button>().image.sprite);
        Host.Step(2);
        Assert.Equal("DemoBackGroundParallax", Scene);
        // The level loads with a positive seed, shown in the seed label.
        int seed = CharacterSelectReady.Instance.randomSeed.Value;
        Assert.True(seed > 0);
        Assert.Equal(seed.ToString(), Text("Canvas/Seed"));
    }

    [Fact]
    public void LevelLoadsOnlyWhenEveryConnectedClientIsReady()
    {
        CreateLobby("Friday night");
        // Adding id 1 to the network manager's private list fakes a second client, so one ready
        // player out of two keeps the scene in character selection even after ten steps.
        Field<System.Collections.Generic.List<ulong>>(NetworkManager.Singleton, "_connectedClientsIds").Add(1);
        Click("Canvas/Ready");
        Host.Step(10);

        Assert.Equal("Waiting for all players... 1/2", Text("Canvas/PlayerCount"));
        Assert.Equal("CharacterSelection", Scene);
    }

    private static T Control<T>(string name)
    {
        return Child("Canvas/SettingsMenu/" + name).GetComponent<T>();
    }

    private static float Mixer(string name)
    {
        // Reads the exposed mixer parameter that the matching slider writes.
        Object.FindObjectOfType<SettingsMenu>().audioMixer.GetFloat(name, out float value);
        return value;
    }

    [Fact]
    public void SettingsListTheCurrentRefreshRateAndSetTheMixerInDecibels()
    {
        Load("Menu");
        var dropdown = Control<TMP_Dropdown>("Resolution");

        // Each option is width x height plus the current refresh rate; index 1 starts selected,
        // and choosing 0 applies 1280x720 at once while keeping full screen.
        Assert.Equal(new[] { "1280x720 60 Hz", "1920x1080 60 Hz" }, dropdown.options.Select(o => o.text));
        Assert.Equal(1, dropdown.value);
        dropdown.value = 0;
        Assert.Equal((1280, 720, true), (Screen.width, Screen.height, Screen.fullScreen));
        Control<Toggle>("FullScreen").isOn = false;
        Assert.False(Screen.fullScreen);
        Control<Slider>("Volume").value = 0.1f;
        // A slider value v sets the mixer to 20·log10(v) dB, so 0.1 gives -20.
        Assert.Equal(-20, Mixer("Volume"), 3);
        Click("Canvas/SettingsMenu/Load");
        // Loading here puts all three sliders at 1.
        Assert.Equal(new[] { 1f, 1f, 1f }, new[] { "Volume", "FXVolume", "MusicVolume" }.Select(name => Control<Slider>(name).value));
    }

    [Fact]
    public void SettingsSaveAndLoadThroughPlayerPrefs()
    {
        Load("Menu");
        string[] sliders = { "Volume", "FXVolume", "MusicVolume" };
        Control<Slider>("Volume").value = 0.3f;
        Control<Slider>("FXVolume").value = 0.4f;
        Control<Slider>("MusicVolume").value = 0.5f;
        Click("Canvas/SettingsMenu/Save");
        Array.ForEach(sliders, name => Control<Slider>(name).value = 1);
        Control<Toggle>("FullScreen").isOn = false;

        Click("Canvas/SettingsMenu/Load");
        Assert.Equal(new[] { 0.3f, 0.4f, 0.5f }, sliders.Select(name => Control<Slider>(name).value));
        // Each restored slider converts by the same rule: 0.3 → -10.458, 0.4 → -7.959, 0.5 →
        // -6.021 dB.
        Assert.Equal(new[] { -10.458, -7.959, -6.021 }, sliders.Select(name => Math.Round(Mixer(name), 3)));
        // Loading also restores full screen, and the stored resolution index is 1.
        Assert.True(Screen.fullScreen);
        Assert.Equal(1, PlayerPrefs.GetInt("ResolutionPreference"));
    }

    [Fact]
    public void RunningHandAlternatesItsAnimations()
    {
        Load("Menu");
        var animator = Child("Canvas/RunningHand").GetComponent<Animator>();
        Transform image = Child("Canvas/RunningHand/HandImage").transform;
        // Steps until one more trigger is recorded, giving up after 500 steps, then returns the
        // hand image's x scale.
        float Next()
        {
            int count = animator.triggers.Count;
            for (int i = 0; i < 500 && animator.triggers.Count == count; i++)
            {
                Host.Step();
            }
            return image.localScale.x;
        }
        // No trigger fires during the first 4.9 seconds.
        Seconds(4.9f);

        Assert.Empty(animator.triggers);
        // Each trigger flips the image: PlayAnim faces 1, PlayLeftAnim faces -1, and three
        // switches end between 15 and 27.1 seconds of game time.
        Assert.Equal(new[] { 1f, -1f, 1f }, new[] { Next(), Next(), Next() });
        Assert.Equal(new[] { "PlayAnim", "PlayLeftAnim", "PlayAnim" }, animator.triggers);
        Assert.InRange(Time.time, 15, 27.1f);
    }
}
