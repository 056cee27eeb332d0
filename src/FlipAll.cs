using UnityEngine;

    /// <summary>
    /// Flip all tile class
    /// </summary>
    public class FlipAll:DORREVIKTile {
        /// <summary>
        /// Static and mutable, so one value is shared by every FlipAll tile.
        /// </summary>
        public static float flippingTime = 5.5f;

        public FlipAll(tk2dSprite tileBGSprite, tk2dSprite tileFGSprite) : base(tileBGSprite, tileFGSprite, TileType.FLIPALL, true) { 

        }
    }
