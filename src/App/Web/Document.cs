/*
 * Builds a fixed table that pairs HTML tag names with FParsec parsers. Each parser matches,
 * ignoring case, a '<' followed by any name from that tag's list. TagTable's static constructor
 * passes every list through one shared TagChoiceBuilder. The builder maps each name through a
 * FunctionComposer (PrefixConcat with "<", then CaseInsensitiveParser) and joins the results with
 * choice inside a ParserWrapper. TagData.elems exposes the finished table, and Document holds two
 * sample strings.
 */
using System;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;
using FParsec;

public static class TagData {
  /// <summary>
  /// Returns the same list instance on every call; it is built once, when TagTable's static
  /// constructor runs on first access.
  /// </summary>
  public static Microsoft.FSharp.Collections.FSharpList<System.Tuple<System.String, Microsoft.FSharp.Core.FSharpFunc<FParsec.CharStream<Microsoft.FSharp.Core.Unit>, FParsec.Reply<System.String>>>> elems {
    get {
      return App.Web.TagTable.TagEntries;
    }
  }
  /// <summary>
  /// Appends its argument to the stored prefix; with prefix "&lt;" the name "li" becomes "&lt;li",
  /// and a null argument yields just the prefix.
  /// </summary>
  [System.Serializable]
  internal sealed class PrefixConcat : Microsoft.FSharp.Core.FSharpFunc<System.String, System.String> {
    public String Prefix;
    internal PrefixConcat(String x) {
      this.Prefix = x;
    }
    public override System.String Invoke(System.String y) {
      return this.Prefix + y;
    }
    
  }
  
  [System.Serializable]
  internal sealed class CaseInsensitiveParser : Microsoft.FSharp.Core.FSharpFunc<System.String, Microsoft.FSharp.Core.FSharpFunc<FParsec.CharStream<Microsoft.FSharp.Core.Unit>, FParsec.Reply<System.String>>> {
    internal CaseInsensitiveParser() {
    }
    /// <summary>
    /// Returns a parser for the given text compared without regard to case, so "&lt;dd" also
    /// matches input "&lt;DD". Only those characters are matched; whatever follows stays in the
    /// stream.
    /// </summary>
    public override Microsoft.FSharp.Core.FSharpFunc<FParsec.CharStream<Microsoft.FSharp.Core.Unit>, FParsec.Reply<System.String>> Invoke(System.String a) {
      return CharParsers.pstringCI<Microsoft.FSharp.Core.Unit>(a);
    }
  }
  
  [System.Serializable]
  internal sealed class FunctionComposer : Microsoft.FSharp.Core.FSharpFunc<System.String, Microsoft.FSharp.Core.FSharpFunc<FParsec.CharStream<Microsoft.FSharp.Core.Unit>, FParsec.Reply<System.String>>> {
    public Microsoft.FSharp.Core.FSharpFunc<System.String, System.String> First;
    public Microsoft.FSharp.Core.FSharpFunc<System.String, Microsoft.FSharp.Core.FSharpFunc<FParsec.CharStream<Microsoft.FSharp.Core.Unit>, FParsec.Reply<System.String>>> Second;
    internal FunctionComposer(Microsoft.FSharp.Core.FSharpFunc<System.String, System.String> first, Microsoft.FSharp.Core.FSharpFunc<System.String, Microsoft.FSharp.Core.FSharpFunc<FParsec.CharStream<Microsoft.FSharp.Core.Unit>, FParsec.Reply<System.String>>> second) {
      this.First = first;
      this.Second = second;
    }
    /// <summary>
    /// Applies First, then Second to that result: "tr" becomes "&lt;tr" and then a case-insensitive
    /// parser for "&lt;tr".
    /// </summary>
    public override Microsoft.FSharp.Core.FSharpFunc<FParsec.CharStream<Microsoft.FSharp.Core.Unit>, FParsec.Reply<System.String>> Invoke(System.String x) {
      return this.Second.Invoke(this.First.Invoke(x));
    }
  }
  [System.Serializable]
  internal sealed class ParserWrapper : Microsoft.FSharp.Core.FSharpFunc<FParsec.CharStream<Microsoft.FSharp.Core.Unit>, FParsec.Reply<System.String>> {
    public Microsoft.FSharp.Core.FSharpFunc<FParsec.CharStream<Microsoft.FSharp.Core.Unit>, FParsec.Reply<System.String>> Inner;
    internal ParserWrapper(Microsoft.FSharp.Core.FSharpFunc<FParsec.CharStream<Microsoft.FSharp.Core.Unit>, FParsec.Reply<System.String>> inner) {
      this.Inner = inner;
    }
    /// <summary>
    /// Forwards the stream to Inner and returns its reply unchanged.
    /// </summary>
    public override FParsec.Reply<System.String> Invoke(FParsec.CharStream<Microsoft.FSharp.Core.Unit> stream) {
      return this.Inner.Invoke(stream);
    }
  }
  [System.Serializable]
  internal sealed class TagChoiceBuilder : Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Collections.FSharpList<System.String>, Microsoft.FSharp.Core.FSharpFunc<FParsec.CharStream<Microsoft.FSharp.Core.Unit>, FParsec.Reply<System.String>>> {
    internal TagChoiceBuilder() {
    }
    public override Microsoft.FSharp.Core.FSharpFunc<FParsec.CharStream<Microsoft.FSharp.Core.Unit>, FParsec.Reply<System.String>> Invoke(Microsoft.FSharp.Collections.FSharpList<System.String> l) {
      // Map keeps the list's order, and that order matters because choice tries the parsers from
      // first to last and replies with the first success. In the th and td lists "thead" comes
      // before "th", so input "<thead" is matched whole rather than stopping at "<th".
      Microsoft.FSharp.Collections.FSharpList<Microsoft.FSharp.Core.FSharpFunc<FParsec.CharStream<Microsoft.FSharp.Core.Unit>, FParsec.Reply<System.String>>> tagParsers =
        Microsoft.FSharp.Collections.ListModule.Map(new TagData.FunctionComposer(new TagData.PrefixConcat("<"), new TagData.CaseInsensitiveParser()), l);
      return new TagData.ParserWrapper(Primitives.choice(tagParsers));
    }
  }
  
}
namespace App.Web
{
    static class TagTable
    {
        /// <summary>
        /// Each tuple holds a tag name and the parser built from that tag's list of names.
        /// </summary>
        internal static readonly 
            Microsoft.FSharp.Collections.FSharpList<System.Tuple<System.String, Microsoft.FSharp.Core.FSharpFunc<FParsec.CharStream<Microsoft.FSharp.Core.Unit>, FParsec.Reply<System.String>>>> TagEntries;
        static TagTable()
        {
            // One builder serves every entry; it has no fields, so each call produces an
            // independent parser.
            Microsoft.FSharp.Core.FSharpFunc
                <Microsoft.FSharp.Collections.FSharpList<System.String>, 
                Microsoft.FSharp.Core.FSharpFunc<FParsec.CharStream<Microsoft.FSharp.Core.Unit>, FParsec.Reply<System.String>>> c =
                    new TagData.TagChoiceBuilder();
            // Entries keep this order in the F# list. dd and dt share the same list, as do thead,
            // tbody, tfoot and tr. body and html pass no names, so their choice has no
            // alternatives to try.
            TagEntries = ListModule.OfArray(new[]
            {
                Entry("p", c, "address", "article", "aside", "blockquote", "div", "dl", "fieldset", "footer", "form", "h1", "h2", "h3", "h4", "h5", "h6", "header", "hr", "menu", "nav", "ol", "pre", "section", "table", "ul"),
                Entry("body", c),
                Entry("colgroup", c, "colgroup", "thead", "tbody", "tfoot", "tr"),
                Entry("dd", c, "dd", "dt"),
                Entry("dt", c, "dd", "dt"),
                Entry("head", c, "body"),
                Entry("html", c),
                Entry("li", c, "li"),
                Entry("option", c, "option", "optgroup"),
                Entry("thead", c, "thead", "tbody", "tfoot", "tr"),
                Entry("tbody", c, "thead", "tbody", "tfoot", "tr"),
                Entry("tfoot", c, "thead", "tbody", "tfoot", "tr"),
                Entry("tr", c, "thead", "tbody", "tfoot", "tr"),
                Entry("th", c, "thead", "tbody", "tfoot", "tr", "td", "th"),
                Entry("td", c, "thead", "tbody", "tfoot", "tr", "td", "th")
            });
        }

        private static System.Tuple<System.String, Microsoft.FSharp.Core.FSharpFunc<FParsec.CharStream<Microsoft.FSharp.Core.Unit>, FParsec.Reply<System.String>>> Entry(
            System.String tag,
            Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Collections.FSharpList<System.String>, Microsoft.FSharp.Core.FSharpFunc<FParsec.CharStream<Microsoft.FSharp.Core.Unit>, FParsec.Reply<System.String>>> builder,
            params System.String[] closingTags)
        {
            // The params array becomes an F# list before the builder sees it; when no names are
            // given it is the empty list.
            return new System.Tuple<System.String, Microsoft.FSharp.Core.FSharpFunc<FParsec.CharStream<Microsoft.FSharp.Core.Unit>, FParsec.Reply<System.String>>>
                (tag, builder.Invoke(ListModule.OfArray(closingTags)));
        }
    }

    /// <summary>
    /// Short samples of HTML text that Parser.document parses.
    /// </summary>
    static class Document
    {
        /// <summary>
        /// A div holding a p that is not closed before the div's end tag.
        /// </summary>
        internal static readonly string example = "<div class=\"note\"><p>Hello, <b>world</b>!</div>";
        internal static readonly string fstuple = "<pre><code>let pair = (1, \"one\")</code></pre>";
    }
}
