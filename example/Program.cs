using System;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Text;
using Example;
using UnityEngine;

// The host: builds the scene, then runs the commands read from standard input, one a line, until
// the input ends, `quit` or Application.Quit. Every printed line starts with the simulated time.
Console.SetOut(new TimedWriter(Console.Out));
GameScene.Build(Array.IndexOf(args, "--develop") >= 0);
string line;
while (!EngineLoop.quitRequested && (line = Console.In.ReadLine()) != null)
{
    string[] w = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
    if (w.Length == 0 || w[0].StartsWith('#'))
    {
        continue;
    }
    Console.WriteLine("> " + string.Join(' ', w));
    try
    {
        switch (w[0])
        {
            case "wait": EngineLoop.Run(float.Parse(w[1], CultureInfo.InvariantCulture)); break;
            case "press": EngineLoop.Press(Enum.Parse<KeyCode>(w[1], true)); break;
            case "release": EngineLoop.Release(Enum.Parse<KeyCode>(w[1], true)); break;
            case "send": Send(w[1], w[2], w.Length > 3 ? w[3] : null); break;
            case "show": GameScene.Show().ForEach(Console.WriteLine); break;
            case "quit": return;
            default: Console.WriteLine("unknown command " + w[0]); break;
        }
    }
    catch (Exception e)
    {
        Console.WriteLine("bad command: " + e.Message);
    }
}

/// <summary>
/// A tap on a button: the message goes to the named active object, its argument converted to the
/// type the method takes (int, float, bool or string).
/// </summary>
static void Send(string name, string method, string arg)
{
    GameObject go = GameObject.Find(name);
    if (go == null)
    {
        Console.WriteLine("no active object " + name);
        return;
    }
    object value = arg;
    MonoBehaviour mb = go.GetComponent<MonoBehaviour>();
    MethodInfo m = mb == null ? null : Array.Find(mb.GetType().GetMethods(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance),
        x => x.Name == method && x.GetParameters().Length == 1);
    if (arg != null && m != null)
    {
        value = Convert.ChangeType(arg, m.GetParameters()[0].ParameterType, CultureInfo.InvariantCulture);
    }
    go.SendMessage(method, value);
}

/// <summary>
/// Prefixes each line with the simulated (unscaled) time, e.g. "[12.35] ".
/// </summary>
class TimedWriter : TextWriter
{
    readonly TextWriter inner;
    readonly StringBuilder line = new StringBuilder();

    public TimedWriter(TextWriter inner)
    {
        this.inner = inner;
    }

    public override Encoding Encoding => inner.Encoding;

    public override void Write(char c)
    {
        if (c == '\n')
        {
            inner.WriteLine(string.Format(CultureInfo.InvariantCulture, "[{0:0.00}] {1}", Time.unscaledTime, line));
            line.Clear();
        }
        else if (c != '\r')
        {
            line.Append(c);
        }
    }
}
