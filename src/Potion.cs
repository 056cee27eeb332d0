/*
 * A special tile of type POTION; all behaviour comes from DORREVIKTile.
 */
using UnityEngine;

public class Potion : DORREVIKTile
{
    public Potion(tk2dSprite tileBGSprite, tk2dSprite tileFGSprite)
        : base(tileBGSprite, tileFGSprite, TileType.POTION, true)
    {
    }

}
