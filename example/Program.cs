// The example: does what Unity does for the game. It builds the scenes, runs the frame loop and takes typed
// gamepad commands from standard input, one a line; after each it prints what changed.
using System;
using UnityEngine;

public static class Program
{
    public static void Main(string[] args)
    {
        Console.Write(Host.Start(args.Length > 0 ? args[0] : "Main_Menu"));
        string line;
        while (!Engine.quit && (line = Console.ReadLine()) != null)
        {
            Console.WriteLine("> " + line);
            Console.Write(Host.Run(line));
        }
        if (Engine.quit)
            Console.WriteLine("the application quit");
    }
}
