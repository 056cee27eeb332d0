/*
 * Abstract base for a board tile built from a background and a foreground sprite. The constructor
 * stores the sprites, type and special flag, uses the background sprite's GameObject as the tile's
 * object, and starts the tile closed with the foreground hidden. SetOpen changes state by
 * recording the new flag, letting SpritePool swap the background sprite, and showing or hiding the
 * foreground.
 */
using UnityEngine;

public abstract class DORREVIKTile
{
    //Members
    private tk2dSprite _tileBG;
    private tk2dSprite _tileFG;
    private bool _isOpened;
    private GameObject _tGameObject;
    //Types
    private TileType _type;
    private bool _isSpecial;


    //Constructor
    protected DORREVIKTile(tk2dSprite tileBGSprite, tk2dSprite tileFGSprite, TileType tileType, bool isSpecialTile)
    {
        this.tileBG = tileBGSprite;
        this.tileFG = tileFGSprite;
        this.type = tileType;
        this.isSpecial = isSpecialTile;
        tGameObject = tileBG.gameObject;
        isOpened = false;
        this.tileFG.gameObject.SetActive(false);
    }

    //Getters & Setters
    public tk2dSprite tileBG
    {
        get { return _tileBG; }
        set { _tileBG = value; }
    }
    public tk2dSprite tileFG
    {
        get { return _tileFG; }
        set { _tileFG = value; }
    }
    public bool isOpened
    {
        get { return _isOpened; }
        set { _isOpened = value; }
    }
    public GameObject tGameObject
    {
        get { return _tGameObject; }
        set { _tGameObject = value; }
    }
    public TileType type
    {
        get { return _type; }
        protected set { _type = value; }
    }
    public bool isSpecial
    {
        get { return _isSpecial; }
        protected set { _isSpecial = value; }
    }

    /**
     * Sets a tile open or close 
     * @isOpen tells us how to set the tile, true means set the tile open and false means set it closed
     *  
     * */
    public void SetOpen(bool isOpen)
    {
        // Asking for the current state does nothing, so repeated calls never switch the background
        // twice.
        if (isOpen != isOpened)
        {
            isOpened = isOpen;
            // The backing field is passed by ref so SpritePool.SwitchBGSprite can replace the
            // stored background sprite.
            SpritePool.SwitchBGSprite(ref _tileBG, isOpened);
            this.tileFG.gameObject.SetActive(isOpened);
        }
    }
}
