// The host program: starts the scene and reads commands, one a line, from standard input.
using System;

public static class Program
{
    public static void Main(string[] args)
    {
        Host host = new Host();
        host.Start(args.Length > 0 ? int.Parse(args[0]) : Environment.TickCount);
        Console.WriteLine("QQ Defense. Commands: wait S | click PATH | drag A B | slide PATH V | back | screen | quit");
        string line;
        while ((line = Console.ReadLine()) != null && host.Command(line))
        {
        }
        host.Quit();
    }
}
