using System;
using System.Collections;
using System.IO;
/// <summary>
/// Contains keys and values
/// </summary>
public class XMLNode : System.Collections.Hashtable {

	public XMLNode () {}

	/// <summary>
	/// Gets the node list at the given path.
	/// </summary>
	/// <returns>The node list if its a valid path.</returns>
	/// <param name="path">Path.</param>
	public XMLNodeList GetNodeList (string path) {
		return (this.GetObject(path) as XMLNodeList);
	}
	/// <summary>
	/// Gets the node at the given path.
	/// </summary>
	/// <returns>The node if its a valid path.</returns>
	/// <param name="path">Path.</param>
	public XMLNode GetNode (string path) {
		return (this.GetObject(path) as XMLNode);
	}
	/// <summary>
	/// Gets the value at the given path.
	/// </summary>
	/// <returns>The value if its a valid path.</returns>
	/// <param name="path">Path.</param>
	public string GetValue (string path) {
		return (this.GetObject(path) as string);
	}

	/// <summary>
	/// Gets the object at a certain path.
	/// </summary>
	/// <returns>The object at the given path if it exists.</returns>
	/// <param name="path">Path.</param>
	private object GetObject (string path) {
		// Path segments are separated by '>'; a segment that follows a list is a numeric index, as
		// in "root>item>2>name".
		string[] segments = path.Split(new char[]{'>'});
		XMLNode xmlNode = this;
		XMLNodeList xmlNodeList = null;
		bool atList = false;
		object current;
		for (int index = 0; index < segments.Length; ++index) {
			if (atList) {
				// An index segment that is not numeric or is out of range throws.
				xmlNode = (XMLNode) xmlNodeList[int.Parse(segments[index])];
				current = xmlNode;
				atList = false;
			} else {
				current = xmlNode[segments[index]];
				if (current is ArrayList) {
					xmlNodeList = (XMLNodeList)current;
					atList = true;
				} else {
					// Reaching a non-list value ends the walk, even if segments remain; a missing
					// key returns null.
					return current;
				} 
			}
		}
		// A path that ends on a list returns the list itself.
		if (atList)
			return xmlNodeList;
		return xmlNode;
	}
}
