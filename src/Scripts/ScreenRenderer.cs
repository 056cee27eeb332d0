/*
 * Lays out and shows overlays: dialogs built from DialogData, and picture stories loaded from XML.
 * DeployDialogs instantiates one inactive Dialog per data entry, scales its entities to the
 * screen, and parks it one screen height above. It also creates the lightbox that ShowDialog and
 * OpenLightbox use, so it must run before them. OpenLightbox and CloseLightbox keep a counted
 * stack of sorting orders, so nested dialogs share one dimming sprite that follows the topmost
 * dialog and fades out after the last one closes. InitializeStories scales and hides each story,
 * PlayStory animates its pages and swaps text on timers, and DisableStory stops all of it.
 * screenWidth and screenHeight hold whatever the last layout call wrote.
 */
using System.Collections.Generic;
using Scripts.DataLayer.Dialog;
using Scripts.GameSession;
using Scripts.Snippets;
using Scripts.Utilities;
using UnityEngine;

namespace Scripts {
    public class ScreenRenderer : MonoBehaviour {

        /// <summary>
        /// Replaced by a newly allocated sprite on each DeployDialogs call.
        /// </summary>
        tk2dSprite lightbox;
        /// <summary>
        /// Number of open dialogs using the lightbox; it rises and falls together with the count of
        /// lightboxSortingOrder.
        /// </summary>
        int lightboxSemaphore;

        /// <summary>
        /// Sorting orders of open dialogs, most recent on top; the top entry sets the lightbox's
        /// layer and depth.
        /// </summary>
        Stack<int> lightboxSortingOrder = new Stack<int>();

        int screenWidth;
        int screenHeight;

        StoryData activeStory;

        public List<StoryData> stories;

        /// <summary>
        /// Index of the next entry in activeStory.texts for ChangeTextMesh; DisableStory sets it
        /// back to 0.
        /// </summary>
        int textIndex;

        public List<Dialog> DeployDialogs(List<DialogData> currentDialogs) {

            tk2dCamera mainCamera = Camera.main.GetComponent<tk2dCamera>();
            // Returns null and builds nothing if the main camera has no tk2dCamera.
            if (!mainCamera) {
                Debug.LogError("Main camera is expected to be a tk2d camera");
                return null;
            }

            CreateLightbox();

            // Uses the raw native resolution, unlike InitializeStories, which adjusts the height
            // to the screen's aspect ratio.
            screenWidth = mainCamera.nativeResolutionWidth;
            screenHeight = mainCamera.nativeResolutionHeight;

            int screenArea = screenWidth * screenHeight;
            int baseArea = GameConfig.baseScrenHeight * GameConfig.baseScrenWidth;

            float shrinkFactor = Mathf.Sqrt((float)screenArea / (float)baseArea);

            List<Dialog> dialogsToReturn = new List<Dialog>();
            foreach(DialogData data in currentDialogs) {
                GameObject dialogGameobject = Instantiate(Resources.Load(Prefabs.DialogPath)) as GameObject;
                Dialog dialog = dialogGameobject.GetComponent<Dialog>();
                dialog.HasRandomMessage = EnumUtil.DialogsWithRandomMessage.Contains(data.Type);
                dialog.name = data.Name;
                BoxCollider col = dialog.gameObject.AddComponent<BoxCollider>();
                // Collider sized to the full native screen with zero depth.
                col.size = new Vector3(screenWidth, screenHeight, 0);
                // Stays inactive until ShowDialog turns it on.
                dialog.gameObject.SetActive(false);
                dialog.Data = data;
                dialogsToReturn.Add(dialog);

                List<DialogEntityBuilder> parentedEntites = new List<DialogEntityBuilder>();
                foreach(KeyValuePair<DialogElement, List<DialogEntityBuilder>> pair in data.DialogObjects) {
                    List<DialogEntityBuilder> dialogEntities = pair.Value;
                    foreach (DialogEntityBuilder builder in dialogEntities) {
                        // Builder positions are screen fractions. For example, x = 0.25 with width
                        // 640 gives 160, and z becomes -Order, so a higher Order gets a more
                        // negative z.
                        Vector3 newPos = builder.Position;
                        newPos.x *= screenWidth;
                        newPos.y *= screenHeight;
                        newPos.z = -1 * builder.Order;
                        builder.dObject.transform.position = newPos;
                        if (builder.parent != null) {
                            parentedEntites.Add(builder);
                        }
                        builder.dObject.name = builder.Name;
                        if (builder.Type == DialogElement.Text) {
                            tk2dTextMesh txtMesh = builder.TextMesh;
                            txtMesh.SortingOrder = ObjectOrder.General.DialogBaseOrder + builder.Order;
                            Vector3 scale = builder.Scale;
                            scale.y = scale.x; // scale is always uniform for text mesh for avoiding shearing
                            txtMesh.transform.localScale = scale;
                        }
                        else {
                            tk2dSprite sprite = builder.Image;
                            sprite.SortingOrder = ObjectOrder.General.DialogBaseOrder + builder.Order;
                            // Sprites use the area-based shrinkFactor, while text keeps its
                            // builder scale.
                            sprite.transform.localScale = shrinkFactor * Vector3.one;
                        }
                        // Every entity is first parented to the dialog; those that name a parent
                        // are moved under it in the second pass below.
                        builder.dObject.transform.parent = dialog.transform;
                    }
                }

                // Parent names are resolved only among this dialog's own entities.
                List<DialogEntityBuilder> allEntities = new List<DialogEntityBuilder>();
                foreach (var pair in data.DialogObjects) {
                    foreach (DialogEntityBuilder builder in pair.Value) {
                        allEntities.Add(builder);
                    }
                }

                foreach (DialogEntityBuilder child in parentedEntites) {
                    foreach(DialogEntityBuilder parent in allEntities) {
                        // The first entity with a matching name wins. A child whose parent name
                        // matches nothing stays under the dialog.
                        if(parent.Name.Equals(child.parent)) {
                            // Assigning Transform.parent keeps the world position that was set
                            // above.
                            child.dObject.transform.parent = parent.dObject.transform;
                            break;
                        }
                    }
                }
            }
            foreach(Dialog dialog in dialogsToReturn) {
                // Parks every dialog one screen height up; ShowDialog later tweens it to its
                // place.
                dialog.transform.position = Vector3.up * screenHeight;
            }
            return dialogsToReturn;
        }

        public void CreateStories() {
            stories = XMLReader.CreateStoriesFromXML();
            InitializeStories(stories);
        }

        public List<StoryData> InitializeStories(List<StoryData> currentStories) {
            
            tk2dCamera mainCamera = Camera.main.GetComponent<tk2dCamera>();
            if (!mainCamera) {
                Debug.LogError("Main camera is expected to be a tk2d camera");
                return null;
            }

            // Unlike DeployDialogs, uses the aspect-adjusted height.
            Vector2 calculatedResolution = CalculateRealResolution(mainCamera);
            screenWidth = (int)calculatedResolution.x;
            screenHeight = (int)calculatedResolution.y;

            int screenArea = screenWidth * screenHeight;
            int baseArea = GameConfig.baseScrenHeight * GameConfig.baseScrenWidth;

            float shrinkFactor = Mathf.Sqrt((float)screenArea / (float)baseArea);

            foreach (StoryData storyData in currentStories) {
                foreach (tk2dButton button in storyData.buttons) {
                    tk2dSprite s = button.GetComponent<tk2dSprite>();
                    // Adds the story offset to the authored order instead of replacing it.
                    s.SortingOrder += ObjectOrder.General.StoryBaseOrder;
                    Vector3 localPosition = button.transform.localPosition;
                    // Puts each button's centre half its sprite bounds in from the bottom-left
                    // corner, in front at z = -1.
                    localPosition.x = -screenWidth * 0.5f;
                    localPosition.y = -screenHeight * 0.5f;
                    localPosition += s.GetBounds().size * 0.5f;
                    localPosition.z = -1;
                    button.transform.localPosition = localPosition;

                    button.transform.localScale = new Vector3(shrinkFactor, shrinkFactor, 1);
                    tk2dTextMesh txt = button.GetComponentInChildren<tk2dTextMesh>();
                    if (txt != null) {
                        // The label sits 1% of the screen height above the button centre.
                        txt.transform.localPosition = Vector3.up * screenHeight * 0.01f;
                        txt.SortingOrder += ObjectOrder.General.StoryBaseOrder;
                        txt.transform.localScale = new Vector3(shrinkFactor, shrinkFactor, 1);
                    }
                }

                foreach (GameObject page in storyData.pages) {
                    tk2dSprite[] sprites = page.GetComponentsInChildren<tk2dSprite>(true);
                    tk2dTextMesh[] texts = page.GetComponentsInChildren<tk2dTextMesh>(true);
                    foreach (tk2dSprite sprite in sprites) {
                        sprite.transform.localScale = new Vector3(shrinkFactor, shrinkFactor, 1);
                        // Page sprites end up 10% larger than shrinkFactor; for example, 1.089
                        // becomes about 1.198.
                        sprite.transform.localScale *= 1.1f;
                        sprite.SortingOrder += ObjectOrder.General.StoryBaseOrder;
                        Vector3 localPosition = sprite.transform.localPosition;
                        // Page sprite positions are authored as screen fractions, the same as
                        // dialog entities.
                        localPosition.x *= screenWidth;
                        localPosition.y *= screenHeight;
                        localPosition.z = -1;
                        sprite.transform.localPosition = localPosition;
                    }
                }   

                // Text uses shrinkFactor squared; for example, 1.089 gives about 1.186.
                storyData.textMesh.transform.localScale = new Vector3(shrinkFactor * shrinkFactor, shrinkFactor * shrinkFactor, 1);
                storyData.textMesh.SortingOrder += ObjectOrder.General.StoryBaseOrder;
                Vector3 transformedPos = storyData.textMesh.transform.localPosition;
                transformedPos.x *= screenWidth;
                transformedPos.y *= screenHeight;
                // The text gets z = 1, while buttons and page sprites use z = -1.
                transformedPos.z = 1;
                storyData.textMesh.transform.localPosition = transformedPos;

                storyData.background.SortingOrder = ObjectOrder.General.StoryBaseOrder;
                Vector2 bounds = storyData.background.GetBounds().size;
                // The background is stretched separately on each axis to fill the layout area.
                storyData.background.transform.localScale = new Vector3(screenWidth / bounds.x, screenHeight / bounds.y, 1);

                storyData.storyObject.SetActive(false);
            }
            return currentStories;
        }

        public void PlayStory(StoryData story) {
            activeStory = story;
            story.storyObject.SetActive(true);
            // The first text shows at once, so texts must have at least one entry.
            story.textMesh.text = story.texts[0];
            for (int i = 0; i < story.pages.Length; i++) {
                // Each page restarts one screen width to the left with no rotation before its
                // tween toward the origin. The last argument grows by storyPageShowTime per page.
                story.pages[i].transform.localPosition = screenWidth * Vector3.left;
                story.pages[i].transform.localRotation = Quaternion.Euler(Vector3.zero);
                AnimationManager.MoveTile(story.pages[i], Vector3.zero, false, GameConfig.storyPageAnimTime, i * GameConfig.storyPageShowTime);
                if (i < story.pages.Length - 1) {
                    // Every page except the last gets a small rotation about the forward axis,
                    // 0.05 for page 0 and 0.06 for page 1. It is started at (i + 1) *
                    // storyPageShowTime, when the next page's value comes due.
                    AnimationManager.RotateTile(story.pages[i], Vector3.forward, 0.05f + 0.01f * i, 0.5f, (i + 1) * GameConfig.storyPageShowTime);
                }
                // Schedules one text change per page at i * storyPageShowTime + 0.9 s. Because
                // textIndex starts at 0, call k shows texts[k], so texts needs at least as many
                // entries as there are pages.
                Invoke("ChangeTextMesh", i * GameConfig.storyPageShowTime + 0.9f);
            }
        }

        void ChangeTextMesh() {
            if (activeStory != null) {
                // Post-increment: shows the current index, then moves it on by one.
                activeStory.textMesh.text = activeStory.texts[textIndex++];
            }
        }

        public void DisableStory() {
            if (activeStory != null) {
                // Cancels pending text changes, then destroys every iTween on the story, including
                // those on inactive children, so that no animation keeps running on the hidden
                // pages.
                CancelInvoke("ChangeTextMesh");
                iTween[] tweens = activeStory.storyObject.GetComponentsInChildren<iTween>(true);
                foreach (iTween t in tweens) {
                    Destroy(t);
                }
                activeStory.storyObject.SetActive(false);
                activeStory = null;
                textIndex = 0;
                SpritePool.ClearStoryMemory();
            }
        }

        private void CreateLightbox() {
            // Takes a pooled dialog sprite by name, adds a collider, scales it 4x and moves it one
            // unit back in z from its pooled position.
            lightbox = SpritePool.AllocateDialogSprite("background_teasing");
            lightbox.gameObject.name = "Lightbox";
            lightbox.gameObject.AddComponent<BoxCollider>();
            lightbox.gameObject.SetActive(false);
            lightbox.transform.localScale = new Vector3(4, 4, 1);
            lightbox.transform.position += Vector3.back;
        }

        public void ShowDialog(Dialog dialog) {
            ShowDialog(dialog, false);
        }

        public void ShowDialog(Dialog dialog, bool ignoreTimeScale) {
            dialog.gameObject.SetActive(true);
            OpenLightbox(dialog.Data.SortingOrder);
            // The target z is minus the open count after OpenLightbox has incremented it, so the
            // first dialog goes to z = -1 and a nested second one to z = -2.
            AnimationManager.MoveTile(dialog.gameObject, Vector3.back * lightboxSemaphore,ignoreTimeScale);
        }

        public void OpenLightbox(int sortingOrder) {
            // The first opener also cancels a deactivation scheduled by a close in the previous
            // 0.3 s, so reopening quickly does not hide the lightbox.
            if(lightboxSemaphore == 0) {
                CancelInvoke("DeactivateLightBox");
                lightbox.gameObject.SetActive(true);
                AnimationManager.FadeIn(lightbox.gameObject);
            }
            lightboxSemaphore++;
            lightboxSortingOrder.Push(sortingOrder);
            // For example, a dialog with SortingOrder 5 gives the lightbox DialogBaseOrder + 5 and
            // z = -5.
            lightbox.SortingOrder = lightboxSortingOrder.Peek() + ObjectOrder.General.DialogBaseOrder;
            Vector3 position = lightbox.transform.position;
            position.z = -1 * lightboxSortingOrder.Peek();
            lightbox.transform.position = position;
        }

        public void CloseLightbox() {
            // Must be paired with an earlier OpenLightbox; popping an empty stack throws
            // InvalidOperationException.
            lightboxSemaphore--;
            lightboxSortingOrder.Pop();
            // When dialogs remain, the lightbox goes back to the layer and depth of the dialog now
            // on top.
            if (lightboxSortingOrder.Count > 0) {
                lightbox.SortingOrder = lightboxSortingOrder.Peek() + ObjectOrder.General.DialogBaseOrder;
                Vector3 position = lightbox.transform.position;
                position.z = -1 * lightboxSortingOrder.Peek();
                lightbox.transform.position = position;
            }
            if(lightboxSemaphore == 0) {
                AnimationManager.FadeOut(lightbox.gameObject);
                // The object is switched off 0.3 s after the fade starts, unless OpenLightbox
                // cancels it first.
                Invoke("DeactivateLightBox", .3f);
            }
        }

        private void DeactivateLightBox() {
            lightbox.gameObject.SetActive(false);
        }

        /// <summary>
        /// Keeps the native width and scales the height to the screen's aspect ratio, as in
        /// MenuRenderer.
        /// </summary>
        private Vector2 CalculateRealResolution(tk2dCamera mainCamera) {
            Vector2 currentResolution = new Vector2(Screen.width, Screen.height);
            Vector2 calculatedResolution = mainCamera.NativeResolution;
            calculatedResolution.y = calculatedResolution.x / currentResolution.x * currentResolution.y;
            return calculatedResolution;
        }
    }
}
