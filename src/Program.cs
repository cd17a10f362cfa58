using Microsoft.FSharp.Core;

[CompilationMapping(SourceConstructFlags.Module)]
public static partial class Program
{
    [CompilationMapping(SourceConstructFlags.Value)]
    public static System.Net.WebClient Client => App.Web.Downloader.Client;
    
    [EntryPoint]
    public static int main(string[] argv)
    {
        // Touching Attempts runs the Downloader static constructor first, so the page is
        // downloaded, parsed and printed before the greeting line.
        App.Web.Downloader.Attempts = 0;
        _ = App.Web.Downloader.Attempts;
        ExtraTopLevelOperators.PrintFormatLine<Unit>(new PrintfFormat<Microsoft.FSharp.Core.Unit, System.IO.TextWriter, Microsoft.FSharp.Core.Unit, Microsoft.FSharp.Core.Unit, Microsoft.FSharp.Core.Unit>("Hello World from F#!"));
        return 0;
    }
}
