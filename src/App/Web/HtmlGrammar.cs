/*
 * Builds an FParsec grammar for HTML once, in a static constructor, and exposes each piece as a
 * read-only field. Small parsers for text, comments, doctypes, attributes and void elements are
 * combined into element parsers. Those element parsers recurse into child nodes through a
 * forwarded parser whose reference cell is filled only near the end. Each alternative in the node
 * choice is wrapped in attempt, so a partial match backtracks to the next one, and plain text is
 * tried last. The document parser wraps the node list in optional whitespace and requires end of
 * input.
 */
using System;

using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;

using FParsec;

using static AST;

using static FParsec.Primitives;
using static FParsec.CharParsers;

namespace App.Web
{
  using NodeParser = FSharpFunc<CharStream<Unit>, Reply<Node>>;
  using StrParser = FSharpFunc<CharStream<Unit>, Reply<string>>;
  using AttrParser = FSharpFunc<CharStream<Unit>, Reply<Tuple<string, string>>>;
  using NodesParser = FSharpFunc<CharStream<Unit>, Reply<FSharpList<Node>>>;

  static class HtmlGrammar
  {
    internal static readonly NodeParser TextParser;
    internal static readonly NodeParser CommentParser;
    internal static readonly NodeParser DoctypeParser;
    internal static readonly AttrParser AttributeParser;
    internal static readonly NodeParser EmptyElementParser;
    internal static readonly NodeParser ScriptAndStyleParser;
    internal static readonly Tuple<NodeParser, FSharpRef<NodeParser>> ForwardedNodeParserPair;
    internal static readonly FSharpRef<NodeParser> NodeSlot;
    internal static readonly NodeParser ForwardedNodeParser;
    internal static readonly NodesParser NodeListParser;
    internal static readonly NodeParser ElementWithChildrenParser;
    internal static readonly NodeParser OptionalEndedElementParser;
    internal static readonly NodeParser DocumentParser;

    static HtmlGrammar()
    {
      Func<string, StrParser> str = s => Parser.StringParser<Unit>().Invoke(s);

      TextParser = op_BarGreaterGreater(Parser.notContains("<>"), new Parser.TextNodeFactory());

      // charsTillString is called with skipString false and a limit of 10000 chars, so the closing
      // marker is consumed by the separate str("-->"), and a comment longer than the limit makes
      // this parser fail.
      CommentParser = op_BarGreaterGreater(
        op_DotGreaterGreater(op_GreaterGreaterDot(str("<!--"), charsTillString<Unit>("-->", false, 10000)), str("-->")),
        new Parser.CommentNodeFactory());

      DoctypeParser = pipe3(Parser.str_ws<Unit>("<!doctype"), Parser.notContains(">"), str(">"), new Parser.DoctypeNodeFactory());

      var singleQuoted = op_DotGreaterGreater(op_GreaterGreaterDot(str("'"), manySatisfy<Unit>(new Parser.SingleQuotedCharPredicate(isNoneOf("'")))), str("'"));
      var doubleQuoted = op_DotGreaterGreater(op_GreaterGreaterDot(str("\""), manySatisfy<Unit>(new Parser.DoubleQuotedCharPredicate(isNoneOf("\"")))), str("\""));
      // An unquoted value stops at quotes, whitespace and ">", so it can take in "/".
      var unquoted = Parser.notContains("'\" \t\r\n>");
      // An attribute is either name=value or a bare name handled by AttributePairFactory. The
      // name=value form is tried under attempt, so a name without "=" backtracks. Quoted forms are
      // tried before unquoted, so class="a b" takes the double-quoted branch and keeps the space.
      var value =
        choice(new AttrParser[] {
          attempt(op_DotGreaterGreaterDot(
            op_DotGreaterGreater(Parser.notContains(" \t\r\n=<>/"), str("=")),
            op_LessBarGreater(op_LessBarGreater(singleQuoted, doubleQuoted), unquoted))),
          op_BarGreaterGreater(many1Satisfy<Unit>(new Parser.NameCharPredicate()), new Parser.AttributePairFactory())
        });
      AttributeParser = new Parser.AttributePairForwarder(value);

      var emptyElementsList = ListModule.OfArray(new[] { "area", "base", "br", "col", "command", "embed", "hr", "img", "input", "keygen", "link", "menuitem", "meta", "param", "source", "track", "wbr" });
      var emptyElementsParserList = ListModule.Map(Parser.StringParser<Unit>(), emptyElementsList);
      var emptyElementStrs = new Parser.StringParserForwarder(choice(emptyElementsParserList));
      var emptyElement = op_BarGreaterGreater(
        op_DotGreaterGreater(
          op_DotGreaterGreaterDot(
            op_DotGreaterGreater(op_GreaterGreaterDot(str("<"), emptyElementStrs), Parser.ws<Unit>()),
            sepEndBy(Parser.attribute, Parser.ws<Unit>())),
          op_LessBarGreater(str("/>"), str(">"))),
        new Parser.EmptyElementBuilder());
      var emptyElementC = op_BarGreaterGreater(
        op_DotGreaterGreater(
          op_DotGreaterGreaterDot(
            op_DotGreaterGreater(op_GreaterGreaterDot(str("<"), Parser.notContains("/ \r\t\n<>")), Parser.ws<Unit>()),
            sepEndBy(Parser.attribute, Parser.ws<Unit>())),
          str("/>")),
        new Parser.SelfClosingElementBuilder());
      // The generic self-closing form "<name .../>" is tried first under attempt. If it fails, for
      // example on "<br>", the input rewinds and the listed void element names accept either "/>"
      // or ">".
      EmptyElementParser = op_LessBarGreater(attempt(emptyElementC), emptyElement);

      var elementParser = new Parser.ElementParserFactory();
      ScriptAndStyleParser = new Parser.NodeForwarder(choice(new NodeParser[] {
        elementParser.Invoke("script"),
        elementParser.Invoke("style")
      }));

      ForwardedNodeParserPair = createParserForwardedToRef<Node, Unit>();
      NodeSlot = Parser.ForwardedNodeParserPair.Item2;
      ForwardedNodeParser = Parser.ForwardedNodeParserPair.Item1;

      NodeListParser = many(Parser.node);

      // The tag name excludes "!" and "/", so comments, doctypes and closing tags are not taken as
      // opening tags. The name, the attributes and the child nodes are passed as one triple to
      // ClosingTagElementParser through bind.
      ElementWithChildrenParser = op_GreaterGreaterEquals(
        tuple3(
          op_DotGreaterGreater(op_GreaterGreaterDot(str("<"), Parser.notContains("<>/ \t\r\n='\"!")), Parser.ws<Unit>()),
          op_DotGreaterGreater(sepEndBy(Parser.attribute, Parser.ws<Unit>()), str(">")),
          Parser.nodeList),
        new Parser.ClosingTagElementParser());

      var elementsMap = MapModule.OfList(TagData.elems);
      var elementByName = new Parser.ElementByNameParserFactory(elementsMap);
      var tagNameToNode = new Parser.TagNameToNodeParser(new Parser.TupleFirstSelector(), elementByName);
      // Each entry of TagData.elems becomes its own parser wrapped in attempt, so a failed entry
      // rewinds before the next one is tried.
      var elementsList = ListModule.Map(new Parser.AttemptedTagNameToNodeParser(tagNameToNode, new Parser.AttemptWrapper()), TagData.elems);
      OptionalEndedElementParser = new Parser.OptionalEndedElementForwarder(choice(elementsList));

      // Order matters here: the more specific forms come first. Text is not wrapped in attempt and
      // is the final fallback.
      var node = choice(new NodeParser[] {
        attempt(Parser.doctype),
        attempt(Parser.comment),
        attempt(Parser.scriptAndStyle),
        attempt(Parser.element),
        attempt(Parser.emptyElement),
        attempt(Parser.optinalEndedElement),
        Parser.text
      });
      // This assignment closes the recursion, so it must come after every parser in the choice is
      // built. Parsers built earlier that reach the node parser through this reference read it at
      // parse time, not at construction.
      Parser.nodeRef.Value = new Parser.NodeChoiceForwarder(node);

      // Whitespace before and after the nodes is skipped, and eof makes any trailing input that
      // was not parsed an error.
      DocumentParser = op_BarGreaterGreater(
        op_DotGreaterGreater(op_DotGreaterGreater(op_GreaterGreaterDot(Parser.ws<Unit>(), Parser.nodeList), Parser.ws<Unit>()), eof<Unit>()),
        new Parser.DocumentBuilder());
    }
  }
}
