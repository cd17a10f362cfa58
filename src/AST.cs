/*
 * Holds the parsed HTML tree as a closed set of node kinds and turns it into LINQ to XML. Node
 * carries an integer tag from 0 to 4, which each subclass passes to the base constructor. The Is*
 * properties and the comparison, hashing and equality members all switch on that tag, then work on
 * the subclass's fields structurally. ToXNode hands the node to NodeToXNodeConverter, which
 * recurses through children, runs element and attribute names through NameEncoder, and
 * entity-decodes text and attribute values with h2xText. ToString renders the resulting XML.
 */
using System;
using System.Xml.Linq;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;

public static class AST {
	/// <summary>
	/// Lookups in h2xText use the whole match, ampersand and semicolon included, so only keys
	/// stored in that form are ever found.
	/// </summary>
	public static Microsoft.FSharp.Collections.FSharpMap<string, string> entities {
		get {
			return App.Web.HtmlEntityMap.EntityMap;
		}
	}

	// replace HTML entities with their corresponding text
	public static string h2xText(string text) {
		// Matches an ampersand, an ASCII letter, any further letters or digits and a semicolon,
		// such as "&amp;" or "&frac12;". Numeric references like "&#160;" contain "#", so they
		// never match and pass through unchanged.
		System.Text.RegularExpressions.Regex regex = new System.Text.RegularExpressions.Regex(@"\&[a-zA-Z][a-zA-Z0-9]*;", System.Text.RegularExpressions.RegexOptions.IgnoreCase);
		// Each match is replaced on its own, and text outside matches is copied as is. For "x
		// &nbsp; y" the result is "x " plus the map's text for "&nbsp;" plus " y". When that key
		// is missing the result is "x  y".
		return regex.Replace(text, m =>
			{
				// replace with corresponding text if available, else leave blank
				return entities.ContainsKey(m.Value) ? entities[m.Value] : "";
			});
	}

	/// <summary>
	/// Each subclass fixes its tag and stores readonly fields, so a node never changes kind or
	/// content after it is built. Structural equality and ordering make two separately built trees
	/// with the same content equal.
	/// </summary>
	[Serializable]
	[System.Diagnostics.DebuggerDisplay("{__DebugDisplay(),nq}")]
	public abstract class Node : IEquatable<Node>, System.Collections.IStructuralEquatable, IComparable<Node>, IComparable, System.Collections.IStructuralComparable {
		[Serializable]
		[System.Diagnostics.DebuggerDisplay("{__DebugDisplay(),nq}")]
		public class Text : Node {
			/// <summary>
			/// Raw text as parsed; entity references stay encoded until ToXNode decodes them.
			/// </summary>
			internal readonly string item;

			internal Text(string item) :
				base(0) {
				this.item = item;
			}

			public string Item { get => this.item; }
		}


		[Serializable]
		[System.Diagnostics.DebuggerDisplay("{__DebugDisplay(),nq}")]
		public class Element : Node {
			internal readonly string _name;
			/// <summary>
			/// Name/value pairs in source order. Repeats are kept here, but XElement rejects a
			/// repeated attribute name when ToXNode builds the element, and this also applies to
			/// names that encode to the same result.
			/// </summary>
			internal readonly FSharpList<Tuple<string, string>> _attributes;
			internal readonly FSharpList<Node> _childNodes;

			internal Element(string name, FSharpList<Tuple<string, string>> attributes, FSharpList<Node> children) :
				base(1) {
				this._name       = name;
				this._attributes = attributes;
				this._childNodes = children;
			}

			public string name { get => this._name; }
			public FSharpList<Tuple<string, string>> attributes { get => this._attributes; }
			public FSharpList<Node> childNodes { get => this._childNodes; }
		}


		[Serializable]
		[System.Diagnostics.DebuggerDisplay("{__DebugDisplay(),nq}")]
		public class Comment : Node {
			internal readonly string item;

			internal Comment(string item) :
				base(2) {
				this.item = item;
			}

			public string Item { get => this.item; }
		}


		[Serializable]
		[System.Diagnostics.DebuggerDisplay("{__DebugDisplay(),nq}")]
		public class Doctype : Node {
			/// <summary>
			/// Holds the declaration text. ToXNode turns it into an XML comment, not an XML
			/// document type.
			/// </summary>
			internal readonly string item;

			internal Doctype(string item) :
				base(3) {
				this.item = item;
			}

			public string Item { get => this.item; }
		}


		[Serializable]
		[System.Diagnostics.DebuggerDisplay("{__DebugDisplay(),nq}")]
		public class Document : Node {
			/// <summary>
			/// Top-level nodes of a page. Converting them builds an XDocument, which accepts at
			/// most one root element.
			/// </summary>
			internal readonly FSharpList<Node> item;

			internal Document(FSharpList<Node> item) :
				base(4) {
				this.item = item;
			}

			public FSharpList<Node> Item { get => this.item; }
		}
		
		// derived classes defined in this file are: Text, Element, Comment, Doctype, Document
		public static Node NewText    (string item)                                 => new Node.Text    (item);
		/// <summary>
		/// Each Is* check reads the tag, not the runtime type: 0 is Text, 1 is Element, 2 is
		/// Comment, 3 is Doctype and 4 is Document.
		/// </summary>
		public bool        IsText                                                   => Tag == 0;

		public static Node NewElement (string _name, FSharpList<Tuple<string, string>> _attributes, FSharpList<Node> _childNodes) => new Node.Element (_name, _attributes, _childNodes);
		public bool        IsElement                                                => Tag == 1;

		public static Node NewComment (string item)                                 => new Node.Comment (item);
		public bool        IsComment                                                => Tag == 2;

		public static Node NewDoctype (string item)                                 => new Node.Doctype (item);
		public bool        IsDoctype                                                => Tag == 3;

		public static Node NewDocument(FSharpList<Node> item)                       => new Node.Document(item);
		public bool        IsDocument                                               => Tag == 4;
		
		/// <summary>
		/// Every switch below casts to the subclass chosen by this value, so each subclass
		/// constructor must pass its own tag.
		/// </summary>
		internal readonly int _tag;

		internal Node(int _tag) : base() {
			this._tag = _tag;
		}


		public int Tag {
			get {
				return this._tag;
			}
		}


		/// <summary>
		/// Backs the DebuggerDisplay attribute. It formats the node with F#'s structured %A
		/// printer, so the debugger shows the tree's content.
		/// </summary>
		internal object __DebugDisplay()                                            => ExtraTopLevelOperators.PrintFormatToString<FSharpFunc<Node, string>>(
		                                                                                   new PrintfFormat<FSharpFunc<Node, string>, Unit, string, string, string>("%+0.8A")).Invoke(this);
		
		/// <summary>
		/// Orders by tag first, so kinds sort Text, Element, Comment, Doctype, Document; Text
		/// against Comment returns 0 - 2 = -2. Within a kind, strings compare ordinally and lists
		/// use F#'s generic comparison element by element, which recurses into child nodes. A null
		/// argument sorts before any node.
		/// </summary>
		public int CompareTo(Node obj) {
			if (this == null) {
				if (obj == null)
					return 0;

				return -1;
			} else if (obj == null)
				return 1;
			else {
				int num  = this._tag;
				int num2 = obj._tag;
				if (num != num2)
					return num - num2;

				switch (this.Tag) {
				case 1: { // Element
					Node.Element element  = (Node.Element)this;
					Node.Element element2 = (Node.Element)obj;
					// Elements compare by name, then attributes, then children, and stop at the
					// first difference, so "a" sorts before "b" whatever their contents.
					num = string.CompareOrdinal(element._name, element2._name);
					if (num != 0)
						return num;

					num = element._attributes.CompareTo(element2._attributes, LanguagePrimitives.GenericComparer);
					if (num != 0)
						return num;

					return element._childNodes.CompareTo(element2._childNodes, LanguagePrimitives.GenericComparer);
				} case 2: // Comment
					return string.CompareOrdinal(((Node.Comment)this).item, ((Node.Comment)obj).item);
				case 3: // Doctype
					return string.CompareOrdinal(((Node.Doctype)this).item, ((Node.Doctype)obj).item);
				case 4: // Document
					return ((Node.Document)this).item.CompareTo(((Node.Document)obj).item, LanguagePrimitives.GenericComparer);
				default: // Text
					return string.CompareOrdinal(((Node.Text)this).item, ((Node.Text)obj).item);
				}
			}
		}


		/// <summary>
		/// Casts without checking, so a non-Node argument throws InvalidCastException, while null
		/// passes the cast and sorts first.
		/// </summary>
		public int CompareTo(object obj) {
			return this.CompareTo((Node)obj);
		}


		/// <summary>
		/// Same order as CompareTo(Node), but list fields use the supplied comparer instead of F#'s
		/// generic one. Names and string payloads still compare ordinally.
		/// </summary>
		public int CompareTo(object obj, System.Collections.IComparer comp) {
			Node node = (Node)obj;
			if (this == null)
				if (node == null)
					return 0;
				else
					return -1;
			else if (node == null)
				return 1;
			else {
				int num  = this._tag;
				int num2 = node._tag;
				if (num != num2)
					return num - num2;

				switch (this.Tag) {
				case 1: { // Element
					Node.Element element  = (Node.Element)this;
					Node.Element element2 = (Node.Element)node;
					num = string.CompareOrdinal(element._name, element2._name);
					if (num != 0)
						return num;

					num = element._attributes.CompareTo(element2._attributes, comp);
					if (num != 0)
						return num;

					return element._childNodes.CompareTo(element2._childNodes, comp);
				} case 2: // Comment
					return string.CompareOrdinal(((Node.Comment)this).item, ((Node.Comment)node).item);
				case 3: // Doctype
					return string.CompareOrdinal(((Node.Doctype)this).item, ((Node.Doctype)node).item);
				case 4: // Document
					return ((Node.Document)this).item.CompareTo(((Node.Document)node).item, comp);
				default: // Text
					return string.CompareOrdinal(((Node.Text)this).item, ((Node.Text)node).item);
				}
			}
		}


		/// <summary>
		/// Mixes the tag and the fields: each step adds the constant, a field's hash and (num
		/// &lt;&lt; 6) + (num &gt;&gt; 2) of the running value. For a Comment, num is 2, so the mix
		/// term is 128 + 0 and the result is -1640531527 + hash(item) + 128. Seeding with the tag
		/// keeps a Text and a Comment with the same string apart. Null strings hash as 0.
		/// </summary>
		public int GetHashCode(System.Collections.IEqualityComparer comp) {
			if (this != null) {
				int num = 0;
				switch (this.Tag) {
				case 1: { // Element
					Node.Element element = (Node.Element)this;
					num = 1;
					// An element folds in children first, then attributes, then the name. Starting
					// from 1, the first mix term is (1 << 6) + (1 >> 2) = 64, and in the default
					// unchecked context the sums wrap on overflow.
					num = -1640531527 + (element._childNodes.GetHashCode(comp) + ((num << 6) + (num >> 2)));
					num = -1640531527 + (element._attributes.GetHashCode(comp) + ((num << 6) + (num >> 2)));
					return -1640531527 + ((element._name != null ? element._name.GetHashCode() : 0) + ((num << 6) + (num >> 2)));
				} case 2: { // Comment
					string item = ((Node.Comment)this).item;
					num = 2;
					return -1640531527 + ((item != null ? item.GetHashCode() : 0) + ((num << 6) + (num >> 2)));
				} case 3: { // Doctype
					string item = ((Node.Doctype)this).item;
					num = 3;
					return -1640531527 + ((item != null ? item.GetHashCode() : 0) + ((num << 6) + (num >> 2)));
				} case 4: { // Document
					num = 4;
					return -1640531527 + (((Node.Document)this).item.GetHashCode(comp) + ((num << 6) + (num >> 2)));
				} default: { // Text
					string item = ((Node.Text)this).item;
					num = 0;
					return -1640531527 + ((item != null ? item.GetHashCode() : 0) + ((num << 6) + (num >> 2)));
				}
				}
			}

			return 0;
		}

		/// <summary>
		/// Sealed so every subclass shares this structural hash, which agrees with Equals: equal
		/// nodes have equal fields and therefore equal hashes.
		/// </summary>
		public sealed override int GetHashCode() {
			return this.GetHashCode(LanguagePrimitives.GenericEqualityComparer);
		}


		/// <summary>
		/// Tags must match before any cast. Strings compare ordinally and case-sensitively, and
		/// lists use the given comparer. Anything that is not a Node, null included, is unequal.
		/// </summary>
		public bool Equals(object obj, System.Collections.IEqualityComparer comp) {
			if (this == null)
				return obj == null;
			else {
				Node node = obj as Node;
				if (node != null) {
					if (this._tag != node._tag)
						return false;

					switch (this.Tag) {
					case 1: { // Element
						Node.Element element  = (Node.Element)this;
						Node.Element element2 = (Node.Element)node;
						return string.Equals(element._name, element2._name)
							&& element._attributes.Equals(element2._attributes, comp)
							&& element._childNodes.Equals(element2._childNodes, comp);
					} case 2: // Comment
						return string.Equals(((Node.Comment)this).item, ((Node.Comment)node).item);
					case 3: // Doctype
						return string.Equals(((Node.Doctype)this).item, ((Node.Doctype)node).item);
					case 4: // Document
						return ((Node.Document)this).item.Equals(((Node.Document)node).item, comp);
					default: // Text
						return string.Equals(((Node.Text)this).item, ((Node.Text)node).item);
					}
				}

				return false;
			}
		}


		/// <summary>
		/// Typed equality behind Equals(object). List fields go through F#'s generic structural
		/// equality, so children are compared by content, not by reference.
		/// </summary>
		public bool Equals(Node obj) {
			if (this == null)
				return obj == null;
			else if (obj == null)
				return false;
			else {
				if (this._tag != obj._tag)
					return false;

				switch (this.Tag) {
				case 1: { // Element
					Node.Element element  = (Node.Element)this;
					Node.Element element2 = (Node.Element)obj;
					return string.Equals(element._name, element2._name)
						&& LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic<FSharpList<Tuple<string, string>>>(element._attributes, element2._attributes)
						&& LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic<FSharpList<Node>>(element._childNodes, element2._childNodes);
				} case 2: // Comment
					return string.Equals(((Node.Comment)this).item, ((Node.Comment)obj).item);
				case 3: // Doctype
					return string.Equals(((Node.Doctype)this).item, ((Node.Doctype)obj).item);
				case 4: // Document
					return LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic<FSharpList<Node>>(((Node.Document)this).item, ((Node.Document)obj).item);
				default: // Text
					return string.Equals(((Node.Text)this).item, ((Node.Text)obj).item);
				}
			}
		}


		/// <summary>
		/// A non-Node argument gives false rather than an exception.
		/// </summary>
		public sealed override bool Equals(object obj) {
			Node node = obj as Node;
			if (node != null)
				return this.Equals(node);

			return false;
		}
		
		/// <summary>
		/// Builds a fresh encoder and converter on each call. The converter passes itself to the
		/// list mapping, so one instance walks the whole subtree.
		/// </summary>
		public XNode ToXNode() {
			FSharpFunc<string, string> encodeName = new AST.NameEncoder();
			FSharpFunc<Node, XNode>    toXNode    = new AST.NodeToXNodeConverter(encodeName);
			return toXNode.Invoke(this);
		}


		/// <summary>
		/// Renders the converted node as XML text: names appear encoded, and decoded text is
		/// escaped again where XML needs it. An element named "xmlData" prints as &lt;_xmlData&gt;.
		/// </summary>
		public override string ToString() {
			return this.ToXNode().ToString();
		}
	}


	[Serializable]
	internal sealed class NameEncoder : FSharpFunc<string, string> {
		internal NameEncoder() {
		}

		public override string Invoke(string s) {
			// XML reserves names that begin with "xml" in any case, so such names gain a leading
			// underscore. For example, "XmlFoo" becomes "_XmlFoo". EncodeLocalName then escapes
			// characters that are not valid in a local name, the colon included.
			string name = s.ToLower().StartsWith("xml") ? ("_" + s) : s;
			// Characters that are invalid in a name become escape sequences, so "data:x" becomes
			// "data_x003A_x".
			return System.Xml.XmlConvert.EncodeLocalName(name);
		}
	}


	[Serializable]
	internal sealed class AttributeConverter : FSharpFunc<Tuple<string, string>, object> {
		public FSharpFunc<string, string> encodeName;

		internal AttributeConverter(FSharpFunc<string, string> encodeName) {
			this.encodeName = encodeName;
		}

		public override object Invoke(Tuple<string, string> attribute) {
			string name  = attribute.Item1;
			string value = attribute.Item2;
			// The attribute value is entity-decoded just like text. The name is encoded but gets
			// no namespace, so a prefix such as "xlink:href" has its colon escaped by EncodeLocalName.
			return new XAttribute(XName.Get(this.encodeName.Invoke(name)), AST.h2xText(value));
		}
	}


	[Serializable]
	internal sealed class NodeToXNodeConverter : FSharpFunc<Node, XNode> {
		public FSharpFunc<string, string> encodeName;

		internal NodeToXNodeConverter(FSharpFunc<string, string> encodeName) {
			this.encodeName = encodeName;
		}

		public override XNode Invoke(Node node) {
			switch (node.Tag) {
			case 1: { // Element
				Node.Element       element     = (Node.Element)node;
				// Attributes and children become two lists, each passed as a separate content
				// argument to XElement.
				FSharpList<object> attributes  = ListModule.Map<Tuple<string, string>, object>(new AST.AttributeConverter(this.encodeName), element._attributes);
				// Passing this makes the mapping recursive, so nested elements convert depth first
				// in document order.
				FSharpList<XNode>  children    = ListModule.Map<Node, XNode>(this, element._childNodes);

				return new XElement(XName.Get(this.encodeName.Invoke(element._name)), attributes, children);
			} case 2: { // Comment
				// Comment text passes through unchanged, with no entity decoding.
				string Value = ((Node.Comment)node).item;
				return new XComment(Value);
			} case 3: { // Doctype
				string                     item   = ((Node.Doctype)node).item;
				// The doctype content goes inside a comment with a fixed prefix, so "html" becomes
				// <!--Doctype node content : html-->.
				FSharpFunc<string, string> format = ExtraTopLevelOperators.PrintFormatToString<FSharpFunc<string, string>>(
				                                        new PrintfFormat<FSharpFunc<string, string>, Unit, string, string, string>("Doctype node content : %s"));
				return new XComment(format.Invoke(item));
			} case 4: { // Document
				FSharpList<Node> item   = ((Node.Document)node).item;
				FSharpList<XNode> xnodes = ListModule.Map<Node, XNode>(this, item);

				// XDocument allows at most one root element and rejects top-level text that is not
				// whitespace, so a Document whose top level holds two elements or loose text
				// throws here.
				return new XDocument(SeqModule.OfList<XNode>(xnodes));
			} default: { // Text
				string item = ((Node.Text)node).item;
				// XText holds the decoded characters and escapes markup characters again when the
				// tree is written.
				return new XText(AST.h2xText(item));
			}
			}
		}
	}
}
