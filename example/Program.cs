using System;

/// <summary>
/// Starts the game and reads the player's commands, one a line, until quit or the end of input.
/// </summary>
public static class Program
{
    public static void Main()
    {
        Yard.Load();
        string line;
        while ((line = Console.ReadLine()) != null)
            if (!Yard.Do(line))
                return;
        Yard.Do("quit");
    }
}
