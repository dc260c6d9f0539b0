using System.Collections.Generic;
using System.Windows;
using System.Windows.Media;

namespace AlriDex.WPF
{
    public static class TreeHelper
    {
        /// <summary> 親エレメントを探って帰って来る </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="child"></param>
        /// <returns></returns>
        public static T TryFindParent<T>(this DependencyObject child) where T : DependencyObject
        {
            //we've reached the end of the tree
            DependencyObject parentObject = GetParentObject(child);
            // Reaching the root without a match gives null.
            if (parentObject == null) return null;

            //check if the parent matches the type we're looking for
            T parent = parentObject as T;
            if (parent != null)
            {
                return parent;
            }
            else
            {
                //use recursion to proceed with next level
                return TryFindParent<T>(parentObject);
            }
        }

        public static DependencyObject GetParentObject(this DependencyObject child)
        {
            // Null input gives null, which ends the upward search.
            if (child == null) return null;

            //handle content elements separately
            ContentElement contentElement = child as ContentElement;
            if (contentElement != null)
            {
                // ContentElements are not in the visual tree, so the content parent is tried
                // first, then the logical Parent.
                DependencyObject parent = ContentOperations.GetParent(contentElement);
                if (parent != null) return parent;

                FrameworkContentElement fce = contentElement as FrameworkContentElement;
                return fce != null ? fce.Parent : null;
            }

            //also try searching for parent in framework elements (such as DockPanel, etc)
            FrameworkElement frameworkElement = child as FrameworkElement;
            if (frameworkElement != null)
            {
                // The logical parent is preferred. Elements without one, such as template parts,
                // fall through to the visual tree.
                DependencyObject parent = frameworkElement.Parent;
                if (parent != null) return parent;
            }

            //if it's not a ContentElement, rely on VisualTreeHelper
            return VisualTreeHelper.GetParent(child);
        }

        /// <summary> 子エレメントを探って、返していく </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="source"></param>
        /// <returns></returns>
        public static IEnumerable<T> FindChildren<T>(this DependencyObject source) where T : DependencyObject
        {
            if (source != null)
            {
                var childs = GetChildObjects(source);
                // Depth-first, parent before children. The search still continues below an element
                // that matched.
                foreach (DependencyObject child in childs)
                {
                    //共役型がtypeof(T)の場合にTにキャスト
                    if (child != null && child is T)
                    {
                        yield return (T)child;
                    }

                    //再帰で子コントロールを取得
                    foreach (T childOfChild in FindChildren<T>(child))
                    {
                        yield return childOfChild;
                    }
                }
            }
        }

        /// <summary>
        /// 子エレメントを列挙する
        /// </summary>
        /// <param name="parent"></param>
        /// <returns></returns>
        public static IEnumerable<DependencyObject> GetChildObjects(this DependencyObject parent)
        {
            if (parent == null) yield break;

            // FrameworkElements are walked by the logical tree only, so template-generated visuals
            // under them are not visited.
            if (parent is ContentElement || parent is FrameworkElement)
            {
                //use the logical tree for content / framework elements
                foreach (object obj in LogicalTreeHelper.GetChildren(parent))
                {
                    var depObj = obj as DependencyObject;
                    // Logical children can be strings or data items. Only DependencyObjects are
                    // returned.
                    if (depObj != null) yield return depObj;
                }
            }
            else
            {
                //use the visual tree per default
                int count = VisualTreeHelper.GetChildrenCount(parent);
                for (int i = 0; i < count; i++)
                {
                    yield return VisualTreeHelper.GetChild(parent, i);
                }
            }
        }

        /// <summary>Pointからエレメントを探す</summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="reference"></param>
        /// <param name="point"></param>
        /// <returns></returns>
        public static T TryFindFromPoint<T>(UIElement reference, Point point) where T : DependencyObject
        {
            // The point is in the reference's coordinates. A null reference, or nothing
            // hit-testable there, gives null.
            DependencyObject element = reference?.InputHitTest(point) as DependencyObject;
            if (element == null) return null;
            // The hit element itself is returned if it matches; otherwise its nearest matching
            // ancestor is returned.
            if (element is T) return (T)element;
            return TryFindParent<T>(element);
        }
    }
}
