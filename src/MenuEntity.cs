/*
 * Wraps one menu item: its name, GameObject, sprite, optional button, element kind and a settable
 * target position. One constructor takes a prefab object, finds its first child sprite and adds a
 * button through SpritePool. The other wraps an existing sprite and creates no button.
 */
using UnityEngine;

public class MenuEntity {
    /// <summary>
    /// Both public constructors chain here first, so these fields start cleared.
    /// </summary>
    private MenuEntity() {
        _mGameObject = null;
        _sprite = null;
        _targetPosition = Vector3.zero;
    }

    /// <summary>
    /// Creates a menu entity with a button.
    /// </summary>
    /// <param name="newName">New name.</param>
    /// <param name="newObject">New game object.</param>
    /// <param name="spriteSource">Sprite source of the button.</param>
    public MenuEntity(string newName, GameObject newObject, string spriteSource): this() {
      
        _name = newName;
        _mGameObject = newObject;
        // Uses the name property, which reads the _name assigned on the line above, so these two
        // lines must stay in this order.
        _mGameObject.name = name;
        _element = MenuElement.ButtonPrefab;

        // The object or one of its children must carry a tk2dSprite; otherwise _sprite is null and
        // the next line throws.
        _sprite = mGameObject.GetComponentInChildren<tk2dSprite>();

        _button = SpritePool.AddMenuButton(_sprite.gameObject, spriteSource);   
    } 

    public MenuEntity(string newName, tk2dSprite newSprite, MenuElement newElement): this() {
        _name = newName;
        _sprite = newSprite;
        _mGameObject = newSprite.gameObject;
        _mGameObject.name = name;
        _element = newElement;
    }

    private string _name;
    private GameObject _mGameObject;
    private tk2dSprite _sprite;
    private tk2dButton _button;
    private MenuElement _element;
    private Vector3 _targetPosition;   
    
    public string name { get { return _name; } }
    public GameObject mGameObject { get { return _mGameObject; } }
    public tk2dSprite sprite { get { return _sprite; } }
    public tk2dButton button { get { return _button; } }
    public MenuElement element { get { return _element; } }
    public Vector3 targetPosition { get{ return _targetPosition; } set {_targetPosition = value;} }
}
