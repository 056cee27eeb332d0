using System.Collections;
using UnityEngine;

//!  A collection class.
/*!
  Used to hold a collection of XMLNodes.
*/
public class XMLNodeList : ArrayList
{

    /// <summary>
    /// Default constructor
    /// </summary>
    public XMLNodeList()
    { }

    /// <summary>
    /// Removes and returns the last item in the list.
    /// </summary>
    /// <returns>An XMLNode object from the Nodes collection</returns>
    public XMLNode Pop()
    {
        XMLNode item = null;
        // An empty list throws ArgumentOutOfRangeException, since the index becomes -1.
        item = (XMLNode)this[Count - 1];
        Remove(item);
        return item;
    }

    /// <summary>
    /// Adds a node onto the collection
    /// </summary>
    /// <param name="item">An XMLNode object to add</param>
    /// <returns>A count</returns>
    public int Push(XMLNode item)
    {
        Add(item);
        // Returns the count after the add.
        return Count;
    }

}
