// The host: plays the engine's part for the game's scripts. Opens the garage, then reads one command a line
// from standard input, runs it and prints the UI controls that changed, until the input ends or the game quits.
using System;
using UnityEngine;

Scenes.Open();
Commands.Changes().ForEach(Console.WriteLine);
string line;
while (!Engine.Quitting && (line = Console.ReadLine()) != null)
{
    try
    {
        Commands.Execute(line);
    }
    catch (Exception e)
    {
        Console.WriteLine("Error: " + (e.InnerException ?? e).Message);
    }
    Commands.Changes().ForEach(Console.WriteLine);
}
