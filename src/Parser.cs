/*
 * Exposes the parsers of an FParsec grammar for HTML held by HtmlGrammar, and defines the function
 * objects those parsers are built from. Parsing runs on a CharStream with no user state. Small
 * parsers yield text, comment and doctype nodes or attribute pairs, and DocumentBuilder turns a
 * node list into a Document. Element parsers come from factories keyed by tag name:
 * ElementParserFactory keeps raw content up to the closing tag, ElementByNameParserFactory parses
 * child nodes with node until a content end, and the table closures wrap each built parser in
 * attempt.
 */
using System;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Collections;
using FParsec;
using App.Web;

public static partial class Parser {
    /// <summary>
    /// Returns a curried function object: calling it with a string yields a case-sensitive parser
    /// for exactly that string. Every literal in this file, tag names included, goes through it.
    /// </summary>
    public static FSharpFunc<string, FSharpFunc<CharStream<TState>, Reply<string>>> StringParser<TState>() {
        return new StringLiteralParser<TState>();
    }

    /// <summary>
    /// These getters return what HtmlGrammar holds; all of them share user state Unit.
    /// </summary>
    public static FSharpFunc<CharStream<Unit>, Reply<AST.Node>> text {
        get {
            return HtmlGrammar.TextParser;
        }
    }

    public static FSharpFunc<CharStream<Unit>, Reply<AST.Node>> comment {
        get {
            return HtmlGrammar.CommentParser;
        }
    }

    public static FSharpFunc<CharStream<Unit>, Reply<AST.Node>> doctype {
        get {
            return HtmlGrammar.DoctypeParser;
        }
    }

    /// <summary>
    /// The element factories below call this via sepEndBy with whitespace between attributes, so
    /// attributes may be separated, and followed, by whitespace before the closing '&gt;'.
    /// </summary>
    public static FSharpFunc<CharStream<Unit>, Reply<Tuple<string, string>>> attribute {
        get {
            return HtmlGrammar.AttributeParser;
        }
    }

    public static FSharpFunc<CharStream<Unit>, Reply<AST.Node>> emptyElement {
        get {
            return HtmlGrammar.EmptyElementParser;
        }
    }

    public static FSharpFunc<CharStream<Unit>, Reply<AST.Node>> scriptAndStyle {
        get {
            return HtmlGrammar.ScriptAndStyleParser;
        }
    }

    /// <summary>
    /// Tuple of a node parser and an FSharpRef cell holding a node parser, the shape of FParsec's
    /// createParserForwardedToRef result.
    /// </summary>
    internal static Tuple<FSharpFunc<CharStream<Unit>, Reply<AST.Node>>, FSharpRef<FSharpFunc<CharStream<Unit>, Reply<AST.Node>>>> ForwardedNodeParserPair {
        get {
            return HtmlGrammar.ForwardedNodeParserPair;
        }
    }

    /// <summary>
    /// FSharpRef is a mutable cell, so the parser stored in it is shared by every holder of this
    /// reference.
    /// </summary>
    public static FSharpRef<FSharpFunc<CharStream<Unit>, Reply<AST.Node>>> nodeRef {
        get {
            return HtmlGrammar.NodeSlot;
        }
    }

    /// <summary>
    /// ElementByNameParserFactory calls this for each child, which is how element parsing recurses
    /// into nested markup.
    /// </summary>
    public static FSharpFunc<CharStream<Unit>, Reply<AST.Node>> node {
        get {
            return HtmlGrammar.ForwardedNodeParser;
        }
    }

    public static FSharpFunc<CharStream<Unit>, Reply<FSharpList<AST.Node>>> nodeList {
        get {
            return HtmlGrammar.NodeListParser;
        }
    }

    public static FSharpFunc<CharStream<Unit>, Reply<AST.Node>> element {
        get {
            return HtmlGrammar.ElementWithChildrenParser;
        }
    }

    /// <summary>
    /// Chooses among the elements whose end tag may be left out, tried in the order of their table.
    /// </summary>
    public static FSharpFunc<CharStream<Unit>, Reply<AST.Node>> optinalEndedElement {
        get {
            return HtmlGrammar.OptionalEndedElementParser;
        }
    }

    public static FSharpFunc<CharStream<Unit>, Reply<AST.Node>> document {
        get {
            return HtmlGrammar.DocumentParser;
        }
    }

    /// <summary>
    /// Optional whitespace between tokens.
    /// </summary>
    public static FSharpFunc<CharStream<TState>, Reply<Unit>> ws<TState>() {
        // FParsec's spaces skips zero or more whitespace characters, newlines included, and never
        // fails.
        return CharParsers.spaces<TState>();
    }

    public static FSharpFunc<CharStream<TState>, Reply<string>> str_ws<TState>(string s) {
        // Matches s, then skips any whitespace, and keeps s as the result because .>> returns the
        // left value. For example, str_ws("<p") on "<p  id" consumes "<p  " and returns "<p".
        return Primitives.op_DotGreaterGreater(StringParser<TState>().Invoke(s), ws<TState>());
    }

    /// <summary>
    /// One or more characters, none of them in chars.
    /// </summary>
    public static FSharpFunc<CharStream<Unit>, Reply<string>> notContains(string chars) {
        // many1Satisfy needs at least one character, so the parser fails without consuming input
        // when the next character is in chars or the input has ended. For example,
        // notContains("<&") on "ab&c" returns "ab" and stops before the ampersand.
        return CharParsers.many1Satisfy<Unit>(new CharPredicateHolder(CharParsers.isNoneOf(chars)));
    }

    internal sealed partial class StringLiteralParser<TState> : FSharpFunc<string, FSharpFunc<CharStream<TState>, Reply<string>>> {
        internal StringLiteralParser() {
        }
        /// <summary>
        /// Matches s exactly; the tag table does its own case-insensitive matching.
        /// </summary>
        public override FSharpFunc<CharStream<TState>, Reply<string>> Invoke(string s) {
            // pstring consumes input only on a full match, so a failed literal leaves the position
            // unchanged.
            return CharParsers.pstring<TState>(s);
        }
    }

    internal sealed partial class CharPredicateHolder : FSharpFunc<char, bool> {
        /// <summary>
        /// Holds the predicate so it can be passed where FParsec expects a char-to-bool function
        /// object.
        /// </summary>
        public FSharpFunc<char, bool> Inner;
        internal CharPredicateHolder(FSharpFunc<char, bool> inner) {
            Inner = inner;
        }
        public override bool Invoke(char c) {
            return Inner.Invoke(c);
        }
    }

    /// <summary>
    /// Stores the string as raw text; entity decoding happens only when the tree converts to XML.
    /// </summary>
    internal sealed class TextNodeFactory : FSharpFunc<string, AST.Node> {
        internal TextNodeFactory() {
        }
        public override AST.Node Invoke(string text) {
            return AST.Node.NewText(text);
        }
    }

    /// <summary>
    /// Keeps the comment content exactly as parsed.
    /// </summary>
    internal sealed class CommentNodeFactory : FSharpFunc<string, AST.Node> {
        internal CommentNodeFactory() {
        }
        public override AST.Node Invoke(string text) {
            return AST.Node.NewComment(text);
        }
    }

    internal sealed class DoctypeNodeFactory : OptimizedClosures.FSharpFunc<string, string, string, AST.Node> {
        internal DoctypeNodeFactory() {
        }
        /// <summary>
        /// Takes three parsed strings and keeps only the middle one, so the delimiters around the
        /// doctype content are dropped.
        /// </summary>
        public override AST.Node Invoke(string opening, string t, string closing) {
            return AST.Node.NewDoctype(t);
        }
    }

    /// <summary>
    /// Forwards to the wrapped predicate unchanged; DoubleQuotedCharPredicate below behaves the
    /// same way.
    /// </summary>
    internal sealed class SingleQuotedCharPredicate : FSharpFunc<char, bool> {
        public FSharpFunc<char, bool> Inner;
        internal SingleQuotedCharPredicate(FSharpFunc<char, bool> inner) {
            Inner = inner;
        }
        public override bool Invoke(char c) {
            return Inner.Invoke(c);
        }
    }

    internal sealed class DoubleQuotedCharPredicate : FSharpFunc<char, bool> {
        public FSharpFunc<char, bool> Inner;
        internal DoubleQuotedCharPredicate(FSharpFunc<char, bool> inner) {
            Inner = inner;
        }
        public override bool Invoke(char c) {
            return Inner.Invoke(c);
        }
    }

    internal sealed class NameCharPredicate : FSharpFunc<char, bool> {
        internal NameCharPredicate() {
        }
        public override bool Invoke(char c) {
            bool temp;
            // OR-ing with 32 folds ASCII capitals onto lowercase: 'Q' (81) becomes 113, which is
            // 'q'. The unsigned subtraction then tests 97 to 122 in one compare, because anything
            // below 97 wraps to a huge value.
            uint num = (uint) c | 32u;
            if (num - 97u <= 122u - 97u) {
                temp = true;
            } else if (c > '\u007f') {
                temp = char.IsLetter(c);
            } else {
                temp = false;
            }
            // The hyphen is the only non-letter accepted, so "data-id" reads as one name.
            return temp || c == '-';
        }
    }

    internal sealed class AttributePairFactory : FSharpFunc<string, Tuple<string, string>> {
        internal AttributePairFactory() {
        }
        /// <summary>
        /// Turns a lone name into a pair whose value repeats it, so "disabled" becomes ("disabled",
        /// "disabled").
        /// </summary>
        public override Tuple<string, string> Invoke(string a) {
            return new Tuple<string, string>(a, a);
        }
    }

    /// <summary>
    /// Forwards to the wrapped parser unchanged; this and the other forwarder classes only give a
    /// parser its own function-object type.
    /// </summary>
    internal sealed class AttributePairForwarder : FSharpFunc<CharStream<Unit>, Reply<Tuple<string, string>>> {
        public FSharpFunc<CharStream<Unit>, Reply<Tuple<string, string>>> Inner;
        internal AttributePairForwarder(FSharpFunc<CharStream<Unit>, Reply<Tuple<string, string>>> inner) {
            Inner = inner;
        }
        public override Reply<Tuple<string, string>> Invoke(CharStream<Unit> stream) {
            return Inner.Invoke(stream);
        }
    }

    internal sealed class StringParserForwarder : FSharpFunc<CharStream<Unit>, Reply<string>> {
        public FSharpFunc<CharStream<Unit>, Reply<string>> Inner;
        internal StringParserForwarder(FSharpFunc<CharStream<Unit>, Reply<string>> inner) {
            Inner = inner;
        }
        public override Reply<string> Invoke(CharStream<Unit> stream) {
            return Inner.Invoke(stream);
        }
    }

    internal sealed class EmptyElementBuilder : FSharpFunc<Tuple<string, FSharpList<Tuple<string, string>>>, AST.Node> {
        internal EmptyElementBuilder() {
        }
        /// <summary>
        /// Builds a childless element from (name, attributes); SelfClosingElementBuilder below does
        /// the same.
        /// </summary>
        public override AST.Node Invoke(Tuple<string, FSharpList<Tuple<string, string>>> a) {
            return AST.Node.NewElement(a.Item1, a.Item2, FSharpList<AST.Node>.Empty);
        }
    }

    internal sealed class SelfClosingElementBuilder : FSharpFunc<Tuple<string, FSharpList<Tuple<string, string>>>, AST.Node> {
        internal SelfClosingElementBuilder() {
        }
        public override AST.Node Invoke(Tuple<string, FSharpList<Tuple<string, string>>> a) {
            return AST.Node.NewElement(a.Item1, a.Item2, FSharpList<AST.Node>.Empty);
        }
    }

    internal sealed class NamedElementBuilder : FSharpFunc<Tuple<FSharpList<Tuple<string, string>>, string>, AST.Node> {
        public string name;
        internal NamedElementBuilder(string name) {
            this.name = name;
        }
        /// <summary>
        /// Puts the whole raw body into one Text child even when the body is empty, so
        /// "&lt;style&gt;&lt;/style&gt;" gives one Text child holding "".
        /// </summary>
        public override AST.Node Invoke(Tuple<FSharpList<Tuple<string, string>>, string> content) {
            FSharpList<Tuple<string, string>> atts = content.Item1;
            string body = content.Item2;
            return AST.Node.NewElement(name, atts, FSharpList<AST.Node>.Cons(AST.Node.NewText(body), FSharpList<AST.Node>.Empty));
        }
    }

    internal sealed class ElementParserFactory : FSharpFunc<string, FSharpFunc<CharStream<Unit>, Reply<AST.Node>>> {
        internal ElementParserFactory() {
        }
        /// <summary>
        /// Builds a parser for an element whose content is not read as markup: every character
        /// after the opening tag, up to the first matching closing tag, becomes text.
        /// "&lt;script&gt;if (a&lt;b) f();&lt;/script&gt;" gives element "script" with one Text
        /// child "if (a&lt;b) f();". The first closing tag ends the body even inside quotes, and
        /// with no closing tag the parser fails at end of input.
        /// </summary>
        public override FSharpFunc<CharStream<Unit>, Reply<AST.Node>> Invoke(string name) {
            // Whitespace is allowed between the name and '>', as in "</style >", but not directly
            // after "</".
            FSharpFunc<CharStream<Unit>, Reply<string>> closingTag =
                Primitives.op_DotGreaterGreater(
                    Primitives.op_GreaterGreaterDot(StringParser<Unit>().Invoke("</"), str_ws<Unit>(name)),
                    StringParser<Unit>().Invoke(">"));
            FSharpFunc<CharStream<Unit>, Reply<FSharpList<Tuple<string, string>>>> openingTag =
                Primitives.op_GreaterGreaterDot(
                    str_ws<Unit>("<" + name),
                    Primitives.op_DotGreaterGreater(Primitives.sepEndBy(attribute, ws<Unit>()), StringParser<Unit>().Invoke(">")));
            // manyCharsTill tries the closing tag before each character; it consumes the closing
            // tag but returns only the characters before it.
            FSharpFunc<CharStream<Unit>, Reply<Tuple<FSharpList<Tuple<string, string>>, string>>> content =
                Primitives.op_DotGreaterGreaterDot(openingTag, CharParsers.manyCharsTill(CharParsers.anyChar<Unit>(), closingTag));
            return Primitives.op_BarGreaterGreater(content, new NamedElementBuilder(name));
        }
    }

    internal sealed class NodeForwarder : FSharpFunc<CharStream<Unit>, Reply<AST.Node>> {
        public FSharpFunc<CharStream<Unit>, Reply<AST.Node>> Inner;
        internal NodeForwarder(FSharpFunc<CharStream<Unit>, Reply<AST.Node>> inner) {
            Inner = inner;
        }
        public override Reply<AST.Node> Invoke(CharStream<Unit> stream) {
            return Inner.Invoke(stream);
        }
    }

    internal sealed class ElementWithContentBuilder : FSharpFunc<string, AST.Node> {
        public string name;
        public FSharpList<AST.Node> children;
        public FSharpList<Tuple<string, string>> atts;
        internal ElementWithContentBuilder(string name, FSharpList<AST.Node> children, FSharpList<Tuple<string, string>> atts) {
            this.name = name;
            this.children = children;
            this.atts = atts;
        }
        /// <summary>
        /// The closing tag's text is discarded; only the captured name, attributes and children
        /// make up the node.
        /// </summary>
        public override AST.Node Invoke(string closingTag) {
            return AST.Node.NewElement(name, atts, children);
        }
    }

    internal sealed class ClosingTagElementParser : FSharpFunc<Tuple<string, FSharpList<Tuple<string, string>>, FSharpList<AST.Node>>, FSharpFunc<CharStream<Unit>, Reply<AST.Node>>> {
        internal ClosingTagElementParser() {
        }
        /// <summary>
        /// Takes an already-parsed name, attributes and children, and returns a parser that accepts
        /// only "&lt;/name", optional whitespace and "&gt;". The required closing tag therefore
        /// depends on what was opened, case must match exactly, and any other closing tag makes the
        /// returned parser fail.
        /// </summary>
        public override FSharpFunc<CharStream<Unit>, Reply<AST.Node>> Invoke(Tuple<string, FSharpList<Tuple<string, string>>, FSharpList<AST.Node>> openedElement) {
            string name = openedElement.Item1;
            FSharpList<Tuple<string, string>> atts = openedElement.Item2;
            FSharpList<AST.Node> children = openedElement.Item3;
            FSharpFunc<CharStream<Unit>, Reply<string>> closingTag =
                Primitives.op_DotGreaterGreater(str_ws<Unit>("</" + name), StringParser<Unit>().Invoke(">"));
            return Primitives.op_BarGreaterGreater(closingTag, new ElementWithContentBuilder(name, children, atts));
        }
    }

    internal sealed class ContentEndForwarder : FSharpFunc<CharStream<Unit>, Reply<string>> {
        public FSharpFunc<CharStream<Unit>, Reply<string>> Inner;
        internal ContentEndForwarder(FSharpFunc<CharStream<Unit>, Reply<string>> inner) {
            Inner = inner;
        }
        public override Reply<string> Invoke(CharStream<Unit> stream) {
            return Inner.Invoke(stream);
        }
    }

    internal sealed class ElementBodyBuilder : OptimizedClosures.FSharpFunc<string, FSharpList<Tuple<string, string>>, FSharpList<AST.Node>, AST.Node> {
        public string name;
        internal ElementBodyBuilder(string name) {
            this.name = name;
        }
        public override AST.Node Invoke(string openingTag, FSharpList<Tuple<string, string>> atts, FSharpList<AST.Node> chn) {
            return AST.Node.NewElement(name, atts, chn);
        }
    }

    internal sealed class ElementByNameParserFactory : FSharpFunc<string, FSharpFunc<CharStream<Unit>, Reply<AST.Node>>> {
        public FSharpMap<string, FSharpFunc<CharStream<Unit>, Reply<string>>> elemsMap;
        internal ElementByNameParserFactory(FSharpMap<string, FSharpFunc<CharStream<Unit>, Reply<string>>> elemsMap) {
            this.elemsMap = elemsMap;
        }
        /// <summary>
        /// Builds a parser for an element whose end tag may be missing. Children are parsed with
        /// node until contentEnd would match: either this name's table entry or any "&lt;/".
        /// notFollowedBy only looks ahead, so neither the closing tag nor a sibling that ends the
        /// element is consumed, and the caller must handle it. A name absent from elemsMap makes
        /// the indexer throw KeyNotFoundException when the factory is invoked.
        /// </summary>
        public override FSharpFunc<CharStream<Unit>, Reply<AST.Node>> Invoke(string name) {
            FSharpList<FSharpFunc<CharStream<Unit>, Reply<string>>> endings =
                FSharpList<FSharpFunc<CharStream<Unit>, Reply<string>>>.Cons(
                    Primitives.attempt(elemsMap[name]),
                    FSharpList<FSharpFunc<CharStream<Unit>, Reply<string>>>.Cons(
                        StringParser<Unit>().Invoke("</"),
                        FSharpList<FSharpFunc<CharStream<Unit>, Reply<string>>>.Empty));
            FSharpFunc<CharStream<Unit>, Reply<string>> contentEnd = new ContentEndForwarder(Primitives.choice(endings));
            // No whitespace is allowed between '<' and the name; ws then skips whitespace before
            // the attributes.
            FSharpFunc<CharStream<Unit>, Reply<string>> openingTag =
                Primitives.op_DotGreaterGreater(
                    Primitives.op_GreaterGreaterDot(StringParser<Unit>().Invoke("<"), StringParser<Unit>().Invoke(name)),
                    ws<Unit>());
            FSharpFunc<CharStream<Unit>, Reply<FSharpList<Tuple<string, string>>>> attributes =
                Primitives.op_DotGreaterGreater(Primitives.sepEndBy(attribute, ws<Unit>()), StringParser<Unit>().Invoke(">"));
            // many stops at the first failure that consumed no input. notFollowedBy fails that way
            // when contentEnd matches, which ends the child list.
            FSharpFunc<CharStream<Unit>, Reply<FSharpList<AST.Node>>> children =
                Primitives.many(Primitives.op_GreaterGreaterDot(Primitives.notFollowedBy(contentEnd), node));
            // pipe3 runs the opening tag, attributes and children in that order;
            // ElementBodyBuilder discards the opening tag string.
            return Primitives.pipe3(openingTag, attributes, children, new ElementBodyBuilder(name));
        }
    }

    internal sealed class TupleFirstSelector : FSharpFunc<Tuple<string, FSharpFunc<CharStream<Unit>, Reply<string>>>, string> {
        internal TupleFirstSelector() {
        }
        /// <summary>
        /// Picks the tag name out of a table entry of (name, ending parser).
        /// </summary>
        public override string Invoke(Tuple<string, FSharpFunc<CharStream<Unit>, Reply<string>>> pair) {
            return pair.Item1;
        }
    }

    internal sealed class TagNameToNodeParser : FSharpFunc<Tuple<string, FSharpFunc<CharStream<Unit>, Reply<string>>>, FSharpFunc<CharStream<Unit>, Reply<AST.Node>>> {
        public FSharpFunc<Tuple<string, FSharpFunc<CharStream<Unit>, Reply<string>>>, string> first;
        public FSharpFunc<string, FSharpFunc<CharStream<Unit>, Reply<AST.Node>>> second;
        internal TagNameToNodeParser(FSharpFunc<Tuple<string, FSharpFunc<CharStream<Unit>, Reply<string>>>, string> first, FSharpFunc<string, FSharpFunc<CharStream<Unit>, Reply<AST.Node>>> second) {
            this.first = first;
            this.second = second;
        }
        /// <summary>
        /// Composes the selector and the element factory: table entry to name, then name to element
        /// parser.
        /// </summary>
        public override FSharpFunc<CharStream<Unit>, Reply<AST.Node>> Invoke(Tuple<string, FSharpFunc<CharStream<Unit>, Reply<string>>> x) {
            return second.Invoke(first.Invoke(x));
        }
    }

    internal sealed class AttemptWrapper : FSharpFunc<FSharpFunc<CharStream<Unit>, Reply<AST.Node>>, FSharpFunc<CharStream<Unit>, Reply<AST.Node>>> {
        internal AttemptWrapper() {
        }
        public override FSharpFunc<CharStream<Unit>, Reply<AST.Node>> Invoke(FSharpFunc<CharStream<Unit>, Reply<AST.Node>> parser) {
            // attempt makes a failed element parser rewind to where it began, for example after
            // "<td" matched but the rest of the tag did not, so a choice can try the next
            // alternative.
            return Primitives.attempt(parser);
        }
    }

    internal sealed class AttemptedTagNameToNodeParser : FSharpFunc<Tuple<string, FSharpFunc<CharStream<Unit>, Reply<string>>>, FSharpFunc<CharStream<Unit>, Reply<AST.Node>>> {
        public FSharpFunc<Tuple<string, FSharpFunc<CharStream<Unit>, Reply<string>>>, FSharpFunc<CharStream<Unit>, Reply<AST.Node>>> first;
        public FSharpFunc<FSharpFunc<CharStream<Unit>, Reply<AST.Node>>, FSharpFunc<CharStream<Unit>, Reply<AST.Node>>> second;
        internal AttemptedTagNameToNodeParser(FSharpFunc<Tuple<string, FSharpFunc<CharStream<Unit>, Reply<string>>>, FSharpFunc<CharStream<Unit>, Reply<AST.Node>>> first, FSharpFunc<FSharpFunc<CharStream<Unit>, Reply<AST.Node>>, FSharpFunc<CharStream<Unit>, Reply<AST.Node>>> second) {
            this.first = first;
            this.second = second;
        }
        /// <summary>
        /// Maps a table entry straight to an attempt-wrapped element parser, so mapping a whole
        /// table gives alternatives that can be tried in order.
        /// </summary>
        public override FSharpFunc<CharStream<Unit>, Reply<AST.Node>> Invoke(Tuple<string, FSharpFunc<CharStream<Unit>, Reply<string>>> x) {
            return second.Invoke(first.Invoke(x));
        }
    }

    internal sealed class OptionalEndedElementForwarder : FSharpFunc<CharStream<Unit>, Reply<AST.Node>> {
        public FSharpFunc<CharStream<Unit>, Reply<AST.Node>> Inner;
        internal OptionalEndedElementForwarder(FSharpFunc<CharStream<Unit>, Reply<AST.Node>> inner) {
            Inner = inner;
        }
        public override Reply<AST.Node> Invoke(CharStream<Unit> stream) {
            return Inner.Invoke(stream);
        }
    }

    internal sealed class NodeChoiceForwarder : FSharpFunc<CharStream<Unit>, Reply<AST.Node>> {
        public FSharpFunc<CharStream<Unit>, Reply<AST.Node>> Inner;
        internal NodeChoiceForwarder(FSharpFunc<CharStream<Unit>, Reply<AST.Node>> inner) {
            Inner = inner;
        }
        public override Reply<AST.Node> Invoke(CharStream<Unit> stream) {
            return Inner.Invoke(stream);
        }
    }

    internal sealed class DocumentBuilder : FSharpFunc<FSharpList<AST.Node>, AST.Node> {
        internal DocumentBuilder() {
        }
        /// <summary>
        /// Wraps a list of top-level nodes, possibly empty, in a Document node.
        /// </summary>
        public override AST.Node Invoke(FSharpList<AST.Node> children) {
            return AST.Node.NewDocument(children);
        }
    }
}
