// The start: dotnet run --project example -- SCENE  (commands on standard input, one a line).
using System;

public static class Program
{
    /// <summary>
    /// Returns 2 after printing the scene list when the first argument is absent or not a known
    /// scene.
    /// </summary>
    public static int Main(string[] args)
    {
        if (args.Length < 1 || !Host.SceneNames.Contains(args[0]))
        {
            Console.Error.WriteLine("usage: dotnet run --project example -- SCENE   (" + string.Join(", ", Host.SceneNames) + ")");
            return 2;
        }
        var host = new Host(Console.WriteLine);
        host.Start(args[0]);
        string line;
        // Commands run one per line until the host sets Quit or input ends. A failing command
        // prints the inner exception's message, or its own when there is none, and the loop goes
        // on.
        while (!host.Quit && (line = Console.ReadLine()) != null)
        {
            try { host.Do(line); }
            catch (Exception e) { Console.WriteLine("error: " + (e.InnerException ?? e).Message); }
        }
        // End runs once, after either way out of the loop.
        host.End();
        return 0;
    }
}
