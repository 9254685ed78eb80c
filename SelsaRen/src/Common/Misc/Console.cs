namespace SelsaRen.Common.Misc
{
    /// <summary>
    /// Console output of a windowed executable in command-line mode (see
    /// <see cref="SelsaRen.Common.Cli.ComConsole"/>).
    /// </summary>
    public static class Console
    {
        public static void WriteLine(string text)
        {
            System.Console.WriteLine(text);
            System.Console.Out.Flush();
        }
    }
}
