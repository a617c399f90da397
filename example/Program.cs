// Starts the game: builds the scene, runs the engine's loop and reads one command a line.
using System;

public static class Program
{
    public static void Main()
    {
        Scene scene = new Scene();
        scene.Settle();
        Console.Write(scene.Screen());
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            Console.WriteLine("> " + line);
            string answer = scene.Command(line);
            if (answer != null)
                Console.WriteLine(answer);
            scene.Settle();
            Console.Write(scene.Screen());
        }
    }
}
