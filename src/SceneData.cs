using System;
using System.Collections.Generic;
using UnityEngine;
using Scripts.DataLayer.Dialog;
using Scripts.Snippets;

/// <summary>
/// Holds everything a level scene needs: the tiles and their row layout, timer and item UI sprites,
/// notifiers, dialogs and flying objects.
/// </summary>
public class SceneData
{
    //members
    private Dictionary<SceneAttributes, int[]> _sceneProperties;

    //objects
    private List<DORREVIKTile> _tileList;
    private DORREVIKTile[][] _tileSlots;
    private tk2dBaseSprite[] _uiSprites;
    private tk2dSprite _timerBarSprite;//borderbar behind the chain
    private Dictionary<TimerParts, tk2dTiledSprite> _timerTileSprites;//chain tile
    private Dictionary<ItemUITypes, tk2dSprite> _itemUISprites;
    private Dictionary<UINotifierTypes, tk2dTextMesh> _uiNotifiers;//textmesh
    //dialogs
    public List<DialogData> Dialogs { get; private set; }
    public List<KeyValuePair<UISpriteTypes, tk2dSprite>> FlyingObjects { get; private set; }

    public SceneData(Dictionary<SceneAttributes, int[]> properties, List<DialogData> dialogs)
    {
        // Init runs before Dialogs is set, so Dialogs is still null while Init runs.
        Init(properties);
        Dialogs = dialogs;
    }


    //Getters and Setters
    public Dictionary<SceneAttributes, int[]> sceneProperties
    {
        get { return _sceneProperties; }
        private set { _sceneProperties = value; }
    }
    public List<DORREVIKTile> tileList
    {
        get { return _tileList; }
        private set { _tileList = value; }
    }
    public DORREVIKTile[][] tileSlots
    {
        get { return _tileSlots; }
        private set { _tileSlots = value; }
    }
    public tk2dBaseSprite[] uiSprites
    {
        get { return _uiSprites; }
        private set { _uiSprites = value; }
    }
    public tk2dSprite timerBarSprite
    {
        get { return _timerBarSprite; }
        private set { _timerBarSprite = value; }
    }
    public Dictionary<TimerParts, tk2dTiledSprite> timerTileSprites
    {
        get { return _timerTileSprites; }
        private set { _timerTileSprites = value; }
    }
    public Dictionary<ItemUITypes, tk2dSprite> itemUISprites
    {
        get { return _itemUISprites; }
        private set { _itemUISprites = value; }
    }
    public Dictionary<UINotifierTypes, tk2dTextMesh> uiNotifiers
    {
        get { return _uiNotifiers; }
        private set { _uiNotifiers = value; }
    }

    //Init
    /**
     * Initializes everything you need for the scene
     * */
    private void Init(Dictionary<SceneAttributes, int[]> properties)
    {
        sceneProperties = properties;
        // Only the first value of each property array is read for single-valued attributes such as
        // leveltime, tiles and bombs.
        GameConfig.levelTime = sceneProperties[SceneAttributes.leveltime][0];
        tileList = AllocateDORREVIKTiles();//based on the properties we allocate the tile sprites
        // Colliders are added before shuffling; the order does not matter because the same tile
        // objects are only reordered.
        tileList = SetColliders(tileList);//set colliders
        //Shuffle the units before splitting in to the tileslots then to the individual tiles
        tileList = tileList.Randomize<DORREVIKTile>();
        tileSlots = AllocateTileSlots();
        timerBarSprite = AllocateTimerBarSprite();
        timerTileSprites = AllocateTimerTileSprite();
        itemUISprites = AllocateItemUISprites();
        // GameUI gets the same dictionary instance, so both sides see the same sprites.
        GameUI.SetItemUISprites(itemUISprites);
        List<tk2dBaseSprite> otherUISprites = new List<tk2dBaseSprite>();
        otherUISprites.Add(timerBarSprite);
        foreach (KeyValuePair<ItemUITypes, tk2dSprite> itemUISprite in itemUISprites)
        {
            otherUISprites.Add(itemUISprite.Value);
        }
        // The timer tiles come first in uiSprites, then the timer bar, then the item icons in
        // dictionary order.
        uiSprites = MergeUISprites(timerTileSprites, otherUISprites);
        uiNotifiers = AllocateUINotifiers();
        GameUI.SetUINotifiers(uiNotifiers);

        // Starts empty each time a scene is built.
        FlyingObjects = new List<KeyValuePair<UISpriteTypes, tk2dSprite>>();
    }

    /**
     * Based on the properties loaded it will create an allocate all the tiles required for this level in the scene
     * @return - returns a list of allocated tiles
     * */
    private List<DORREVIKTile> AllocateDORREVIKTiles()
    {
        List<DORREVIKTile> tileList = new List<DORREVIKTile>(sceneProperties[SceneAttributes.tiles][0]);
        int tileCount = sceneProperties[SceneAttributes.tiles][0];
        int tileBombCount = sceneProperties[SceneAttributes.bombs][0];
        int tilePotionCount = sceneProperties[SceneAttributes.potion][0];
        int tileFlipAllCount = sceneProperties[SceneAttributes.flipall][0];
        // Plain cards fill whatever is left of the total; for example 20 tiles with 2 bombs, 1
        // potion and 1 flip-all leaves 16 cards.
        int normalTileCount = tileCount - tileBombCount - tilePotionCount - tileFlipAllCount;

        // The goal counts every tile, special ones included.
        GameSession.inGameProperties.currentGoal = tileCount;

        for (int i = 0; i < tileBombCount; i++)
        {
            // Special tiles get a shared foreground sprite of their type, while cards get their
            // own foreground from the pool.
            tileList.Add(new Bomb(SpritePool.AllocateTileBGSprite(), SpritePool.AllocateSharedSprite(TileType.BOMB)));
        }

        for (int i = 0; i < tilePotionCount; i++)
        {
            tileList.Add(new Potion(SpritePool.AllocateTileBGSprite(), SpritePool.AllocateSharedSprite(TileType.POTION)));
        }

        for (int i = 0; i < tileFlipAllCount; i++)
        {
            tileList.Add(new FlipAll(SpritePool.AllocateTileBGSprite(), SpritePool.AllocateSharedSprite(TileType.FLIPALL)));
        }

        for (int i = 0; i < normalTileCount; i++)
        {
            tileList.Add(new Card(SpritePool.AllocateTileBGSprite(), SpritePool.AllocateTileFGSprite()));
        }

        return tileList;
    }

    /**
     * Set colliders for each STKTILE
     * @return - returns tile list as is
     * */
    private List<DORREVIKTile> SetColliders(List<DORREVIKTile> tiles)
    {
        foreach(DORREVIKTile tile in tiles)
        {
            tile.tGameObject.AddComponent<BoxCollider>();
        }
        return tiles;
    }

    /**
     * Based on the formation settings we set the slots open or close accordingly 
     * @return - 2 dimensional arrays
     * */
    private DORREVIKTile[][] AllocateTileSlots()
    {
        DORREVIKTile[][] slots;
        // Each formation value is the length of one row, for example {4,4,4} gives three rows of
        // four tiles.
        int[] slotRow = sceneProperties[SceneAttributes.formation];
        slots = new DORREVIKTile[slotRow.Length][];
        int itemIndex = 0;
        for (int row = 0; row < slots.Length; row++)
        {
            slots[row] = new DORREVIKTile[slotRow[row]];
            for (int col = 0; col < slots[row].Length; col++)
            {
                // Consumes tileList in order, so the formation values must add up to no more than
                // the tile count or this throws; any extra tiles get no slot.
                slots[row][col] = tileList[itemIndex++];
            }
        }
        return slots;
    }

    /// <summary>
    /// Reshuffles every tile, including cleared ones, and rebuilds the rows; the tile objects
    /// themselves are not recreated.
    /// </summary>
    public void ShuffleTileSlots()
    {
        tileList = tileList.Randomize<DORREVIKTile>();
        tileSlots = AllocateTileSlots();
    }

    /**
    * Add all the timertile sprites to the uisprites array followed by other uisprites
    */
    private tk2dBaseSprite[] MergeUISprites(Dictionary<TimerParts, tk2dTiledSprite> allocatedTimerTileSprites, List<tk2dBaseSprite> otherUISprites)
    {
        // Also assigns the uiSprites field as a side effect, before Init assigns the returned
        // array again.
        uiSprites = new tk2dBaseSprite[allocatedTimerTileSprites.Count + otherUISprites.Count];
        int currentIndex = 0;
        foreach (KeyValuePair<TimerParts, tk2dTiledSprite> timerTileSprite in allocatedTimerTileSprites)
        {
            uiSprites[currentIndex++] = timerTileSprite.Value;
        }
        foreach (tk2dBaseSprite otherUISprite in otherUISprites)
        {
            uiSprites[currentIndex++] = otherUISprite;
        }
        return uiSprites;
    }

    private tk2dSprite AllocateTimerBarSprite()//this is the bar behind the chain
    {
        return SpritePool.AllocateTimerBarSprite();
    }

    private Dictionary<ItemUITypes, tk2dSprite> AllocateItemUISprites()
    {
        Dictionary<ItemUITypes, tk2dSprite> itemUISprites = new Dictionary<ItemUITypes, tk2dSprite>();
        itemUISprites.Add(ItemUITypes.LeftCircle, SpritePool.AllocateItemUISprites(UISpriteTypes.LeftCircle));
        itemUISprites.Add(ItemUITypes.RightCircle, SpritePool.AllocateItemUISprites(UISpriteTypes.RightCircle));
        itemUISprites.Add(ItemUITypes.Oracle, SpritePool.AllocateItemUISprites(UISpriteTypes.Oracle));
        itemUISprites.Add(ItemUITypes.Bomb, SpritePool.AllocateItemUISprites(UISpriteTypes.Bomb));
        itemUISprites.Add(ItemUITypes.Coin, SpritePool.AllocateItemUISprites(UISpriteTypes.Coin));
        itemUISprites.Add(ItemUITypes.Pause, SpritePool.AllocateItemUISprites(UISpriteTypes.Pause));
        return itemUISprites;
    }

    /**
     * Allocates a dictionary of Timer tile sprites
     * @return allocated timer sprites in a dictionary based on the timer string patterns enum
     * */
    private Dictionary<TimerParts, tk2dTiledSprite> AllocateTimerTileSprite()//this is for the timer element
    {
        Dictionary<TimerParts, tk2dTiledSprite> timerTileSprites = new Dictionary<TimerParts, tk2dTiledSprite>();
        timerTileSprites.Add(TimerParts.TimerRed, SpritePool.AllocateTimerTiledSprite(UISpriteTypes.TimerRed));
        timerTileSprites.Add(TimerParts.TimerYellow, SpritePool.AllocateTimerTiledSprite(UISpriteTypes.TimerYellow));
        timerTileSprites.Add(TimerParts.TimerGreen, SpritePool.AllocateTimerTiledSprite(UISpriteTypes.TimerGreen));
        return timerTileSprites;
    }

    /**
     * Allocates a dictionary of notifiers
     * @return allocated UI notifiers in a dictionary based on the UI notifiers types enum
     * */
    private Dictionary<UINotifierTypes, tk2dTextMesh> AllocateUINotifiers()
    {
        Dictionary<UINotifierTypes, tk2dTextMesh> uiNotifiers = new Dictionary<UINotifierTypes, tk2dTextMesh>();
        uiNotifiers.Add(UINotifierTypes.Bomb, SpritePool.AllocateTextMesh("BOMB"));
        uiNotifiers.Add(UINotifierTypes.Oracle, SpritePool.AllocateTextMesh("ORACLE"));
        uiNotifiers.Add(UINotifierTypes.Score, SpritePool.AllocateTextMesh("SCORE"));
        return uiNotifiers;
    }

    /**
    * DORREVIK tiles has 2 types 
    * -flags : FG with number values, in this type we pick 1 (target) and the other tile (ally) has the number target + 1 
    * -items : FG with number named values, in this type we pick 2 of the same tiles
    * @return this gets an array of tiles 
    * */
    public DORREVIKTile[] SelectRandomPairs(int numberOfPairs)
    {
        List<DORREVIKTile> randomList = new List<DORREVIKTile>();
        string[] remainingList = GetRemainingTileNameList();
        //based on the remaining tiles name that are not yet cleared, we'll select the requested number of pairs
        //e.g. say we want 2 pairs, and we get baseball, wolf, soccer, balls, so we'll be getting 4 tiles
        string[] selectedList = remainingList.SelectRandom<string>(numberOfPairs);
        foreach (string selected in selectedList)
        {
            int pairsFound = 0;
            for (int i = 0; i < tileList.Count; i++)
            {
                // An inactive game object means the tile is already cleared, so it is skipped.
                if (tileList[i].tGameObject.activeSelf == true && tileList[i].tileFG.name.Equals(selected))
                {
                    randomList.Add(tileList[i]);
                    pairsFound++;
                    if (pairsFound == 2)//2 is all it needs so breaking loop. continue to the next sprite name
                    {
                        break;
                    }
                }
            }
        }
        return randomList.ToArray();
    }

    /**
    * DORREVIK tiles has 2 types 
    * -flags : FG with number values, in this type we pick 1 (target) and the other tile (ally) has the number target + 1 
    * -items : FG with number named values, in this type we pick 2 of the same tiles
    * @return this gets an array of tiles 
    * */
    public DORREVIKTile[] SelectRandomFlags(int numberOfPairs)
    {
        List<DORREVIKTile> randomList = new List<DORREVIKTile>();
        string[] remainingList = GetRemainingFlagNameList();
        string[] selectedList = remainingList.SelectRandom<string>(numberOfPairs);
        foreach (string selected in selectedList)
        {
            // Safe to parse because GetRemainingFlagNameList only returns names that parsed as
            // integers.
            int selectedValue = int.Parse(selected);
            // Unlike SelectRandomPairs there is no cap here, so every active tile numbered n or n
            // + 1 is added.
            for (int i = 0; i < tileList.Count; i++)
            {
                int number = 0;
                if (tileList[i].tGameObject.activeSelf == true && int.TryParse(tileList[i].tileFG.name, out number))
                {
                    // For a selected 3, tiles named 3 and 4 are both taken.
                    if (number == selectedValue || number == (selectedValue + 1))
                    {
                        randomList.Add(tileList[i]);
                    }
                }
            }
        }
        return randomList.ToArray();
    }

    /**
    * @return array of tile names that are not yet cleared
    * */
    private string[] GetRemainingTileNameList()
    {
        List<string> nameList = new List<string>();
        for (int i = 0; i < tileList.Count; i++)
        {
            string name = tileList[i].tileFG.name;
            bool active = tileList[i].tGameObject.activeSelf;
            if (active == true && !nameList.Contains(name))
            {
                nameList.Add(name);
            }
        }
        return nameList.ToArray();
    }

    /**
     * @return array of odd numbered flag names that are not yet cleared
     * */
    private string[] GetRemainingFlagNameList()
    {
        List<string> nameList = new List<string>();
        for (int i = 0; i < tileList.Count; i++)
        {
            string name = tileList[i].tileFG.name;
            bool active = tileList[i].tGameObject.activeSelf;
            int number = -1;
            // Only odd numbers start a pair; negative odd numbers fail here because C# % keeps the
            // sign, for example -3 % 2 is -1.
            if (int.TryParse(name, out number) && (number % 2) == 1 && active == true && !nameList.Contains(name))
            {
                nameList.Add(name);
            }
        }
        return nameList.ToArray();
    }

    /**
     * Adds a flying object to list
     * @type - specifies the type of the object which will then select the right reward
     * @unknownFlyingObject - sprite of the object to be flying which may come from timebar, uiSprites or tilefg
     * */
    public void AddFlyingObject(UISpriteTypes type, tk2dSprite unknownFlyingObject)
    {
        FlyingObjects.Add(new KeyValuePair<UISpriteTypes, tk2dSprite>(type, unknownFlyingObject));
    }

    /**
     * Removes a flying object from the list
     * @unknownFlyingObject- sprite of the object to be flying which may come from timebar, uiSprites or tilefg
     * */
    public void RemoveFlyingObject(tk2dSprite unknownFlyingObject)
    {
        foreach (KeyValuePair<UISpriteTypes, tk2dSprite> flyingObject in FlyingObjects)
        {
            if (unknownFlyingObject.gameObject.Equals(flyingObject.Value.gameObject))
            {
                // Removing the item while iterating the same list is only allowed because the loop
                // breaks right after.
                FlyingObjects.Remove(flyingObject);
                GameObject gameObj = unknownFlyingObject.gameObject;
                // Destroys the sprite component and then its game object; Unity carries out both
                // at the end of the frame.
                MonoBehaviour.Destroy(unknownFlyingObject);
                MonoBehaviour.Destroy(gameObj);
                break;
            }
        }
    }
}
