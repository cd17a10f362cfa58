using Microsoft.FSharp.Core;

[CompilationMapping(SourceConstructFlags.Module)]
public static partial class Program
{
    [CompilationMapping(SourceConstructFlags.Value)]
    public static System.Net.WebClient Client => App.Web.Downloader.Client;
    
    /// <summary>
    /// Runs the parser on the text and prints the result; a parse failure throws with FParsec's
    /// error message.
    /// </summary>
    public static void printDoc<T>(FSharpFunc<FParsec.CharStream<Unit>, FParsec.Reply<T>> parser, string text)
    {
        FParsec.CharParsers.ParserResult<T, Unit> result = FParsec.CharParsers.run(parser, text);
        if (result is FParsec.CharParsers.ParserResult<T, Unit>.Success success)
            ExtraTopLevelOperators.PrintFormatLine<FSharpFunc<T, Unit>>(new PrintfFormat<FSharpFunc<T, Unit>, System.IO.TextWriter, Microsoft.FSharp.Core.Unit, Microsoft.FSharp.Core.Unit, T>("%O")).Invoke(success.Item1);
        else
            Operators.FailWith<Unit>(((FParsec.CharParsers.ParserResult<T, Unit>.Failure)result).Item1);
    }

    [EntryPoint]
    public static int Main(string[] argv)
    {
        // Touching Init runs the Downloader static constructor first, so the page is
        // downloaded, parsed and printed before the greeting line.
        App.Web.Downloader.Init = 0;
        _ = App.Web.Downloader.Init;
        ExtraTopLevelOperators.PrintFormatLine<Unit>(new PrintfFormat<Microsoft.FSharp.Core.Unit, System.IO.TextWriter, Microsoft.FSharp.Core.Unit, Microsoft.FSharp.Core.Unit, Microsoft.FSharp.Core.Unit>("Hello World from F#!"));
        return 0;
    }
}
