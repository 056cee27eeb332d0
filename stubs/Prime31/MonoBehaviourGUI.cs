// Stand-in for Prime31's MonoBehaviourGUI, the base of src/WindowsStoreSettings.cs, which uses
// nothing of it beyond being a MonoBehaviour.
using UnityEngine;

namespace Prime31
{
    public class MonoBehaviourGUI : MonoBehaviour
    {
    }
}
