/*
 * Tests an F# HTML parser built on FParsec, and its node tree, from C#. Parse runs Parser.document
 * over a string, fails the test with FParsec's result text on error, and unwraps the Success case.
 * T, E, A and Doc build expected trees through the F# union factories and F# lists, so tests can
 * assert structural equality, hashing and ordering. Other tests render trees as XML through
 * ToXNode, or run Program.Main end to end with console output captured.
 */
using System;
using System.IO;
using System.Xml.Linq;
using FParsec;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;
using Xunit;

public class ProgramTests {
    static AST.Node Parse(string html) {
        var result = CharParsers.run(Parser.document, html);
        // Asserting success first guarantees the cast below never meets a Failure case, and the
        // message shows FParsec's error position.
        Assert.True(result.IsSuccess, result.ToString());
        return ((CharParsers.ParserResult<AST.Node, Unit>.Success)result).Item1;
    }

    /// <summary>
    /// DisableFormatting keeps the XML on one line with no indentation, so expected strings compare
    /// character for character.
    /// </summary>
    static string Xml(string html) => Parse(html).ToXNode().ToString(SaveOptions.DisableFormatting);

    static AST.Node T(string text) => AST.Node.NewText(text);

    static AST.Node E(string name, Tuple<string, string>[] attrs, params AST.Node[] children) =>
        AST.Node.NewElement(name, ListModule.OfArray(attrs), ListModule.OfArray(children));

    /// <summary>
    /// Pairs consecutive arguments as name then value; integer division drops an odd trailing
    /// argument, so three arguments give one pair.
    /// </summary>
    static Tuple<string, string>[] A(params string[] nameValues) {
        var attrs = new Tuple<string, string>[nameValues.Length / 2];
        for (int i = 0; i < attrs.Length; i++) attrs[i] = Tuple.Create(nameValues[2 * i], nameValues[2 * i + 1]);
        return attrs;
    }

    static AST.Node Doc(params AST.Node[] children) => AST.Node.NewDocument(ListModule.OfArray(children));

    [Fact]
    public void StartPrintsThePageAsXmlThenGreets() {
        // The page is found by climbing five directories from the test binaries' directory.
        string page = Path.GetFullPath(Path.Combine(AppContext.BaseDirectory, "../../../../../stubs/p.html"));
        // The path reaches Main through the PAGE_URL environment variable, which stays set for the
        // rest of the test process.
        Environment.SetEnvironmentVariable("PAGE_URL", page);
        var output = new StringWriter();
        TextWriter console = Console.Out;
        Console.SetOut(output);
        try {
            Assert.Equal(0, Program.Main(new string[0]));
        } finally {
            Console.SetOut(console);
        }
        string text = output.ToString();
        Assert.Contains("<html lang=\"ru\">", text);
        Assert.Contains("<div id=\"main\">", text);
        Assert.Contains("<li>второй пункт\n</li></ul>", text);
        // Windows line endings are normalized so the ending check holds on any platform.
        Assert.EndsWith("</html>\n\nHello World from F#!\n", text.Replace("\r\n", "\n"));
    }

    [Fact]
    public void DocumentParsesIntoTheNodeTree() {
        Assert.Equal(Doc(E("div", A("id", "main"), T("text"))), Parse("<div id=main>text</div>"));
    }

    [Fact]
    public void DocumentConvertsToXml() {
        // Here ToString yields XML, where the colon in an attribute name becomes _x003A_ and the
        // xml prefix gains a leading underscore.
        Assert.Equal("<p _xml_x003A_lang=\"ru\">x &amp; y</p>", Parse("<p xml:lang=\"ru\">x &amp; y</p>").ToString());
    }

    [Fact]
    public void EntitiesAreDecodedByExactNameAndUnknownOnesRemoved() {
        // Named entities decode only by exact case, so Agrave and agrave differ. The unknown &foo;
        // vanishes, and the numeric &#160; stays literal.
        Assert.Equal("<Àà&#160;", AST.h2xText("&lt;&Agrave;&agrave;&foo;&#160;"));
    }

    [Fact]
    public void TreesCompareByStructure() {
        const string html = "<ul class=a><li>x<li>y</ul>";
        Assert.Equal(Parse(html), Parse(html));
        Assert.Equal(Parse(html).GetHashCode(), Parse(html).GetHashCode());
        Assert.True(Parse("<b>1</b>").CompareTo(Parse("<b>2</b>")) < 0);
    }

    [Fact]
    public void OptionalEndTagsCloseAtTheirFollowers() {
        Assert.Equal("<b><p>a</p><div>b</div></b>", Xml("<b><p>a<div>b</div></b>"));
        Assert.Equal("<ul><li>a</li><li>b</li></ul>", Xml("<ul><li>a<li>b</ul>"));
        Assert.Equal("<dl><dt>a</dt><dd>b</dd><dt>c</dt></dl>", Xml("<dl><dt>a<dd>b<dt>c</dl>"));
        Assert.Equal("<table><tr><td>a</td></tr><tr><td>b</td></tr></table>", Xml("<table><tr><td>a<tr><td>b</table>"));
        Assert.Equal("<table><tr><td>a</td><th>b</th><td>c</td></tr></table>", Xml("<table><tr><td>a<th>b<td>c</table>"));
    }

    [Fact]
    public void ScriptAndStyleKeepMarkupAsRawText() {
        Assert.Equal(Doc(E("script", A(), T("a<b>")), E("style", A("media", "all"), T("p>a{}"))),
            Parse("<script>a<b></script><style media=all>p>a{}</style >"));
    }

    [Fact]
    public void VoidAndSelfClosingElementsHaveNoChildren() {
        Assert.Equal("<div><br /><hr /><img src=\"a.png\" /><br /><x /></div>", Xml("<div><br><hr/><img src=\"a.png\"><br><x/></div>"));
    }

    [Fact]
    public void AttributesComeInFourForms() {
        Assert.Equal(Doc(E("i", A("a", "1", "b", "2", "d", "d", "c", "3"), T("x"))), Parse("<i a=\"1\" b='2' d c=3>x</i>"));
    }

    [Fact]
    public void CommentDoctypeAndSurroundingWhitespaceParse() {
        Assert.Equal(Doc(AST.Node.NewDoctype("html"), T("\n"), AST.Node.NewComment(" c "), E("html", A()), T(" \n")),
            Parse(" \n<!doctype html>\n<!-- c --><html></html> \n"));
    }

    [Fact]
    public void PrintDocThrowsFParsecsMessageOnFailure() {
        // A stray end tag fails at column 1 of the whole input, and text before the first tag
        // fails at column 2.
        Assert.Contains("Error in Ln: 1 Col: 1", Assert.Throws<Exception>(() => Program.printDoc(Parser.document, "<div>a</span></div>")).Message);
        Assert.Contains("Error in Ln: 1 Col: 2", Assert.Throws<Exception>(() => Program.printDoc(Parser.document, "a>b")).Message);
    }

    [Fact]
    public void XmlConversionRenamesDoctypeAndNames() {
        Assert.Equal("<!--Doctype node content : html--><html />", Xml("<!doctype html><html></html>"));
        Assert.Equal("<_xmlns o_x003A_p=\"v\"><_XMLx /></_xmlns>", Xml("<xmlns o:p=v><XMLx/></xmlns>"));
        Assert.Equal("<a title=\"é\">À</a>", Xml("<a title=\"&eacute;\">&Agrave;</a>"));
        // Two top-level elements leave no single root element, so ToXNode throws.
        Assert.Throws<InvalidOperationException>(() => Parse("<a></a><b></b>").ToXNode());
    }

    [Fact]
    public void NodesOrderByKindThenContent() {
        AST.Node[] kinds = { T("z"), E("y", A()), AST.Node.NewComment("x"), AST.Node.NewDoctype("w"), Doc() };
        // Node kinds rank Text, Element, Comment, Doctype, Document, whatever their content.
        for (int i = 1; i < kinds.Length; i++) Assert.True(kinds[i - 1].CompareTo(kinds[i]) < 0);
        // Elements compare by name before attributes, then by attributes before children, as the
        // next two asserts show.
        Assert.True(E("a", A("z", "z")).CompareTo(E("b", A())) < 0);
        Assert.True(E("a", A("a", "1"), T("z")).CompareTo(E("a", A("a", "2"))) < 0);
        Assert.True(E("a", A(), T("a")).CompareTo(E("a", A(), T("b"))) < 0);
    }
}
