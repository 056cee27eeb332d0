/*
 * Defines the bomb tile by passing TileType.BOMB and true to the shared tile base constructor.
 */
using UnityEngine;

    /// <summary>
    /// Bomb tile class
    /// </summary>
    public class Bomb:DORREVIKTile {
        
        public Bomb(tk2dSprite tileBGSprite, tk2dSprite tileFGSprite) : base(tileBGSprite, tileFGSprite, TileType.BOMB, true) { 

        }       
    }
