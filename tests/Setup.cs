/*
 * Captures console output for the log checks, and turns off test parallelism so the tests' shared
 * state never interleaves.
 */
using System;
using System.IO;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public static class Printed
{
    // What act prints to standard output.
    public static string By(Action act)
    {
        TextWriter old = Console.Out;
        var w = new StringWriter();
        Console.SetOut(w);
        try
        {
            act();
        }
        finally
        {
            // Restored in finally, so a failing act still leaves later output on the real console.
            Console.SetOut(old);
        }
        return w.ToString();
    }
}
