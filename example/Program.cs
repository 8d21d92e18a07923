using System;

/// <summary>
/// Starts the game as the Unity player would: builds the scene, starts Mirror's host (or a client
/// with the word "client"), then plays the gamepad input read from standard input, one line at a
/// time, and prints a status line after each.
/// </summary>
public static class Program
{
    public static void Main(string[] args)
    {
        SoulslikeScene Scene = new SoulslikeScene();
        if (args.Length > 0 && args[0] == "client")
        {
            Scene.NetworkManager.StartClient();
        }
        else
        {
            Scene.NetworkManager.StartHost();
        }

        // EquipmentStats builds the weapon's texts as it calculates, after they are shown, so they
        // are filled from the second frame on.
        Scene.Play("2");
        Console.WriteLine(Scene.PlayerStats.StatsInfoTMPText.text);
        Console.WriteLine(Scene.PlayerStats.StatsRequirementsTMPText.text);

        string Line;
        while ((Line = Console.ReadLine()) != null)
        {
            if (Line.Trim() == "")
            {
                continue;
            }
            if (Scene.Play(Line) == false)
            {
                Console.WriteLine("Cannot read the input line '" + Line + "': give a frame count, then controls such as leftStick=0,1 or buttonSouth");
                continue;
            }
            Console.WriteLine(Scene.Status());
        }
        Scene.NetworkManager.StopHost();
    }
}
