using System;
using System.IO;
using System.Linq;

/// <summary>
/// Runs the example of the part named by the first argument with the further arguments; an
/// argument "@FILE" stands for the words of that file.
/// </summary>
public static class Examples
{
    [STAThread]
    public static int Main(string[] args)
    {
        if (args.Length == 0)
        {
            Console.Error.WriteLine("usage: Examples 006|007|019|022|024 ARGS...");
            return 2;
        }
        var rest = args.Skip(1)
            .SelectMany(a => a.StartsWith("@") ? File.ReadAllText(a.Substring(1)).Split((char[])null, StringSplitOptions.RemoveEmptyEntries) : new[] { a })
            .ToArray();
        switch (args[0])
        {
            case "006": return WindowExample.Run(rest);
            case "007": return SolverExample.Run(rest);
            case "019": return StatisticsExample.Run(rest);
            case "022": return SignerExample.Run(rest);
            case "024": return StoreExample.Run(rest);
        }
        Console.Error.WriteLine("no example for part " + args[0]);
        return 2;
    }
}
