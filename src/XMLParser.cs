/*
 * Parse loads the whole string with XmlDocument, which throws on malformed XML, and AddElement
 * recurses depth-first, so the returned root is an empty wrapper whose only entry is the document
 * element's list under its tag.
 */
using System.Xml;

/// <summary>
/// Reads XML into XMLNodes: attributes under "@name", child elements as lists under their tag.
/// </summary>
public class XMLParser
{
	public XMLNode Parse (string xml)
	{
		XmlDocument document = new XmlDocument ();
		document.LoadXml (xml);
		XMLNode root = new XMLNode ();
		AddElement (root, document.DocumentElement);
		return root;
	}

	private static void AddElement (XMLNode parent, XmlElement element)
	{
		XMLNode node = new XMLNode ();
		foreach (XmlAttribute attribute in element.Attributes) {
			node ["@" + attribute.Name] = attribute.Value;
		}
		foreach (XmlNode child in element.ChildNodes) {
			// Text, comments and CDATA are dropped; only element children recurse, and siblings
			// with one tag share a list in document order.
			if (child is XmlElement) {
				AddElement (node, (XmlElement) child);
			}
		}
		XMLNodeList list = parent [element.Name] as XMLNodeList;
		if (list == null) {
			list = new XMLNodeList ();
			parent [element.Name] = list;
		}
		list.Push (node);
	}
}
