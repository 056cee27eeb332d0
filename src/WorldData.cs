/*
 * Holds the screen's GameObjects grouped by world element, keeping the passed dictionary reference
 * behind a getter-only property.
 */
using System.Collections.Generic;
using UnityEngine;

public class WorldData
{
    private Dictionary<WorldElements, List<GameObject>> _screenElements;
    public WorldData(Dictionary<WorldElements, List<GameObject>> elements)
    {
        _screenElements = elements;
    }

    public Dictionary<WorldElements, List<GameObject>> screenElements
    {
        get { return _screenElements; }
    }
}
