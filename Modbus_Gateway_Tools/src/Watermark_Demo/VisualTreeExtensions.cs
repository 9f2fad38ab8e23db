using System.Collections.Generic;
using System.Windows;
using System.Windows.Media;

namespace Watermark_Demo
{
    public static class VisualTreeExtensions
    {
        /// <summary>
        /// Yields the element itself, then each visual parent up to the root.
        /// </summary>
        public static IEnumerable<DependencyObject> GetSelfAndAncestors(this DependencyObject obj)
        {
            while (obj != null)
            {
                yield return obj;
                obj = VisualTreeHelper.GetParent(obj);
            }
        }
    }
}
