// Stand-in for MahApps.Metro's TreeHelper and its DispatcherObject Invoke extension: only the members CaldaTec calls.
using System;
using System.Windows;
using System.Windows.Markup;
using System.Windows.Media;
using System.Windows.Threading;

[assembly: XmlnsDefinition("http://metro.mahapps.com/winfx/xaml/controls", "MahApps.Metro.Controls")]

namespace MahApps.Metro.Controls
{
    public static class TreeHelper
    {
        /// <summary>
        /// The first descendant of type T whose Name is childName, or of type T alone when childName
        /// is null or empty. The visual tree is searched; before a template is applied, the logical one.
        /// </summary>
        public static T FindChild<T>(DependencyObject parent, string childName) where T : DependencyObject
        {
            if (parent == null) return null;
            var count = parent is Visual ? VisualTreeHelper.GetChildrenCount(parent) : 0;
            var children = new System.Collections.Generic.List<DependencyObject>();
            for (var i = 0; i < count; i++) children.Add(VisualTreeHelper.GetChild(parent, i));
            if (count == 0)
                foreach (var child in LogicalTreeHelper.GetChildren(parent))
                    if (child is DependencyObject dependencyObject) children.Add(dependencyObject);

            foreach (var child in children)
            {
                if (child is T match && (string.IsNullOrEmpty(childName) || (child as FrameworkElement)?.Name == childName))
                    return match;
                var found = FindChild<T>(child, childName);
                if (found != null) return found;
            }
            return null;
        }
    }

    public static class DispatcherObjectExtensions
    {
        /// <summary>Runs the action on the object's dispatcher thread.</summary>
        public static void Invoke(this DispatcherObject dispatcherObject, Action action)
        {
            if (dispatcherObject.Dispatcher.CheckAccess()) action();
            else dispatcherObject.Dispatcher.Invoke(action);
        }
    }
}
