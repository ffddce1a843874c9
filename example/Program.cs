// The start: loads the level, then reads one line a step from standard input and prints what the
// player sees after it. Debug.Log lines and unreadable input go to standard error.
using System;
using System.Globalization;

public static class Program
{
    public static void Main()
    {
        CultureInfo.DefaultThreadCurrentCulture = CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
        Level.Load();
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            if (Level.Play(line))
                Console.WriteLine(Level.Status());
            else
                Console.Error.WriteLine("cannot read: " + line);
        }
    }
}
