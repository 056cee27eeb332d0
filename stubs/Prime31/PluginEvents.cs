// Stand-in plumbing for the Prime31 plugins: the device plugins answer a call later, through a
// message on a later frame, so the stand-ins hold their events here and raise them on the next frame.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Prime31
{
    internal class PluginEvents : MonoBehaviour
    {
        static PluginEvents pump;
        static readonly List<Action> pending = new List<Action>();

        internal static void Later(Action raise)
        {
            if (pump == null)
            {
                GameObject go = new GameObject("Prime31 Plugin Events");
                DontDestroyOnLoad(go);
                pump = go.AddComponent<PluginEvents>();
            }
            pending.Add(raise);
        }

        void Update()
        {
            // Events raised by these handlers wait for the next frame.
            Action[] now = pending.ToArray();
            pending.Clear();
            foreach (Action raise in now)
            {
                raise();
            }
        }

        void OnDestroy()
        {
            if (pump == this)
            {
                pending.Clear();
                pump = null;
            }
        }
    }
}
