using System;
using UnityEngine;

/// <summary>
/// Plays the scene from commands on standard input, one a line, printing the state after each.
/// The argument level plays the Level mode.
/// </summary>
public static class Program {
    public static void Main(string[] args) {
        var game = Host.BuildScene();
        if (args.Length > 0 && args[0] == "level") {
            game.gameMode = GameMode.Level;
        }
        Engine.RunFrame();
        Console.Write(Host.Describe());
        string line;
        while (!Engine.quit && (line = Console.ReadLine()) != null) {
            Host.Run(line.Trim());
            Console.Write(Host.Describe());
        }
    }
}
