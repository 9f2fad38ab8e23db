/*
 * Extension that walks the visual tree upward, testing the node itself first, and returns the
 * first node of type T, or null once the root is passed without a match.
 */
using System.Windows;
using System.Windows.Controls;

namespace Modbus_Gateway_Tools
{
    internal static class DependencyObjectEx
    {
        public static T ParentOfType<T>(this DependencyObject obj) where T : class
        {
            while (obj != null)
            {
                if (obj is T)
                {
                    return obj as T;
                }
                obj = System.Windows.Media.VisualTreeHelper.GetParent(obj);
            }
            return null;
        }
    }
}
