// Stand-in for 2D Toolkit's sprite collections: a collection is read from a text file under Resources/
// (one sprite a line, "name width height"; lines starting with # are comments), loaded by tk2dSystem by name.
using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

public class tk2dSpriteCollectionData : UnityEngine.Object
{
    public Material[] materials;
    internal tk2dSpriteDefinition[] spriteDefinitions;

    internal tk2dSpriteCollectionData(string name, tk2dSpriteDefinition[] definitions)
    {
        this.name = name;
        spriteDefinitions = definitions;
        materials = new Material[] { new Material(name) };
    }

    public int Count
    {
        get { return spriteDefinitions.Length; }
    }

    /// <summary>The index of the sprite of that name, or -1 when the collection has none.</summary>
    internal int GetSpriteIdByName(string spriteName)
    {
        for (int i = 0; i < spriteDefinitions.Length; i++)
            if (spriteDefinitions[i].name == spriteName)
                return i;
        return -1;
    }

    public void UnloadTextures()
    {
        foreach (Material m in materials)
            if (m != null && m.mainTexture != null)
            {
                Resources.UnloadAsset(m.mainTexture);
                m.mainTexture = null;
            }
    }

    /// <summary>Reads a collection file: "name width height" a line (the name may hold spaces), # starts a comment line.</summary>
    internal static tk2dSpriteCollectionData Parse(string name, string text)
    {
        List<tk2dSpriteDefinition> sprites = new List<tk2dSpriteDefinition>();
        string[] lines = text.Split('\n');
        for (int i = 0; i < lines.Length; i++)
        {
            string line = lines[i].Trim();
            if (line.Length == 0 || line.StartsWith("#"))
                continue;
            string[] parts = line.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
            float width, height;
            if (parts.Length < 3
                || !float.TryParse(parts[parts.Length - 2], NumberStyles.Float, CultureInfo.InvariantCulture, out width)
                || !float.TryParse(parts[parts.Length - 1], NumberStyles.Float, CultureInfo.InvariantCulture, out height))
                throw new FormatException("Sprite collection " + name + ", line " + (i + 1) + ": expected \"name width height\"");
            string spriteName = string.Join(" ", parts, 0, parts.Length - 2);
            sprites.Add(new tk2dSpriteDefinition(spriteName, width, height, Vector2.zero));
        }
        return new tk2dSpriteCollectionData(name, sprites.ToArray());
    }
}

/// <summary>One sprite of a collection: its name and size in pixels (one pixel is one world unit here).</summary>
public class tk2dSpriteDefinition
{
    public string name;
    internal readonly float width, height;
    // Where the sprite's centre lies from its pivot, unscaled; zero for a sprite centred on its pivot.
    internal readonly Vector2 offset;

    internal tk2dSpriteDefinition(string name, float width, float height, Vector2 offset)
    {
        this.name = name;
        this.width = width;
        this.height = height;
        this.offset = offset;
    }

    public Bounds GetBounds()
    {
        return new Bounds(new Vector3(offset.x, offset.y, 0f), new Vector3(width, height, 0f));
    }
}

/// <summary>How a collection made at run time maps pixels to world units; here always one to one.</summary>
public class tk2dSpriteCollectionSize
{
}

public static class tk2dSystem
{
    public static T LoadResourceByName<T>(string name) where T : UnityEngine.Object
    {
        return Resources.Load(name, typeof(T)) as T;
    }
}
