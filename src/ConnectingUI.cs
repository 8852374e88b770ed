/*
 * Shows this panel while a join attempt is in progress and hides it again if the join fails. Start
 * subscribes to the two GameMultiplayer events and hides the panel, and OnDestroy removes both
 * handlers.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class ConnectingUI : MonoBehaviour
{
    private void Start()
    {
        GameMultiplayer.Instance.OnTryingToJoinGame += GameMultiplayer_OnTryingToJoinGame;
        GameMultiplayer.Instance.OnFailedToJoinGame += GameManager_OnFailedToJoinGame;
        Hide();
    }

    private void GameManager_OnFailedToJoinGame(object sender, System.EventArgs e)
    {
        Hide();
    }


    private void GameMultiplayer_OnTryingToJoinGame(object sender, System.EventArgs e)
    {
        Show();
    }
    private void Show()
    {   
        gameObject.SetActive(true);
    }
    private void Hide() 
    { 
        gameObject.SetActive(false);
    }

    /// <summary>
    /// Unsubscribing here stops the singleton's events from calling Show or Hide on this component
    /// after it has been destroyed.
    /// </summary>
    private void OnDestroy()
    {
        GameMultiplayer.Instance.OnTryingToJoinGame -= GameMultiplayer_OnTryingToJoinGame;
        GameMultiplayer.Instance.OnFailedToJoinGame -= GameManager_OnFailedToJoinGame;

    }
}
