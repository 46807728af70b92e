// Stand-in for Silverlight's System.Windows.Media.Animation (Windows Phone 8): no clock. Storyboard.Begin() puts the
// end values at once and raises Completed through the dispatcher; Stop() puts back the values it had replaced.
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Windows.Markup;
using System.Windows.Xaml;

namespace System.Windows.Media.Animation
{
    public abstract class Timeline : DependencyObject
    {
        public Duration Duration { get; set; }

        public event EventHandler Completed;

        internal void RaiseCompleted()
        {
            if (Completed != null)
                Completed(this, EventArgs.Empty);
        }

        // the value this animation leaves at its end
        internal abstract object EndValue { get; }
    }

    [ContentProperty("Children")]
    public sealed class Storyboard : Timeline
    {
        private readonly List<KeyValuePair<object, PropertyInfo>> changed = new List<KeyValuePair<object, PropertyInfo>>();
        private readonly List<object> saved = new List<object>();
        private int run;
        internal FrameworkElement Scope;  // the XAML root whose names TargetName looks up

        public Storyboard()
        {
            Children = new List<Timeline>();
        }

        public List<Timeline> Children { get; private set; }

        internal override object EndValue
        {
            get { return null; }
        }

        public static string GetTargetName(Timeline element)
        {
            return (string)element.GetAttached("Storyboard.TargetName");
        }

        public static void SetTargetName(Timeline element, string name)
        {
            element.SetAttached("Storyboard.TargetName", name);
        }

        public static PropertyPath GetTargetProperty(Timeline element)
        {
            return (PropertyPath)element.GetAttached("Storyboard.TargetProperty");
        }

        public static void SetTargetProperty(Timeline element, PropertyPath path)
        {
            element.SetAttached("Storyboard.TargetProperty", path);
        }

        public void Begin()
        {
            foreach (Timeline t in Children)
            {
                object target = Scope == null ? null : Scope.FindName(GetTargetName(t) ?? GetTargetName(this));
                PropertyPath path = GetTargetProperty(t) ?? GetTargetProperty(this);
                MatchCollection parts = Regex.Matches(path.Path, @"\(([^)]*)\)|([^.()]+)");
                PropertyInfo p = null;
                for (int i = 0; i < parts.Count && target != null; i++)
                {
                    string name = parts[i].Groups[1].Success ? parts[i].Groups[1].Value : parts[i].Groups[2].Value;
                    // Only the text after the last dot is looked up, as a public property of the
                    // object's runtime type; an attached property such as (Canvas.Left), which
                    // Silverlight animates, is not found here.
                    p = target.GetType().GetProperty(name.Substring(name.LastIndexOf('.') + 1));
                    if (i < parts.Count - 1)
                        target = p.GetValue(target, null);
                }
                if (target == null || p == null)
                    throw new InvalidOperationException("Cannot resolve TargetProperty " + path.Path);
                KeyValuePair<object, PropertyInfo> key = new KeyValuePair<object, PropertyInfo>(target, p);
                if (!changed.Contains(key))
                {
                    changed.Add(key);
                    saved.Add(p.GetValue(target, null));
                }
                p.SetValue(target, XamlContext.Coerce(t.EndValue, p.PropertyType), null);
            }
            int mine = ++run;
            Dispatcher.BeginInvoke(() =>
            {
                if (mine == run)
                    RaiseCompleted();
            });
        }

        public void Stop()
        {
            run++;
            for (int i = 0; i < changed.Count; i++)
                changed[i].Value.SetValue(changed[i].Key, saved[i], null);
            changed.Clear();
            saved.Clear();
        }
    }

    public sealed class DoubleAnimation : Timeline
    {
        public double? From { get; set; }

        public double? To { get; set; }

        internal override object EndValue
        {
            // With only From set this ends at From; Silverlight animates from From to the
            // property's base value and ends there.
            get { return To ?? From; }
        }
    }

    [ContentProperty("KeyFrames")]
    public sealed class ObjectAnimationUsingKeyFrames : Timeline
    {
        public ObjectAnimationUsingKeyFrames()
        {
            KeyFrames = new List<ObjectKeyFrame>();
        }

        public List<ObjectKeyFrame> KeyFrames { get; private set; }

        internal override object EndValue
        {
            // The last frame in the list gives the end value whatever its KeyTime; Silverlight
            // ends on the frame with the latest KeyTime.
            get { return KeyFrames.Count == 0 ? null : KeyFrames[KeyFrames.Count - 1].Value; }
        }
    }

    public abstract class ObjectKeyFrame : DependencyObject
    {
        public KeyTime KeyTime { get; set; }

        public object Value { get; set; }
    }

    public sealed class DiscreteObjectKeyFrame : ObjectKeyFrame
    {
    }

    public struct KeyTime
    {
        public TimeSpan TimeSpan { get; private set; }

        public static KeyTime FromTimeSpan(TimeSpan timeSpan)
        {
            return new KeyTime { TimeSpan = timeSpan };
        }

        // XAML: "0", "0:0:0.2"
        internal static KeyTime Parse(string s)
        {
            return FromTimeSpan(TimeSpan.Parse(s, CultureInfo.InvariantCulture));
        }
    }
}
