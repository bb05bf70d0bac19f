using System;
using System.IO;
using System.Collections;
using System.Collections.Specialized;
using System.Collections.ObjectModel;
using System.Collections.Generic;      // IEnumerable
using System.Globalization;
using EnvDTE;

namespace Intel.Misc.Utilities
{
    /// <summary>
    /// Collection and path helpers used across the extension.
    /// </summary>
    public static class ExtensionMethods
    {
        /// <summary>
        /// Applies the given <paramref name="action"/> to each element
        /// in the <see cref="IEnumerable<T>"/> <paramref name="collection"/>.
        /// </summary>
        /// <typeparam name="T">
        /// The generic type of the <see cref="Action<T>"/> method argument
        /// and the <see cref="IEnumerable<T>"/>.
        /// </typeparam>
        /// <param name="collection">The destination <see cref="IEnumerable<T>"/>.</param>
        /// <param name="action">The action applied to the <paramref name="collection"/>.</param>
        public static void ForEach<T>(this IEnumerable<T> collection, Action<T> action)
        {
            if (collection == null)
            {
                throw new ArgumentNullException("collection");
            }

            if (action == null)
            {
                throw new ArgumentNullException("action");
            }

            foreach (var item in collection)
            {
                action(item);
            }
        }

        /// <summary> 
        /// Adds the elements of the specified collection to the end of the <see cref="Collection<T>"/>.
        /// </summary>
        /// <typeparam name="T">
        /// The generic type of the <see cref="Collection<T>"/> and the <see cref="IEnumerable<T>"/>.
        /// </typeparam>
        /// <param name="destination"> The destination <see cref="Collection<T>"/>.</param>
        /// <param name="source">The <see cref="IEnumerable<T>"/> to add to the end of the <paramref name="destination"/>.</param>
        /// <exception cref="System.NotSupportedException">
        /// The <see cref="T:IList<T>"/> is read-only.-or-The <see cref="Collection<T>"/> has a fixed size.
        /// </exception> 
        /// <exception cref="System.ArgumentNullException">
        /// Either argument is a null value.
        /// </exception> 
        public static void AddRange<T>(this Collection<T> destination, IEnumerable<T> source)
        {
            if (destination == null)
            {
                throw new ArgumentNullException("destination");
            }

            if (source == null)
            {
                throw new ArgumentNullException("source");
            }

            // Items are added one at a time in source order, so an exception midway leaves the
            // earlier items already added.
            source.ForEach(item =>
                           {
                               destination.Add(item);
                           });
        }

        /// <summary> 
        /// Performs <see cref="ICloneable.Clone"/> for each element of the specified collection
        /// and adds it to the end of the <see cref="Collection<T>"/>.
        /// </summary>
        /// <typeparam name="T">
        /// The generic type of the <see cref="Collection<T>"/> and the <see cref="IEnumerable<T>"/>.
        /// </typeparam>
        /// <param name="collection">The destination <see cref="Collection<T>"/>.</param>
        /// <param name="values">The <see cref="IEnumerable<T>"/> to add to the end of the <paramref name="collection"/>.</param>
        /// <exception cref="System.NotSupportedException">
        /// The <paramref name="collection"/> is read-only.-or-The <paramref name="collection"/> has a fixed size.
        /// </exception> 
        /// <exception cref="System.ArgumentNullException">
        /// The <paramref name="collection"/> or <paramref name="values"/> are a null values.
        /// </exception> 
        /// <exception cref="System.InvalidCastException">
        /// <paramref name="values"/> cannot be cast to <see cref="IEnumerable<T>>"/> where T : ICloneable.
        /// </exception> 
        public static void AddRangeClone<T>(this Collection<T> collection, IEnumerable<T> values) where T : ICloneable
        {
            if (collection == null)
            {
                throw new ArgumentNullException("collection");
            }

            if (values == null)
            {
                throw new ArgumentNullException("values");
            }

            foreach (T value in values)
            {
                // Each element is cloned before adding, so the destination never shares element
                // instances with the source; a null element throws here.
                collection.Add((T)value.Clone());
            }
        }

        /// <summary> 
        /// Only adds an element if an equal element isn't in the collection.
        /// </summary>
        /// <typeparam name="T">
        /// The generic type of the <see cref="Collection<T>"/> and the <see cref="IEnumerable<T>"/>.
        /// </typeparam>
        /// <param name="collection">The destination <see cref="Collection<T>"/>.</param>
        /// <param name="values">The <see cref="IEnumerable<T>"/> to add to the end of the <paramref name="collection"/>.</param>
        /// <exception cref="System.NotSupportedException">
        /// The <paramref name="collection"/> is read-only.-or-The <paramref name="collection"/> has a fixed size.
        /// </exception> 
        /// <exception cref="System.ArgumentNullException">
        /// The <paramref name="collection"/> or <paramref name="values"/> are a null values.
        /// </exception> 
        public static void AddRangeDistinct<T>(this Collection<T> collection, IEnumerable<T> values)
        {
            if (collection == null)
            {
                throw new ArgumentNullException("collection");
            }

            if (values == null)
            {
                throw new ArgumentNullException("values");
            }

            foreach (T value in values)
            {
                // Contains uses the element's Equals and scans the whole collection, so adding n
                // items to m costs about n times m comparisons; duplicates inside the source are
                // also dropped.
                if (!collection.Contains(value))
                {
                    collection.Add(value);
                }
            }
        }

        public static void CopyFrom(this StringDictionary destination, IEnumerable source)
        {
            if (source == null)
            {
                throw new ArgumentNullException("source");
            }

            if (destination == null)
            {
                throw new ArgumentNullException("destination");
            }

            // Every entry must be a DictionaryEntry or the cast throws; non-string keys become
            // null keys and StringDictionary rejects them, and non-string values are stored as
            // null.
            foreach (DictionaryEntry entry in source)
            {
                // StringDictionary lowercases keys, so keys differing only in case overwrite each
                // other.
                destination[entry.Key as string] = entry.Value as string;
            }
        }

        /// <summary>
        /// Perform copy by value for ObservableCollection.
        /// </summary>
        /// <exception cref="System.InvalidCastException">
        /// If the source item does not implement IClonable interface.
        /// </exception>
        /// <typeparam name="T">
        /// The type of items in destination ObservableCollection object.
        /// </typeparam>
        /// <param name="source">Source ObservableCollection object.</param>
        /// <returns>Copy of the source object.</returns>
        public static ObservableCollection<T> Clone<T>(this ObservableCollection<T> source) where T : ICloneable
        {
            var destination = new ObservableCollection<T>();
            // A null source throws ArgumentNullException from ForEach rather than from this
            // method.
            source.ForEach(item =>
            {
                destination.Add((T)item.Clone());
            });
            return destination;
        }

        /// <summary>
        /// Converts absolute path to relative path.
        /// </summary>
        /// <param name="srcPath">Source absolute path.</param>
        /// <param name="dstPath">Destination absolute path.</param>
        /// <returns>Relative path of the source with respect to the destination.</returns>
        public static string MakeRelativePath(this string srcPath, string dstPath)
        {
            if (dstPath == null)
            {
                throw new ArgumentNullException("dstPath");
            }

            // Both paths must be absolute or the Uri constructor throws.
            var srcUri = new Uri(srcPath);
            var dstUri = new Uri(dstPath);
            // Uri paths use forward slashes and percent-escapes, so the result is unescaped and
            // turned into Windows separators. For C:\a\b\f.txt against C:\a\p.vfproj the result is
            // b\f.txt, because the destination's file name is ignored.
            return Uri.UnescapeDataString(dstUri.MakeRelativeUri(srcUri).ToString()).Replace("/", "\\");
        }

        /// <summary>
        /// Calculates relative path of the physical folder/filename.
        /// </summary>
        /// <param name="item">EnvDTE.ProjectItem. It must represent physical folder or filename.</param>
        /// <returns>Relative path from physical folder to the parent project.</returns>
        public static string RelativePath(this EnvDTE.ProjectItem item)
        {
            if (item.Kind != Constants.vsProjectItemKindPhysicalFolder &&
                item.Kind != Constants.vsProjectItemKindPhysicalFile)
            {
                throw new ArgumentException(string.Format(CultureInfo.CurrentCulture,
                    "Item \"{0}\" should be physical file or folder", item.Name));
            }

            // Index 1 is the first file name of the item; the project file path acts as the base,
            // so the result is relative to the project folder.
            string relativePath = item.get_FileNames(1).MakeRelativePath(item.ContainingProject.FullName);
            if (relativePath.StartsWith(Path.DirectorySeparatorChar.ToString(), StringComparison.OrdinalIgnoreCase))
            {
                // A leading separator is dropped so the result can be joined to the project
                // folder.
                relativePath = relativePath.Substring(1);
            }

            return relativePath;
        }

        /// <summary>
        /// Wrapper to the IsNullOrWhiteSpace static method.
        /// </summary>
        /// <param name="value">The argument to test.</param>
        /// <returns>
        /// True if the argument is a null reference, an empty string or consists only of white-space characters;  otherwise, false.
        /// </returns>
        public static bool IsNullOrWhiteSpace(this string value)
        {
            return string.IsNullOrWhiteSpace(value);
        }
    }
}
