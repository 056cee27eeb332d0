/*
 * Drives the main menu's dialogs, story playback and music toggle. Awake caches the tk2dCamera,
 * the screen renderer from menuRenderer and the MusicManager on the "SoundManager" object, and
 * seeds modeStack with Menu. Start, which Unity runs after Awake, loads dialog definitions from
 * XML and has the renderer deploy them. Show methods push the matching MenuDisplayMode and close
 * methods pop it, so the top of the stack tracks the front-most view. Closing slides a dialog up
 * and hides it 0.3 seconds later through the DeactivateDialog coroutine.
 */
using UnityEngine;
using System.Collections.Generic;
using Scripts.DataLayer.Dialog;
using Scripts.Menu;
using Scripts.Config;
using System;
using System.Collections;

namespace Scripts.Menu
{
    public class MenuController : MonoBehaviour
    {
        private List<Dialog> dialogPrefabs;
        private List<DialogData> menuDialogs;
        private ScreenRenderer screenRenderer;
        /// <summary>
        /// Starts with Menu at the bottom. CloseDialog never pops a Menu top, and CloseAllDialogs
        /// resets the stack to that single entry.
        /// </summary>
        public Stack<MenuDisplayMode> modeStack = new Stack<MenuDisplayMode>();
        private MusicManager musicManager;
        tk2dCamera mainCamera;
        public MenuRenderer menuRenderer;

        void Awake()
        {

            mainCamera = Camera.main.GetComponent<tk2dCamera>();
            // menuRenderer is a public field read here, so it must be assigned before Awake runs.
            screenRenderer = menuRenderer.currentScreenRenderer;
            if (mainCamera == null)
            {
                Debug.LogError("Main camera is expected to be a tk2d camera");
            }
            modeStack.Push(MenuDisplayMode.Menu);
            musicManager = GameObject.Find("SoundManager").GetComponent<MusicManager>();
        }

        void Start()
        {
            CreateMenuDialogs();
            // Must follow CreateMenuDialogs, which fills menuDialogs. The returned Dialog list is
            // what every lookup by DialogType searches.
            dialogPrefabs = screenRenderer.DeployDialogs(this.menuDialogs);
        }

        private void CreateMenuDialogs()
        {
            menuDialogs = XMLReader.CreateDialogsFromXML(AppConfig.MenuDialogs);
        }
        /**
         * Show the Story
         */
        public void ShowStory()
        {
            modeStack.Push(MenuDisplayMode.Story);
            screenRenderer.CreateStories();
            // Stories are created fresh on each call, and the first one is played.
            screenRenderer.PlayStory(screenRenderer.stories[0]);
        }
        public void DisableStory()
        {
            // Pops only when Story is on top; otherwise the stack is left unchanged and only a log
            // line is written.
            if (modeStack.Peek() == MenuDisplayMode.Story)
            {
                modeStack.Pop();
                screenRenderer.DisableStory();
            }
            else
            {
                Debug.Log("Display Mode Stack Error!");
            }
        }
        /// <summary>
        /// Unlike ShowSettingsDialog, this also copies the icon into the button's up, pressed and
        /// down sprites. It rebuilds sprite ids only when the up sprite differs.
        /// </summary>
        private void ChangeMusicIcon(){
            var settingsDialog = dialogPrefabs.Find(d => d.Data.Type == DialogType.Settings);
            foreach (DialogEntityBuilder button in settingsDialog.Data.DialogObjects[DialogElement.Button])
            {
                if (button.Name.Equals("Music"))
                {
                    string buttonImage;
                    if (musicManager.IsPlaying())
                        buttonImage = "icon_sound";
                    else
                        buttonImage = "icon_sound_off";

                    button.ChangeImage(buttonImage);

                    if (!button.Button.buttonUpSprite.Equals(buttonImage)){
                        button.Button.buttonUpSprite = button.Button.buttonPressedSprite = button.Button.buttonDownSprite = buttonImage;
                        button.Button.UpdateSpriteIds();
                    }
                }
            }
        }
        public void ShowSettingsDialog()
        {
            var settingsDialog = dialogPrefabs.Find(d => d.Data.Type == DialogType.Settings);
            // Only an inactive dialog gets its icon refreshed and a Settings entry pushed, so
            // repeated calls while it is open do not push Settings twice.
            if (!settingsDialog.gameObject.activeSelf)
            {
                foreach (DialogEntityBuilder button in settingsDialog.Data.DialogObjects[DialogElement.Button])
                {
                    if (button.Name.Equals("Music"))
                    {
                        string buttonImage;
                        if (musicManager.IsPlaying())
                            buttonImage = "icon_sound";
                        else
                            buttonImage = "icon_sound_off";

                        button.ChangeImage(buttonImage);
                    }


                }

                modeStack.Push(MenuDisplayMode.Settings);
                screenRenderer.ShowDialog(settingsDialog);
            }
        }
        public void CloseSettingsDialog()
        {
            var settingsDialog = dialogPrefabs.Find(d => d.Data.Type == DialogType.Settings);
            // Moves the dialog up by 0.8 of the camera's native height, and DeactivateDialog hides
            // it afterwards.
            AnimationManager.MoveTile(settingsDialog.gameObject, mainCamera.nativeResolutionHeight * 0.8f * Vector3.up, false);
            StartCoroutine("DeactivateDialog", settingsDialog);
            if (modeStack.Peek() == MenuDisplayMode.Settings)
            {
                modeStack.Pop();
            }
            else
            {
                Debug.Log("Display Mode Stack Error!");
            }
        }
        public void ShowDialog(DialogType type, string message, string title)
        {
            var dialog = dialogPrefabs.Find(d => d.Data.Type == type);
            dialog.SetMessage(message);
            dialog.SetTitle(title);
            if (!dialog.gameObject.activeSelf)
            {
                // Message and title are set even when the dialog is already shown. Only the four
                // listed types push a mode; other types are shown without a stack entry.
                if (type == DialogType.Custom)
                    modeStack.Push(MenuDisplayMode.Custom);
                else if (type == DialogType.Settings)
                    modeStack.Push(MenuDisplayMode.Settings);
                else if (type == DialogType.Reset)
                    modeStack.Push(MenuDisplayMode.Reset);
                else if (type == DialogType.Credits)
                    modeStack.Push(MenuDisplayMode.Credits);
                screenRenderer.ShowDialog(dialog);
            }
        }
        public void CloseDialog(DialogType type)
        {
            var dialog = dialogPrefabs.Find(d => d.Data.Type == type);
            AnimationManager.MoveTile(dialog.gameObject, mainCamera.nativeResolutionHeight * 0.8f * Vector3.up, false);
            StartCoroutine("DeactivateDialog", dialog);
            // Pops whatever mode is on top, whether or not it belongs to type. A Menu top is left
            // in place.
            if (modeStack.Peek() != MenuDisplayMode.Menu)
            {
                modeStack.Pop();
            }
            else
            {
                Debug.Log("Display Mode Stack Error!");
            }

        }
        public void CloseAllDialogs()
        {
            // Every active dialog is slid away and queued for hiding, then the stack is reset to
            // Menu alone, whatever it held.
            var activeDialogs = dialogPrefabs.FindAll(d => d.gameObject.activeSelf == true);
            foreach (Dialog dialog in activeDialogs)
            {
                AnimationManager.MoveTile(dialog.gameObject, mainCamera.nativeResolutionHeight * 0.8f * Vector3.up, false);
                StartCoroutine("DeactivateDialog", dialog);
            }
            modeStack.Clear();
            modeStack.Push(MenuDisplayMode.Menu);
        }
        /// <summary>
        /// Started by name through StartCoroutine, so renaming this method stops the close calls
        /// from finding it. After 0.3 s it closes the lightbox and deactivates the dialog.
        /// </summary>
        private IEnumerator DeactivateDialog(Dialog dialog)
        {
            yield return new WaitForSeconds(0.3f);
            screenRenderer.CloseLightbox();
            dialog.gameObject.SetActive(false);
            yield return null;
        }
        public void MusicButtonProcess()
        {
            // The new state is the inverse of what MusicManager reports as playing, not of the
            // stored setting. It is then persisted and the settings icon is refreshed.
            bool isActive = !musicManager.IsPlaying();
            musicManager.SetPlay(isActive);
            PlayerPrefOperations.SetMusic(isActive);
            ChangeMusicIcon();
        }


       


    }
}
