using System;
using System.IO;
using System.Text;

namespace SUSModder.Services;

/// <summary>
/// The console output of this session: still written to standard output, and kept for ConsoleWindow.
/// </summary>
public class ConsoleLog : TextWriter
{
    private static readonly StringBuilder Log = new();
    private static bool _started;
    private readonly TextWriter _output;

    private ConsoleLog(TextWriter output)
    {
        _output = output;
    }

    public static event Action<string>? Written;

    public static string Text
    {
        get { lock (Log) return Log.ToString(); }
    }

    public override Encoding Encoding => _output.Encoding;

    /// <summary>
    /// Routes Console output through the log from now on.
    /// </summary>
    public static void Start()
    {
        if (!_started)
        {
            _started = true;
            Console.SetOut(new ConsoleLog(Console.Out));
        }
    }

    public override void Write(char value) => Write(value.ToString());

    public override void Write(string? value)
    {
        if (string.IsNullOrEmpty(value)) return;
        _output.Write(value);
        lock (Log) Log.Append(value);
        Written?.Invoke(value);
    }
}
