/*
 * Groups the objects of one story screen under a new GameObject named after the story and exposes
 * them through getter-only properties.
 */
using UnityEngine;

public class StoryData {
	private GameObject _storyObject;
	private tk2dButton[] _buttons;
	private GameObject[] _pages;
	private string[] _texts;
	private tk2dTextMesh _textMesh;
	private tk2dSprite _background;
	
	public StoryData (string storyName, tk2dSprite backgroundImage, tk2dButton[] buttonList, GameObject[] pageList, string[] pageTexts, tk2dTextMesh storyTextMesh) {
		_storyObject = new GameObject();
		_storyObject.name = storyName;
		
		_buttons = buttonList;
		_pages = pageList;
		_texts = pageTexts;
		_textMesh = storyTextMesh;
		_background = backgroundImage;
		
		// Because of this reparenting, moving or destroying storyObject carries every button,
		// page, the text mesh and the background with it. All the arrays and objects passed in
		// must be non-null.
		foreach(tk2dButton tButton in _buttons) {
			tButton.transform.parent = _storyObject.transform;
		}
		
		foreach(GameObject dPage in _pages) {
			dPage.transform.parent = _storyObject.transform;
		}
			
		_textMesh.transform.parent = _storyObject.transform;
		
		_background.transform.parent = _storyObject.transform;
	}
	
	/// <summary>
	/// Each property returns the stored reference itself, so changes to a returned array are seen
	/// by every holder.
	/// </summary>
	public GameObject storyObject {
		get {
			return _storyObject;
		}
	}
	
	public tk2dButton[] buttons {
		get {
			return _buttons;
		}
	}
	
	public GameObject[] pages {
		get {
			return _pages;
		}
	}
	
	public string[] texts {
		get {
			return _texts;
		}
	}
	
	public tk2dTextMesh textMesh {
		get {
			return _textMesh;
		}
	}
	
	public tk2dSprite background {
		get {
			return _background;
		}
	}
}
