/*
 * Builds the main menu's five entities, keyed by element type. The dragon comes from SpritePool as
 * an image element. The other four are instantiated from Resources prefabs and paired with a
 * sprite name.
 */
using System.Collections.Generic;
using UnityEngine;

public class MenuData
{
    private Dictionary<MenuElementTypes, MenuEntity> _entities;

    public MenuData()
    {
        _entities = new Dictionary<MenuElementTypes, MenuEntity>();
        // Dictionary.Add throws on a repeated key, so each element type may appear only once here.
        _entities.Add(MenuElementTypes.Dragon, new MenuEntity("PU_MainMenu_Dragon", SpritePool.AllocateMenuElement("PU_MainMenu_Dragon"), MenuElement.Image));
        _entities.Add(MenuElementTypes.Settings, new MenuEntity("icon_settings", (GameObject)GameObject.Instantiate(Resources.Load("icon_settings")), "icon_settings"));
        _entities.Add(MenuElementTypes.Facebook, new MenuEntity("icon_facebook", (GameObject)GameObject.Instantiate(Resources.Load("icon_facebook")), "icon_facebook"));
        _entities.Add(MenuElementTypes.Adventure, new MenuEntity("Adventure", (GameObject)GameObject.Instantiate(Resources.Load("Adventure")), "PU_MainMenu_ButtonA"));
        _entities.Add(MenuElementTypes.FreeMode, new MenuEntity("FreeMode", (GameObject)GameObject.Instantiate(Resources.Load("FreeMode")), "PU_MainMenu_ButtonB"));
    }

    //Getters
    public Dictionary<MenuElementTypes, MenuEntity> entities
    {
        get { return _entities; }
    }
}
