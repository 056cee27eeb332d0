/*
 * Empty subclass of Prime31's MonoBehaviourGUI that adds no members.
 */
using UnityEngine;

public class WindowsStoreSettings : Prime31.MonoBehaviourGUI
{
}
