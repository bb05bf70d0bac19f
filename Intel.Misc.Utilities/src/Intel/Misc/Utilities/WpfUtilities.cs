#region Using Directives

using System;
using System.Windows;
using System.Windows.Media;

#endregion Using Directives

namespace Intel.Misc.Utilities
{
	public static class WpfUtilities
	{
		/// <summary>
		/// Despite the name, this searches descendants depth-first for an exact type match with the
		/// given Name. Subclasses of ElementType do not match, and name must not be null.
		/// </summary>
		public static Visual FindAncestor<ElementType>(Visual parent, string name)
		{
			for (int i = 0; i < VisualTreeHelper.GetChildrenCount(parent); i++)
			{
				Visual child = VisualTreeHelper.GetChild(parent, i) as Visual;
				if (child == null)
					continue;
				if (child.GetType() == typeof(ElementType))
				{
					if (name.Equals(((FrameworkElement)child).Name))
					{
						return child;
					}
				}
				Visual ret = FindAncestor<ElementType>(child, name);
				if (ret != null)
					return ret;
			}
			return null;
		}

		/// <summary>
		///  This function, GetVisualParent, will find the nearest ancestor of a given type.
		/// </summary>
		/// <typeparam name="T">Control Type</typeparam>
		/// <param name="child">Child</param>
		/// <returns>Control</returns>
		public static T GetVisualParent<T>(Visual child) where T : Visual
		{
			// get parent item
			Visual parentObject = VisualTreeHelper.GetParent(child) as Visual;
			if (parentObject != null)
			{
				// check if the parent matches the type we're looking for
				T parent = parentObject as T;
				// Walks up until an instance of T is found, including subclasses. Returns null at
				// the root.
				return parent == null ? GetVisualParent<T>(parentObject) : parent;
			}
			return null;
		}

		/// <summary>
		///  Finds the first Visual child of the specified type.
		/// </summary>
		/// <typeparam name="T">Child type</typeparam>
		/// <param name="parent">Where to search.</param>
		/// <returns>Child or Null of not found.</returns>
		public static T GetVisualChild<T>(Visual parent) where T : Visual
		{
			T child = default(T);

			// Depth-first: the subtree of each child is searched before its next sibling.
			int numVisuals = VisualTreeHelper.GetChildrenCount(parent);
			for (int i = 0; i < numVisuals; i++)
			{
				var v = VisualTreeHelper.GetChild(parent, i) as Visual;
				child = v as T;
				if (child == null)
				{
					child = GetVisualChild<T>(v);
				}
				if (child != null)
				{
					break;
				}
			}
			return child;
		}
	}
}
