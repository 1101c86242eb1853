// Stand-in for HOTween (Holoville's tween engine): only the members the game's scripts call.
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using Holoville.HOTween.Core;

namespace Holoville.HOTween
{
    public enum EaseType { Linear, EaseInQuint, EaseOutQuint, EaseInOutQuint, EaseOutCubic }

    public static class TweenDelegate
    {
        public delegate void TweenCallback();
    }

    public class TweenParms
    {
        internal List<string> names = new List<string>();
        internal List<object> endValues = new List<object>();
        internal EaseType easeType = EaseType.Linear;
        internal TweenDelegate.TweenCallback onComplete;

        public TweenParms Prop(string name, object endValue)
        {
            names.Add(name);
            endValues.Add(endValue);
            return this;
        }

        public TweenParms Ease(EaseType easeType)
        {
            this.easeType = easeType;
            return this;
        }

        public TweenParms OnComplete(TweenDelegate.TweenCallback cb)
        {
            onComplete = cb;
            return this;
        }
    }

    public class Tweener
    {
        internal object target;
        internal float duration;
        internal float elapsed;
        internal TweenParms parms;
        internal object[] startValues;

        // Moves the tween on by dt; true once it has reached its end values.
        internal bool Step(float dt)
        {
            if (startValues == null)
            {
                startValues = new object[parms.names.Count];
                for (int i = 0; i < startValues.Length; i++)
                {
                    object v = Get(parms.names[i]);
                    startValues[i] = v is Quaternion ? ((Quaternion)v).eulerAngles : v;
                }
            }
            elapsed += dt;
            bool done = elapsed >= duration;
            float t = done ? 1f : Eased(parms.easeType, elapsed / duration);
            for (int i = 0; i < startValues.Length; i++)
            {
                // Only Vector3 and Color values move between start and end here, with a Quaternion
                // tweened as its Euler angles. A float or any other type keeps its start value
                // until the final step sets the end value at once, unlike HOTween, which also
                // tweens such values smoothly.
                object end = parms.endValues[i];
                if (done) Set(parms.names[i], end);
                else if (startValues[i] is Vector3 && end is Vector3)
                {
                    Vector3 a = (Vector3)startValues[i], b = (Vector3)end;
                    Set(parms.names[i], new Vector3(a.x + (b.x - a.x) * t, a.y + (b.y - a.y) * t, a.z + (b.z - a.z) * t));
                }
                else if (startValues[i] is Color && end is Color)
                {
                    Color a = (Color)startValues[i], b = (Color)end;
                    Set(parms.names[i], new Color(a.r + (b.r - a.r) * t, a.g + (b.g - a.g) * t, a.b + (b.b - a.b) * t, a.a + (b.a - a.a) * t));
                }
            }
            return done;
        }

        object Get(string name)
        {
            PropertyInfo p = target.GetType().GetProperty(name);
            if (p != null) return p.GetValue(target, null);
            FieldInfo f = target.GetType().GetField(name);
            return f != null ? f.GetValue(target) : null;
        }

        void Set(string name, object value)
        {
            PropertyInfo p = target.GetType().GetProperty(name);
            FieldInfo f = p == null ? target.GetType().GetField(name) : null;
            System.Type type = p != null ? p.PropertyType : f != null ? f.FieldType : null;
            if (type == typeof(Quaternion) && value is Vector3) value = Quaternion.Euler((Vector3)value);
            if (p != null) p.SetValue(target, value, null);
            else if (f != null) f.SetValue(target, value);
        }

        static float Eased(EaseType ease, float t)
        {
            switch (ease)
            {
                case EaseType.EaseInQuint:
                    return t * t * t * t * t;
                case EaseType.EaseOutQuint:
                    t -= 1f;
                    return t * t * t * t * t + 1f;
                case EaseType.EaseInOutQuint:
                    if (t < 0.5f) return 16f * t * t * t * t * t;
                    t -= 1f;
                    return 16f * t * t * t * t * t + 1f;
                case EaseType.EaseOutCubic:
                    t -= 1f;
                    return t * t * t + 1f;
                default:
                    return t;
            }
        }
    }

    public static class HOTween
    {
        static HOTweenRunner runner;

        public static Tweener To(object target, float duration, TweenParms p)
        {
            if (runner == null)
            {
                GameObject go = new GameObject("HOTween");
                UnityEngine.Object.DontDestroyOnLoad(go);
                runner = go.AddComponent<HOTweenRunner>();
            }
            Tweener tween = new Tweener { target = target, duration = duration, parms = p };
            runner.tweens.Add(tween);
            return tween;
        }
    }
}

namespace Holoville.HOTween.Core
{
    // The object of its own, kept across scenes, that moves every tween on each frame.
    internal class HOTweenRunner : MonoBehaviour
    {
        internal List<Tweener> tweens = new List<Tweener>();

        void Update()
        {
            foreach (Tweener t in new List<Tweener>(tweens))
            {
                if (t.target is UnityEngine.Object && (UnityEngine.Object)t.target == null)
                {
                    tweens.Remove(t);
                    continue;
                }
                if (t.Step(Time.deltaTime))
                {
                    tweens.Remove(t);
                    if (t.parms.onComplete != null) t.parms.onComplete();
                }
            }
        }
    }
}
