/*
 * Loads XML text assets from Unity Resources, parses them with XMLParser and turns them into game
 * data: per-level scene properties, localized teasing lines, dialog layouts, the world map and
 * stories. Each public method loads and parses its own file on every call, and reaches into the
 * tree with "name>index>child" path strings passed to GetNode and GetNodeList.
 * CreateSceneDataFromXML and GetCoinForUnlock pick the same level file from
 * GameSession.isFreeMode() and the theme index. The dialog, world and story builders allocate
 * sprites and text meshes from SpritePool or instantiate prefabs as they read, so each call
 * creates new scene objects.
 */
using System;
using System.Collections.Generic;
using Scripts.Utilities;
using Scripts.Utilities.Language;
using UnityEngine;
using Scripts.DataLayer.Dialog;
using Scripts.Config;
using Scripts.Snippets;
using Scripts.Strings;
using Scripts.Utilities.Teasing;

public static class XMLReader
{
    /// <summary>
    /// Free-mode theme names. In free mode a theme index selects one of these, and the name is used
    /// as both folder and file name, e.g. index 1 gives "Levels/Flags/Flags". The array length also
    /// sets how many themes GetFreeModeNumberOfLevelsInThemes counts.
    /// </summary>
    private static string[] freemodeLocation = new string[]{
        "ColoursForKids", "Flags", "Abstract"
    };

    /// <summary>
    /// Splits formation attribute values, e.g. "3:4" becomes the two parts "3" and "4".
    /// </summary>
    private static char[] formationSeperator = new char[]{ ':' };

	/// <summary>
	/// Builds SceneData for one level: the theme's consecutive-coin coefficients, then one int
	/// array per attribute in EnumUtil.AttributeKeyList read from the chosen level element, plus
	/// freshly built gameplay dialogs. levelIndex is a zero-based index into the level elements of
	/// the theme file.
	/// </summary>
	public static SceneData CreateSceneDataFromXML (int themeIndex, int levelIndex)
	{
		string fileName;

	    // Outside free mode the theme index is written into both folder and file name, e.g. theme
	    // 2 gives "Levels/Theme2/Theme2".
	    if (GameSession.isFreeMode())
	    {
            fileName = "Levels/" + freemodeLocation[themeIndex] + "/" + freemodeLocation[themeIndex];
	    }
	    else
	    {
            fileName = "Levels/Theme" + themeIndex + "/Theme" + themeIndex;
	    }
									

		TextAsset textAsset = (TextAsset) Resources.Load (fileName, typeof(TextAsset)); 

		XMLParser xmlParser = new XMLParser ();
		XMLNode xmlNode = xmlParser.Parse (textAsset.text);
		// "theme>0" takes the first theme element; levels are the level children of its first
		// levels element.
		XMLNode themeNode = xmlNode.GetNode ("theme>0");
		XMLNodeList levelList = xmlNode.GetNodeList ("theme>0>levels>0>level");
		XMLNode levelNode = (XMLNode) levelList [levelIndex];

		// Every attribute maps to an int array; single-valued attributes get a one-element array,
		// so readers take element 0.
		Dictionary<SceneAttributes, int[]> sceneProperties = new Dictionary<SceneAttributes, int[]> ();
		string value = null;
		int i = 1;
		var list = new List<int>();

		// Reads @coinsmatch1, @coinsmatch2, and so on; the i++ here makes the loop start at 2.
		// Reading stops at the first number whose GetValue returns null, so a gap ends the list.
		// E.g. coinsmatch1="5", coinsmatch2="10" and no coinsmatch3 give {5, 10}; no coinsmatch1
		// gives an empty array.
		value = themeNode.GetValue ("@coinsmatch" + i++);
		while (value != null) {
		    list.Add(int.Parse(value));
            value = themeNode.GetValue("@coinsmatch" + i);
		    i++;
		};

        sceneProperties.Add(SceneAttributes.consecutiveCoinCoeff,list.ToArray());

	    // Each entry pairs a SceneAttributes key with the attribute name to read on the level
	    // node; every value goes through int.Parse, so it must be an integer.
	    foreach (KeyValuePair<SceneAttributes, string> t in EnumUtil.AttributeKeyList)
	    {
	        int[] toInsert;
	        if (t.Key == SceneAttributes.formation)
	        {
	            // A formation value must be colon-separated integers with no empty parts, since
	            // each part is parsed on its own, e.g. "2:3:4" gives {2, 3, 4}.
	            string[] split = levelNode.GetValue(t.Value).Split(formationSeperator);
	            toInsert = new int[split.Length];

                for (int j = 0; j < split.Length; j++)
	            {
	                toInsert[j] = int.Parse(split[j]);
	            }
	        }
	        else
	        {
                toInsert = new int[1];
                toInsert[0] = int.Parse(levelNode.GetValue(t.Value));
	        }
            // Dictionary.Add throws on a repeated key, so AttributeKeyList must not repeat a key
            // or include consecutiveCoinCoeff, which was added above.
            sceneProperties.Add(t.Key, toInsert);
	    }

		// The dialog file is parsed again here, and new dialog sprites and text meshes are
		// allocated for every scene built.
		List<DialogData> gamePlayDialog = CreateDialogsFromXML (AppConfig.GamePlayDialogs);

		return new SceneData (sceneProperties, gamePlayDialog);
	}

    public static Dictionary<TeasingType, List<string>> CreateTeasingsFromXML()
    {
        string language = LanguageSupport.GetResourcesLanguageFolderName(Application.systemLanguage);
        string fileName = "Strings/" + language + "/Teasing";
        TextAsset textAsset = (TextAsset)Resources.Load(fileName, typeof(TextAsset));
        if (textAsset == null)
        {
            return null;
        }

        Dictionary<TeasingType,List<string>> teasings = new Dictionary<TeasingType, List<string>>();
        XMLParser xmlParser = new XMLParser();
        XMLNode xmlNode = xmlParser.Parse(textAsset.text);

        XMLNodeList teasingNodeList = xmlNode.GetNodeList("Teasings>0>Dialog");
        foreach (XMLNode node in teasingNodeList)
        {
            string type =node.GetValue("@type");
            List<string> teasingList = new List<string>();
            XMLNodeList teasingNodes = node.GetNodeList("Teasing");
            foreach (XMLNode teasingNode in teasingNodes)
            {
                teasingList.Add(teasingNode.GetValue("@text"));   
            }
            teasings.Add(EnumUtil.TeasingTypesHash[type],teasingList);
        }
        return teasings;
    }

    public static List<DialogData> CreateDialogsFromXML(List<DialogType> dialogsToCreate)
    {
        const string fileName = "Dialogs/Dialog";
        TextAsset textAsset = (TextAsset)Resources.Load(fileName, typeof(TextAsset));
        XMLParser xmlParser = new XMLParser();
        XMLNode xmlNode = xmlParser.Parse(textAsset.text);
        XMLNodeList dialogsList = xmlNode.GetNodeList("Dialogs>0>Dialog");
        List<DialogData> dialogs = new List<DialogData>();
        for (int i = 0; i < dialogsList.Count; i++)
        {
            string name = ((XMLNode)dialogsList[i]).GetValue("@name");
            if (!dialogsToCreate.Contains(EnumUtil.DialogTypesHash[name]))
            {
                continue;
            }

            // Starts at 99 so the lowest @order among all children wins, e.g. orders 3, 1 and 5
            // give 1. A dialog with no children, or with every order at 99 or more, reports 99.
            int minOrder = 99;
            Dictionary<DialogElement, List<DialogEntityBuilder>> nodeMapping = new Dictionary<DialogElement, List<DialogEntityBuilder>>();
            foreach (KeyValuePair<DialogElement, string> t in EnumUtil.DialogElementsKeyList)
            {
                XMLNodeList elementNodes = ((XMLNode) dialogsList[i]).GetNodeList(t.Value);
                
                // When GetNodeList gives null for a kind, that kind gets no key in nodeMapping at
                // all rather than an empty list.
                if (elementNodes != null)
                {
                    nodeMapping[t.Key] = new List<DialogEntityBuilder>();
                    foreach (XMLNode node in elementNodes)
                    {
                        string childElementName = node.GetValue("@name");
                        Vector3 position = Snippets.StringToVector3(node.GetValue("@position"));
                        // Every child needs an integer @order; Int32.Parse throws on anything
                        // else.
                        int order = Int32.Parse(node.GetValue("@order"));
                        minOrder = Mathf.Min(minOrder, order);
                        string parent = node.GetValue("@parent");
                        switch (t.Key)
                        {
                            case DialogElement.Text:
                                // The font stays Standard when @type is absent or not a key of
                                // GameFontKeyList.
                                GameFont gameFont = GameFont.Standard;
                                if(node.ContainsKey("@type")){
                                    string type = node.GetValue("@type");
                                    if(EnumUtil.GameFontKeyList.ContainsKey(type)){
                                        gameFont = EnumUtil.GameFontKeyList[type];
                                    }
                                }
                                bool isLeftAligned = false;
                                if(node.ContainsKey("@is_left_aligned")){
                                    string aligned = node.GetValue("@is_left_aligned");
                                    // Only the exact, case-sensitive value "yes" turns alignment
                                    // on; any other value leaves it off.
                                    if(aligned.Equals("yes")){
                                        isLeftAligned = true;
                                    }
                                }

                                bool isRightAligned = false;
                                if(node.ContainsKey("@is_right_aligned")){
                                    string aligned = node.GetValue("@is_right_aligned");
                                    if(aligned.Equals("yes")){
                                        isRightAligned = true;
                                    }
                                }
                                // @content is a key looked up through ButtonStrings, not the text
                                // that is shown.
                                string text = ButtonStrings.GetInstance().GetTextByName(node.GetValue("@content"));
                                tk2dTextMesh textMesh = SpritePool.AllocateTextMesh((text),gameFont);
                                // Left alignment wins when both flags are set; with neither, the
                                // mesh keeps its default anchor.
                                if(isLeftAligned){
                                    textMesh.anchor = TextAnchor.MiddleLeft;
                                }
                                else if(isRightAligned){
                                    textMesh.anchor = TextAnchor.MiddleRight;
                                }
                                Vector3 size = Snippets.StringToVector3(node.GetValue("@size"));
                                // Text is the only kind whose scale comes from @size; images and
                                // buttons pass Vector3.zero. The text type comes from the element
                                // name through GetTextTypeByName.
                                DialogEntityBuilder dialogText = new DialogEntityBuilder().WithType(t.Key)
                                    .WithName(childElementName).WithTextMesh(textMesh).WithGameObject(textMesh.gameObject).WithTextType(GetTextTypeByName(childElementName)).WithPosition(position)
                                    .WithScale(size).WithOrder(order).WithParent(parent);
                                nodeMapping[t.Key].Add(dialogText);
                                break;
                            case DialogElement.Image:
                                tk2dSprite imageSprite = SpritePool.AllocateDialogSprite(node.GetValue("@src"));
                                DialogEntityBuilder dialogImage = new DialogEntityBuilder().WithType(t.Key)
                                    .WithName(childElementName).WithImage(imageSprite)
                                    .WithGameObject(imageSprite.gameObject).WithPosition(position)
                                    .WithScale(Vector3.zero).WithParent(parent).WithOrder(order);
                                nodeMapping[t.Key].Add(dialogImage);
                                break;
                            case DialogElement.Button:
                                tk2dButton button = SpritePool.AllocateDialogButton(node.GetValue("@src"));
                                // The button's own tk2dSprite is taken from the same GameObject,
                                // so the builder holds both the button and its image.
                                tk2dSprite buttonSprite = button.gameObject.GetComponent<tk2dSprite>();
                                DialogEntityBuilder dialogButton = new DialogEntityBuilder().WithType(t.Key)
                                    .WithName(childElementName).WithButton(button)
                                    .WithGameObject(button.gameObject).WithImage(buttonSprite).WithButtonType(GetButtonTypeByName(childElementName))
                                    .WithPosition(position).WithScale(Vector3.zero).WithParent(parent).WithOrder(order);
                                nodeMapping[t.Key].Add(dialogButton);
                                break;
                        }
                    }                    
                }
            }
            // The same name lookup as the filter above, now kept on the DialogData with the name
            // and minOrder.
            DialogType dialogType = EnumUtil.DialogTypesHash[name];
            DialogData data = new DialogData(nodeMapping, name, dialogType, minOrder);
            dialogs.Add(data);            
        }

        return dialogs;
    }

    /// <summary>
    /// Loads every free-mode level file and counts its level elements; entry i of the result
    /// matches freemodeLocation[i].
    /// </summary>
    public static int[] GetFreeModeNumberOfLevelsInThemes()
    {
        int[] numberOfLevelsInThemes = new int[freemodeLocation.Length];

        for (int i = 0; i < numberOfLevelsInThemes.Length; i++)
        {
            string fileName = "Levels/" + freemodeLocation[i] + "/" + freemodeLocation[i];

            TextAsset textAsset = (TextAsset) Resources.Load(fileName, typeof (TextAsset));

            XMLParser xmlParser = new XMLParser();
            XMLNode xmlNode = xmlParser.Parse(textAsset.text);
            XMLNodeList levelList = xmlNode.GetNodeList("theme>0>levels>0>level");
            numberOfLevelsInThemes[i] = levelList.Count;
        }

        return numberOfLevelsInThemes;
    }

    public static int GetCoinForUnlock(int themeIndex)
    {
        string fileName;

        if (GameSession.isFreeMode())
        {
            fileName = "Levels/" + freemodeLocation[themeIndex] + "/" + freemodeLocation[themeIndex];
        }
        else
        {
            fileName = "Levels/Theme" + themeIndex + "/Theme" + themeIndex;
        }

        TextAsset textAsset = (TextAsset)Resources.Load(fileName, typeof(TextAsset));

        XMLParser xmlParser = new XMLParser();
        XMLNode xmlNode = xmlParser.Parse(textAsset.text);
        XMLNode themeNode = xmlNode.GetNode("theme>0");
        return Int32.Parse(themeNode.GetValue("@coinstounlock"));
    }

   /// <summary>
   /// Builds the world map. It first counts levels and images per theme and stores the counts with
   /// GameSession.CreateWorldGameSettings. It then reads GameSession.worldProperties back to size
   /// the rows, so that call must come before the row heights are computed. After that it places
   /// numbered level objects, a star over each level and the theme images.
   /// </summary>
   public static WorldData CreateWorldSceneFromXML()
    {
        string fileName = "World/World";

        TextAsset textAsset = (TextAsset) Resources.Load(fileName, typeof (TextAsset));

        XMLParser xmlParser = new XMLParser();
        XMLNode xmlNode = xmlParser.Parse(textAsset.text);

        XMLNodeList themesList = xmlNode.GetNodeList("World>0>Themes>0>Theme");
        int numberOfThemes = themesList.Count;
        int[] numberOfLevelsInThemes = new int[numberOfThemes];
        int[] numberOfImagesInThemes = new int[numberOfThemes];

        XMLNodeList[] levelNodes = new XMLNodeList[numberOfThemes];
        XMLNodeList[] imageNodes = new XMLNodeList[numberOfThemes];

        for (int i = 0; i < numberOfThemes; i++)
        {
            XMLNodeList levels = ((XMLNode) themesList[i]).GetNodeList("Levels>0>Level");
            levelNodes[i] = levels;
            numberOfLevelsInThemes[i] = levels.Count;
            XMLNodeList images = ((XMLNode) themesList[i]).GetNodeList("Images>0>Image");
            imageNodes[i] = images;
            numberOfImagesInThemes[i] = images.Count;
        }

        GameSession.CreateWorldGameSettings(numberOfThemes,numberOfLevelsInThemes );

        Dictionary<WorldElements, List<GameObject>> nodeMapping = new Dictionary<WorldElements, List<GameObject>>();
        List<GameObject> levelObjects = new List<GameObject>();
        List<GameObject> imageObjects = new List<GameObject>();
        List<GameObject> stars = new List<GameObject>();
        int levelOrder = 0;

        float[] heightTotalByTheme = new float[GameSession.worldProperties.numberOfThemes];
        for (int i = 0; i < heightTotalByTheme.Length; i++)
        {
            // Rows per theme are levels divided by levelPerPage, rounded up, e.g. 10 levels with 4
            // per page give 2 with remainder 2, so 3 rows.
            int rows = GameSession.worldProperties.numberOfLevelsInThemes[i]/GameConfig.levelPerPage;
            if (GameSession.worldProperties.numberOfLevelsInThemes[i]%GameConfig.levelPerPage != 0)
            {
                rows++;
            }
            heightTotalByTheme[i] = rows;

        }


        for (int i = 0; i < numberOfThemes; i++)
        {
            // A theme's vertical offset is the sum of the row counts of all earlier themes, so
            // themes stack upward. E.g. row counts {3, 2, 4} put theme 2 at 5 units up, while
            // theme 0 stays at 0.
            float height = 0f;
            for (int j = 0; j < i; j++)
            {
                height += heightTotalByTheme[j];
            }
            for (int j = 0; j < numberOfLevelsInThemes[i]; j++)
            {
                // levelOrder runs across all themes, so labels are global and start at 1: a first
                // theme with 3 levels shows 1 to 3, and the next theme starts at 4. Star names use
                // the zero-based value, so "Star0" sits on level "1".
                XMLNode node = (XMLNode) levelNodes[i][j];
                GameObject levelObject = (GameObject) UnityEngine.Object.Instantiate((GameObject) Resources.Load("LevelObject"));
                Vector3 position = Snippets.StringToVector3(node.GetValue("@position"))  + height*Vector3.up;
                levelObject.transform.position = position;
                levelObject.GetComponentInChildren<tk2dTextMesh>().text = (levelOrder+1).ToString();
                levelObject.name = (levelOrder+1).ToString();
                levelObjects.Add(levelObject);
                GameObject star = (GameObject) UnityEngine.Object.Instantiate((GameObject) Resources.Load("Stars"));
                star.name = "Star" + levelOrder;
                // The star is placed 0.06 units above its level object.
                star.transform.position = position + 0.06f*Vector3.up;
                stars.Add(star);

                ++levelOrder;
            }

            for (int j = 0; j < numberOfImagesInThemes[i]; j++)
            {
                XMLNode node = (XMLNode) imageNodes[i][j];
                // The sprite is chosen by theme and image index; the XML supplies only the
                // position.
                tk2dSprite sprite = SpritePool.AllocateWorldSprite(i, j);
                GameObject imageObject = sprite.gameObject;
                Vector3 position = Snippets.StringToVector3(node.GetValue("@position"))+ height * Vector3.up;
                imageObject.transform.position = position;
                imageObjects.Add(imageObject);
            }
        }

        // Each kind is added once with the lists built above; all three keys are present even when
        // a list is empty.
        nodeMapping.Add(WorldElements.Level,levelObjects);
        nodeMapping.Add(WorldElements.Image,imageObjects);
        nodeMapping.Add(WorldElements.Stars, stars);
        return new WorldData(nodeMapping);
   }

    /// <summary>
    /// Builds one StoryData per Story element. Each story gets a background, buttons placed and
    /// ordered from their attributes, one empty root GameObject per page holding that page's image
    /// sprites, the page texts, and a single text mesh shared by all pages.
    /// </summary>
    public static List<StoryData> CreateStoriesFromXML()
    {
        const string fileName = "Stories/Story";
        TextAsset textAsset = (TextAsset)Resources.Load(fileName, typeof(TextAsset));
        XMLParser xmlParser = new XMLParser();
        XMLNode xmlNode = xmlParser.Parse(textAsset.text);
        XMLNodeList storiesList = xmlNode.GetNodeList("Stories>0>Story");
        List<StoryData> stories = new List<StoryData>();
        for (int i = 0; i < storiesList.Count; i++)
        {
            XMLNode storyNode = (XMLNode) storiesList[i];
            string name = storyNode.GetValue("@name");
            tk2dSprite background = SpritePool.AllocateStoryBackground();
            background.name = "Background";
            XMLNodeList buttonsList = storyNode.GetNodeList("button");
            tk2dButton[] buttons = new tk2dButton[buttonsList.Count];
            for (int j = 0; j < buttons.Length; j++)
            {
                XMLNode buttonNode = (XMLNode) buttonsList[j];
                buttons[j] = SpritePool.AllocateStoryButton(buttonNode.GetValue("@src"));
                tk2dSprite buttonSprite = buttons[j].GetComponent<tk2dSprite>();
                // Story buttons and images take their sorting order, name and position straight
                // from @order, @name and @position; @order must be an integer.
                buttonSprite.SortingOrder = Int32.Parse(buttonNode.GetValue("@order"));
                buttonSprite.name = buttonNode.GetValue("@name");
                buttonSprite.transform.position = Snippets.StringToVector3(buttonNode.GetValue("@position"));
            }
            XMLNodeList pagesList = storyNode.GetNodeList("Page");
            GameObject[] pageRoots = new GameObject[pagesList.Count];
            string[] pageTexts = new string[pageRoots.Length];
            for (int j = 0; j < pageRoots.Length; j++)
            {
                // Each page's images are parented to this root, which is named after the
                // zero-based page index.
                pageRoots[j] = new GameObject();
                pageRoots[j].name = j.ToString();
                XMLNode pageNode = (XMLNode) pagesList[j];
                XMLNodeList imageNodeList = pageNode.GetNodeList("image");
                for (int k = 0; k < imageNodeList.Count; k++)
                {
                    XMLNode imageNode = (XMLNode) imageNodeList[k];
                    tk2dSprite sprite = SpritePool.AllocateStorySprite(imageNode.GetValue("@src"));
                    sprite.SortingOrder = Int32.Parse(imageNode.GetValue("@order"));
                    sprite.name = imageNode.GetValue("@name");
                    sprite.transform.position = Snippets.StringToVector3(imageNode.GetValue("@position"));
                    sprite.transform.parent = pageRoots[j].transform;
                }
                XMLNodeList textNodeList = pageNode.GetNodeList("text");
                for (int k = 0; k < textNodeList.Count; k++)
                {
                    XMLNode textNode = (XMLNode)textNodeList[k];
                    // Every text element overwrites the page's entry, so the last one on a page
                    // wins. The two-character sequence backslash-n written in the XML becomes a
                    // real newline.
                    pageTexts[j] = textNode.GetValue("@content");
                    pageTexts[j] = pageTexts[j].Replace("\\n", "\n");
                }
            }

            // Picks the longest page text for the shared text mesh; the comparison is strict, so a
            // tie keeps the earlier page. E.g. lengths 40, 75 and 75 pick index 1.
            int mostChar = 0;
            int mostCharIndex = 0;
            for (int j = 0; j < pageTexts.Length; j++)
            {
                if (pageTexts[j].Length > mostChar)
                {
                    mostChar = pageTexts[j].Length;
                    mostCharIndex = j;    
                }
            }
            tk2dTextMesh textMesh = SpritePool.AllocateTextMesh(pageTexts[mostCharIndex]);
            // The text sits 0.28 units below the origin, on sorting order 1.
            textMesh.transform.position = Vector3.down*0.28f;
            textMesh.SortingOrder = 1;
            textMesh.name = "text";

            StoryData storyData = new StoryData(name,background,buttons,pageRoots,pageTexts,textMesh);
            stories.Add(storyData);
        }
        return stories;
    }

    /// <summary>
    /// Maps a dialog text element name to its TextType by exact, case-sensitive match; any other
    /// name gives TextType.None.
    /// </summary>
    private static TextType GetTextTypeByName(string name)
    {
        if(name.Equals("score")){
            return TextType.Score;
        }
        else if(name.Equals("time")){
            return TextType.Timer;
        }
        else if(name.Equals("LevelValue")){
            return TextType.Level;
        }
        else if(name.Equals("CardCountValue") ){
            return TextType.CardCount;
        }
        else if(name.Equals("CoinValueGreen")){
            return TextType.GreenBonus;
        }
        else if(name.Equals("CoinValueYellow")){
            return TextType.YellowBonus;
        }
        else if(name.Equals("FinishInGreenValue")){
            return TextType.GreenTime;
        }
        else if(name.Equals("FinishInYellowValue")){
            return TextType.YellowTime;
        }
        return TextType.None;
    }

    /// <summary>
    /// Maps a dialog button element name to its ButtonType by exact, case-sensitive match; any
    /// other name gives ButtonType.None.
    /// </summary>
    private static ButtonType GetButtonTypeByName(string name)
    {
        if(name.Equals("NextLevelButton")){
            return ButtonType.NextLevel;
        }
        else if(name.Equals("LevelFailedButton")){
            return ButtonType.LevelFailed;
        }
        else if(name.Equals("Facebook")){
            return ButtonType.Facebook;
        }
        else if(name.Equals("Continue")){
            return ButtonType.PauseContinue;
        }
        else if(name.Equals("Menu")){
            return ButtonType.Menu;
        }
        else if(name.Equals("Worlds")){
            return ButtonType.Worlds;
        }
        return ButtonType.None;
    }
}
