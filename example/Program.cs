// The start: builds the level scene (default) or the menu scene, then plays it from standard input,
// one command a line, printing a status line after each.
using System;

public static class Program
{
    public static void Main(string[] args)
    {
        bool menu = args.Length > 0 && args[0] == "menu";
        if (menu) Scenes.BuildMenu();
        else Scenes.BuildLevel();
        Console.WriteLine(menu ? Scenes.MenuStatus() : Scenes.LevelStatus());
        string line;
        while ((line = Console.ReadLine()) != null)
            if (line.Trim().Length > 0)
                Console.WriteLine(menu ? Scenes.MenuCommand(line) : Scenes.Level(line));
    }
}
