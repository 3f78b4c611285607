using System;
using UnityEngine;

/// <summary>
/// The start: registers the prefabs and scene 0, loads it, then runs the typed commands until the
/// input ends or the game quits.
/// </summary>
public static class Program
{
    public static void Main()
    {
        Scene0.Load();
        string line;
        while (!Engine.QuitRequested && (line = Console.ReadLine()) != null)
        {
            try
            {
                Player.Command(line);
            }
            catch (Exception e) when (e is FormatException || e is ArgumentException || e is OverflowException || e is IndexOutOfRangeException)
            {
                Console.WriteLine("Bad command: " + line);
            }
        }
    }
}
