// Stand-in for 2D Toolkit's button: gives its object a collider so taps find it, and while the mouse presses it
// shows the down/pressed sprite and grows to targetScale, going back to the up sprite and its scale on release.
using UnityEngine;

public class tk2dButton : MonoBehaviour
{
    public Camera viewCamera;
    public string buttonDownSprite;
    public string buttonUpSprite;
    public string buttonPressedSprite;
    public float targetScale = 1.1f;

    // The sprite names as of the last UpdateSpriteIds; later changes to the fields wait for the next call.
    string downName, upName, pressedName;
    bool pressed;
    Vector3 restScale;

    void Start()
    {
        if (GetComponent<BoxCollider>() == null)
            gameObject.AddComponent<BoxCollider>();
        UpdateSpriteIds();
    }

    public void UpdateSpriteIds()
    {
        downName = buttonDownSprite;
        upName = buttonUpSprite;
        pressedName = buttonPressedSprite;
    }

    void Update()
    {
        if (!pressed && Input.GetMouseButtonDown(0) && UnderMouse())
        {
            pressed = true;
            restScale = transform.localScale;
            transform.localScale = new Vector3(restScale.x * targetScale, restScale.y * targetScale, restScale.z);
            Show(downName);
        }
        else if (pressed && Input.GetMouseButton(0))
        {
            Show(pressedName);
        }
        if (pressed && Input.GetMouseButtonUp(0))
            Release();
    }

    void OnDisable()
    {
        if (pressed)
            Release();
    }

    void Release()
    {
        pressed = false;
        transform.localScale = restScale;
        Show(upName);
    }

    bool UnderMouse()
    {
        Camera cam = viewCamera != null ? viewCamera : Camera.main;
        if (cam == null)
            return false;
        RaycastHit hit;
        return Physics.Raycast(cam.ScreenToWorldPoint(Input.mousePosition), Vector3.forward, out hit)
            && hit.collider.gameObject == gameObject;
    }

    // Shows the sprite of that name from the sprite's own collection; a name it lacks changes nothing.
    void Show(string spriteName)
    {
        tk2dBaseSprite sprite = GetComponent<tk2dBaseSprite>();
        if (sprite == null || sprite.Collection == null || spriteName == null)
            return;
        int id = sprite.Collection.GetSpriteIdByName(spriteName);
        if (id >= 0 && id != sprite.spriteId)
            sprite.SetSprite(sprite.Collection, id);
    }
}
