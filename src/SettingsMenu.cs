/*
 * Backs a settings screen. Start fills the resolution dropdown with the display's modes at the
 * current refresh rate, and the Set methods apply resolution, fullscreen and three mixer volumes.
 * SaveSettings and LoadSettings move the fullscreen flag and slider values through PlayerPrefs.
 * SetResolution indexes the same filtered list the dropdown was built from, so the two must stay
 * in the same order.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using TMPro;
using UnityEngine.Audio;
using UnityEngine.SocialPlatforms;
using UnityEngine.UI;

public class SettingsMenu : MonoBehaviour
{
    [SerializeField] private TMP_Dropdown resolutionDropdown;
    Resolution[] resolutions;
    private List<Resolution> filteredResolutions;
    private float currentRefreshRate;
    private int currentResolutionIndex = 0;
    public AudioMixer audioMixer;
    public Slider volumeSlider;
    public Slider fxSlider;
    public Slider musicSlider;
    private float currentVolume;
    private float currentFXVolume;
    private float currentMusicVolume;

    void Start()
    {
        resolutions = Screen.resolutions;
        filteredResolutions = new List<Resolution>();
        resolutionDropdown.ClearOptions();
        // Only modes whose refresh rate equals the current one are listed, so a 60 Hz display
        // drops its 144 Hz entries.
        currentRefreshRate = Screen.currentResolution.refreshRate;
        for (int i = 0; i < resolutions.Length; i++)
        {
            if (resolutions[i].refreshRate == currentRefreshRate)
            {
                filteredResolutions.Add(resolutions[i]);
            }
        }
        List<string> options = new List<string>();
        for (int i = 0; i < filteredResolutions.Count; i++)
        {
            string resolutionOption = filteredResolutions[i].width.ToString() + "x" + filteredResolutions[i].height.ToString() + " " + filteredResolutions[i].refreshRate.ToString() + " Hz";
            options.Add(resolutionOption);
            // The entry matching the current window size becomes the selection; if several match
            // the last one wins, and if none match the dropdown stays on index 0.
            if (filteredResolutions[i].width == Screen.width)
            {
                if (filteredResolutions[i].height == Screen.height)
                {
                    currentResolutionIndex = i;
                }
            }
        }
        resolutionDropdown.AddOptions(options);
        resolutionDropdown.value = currentResolutionIndex;
        resolutionDropdown.RefreshShownValue();

    }
    public void SaveSettings()
    {
        PlayerPrefs.SetInt("ResolutionPreference", resolutionDropdown.value);
        // Fullscreen is stored as 1 or 0 because PlayerPrefs has no boolean type.
        PlayerPrefs.SetInt("FullscreenPreference", Convert.ToInt32(Screen.fullScreen));
        PlayerPrefs.SetFloat("VolumePreference", currentVolume);
        PlayerPrefs.SetFloat("FXVolumePreference", currentFXVolume);
        PlayerPrefs.SetFloat("MusicVolumePreference", currentMusicVolume);
    }
    public void LoadSettings()
    {
        // Missing keys fall back to fullscreen and full volume of 1; setting a slider's value
        // raises its onValueChanged event when the value actually changes.
        if (PlayerPrefs.HasKey("FullscreenPreference"))
        {
            Screen.fullScreen = Convert.ToBoolean(PlayerPrefs.GetInt("FullscreenPreference"));
        }
        else { Screen.fullScreen = true; }

        if (PlayerPrefs.HasKey("VolumePreference"))
        {
            volumeSlider.value = PlayerPrefs.GetFloat("VolumePreference");
        }
        else { volumeSlider.value = 1; }

        if (PlayerPrefs.HasKey("FXVolumePreference"))
        {
            fxSlider.value = PlayerPrefs.GetFloat("FXVolumePreference");
        }
        else { fxSlider.value = 1; }

        if (PlayerPrefs.HasKey("MusicVolumePreference"))
        {
            musicSlider.value = PlayerPrefs.GetFloat("MusicVolumePreference");
        }
        else { musicSlider.value = 1; }
    }
    public void SetVolume(float volume)
    {
        // Converts the linear slider value to decibels: 1 gives 0 dB, 0.5 about -6 dB and 0.1
        // gives -20 dB.
        audioMixer.SetFloat("Volume", (Mathf.Log10(volume) * 20));
        currentVolume = volume;
    }
    public void SetFXVolume(float sfxVolume)
    {
        audioMixer.SetFloat("FXVolume", (Mathf.Log10(sfxVolume) * 20));
        currentFXVolume = sfxVolume;
    }

    public void SetMusicVolume(float musicVolume)
    {
        audioMixer.SetFloat("MusicVolume", (Mathf.Log10(musicVolume) * 20));
        currentMusicVolume = musicVolume;
    }

    public void SetFullScreen(bool isFullScreen)
    {
        Screen.fullScreen = isFullScreen;
    }

    public void SetResolution(int resolutionIndex)
    {
        // resolutionIndex is a position in filteredResolutions as Start built it; the current
        // fullscreen mode is kept.
        Resolution resolution = filteredResolutions[resolutionIndex];
        Screen.SetResolution(resolution.width, resolution.height, Screen.fullScreen);
    }
}
