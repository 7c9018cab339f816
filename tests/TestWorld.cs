using System;
using System.IO;
using UnityEngine;

/// <summary>
/// Starts the game as the Player does and feeds it device lines; captures what it prints.
/// </summary>
public static class TestWorld
{
    public static void Start() => Game.Start(new string[0]);

    /// <summary>
    /// Runs the device lines and returns what the game printed meanwhile.
    /// </summary>
    public static string Lines(params string[] _lines)
    {
        var output = new StringWriter();
        TextWriter previous = Console.Out;
        Console.SetOut(output);
        try
        {
            foreach (string line in _lines)
            {
                Game.Line(line, output);
            }
        }
        finally
        {
            Console.SetOut(previous);
        }
        return output.ToString();
    }
}
