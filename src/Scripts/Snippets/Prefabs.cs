/*
 * Resources.Load paths for prefabs; DialogPath is used by ScreenRenderer.DeployDialogs.
 */
namespace Scripts.Snippets {
    public class Prefabs {
        public const string TextMeshDialogTitlePath = "Prefabs/TextMeshDialogTitlePrefab";
        public const string TextMeshYellowPath = "Prefabs/TextMeshYellowPrefab";
        public const string TextMeshPath = "Prefabs/TextMeshPrefab";
        public const string DialogPath = "Prefabs/Dialog";

    }
}
