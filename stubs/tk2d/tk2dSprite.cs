// Stand-in for 2D Toolkit's sprites: a sprite shows one sprite of a collection at its own scale, colour and sorting
// order; there is no mesh, only the bounds (one pixel of the collection is one world unit).
using UnityEngine;

public abstract class tk2dBaseSprite : MonoBehaviour, IMeshBounds
{
    public enum Anchor
    {
        LowerLeft, LowerCenter, LowerRight,
        MiddleLeft, MiddleCenter, MiddleRight,
        UpperLeft, UpperCenter, UpperRight
    }

    public Color color = Color.white;
    internal tk2dSpriteCollectionData Collection { get; set; }
    internal int spriteId { get; set; }
    public Vector3 scale { get; set; } = Vector3.one;
    public int SortingOrder { get; set; }

    /// <summary>The shown sprite; null while the sprite has no collection or its id is out of range.</summary>
    public tk2dSpriteDefinition CurrentSprite
    {
        get
        {
            if (Collection == null || spriteId < 0 || spriteId >= Collection.Count)
                return null;
            return Collection.spriteDefinitions[spriteId];
        }
    }

    public void SetSprite(tk2dSpriteCollectionData newCollection, int newSpriteId)
    {
        if (newCollection == null || newSpriteId < 0 || newSpriteId >= newCollection.Count)
        {
            Debug.LogError("SetSprite - no sprite " + newSpriteId + " in collection " + (newCollection == null ? "null" : newCollection.name));
            return;
        }
        Collection = newCollection;
        spriteId = newSpriteId;
    }

    public void SetSprite(tk2dSpriteCollectionData newCollection, string spriteName)
    {
        int newId = newCollection == null ? -1 : newCollection.GetSpriteIdByName(spriteName);
        if (newId < 0)
        {
            Debug.LogError("SetSprite - no sprite " + spriteName + " in collection " + (newCollection == null ? "null" : newCollection.name));
            return;
        }
        SetSprite(newCollection, newId);
    }

    public void SetSprite(string spriteName)
    {
        SetSprite(Collection, spriteName);
    }

    /// <summary>One sprite pixel to one screen pixel of the native resolution: the sprite's own scale back to one.</summary>
    public void MakePixelPerfect()
    {
        scale = Vector3.one;
    }

    public void Build()
    {
        // Nothing to rebuild: the stand-in has no mesh, and the bounds are worked out when asked for.
    }

    /// <summary>The local-space box the sprite covers, its size scaled by the sprite's own scale.</summary>
    public abstract Bounds GetBounds();

    public Bounds GetUntrimmedBounds()
    {
        return GetBounds();
    }

    /// <summary>The centre of a box of that size whose anchor point lies at the origin.</summary>
    internal static Vector3 AnchorCentre(Anchor anchor, Vector3 size)
    {
        int column = (int)anchor % 3, row = (int)anchor / 3;
        return new Vector3((1 - column) * size.x * 0.5f, (1 - row) * size.y * 0.5f, 0f);
    }
}

public class tk2dSprite : tk2dBaseSprite
{
    public override Bounds GetBounds()
    {
        tk2dSpriteDefinition def = CurrentSprite;
        if (def == null)
            return new Bounds(Vector3.zero, Vector3.zero);
        Vector3 s = scale;
        return new Bounds(new Vector3(def.offset.x * s.x, def.offset.y * s.y, 0f),
            new Vector3(Mathf.Abs(def.width * s.x), Mathf.Abs(def.height * s.y), 0f));
    }

    /// <summary>
    /// A new object showing the rect of the texture as the only sprite of a new collection named after the texture.
    /// The anchor is the pivot in pixels from the rect's top left corner, so (width / 2, height / 2) centres it.
    /// </summary>
    public static GameObject CreateFromTexture(Texture texture, tk2dSpriteCollectionSize size, Rect rect, Vector2 anchor)
    {
        Vector2 offset = new Vector2(rect.width * 0.5f - anchor.x, anchor.y - rect.height * 0.5f);
        tk2dSpriteDefinition def = new tk2dSpriteDefinition(texture.name, rect.width, rect.height, offset);
        tk2dSpriteCollectionData data = new tk2dSpriteCollectionData(texture.name, new tk2dSpriteDefinition[] { def });
        data.materials[0].mainTexture = texture;
        GameObject go = new GameObject(texture.name);
        go.AddComponent<tk2dSprite>().SetSprite(data, 0);
        return go;
    }
}

/// <summary>A sprite repeated over an area: the bounds come from the dimensions (in pixels) and the anchor.</summary>
public class tk2dTiledSprite : tk2dBaseSprite
{
    Vector2 size;
    bool sizeSet;
    Anchor spriteAnchor = Anchor.MiddleLeft;

    /// <summary>Until set, the dimensions are the size of the sprite itself.</summary>
    public Vector2 dimensions
    {
        get
        {
            if (sizeSet)
                return size;
            tk2dSpriteDefinition def = CurrentSprite;
            return def == null ? Vector2.zero : new Vector2(def.width, def.height);
        }
        set
        {
            size = value;
            sizeSet = true;
        }
    }

    public Anchor anchor
    {
        get { return spriteAnchor; }
        set { spriteAnchor = value; }
    }

    public override Bounds GetBounds()
    {
        Vector2 d = dimensions;
        Vector3 s = scale;
        Vector3 box = new Vector3(d.x * s.x, d.y * s.y, 0f);
        Vector3 centre = AnchorCentre(spriteAnchor, box);
        return new Bounds(centre, new Vector3(Mathf.Abs(box.x), Mathf.Abs(box.y), 0f));
    }
}
