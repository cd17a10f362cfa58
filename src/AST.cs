using System;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Collections;

/// <summary>
/// AST node types produced by the HTML grammar; every node is immutable once built, since all
/// properties have private setters.
/// </summary>
public static class AST {
  public class Node {
    public class Text : Node {
      public string data { get; private set; }
      public Text(string text) {
        data = text;
      }
    }
    public class Comment : Node {
      public string data { get; private set; }
      public Comment(string text) {
        data = text;
      }
    }
    public class Doctype : Node {
      public string value { get; private set; }
      public Doctype(string doctypeValue) {
        value = doctypeValue;
      }
    }
    public class Element : Node {
      public string name { get; private set; }
      /// <summary>
      /// Attributes keep source order and duplicates; a bare attribute such as "disabled" arrives
      /// as the pair (name, name).
      /// </summary>
      public FSharpList<Tuple<string,string>> attrs { get; private set; }
      public FSharpList<Node> childNodes { get; private set; }
      /// <summary>
      /// Lists are stored as given, not copied, so the caller's F# list becomes the node's list.
      /// </summary>
      public Element(string elementName, FSharpList<Tuple<string,string>> attributes, FSharpList<Node> children) {
        name = elementName;
        attrs = attributes;
        childNodes = children;
      }
    }
    /// <summary>
    /// Root node for a whole parsed page; its children are the top-level nodes in source order.
    /// </summary>
    public class Document : Node {
      public FSharpList<Node> childNodes { get; private set; }
      public Document(FSharpList<Node> children) {
        childNodes = children;
      }
    }
    /// <summary>
    /// Factory methods return the base Node type so F#-style combinators can map to a common result
    /// type.
    /// </summary>
    public static Node NewText(string text) {
      return new Text(text);
    }
    public static Node NewComment(string text) {
      return new Comment(text);
    }
    public static Node NewDoctype(string doctypeValue) {
      return new Doctype(doctypeValue);
    }
    public static Node NewElement(string elementName,FSharpList<Tuple<string,string>> attributes,FSharpList<Node> children) {
      return new Element(elementName, attributes, children);
    }
    public static Node NewDocument(FSharpList<Node> children) {
      return new Document(children);
    }
  }
}
