using System;

// The start: filled in by the issue "The start" (boot scene, frames, typed commands).
public static class Program
{
    public static int Main(string[] args)
    {
        Console.WriteLine("host: not started yet");
        return 0;
    }
}
