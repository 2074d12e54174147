/*
 * Starts an NGUI position tween on a GameObject toward a target, then overrides both its start
 * point and current value with the given origin.
 */
using System;
using System.Linq;
using UnityEngine;
using Object = UnityEngine.Object;

namespace ACE.Extensions.NGUI
{
    public static class ACENamespaceExtensionsNGUI
    {
        public static TweenPosition Begin(this TweenPosition tween, GameObject go, float duration, Vector3 from, Vector3 to)
        {
            var tp = TweenPosition.Begin(go, duration, to);
            tp.from = from;
            tp.value = from;
            return tp;
        }
    }
}
