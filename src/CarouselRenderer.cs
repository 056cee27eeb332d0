/*
 * Builds and drives the rotating theme menu. Awake clears the sprite pools, creates free-mode
 * settings and derives a layout resolution from the camera. It then places the background,
 * buttons, theme sprites and their tick, score and percent labels, and sets the sprites on a
 * circle. Each frame, Update turns the horizontal swipe speed from CarouselController into a
 * rotation of the parent object around the vertical axis. It updates the selected index and shows
 * that index's description. While the player is not touching, the angle eases back to the selected
 * sprite, and CarouselLogic reads that index through GetTarget.
 */
using UnityEngine;
using Scripts.Snippets;

/// <summary>
/// Menu item handling.
/// </summary>
public class CarouselRenderer : MonoBehaviour {
    /// <summary>
    /// Sets the number of theme sprites. Index i is used as a sprite id in spriteCollection and as
    /// an index into the free-mode arrays and descriptionTexts, so each of these needs at least
    /// this many entries.
    /// </summary>
    public const int elementCount = 3;

    /// <summary>
    /// Degrees of rotation per unit of swipe speed each frame. For example, an input of 50 turns
    /// the carousel 5 degrees.
    /// </summary>
    private const float rotateSpeed = 0.1f;
    private const float rotateTreshold = 0;

    #region Variables   
    
    private tk2dSprite carouselBackground;
    public tk2dSpriteCollectionData spriteCollection;
    
    public CarouselController carouselController;

    public float radius;
    private tk2dSprite[] sprites;
    private tk2dSprite[] dones;
    private float[] spriteAngles;

    private Vector2 realResolution;
    public tk2dCamera mainCamera;

    private GameObject carouselParent;
    /// <summary>
    /// Clamps the swipe input so that, with rotateSpeed 0.1, dragging turns the carousel at most 8
    /// degrees per frame.
    /// </summary>
    private float maxSpeed = 80;
    /// <summary>
    /// Rotation in degrees that is applied to carouselParent around Y.
    /// </summary>
    private float currentAngle;
    
    public string[] descriptionTexts;
    public tk2dTextMesh description;
    public tk2dSprite playButton;
    public tk2dSprite backButton;

    /// <summary>
    /// Index of the selected theme, always wrapped into 0..elementCount-1 by CalculateTarget.
    /// </summary>
    private int target;
    /// <summary>
    /// Angular spacing between sprites: 360 / 3 = 120 degrees.
    /// </summary>
    private float baseAngle;
    /// <summary>
    /// Fraction of a slot near either edge where releasing the drag steps the target by one instead
    /// of taking the nearest slot.
    /// </summary>
    private float touchMargin = 0.4f;
    /// <summary>
    /// Rate for easing the angle toward the selected sprite after release.
    /// </summary>
    private float insideDamping = 3f;
    #endregion
    #region GameObject Life Cycle

    /// <summary>
    /// The order of these calls matters. realResolution must be set before DeployGUI reads it, and
    /// CreateSprites must run before CreateCarousel, which positions the sprites array.
    /// CreateFreeModeGameSettings also runs before CreateSprites, which reads
    /// GameSession.freeModeProperties.
    /// </summary>
    void Awake(){
        SpritePool.ClearMenuMemory();
        SpritePool.ClearInGameMemory();
        GameSession.CreateFreeModeGameSettings();
        this.realResolution = CalculateRealResolution();
        this.SetCarouselBackground((int)realResolution.x, (int)realResolution.y);
        this.DeployGUI((int)realResolution.x, (int)realResolution.y);
        this.CreateSprites((int)realResolution.x, (int)realResolution.y);
        this.CreateCarousel((int)realResolution.x, (int)realResolution.y);
    }

    private void SetCarouselBackground(int screenWidth, int screenHeight){
        carouselBackground = SpritePool.AllocateCarouselBackground();
        carouselBackground.gameObject.transform.parent = transform;
        Vector2 currentSpriteSize = carouselBackground.GetBounds().size;
        // Stretches the background to fill the layout size. For example, a 480x270 sprite on a
        // 960x540 layout gets scale 2 by 2.01, and the extra 0.01 on y covers rounding at the
        // edges.
        carouselBackground.transform.localScale = new Vector3(screenWidth / (currentSpriteSize.x), screenHeight / (currentSpriteSize.y) + 0.01f);
        // Pushes the background 500 units along +z, away from the carousel items.
        carouselBackground.transform.position += 500 * Vector3.forward;
    }

    /// <summary>
    /// Distributes sprites to their right places.
    /// </summary>
    private void DeployGUI(int screenWidth, int screenHeight){
        int realScreenArea = screenWidth * screenHeight;
        int baseScreenArea = GameConfig.baseScrenHeight * GameConfig.baseScrenWidth;
        // Scales the UI by the square root of the area ratio. If the real area is four times the
        // base area, the factor is 2.
        float widthRatio = Mathf.Sqrt((float)realScreenArea / (float)baseScreenArea);
        
        playButton.transform.position = Vector3.down * realResolution.y * 0.30f;
        playButton.transform.localScale = new Vector3(widthRatio, widthRatio, 1f);

        Vector3 backButtonPosizion = backButton.transform.position;
        // Uses the sprite's bounds multiplied by the same widthRatio that is applied as its scale
        // below, so the anchoring uses the on-screen size.
        Vector3 spriteSize = backButton.CurrentSprite.GetBounds().size * widthRatio;
        // Anchors the button, by its scaled size, to the bottom-left corner. This assumes the view
        // spans -width/2 to width/2 around the origin.
        backButtonPosizion.x = -screenWidth * 0.5f + spriteSize.x *0.5f;
        backButtonPosizion.y = -screenHeight * 0.5f + spriteSize.y *0.5f;
        backButton.transform.position = backButtonPosizion;
        backButton.transform.localScale = new Vector3(widthRatio, widthRatio, 1f);

        
        // Puts the description 12.5% of the height below centre, above the play button at 30%.
        description.transform.position = Vector3.down * realResolution.y * 0.125f;
    }
    /// <summary>
    /// Calculates real resolution according to aspect ratio.
    /// </summary>
    /// <returns>The real resolution.</returns>
    private Vector2 CalculateRealResolution(){
        Vector2 realScreenResolution = new Vector2(Screen.width, Screen.height);
        Vector2 returnResolution = this.mainCamera.NativeResolution;
        // Keeps the camera's native width and derives the height from the screen's aspect ratio.
        // For a native width of 960 on a 1080x1920 screen, the height is 960 / 1080 * 1920 ≈
        // 1706.7.
        returnResolution.y = returnResolution.x / realScreenResolution.x * realScreenResolution.y;
        return returnResolution;
    }
    /// <summary>
    /// Creates menu sprites.
    /// </summary>
    private void CreateSprites(int screenWidth, int screenHeight){
        // Single parent for all theme sprites; RotateCarousel turns this object to spin the whole
        // set.
        carouselParent = new GameObject();
        carouselParent.name = "Carousel";
        carouselParent.transform.parent = transform;
        int realScreenArea = screenWidth * screenHeight;
        int baseScreenArea = GameConfig.baseScrenHeight * GameConfig.baseScrenWidth;
        float widthRatio = Mathf.Sqrt((float)realScreenArea / (float)baseScreenArea);
        sprites = new tk2dSprite[elementCount];
        dones = new tk2dSprite[elementCount];
        for (int i = 0; i < sprites.Length; i++) {
            GameObject themeGameObject = new GameObject();
            themeGameObject.name = i.ToString();
            themeGameObject.transform.parent = carouselParent.transform;

            // Convert base size to real size
            themeGameObject.transform.localScale = Vector3.one * widthRatio * 0.65f;

            sprites[i] = themeGameObject.AddComponent<tk2dSprite>();
            // Sprite ids 0..elementCount-1 in the collection are used as the theme images.
            sprites[i].SetSprite(spriteCollection, i);


            //Add fat tick
            GameObject doneGameObject = new GameObject();
            doneGameObject.name = "Done";
            doneGameObject.transform.parent = themeGameObject.transform;
            // This scale is relative to the parent, which is already scaled by widthRatio*0.65, so
            // the tick ends up at widthRatio² * 0.975.
            doneGameObject.transform.localScale = Vector3.one * widthRatio * 1.5f;

            // Offsets the tick by 45% of the sprite's bounds toward its upper-right, and moves it
            // one unit back so it sits in front of the image.
            doneGameObject.transform.localPosition = sprites[i].GetBounds().size * 0.45f + Vector3.back;
            dones[i] = doneGameObject.AddComponent<tk2dSprite>();
            dones[i].SetSprite(spriteCollection, "done");
            // Shows the tick only for themes marked done.
            doneGameObject.SetActive(GameSession.freeModeProperties.dones[i]);

            //Add level score
            tk2dTextMesh levelScore = SpritePool.AllocateTextMesh(GameSession.GetFreeScore(i).ToString(), Scripts.Utilities.GameFont.Yellow); 
            levelScore.transform.parent = themeGameObject.transform;
            levelScore.transform.localPosition = Vector3.down * sprites[i].GetBounds().size.y * 0.40f + Vector3.back;
            levelScore.transform.localScale = Vector3.one * widthRatio;

            //Add level percent
            int percentToCompleteTheme = GameSession.freeModeProperties.maxOpenedLevel[i];
            int realPercent;
            if(GameSession.freeModeProperties.dones[i] && percentToCompleteTheme == 0)
                realPercent = 100;
            else
                realPercent = (100 * percentToCompleteTheme) / GameSession.freeModeProperties.numberOfLevelsInThemes[i];
            
            tk2dTextMesh levelPercent = SpritePool.AllocateTextMesh(realPercent.ToString()+"%", Scripts.Utilities.GameFont.Yellow); 
            levelPercent.transform.parent = themeGameObject.transform;
            levelPercent.transform.localPosition = Vector3.down * sprites[i].GetBounds().size.y * 0.34f + Vector3.back;
            levelPercent.transform.localScale = Vector3.one * widthRatio;
            

        }
    }
    /// <summary>
    /// Creates the spinning carousel.
    /// </summary>
    private void CreateCarousel(int screenWidth, int screenHeight){
        // Radius is 80% of the layout width, for example 768 for a width of 960.
        radius = realResolution.x * 0.8f;
        spriteAngles = new float[sprites.Length];
        baseAngle = 360.0f / sprites.Length;
        for (int i = 0; i < sprites.Length; i++) {

            // Stores each sprite's home angle (0, 120, 240), which is the angle the carousel eases
            // to once that sprite is selected.
            spriteAngles[i] = baseAngle * i;
            Vector3 carouselPositionTemp = Vector3.zero;
            // Places sprite i on a horizontal circle. Sprite 0 sits at (0, h, -radius), and sprite
            // 1 at (radius*0.866, h, radius*0.5), where h is 20% of the height.
            carouselPositionTemp.x = radius * Mathf.Sin(Mathf.Deg2Rad * baseAngle * i);
            carouselPositionTemp.y = screenHeight * 0.20f;
            carouselPositionTemp.z = -radius * Mathf.Cos(Mathf.Deg2Rad * baseAngle * i);
            sprites[i].transform.localPosition = carouselPositionTemp;
        }
    }
    /// <summary>
    /// Update this instance.
    /// </summary>
    private void Update() {

        float rotationAngle = CalculateRotationAngle();
        RotateCarousel(rotationAngle);
        CalculateTarget();
        // Turns literal backslash-n pairs in the configured text into line breaks.
        description.text = descriptionTexts[target].Replace("\\n","\n");

    }
    /// <summary>
    /// Calculates the rotation angle.
    /// </summary>
    /// <returns>The rotation angle.</returns>
    private float CalculateRotationAngle() {
        if (this.carouselController.isTouching) {
            float angleInput = this.carouselController.input.x;
            // Caps the magnitude at maxSpeed but keeps its sign. For example, an input of -120
            // becomes -80, a turn of -8 degrees.
            if (Mathf.Abs(angleInput) > this.maxSpeed) {
                angleInput = Mathf.Sign(this.carouselController.input.x) * this.maxSpeed;
            }
            this.currentAngle += angleInput * rotateSpeed;
            this.currentAngle = Snippets.LimitAngle(this.currentAngle);
            return this.currentAngle;
        }

        // After release, LerpAngle eases along the shorter way around the circle toward the
        // selected sprite's angle. At 60 fps it covers about 5% of the remaining gap per frame.
        this.currentAngle = Mathf.LerpAngle(this.currentAngle, this.spriteAngles[target], Time.deltaTime * insideDamping);
        return this.currentAngle;

    }
    /// <summary>
    /// Implements Rotate Operation
    /// </summary>
    /// <param name="angle">Angle.</param>
    private void RotateCarousel(float angle) {
        this.carouselParent.transform.localRotation = Quaternion.Euler(Vector3.up * angle);
        foreach (tk2dSprite sprite in sprites) {
            // Resets each sprite's world rotation so the images keep facing forward while the
            // parent turns.
            sprite.gameObject.transform.rotation = Quaternion.Euler(Vector3.zero);
        }
    }
    /// <summary>
    /// Calculates the target.
    /// </summary>
    private void CalculateTargetOld() {

        float targetAngle = Snippets.LimitAngle(this.currentAngle + this.baseAngle * 0.50f);
        
        
        float targetRatio = targetAngle / this.baseAngle;
        

        int targetFloor = Mathf.FloorToInt(targetRatio);
        target = targetFloor;
        if (target < 0) {
            target += this.sprites.Length;
        }
        target = target % this.sprites.Length;
    }
    /// <summary>
    /// Calculates the target.
    /// corrected version.
    /// </summary>
    private void CalculateTarget() {
        // The target changes only while dragging. After release it stays fixed, and
        // CalculateRotationAngle eases toward it.
        if (this.carouselController.isTouching) {
            // Adding half a slot makes the floor pick the nearest slot. For example, an angle of
            // 50 gives 170/120 = 1.42, so slot 1, and an angle of 10 gives 70/120 = 0.58, so slot
            // 0.
            float targetAngle = Snippets.LimitAngle(this.currentAngle + this.baseAngle * 0.50f);
            
           
            float targetRatio = targetAngle / this.baseAngle;
            

            int targetFloor = Mathf.FloorToInt(targetRatio);
            bool mouseUp;
            if (Application.isEditor) {
                mouseUp = Input.GetMouseButtonUp(0);   
            }else {
                mouseUp = (Input.touches[0].phase == TouchPhase.Ended);
            }
            // On the release frame, a fractional part below 0.4 or above 0.6 steps the previously
            // stored target down or up by one, rather than using targetFloor. For example, a
            // fraction of 0.3 moves the target from 1 to 0.
            if (mouseUp){
                float delta = targetRatio - targetFloor;
                if (delta < this.touchMargin) {
                    this.target--;
                } else if(delta > 1 - this.touchMargin){
                    this.target++;
                }else{
                    this.target = targetFloor;
                }
            }else{
                this.target = targetFloor;
            }
            // Wraps the index into range, so -1 becomes 2 and 3 becomes 0.
            if (this.target < 0) {
                this.target += this.sprites.Length;
            }
            this.target = this.target % this.sprites.Length;
        }
    }
    /// <summary>
    /// Returns displayed item index
    /// </summary>
    /// <returns>The target.</returns>
    public int GetTarget() {
        // CarouselLogic reads this index to choose the theme whose settings are built before
        // loading the game level.
        return this.target;
    }
    #endregion
}
