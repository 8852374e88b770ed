using System;
using System.IO;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// One scripted session through the real classes: create a lobby, ready up on the select screen,
/// enter the generated level and move the player. The scripts' own log is kept out of the output.
/// </summary>
public static class Program
{
    public static void Main()
    {
        TextWriter output = Console.Out;
        Console.SetOut(TextWriter.Null);
        Scenes.Boot();
        SceneManager.LoadScene("Lobby");
        Host.Step(2);
        output.WriteLine("Scene: " + SceneManager.GetActiveScene().name);

        Click("CreateLobby");
        GameObject.Find("LobbyName").GetComponent<TMP_InputField>().text = "Friday night";
        Click("Create");
        Host.Step(2);
        output.WriteLine("Scene: " + SceneManager.GetActiveScene().name);
        output.WriteLine(Text("LobbyName") + " / " + Text("LobbyCode"));
        output.WriteLine(Text("PlayerCount"));

        Click("Ready");
        Host.Step(2);
        output.WriteLine("Scene: " + SceneManager.GetActiveScene().name + ", seed " + Text("Seed"));
        foreach (var level in UnityEngine.Object.FindObjectsOfType<RoomPlayerDetector>().GroupBy(room => Math.Round(room.transform.position.x / 1000)))
        {
            output.WriteLine($"Level {level.Key + 1}: {level.Count()} rooms at " + string.Join(" ", level.Select(room => (Vector2)room.transform.position)));
        }

        var player = GameObject.FindWithTag("Player").GetComponent<PlayerMovements>();
        Host.Axis("Horizontal", 1);
        Host.Step(25);
        output.WriteLine($"Walked right: position {player.transform.position}, mana {player.manaAmount:F0}");
        Host.Press("<Keyboard>/space");
        Host.Step(10);
        Host.Release("<Keyboard>/space");
        Host.Step(5);
        output.WriteLine($"Jumped: position {player.transform.position}, mana {player.manaAmount:F0}");
        Host.Press("<Keyboard>/leftShift");
        Host.Step(1);
        output.WriteLine($"Dashing: position {player.transform.position}, mana {player.manaAmount:F0}");
        Host.Step(15);
        output.WriteLine($"Dashed: position {player.transform.position}, mana {player.manaAmount:F0}");
    }

    private static void Click(string button)
    {
        GameObject.Find(button).GetComponent<Button>().onClick.Invoke();
    }

    private static string Text(string name)
    {
        return GameObject.Find(name).GetComponent<TextMeshProUGUI>().text;
    }
}
