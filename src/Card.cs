using UnityEngine;

    /// <summary>
    /// Card tile class
    /// </summary>
    public class Card:DORREVIKTile {
        
        /// <summary>
        /// Same as Bomb but with TileType.CARD and false as the last argument.
        /// </summary>
        public Card(tk2dSprite tileBGSprite, tk2dSprite tileFGSprite) : base(tileBGSprite, tileFGSprite, TileType.CARD, false) { 

        } 
    }
