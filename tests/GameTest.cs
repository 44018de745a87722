using System;
using System.IO;
using Xunit;

// The engine stand-in is static, so tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each test starts from a fresh scene built by the example, in a folder of its own, and reads what
// the game printed.
public abstract class GameTest : IDisposable
{
    readonly TextWriter console = Console.Out;
    readonly StringWriter output = new StringWriter();
    protected readonly string Folder = Directory.CreateTempSubdirectory().FullName;

    protected GameTest()
    {
        Console.SetOut(output);
        Example.NewGame(Folder);
    }

    // Runs the commands and gives what was printed meanwhile.
    protected string Run(params string[] commands)
    {
        output.GetStringBuilder().Clear();
        foreach (string command in commands)
        {
            Console.WriteLine(Example.Command(command));
        }
        return output.ToString();
    }

    public void Dispose()
    {
        Console.SetOut(console);
        Directory.Delete(Folder, true);
    }
}
