/*
 * Keeps one shared WebClient and, the first time the class is touched, downloads a page, parses it
 * with Parser.document and prints the result.
 */
using System.Diagnostics;
using System.Net;

namespace App.Web {
    internal static class Downloader {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal static readonly WebClient Client;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal static int Init;

        static Downloader() {
            // This must run first, because the next line reaches this same client through
            // Program.Client.
            Client = new WebClient();
            // PAGE_URL overrides the fixed fallback address, and a parse failure throws out of
            // this static constructor.
            Program.printDoc<AST.Node>(Parser.document, Program.Client.DownloadString(System.Environment.GetEnvironmentVariable("PAGE_URL") ?? "https://developer.mozilla.org/ru/docs/Web/HTML/Element/p"));
        }
    }
}
