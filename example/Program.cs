// The start: plays the Unity player's part. It loads the "Menu" scene, then reads the user's
// commands from standard input, one a line (see README.md), until `quit` or the game's own Exit.
using System;

public static class Program
{
    public static void Main()
    {
        Host.Start();
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            if (Console.IsInputRedirected)
            {
                Console.WriteLine("> " + line);
            }
            try
            {
                if (!Host.Run(line))
                {
                    break;
                }
            }
            catch (Exception e)
            {
                Console.WriteLine("error: " + e.Message);
            }
        }
    }
}
