/*
 * Represents one message as a node in the annotation tree. Loop header messages get child nodes
 * for their detailed messages, filled in lazily: a shared placeholder node with no data stands in
 * until the header is expanded, and LoadNodeItems then replaces it with nodes that match the loop,
 * are visible and pass the provider's detail filter. Expanding a header also sets SizeChanged on
 * the tag's view model.
 */
using Intel.Misc.UIUtilities;
using Intel.Misc.Utilities;
using IWin32Window = System.Windows.Forms.IWin32Window;
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Interop;
using System.Windows.Media.Imaging;
using System.Linq.Expressions;
using Intel.CommonTools.Tags;

namespace Intel.CommonTools.Annotations
{
    public sealed class AnnotationTreeNode
    {
        CompilerReportProvider provider = IntelCommonPkg.Package.ReportsProvider;
        internal CategorizedMessage Data { get; private set; }
        private ObservableCollection<AnnotationTreeNode> treeNodes = new ObservableCollection<AnnotationTreeNode>();
        AnnotationTag tag;

        /// <summary>
        /// Lower bound for AnnotationControlMaxWidth.
        /// </summary>
        private double annotationControlMinWidth = 20;

        [System.Runtime.InteropServices.DllImport("gdi32.dll")]
        private static extern bool DeleteObject(IntPtr hObject);

        /// <summary>
        /// Shared placeholder; built with null data, so its constructor adds no children and Name
        /// shows the loading text.
        /// </summary>
        private static AnnotationTreeNode dummyNode = new AnnotationTreeNode(null, null);

        internal AnnotationTreeNode(CategorizedMessage messageData, AnnotationTag tag)
        {
            this.Data = messageData;
            this.tag = tag;
            // Headers start with only the placeholder; one that is already expanded loads its
            // children now.
            if (messageData is LoopBasedHeaderMessage)
            {
                treeNodes.Add(dummyNode);
                if (IsTreeExpanded)
                    LoadNodeItems();
            }
        }

        private int LoadNodeItems()
        {
            // Loading happens once: after the placeholder is replaced, later calls return 0. If
            // nothing matches, the list becomes empty.
            if (treeNodes.FirstOrDefault() == dummyNode)
            {
                var data = Data as LoopBasedHeaderMessage;
                if (data == null)
                    return 0;

                treeNodes.Clear();
                // Combines the loop match and visibility with the provider's
                // AdornmentDetailsFilterPredicate, then compiles it to filter the provider's
                // detailed messages in memory.
                Expression<Func<LoopBasedDetailedMessage, bool>> predicate =
                    PredicateConstructor.InitializeWithTrue<LoopBasedDetailedMessage>()
                    .AND(message => data.LoopId == message.LoopId && message.IsVisible)
                    .AND(provider.AdornmentDetailsFilterPredicate);
                provider.LoopBasedMessagesInAdornmentTable.AsQueryable().Where(predicate.Compile()).ForEach(item => treeNodes.Add(new AnnotationTreeNode(item, tag)));
                return treeNodes.Count();
            }
            return 0;
        }

        public ObservableCollection<AnnotationTreeNode> TreeNodes
        {
            get { return this.treeNodes; }
        }

        public String Name
        {
            get
            {
                if (Data == null)
                {
                    return Resources.NodesLoading;
                }
                return Data.AnnotationMessage;
            }
        }

        public String InlinedLink
        {
            get { return this.Data.InlinedLink; }
        }

        public bool ShowIcon
        {
            get
            {
                var loop = Data as LoopBasedHeaderMessage;
                if (loop == null)
                    return false;

                // When expanded, only real children count and the placeholder counts as none. When
                // collapsed, the provider is queried with the same filter as LoadNodeItems,
                // without loading any nodes.
                if (loop.IsTreeExpanded)
                    return (treeNodes.FirstOrDefault() == dummyNode ? 0 : treeNodes.Count) > 0;

                return provider.LoopBasedMessagesInAdornmentTable.Any(
                     PredicateConstructor.InitializeWithTrue<LoopBasedDetailedMessage>()
                         .AND(item => item.LoopId == loop.LoopId && item.IsVisible)
                         .AND(provider.AdornmentDetailsFilterPredicate).Compile());
            }
        }

        /// <summary>
        /// Non-header nodes always report true. Expanding loads the children before the flag is
        /// set; collapsing keeps them.
        /// </summary>
        public bool IsTreeExpanded
        {
            get
            {
                var header = this.Data as LoopBasedHeaderMessage;
                return header == null ? true : header.IsTreeExpanded;
            }
            set
            {
                var header = this.Data as LoopBasedHeaderMessage;
                if (header == null)
                    return;

                if (value)
                    LoadNodeItems();
                header.IsTreeExpanded = value;
                if (tag.ViewModel != null)
                    tag.ViewModel.SizeChanged = true;
            }
        }

        public OutputCategory Category
        {
            get { return Data.Category; }
        }

        public BitmapSource Help
        {
            get
            {
                // Only detailed loop messages and plain categorized messages get a help image;
                // headers and unknown kinds get null.
                if (this.Data.MessageKind == OptReportMessageKind.LoopBasedMessage || this.Data.MessageKind == OptReportMessageKind.CategorizedMessage)
                {
                    IntPtr hBitmap = Intel.CommonTools.Images.Help.GetHbitmap();
                    try
                    {
                        return Imaging.CreateBitmapSourceFromHBitmap(hBitmap,
                            IntPtr.Zero, Int32Rect.Empty, BitmapSizeOptions.FromEmptyOptions());
                    }
                    finally
                    {
                        // GetHbitmap hands back a GDI handle the caller must free; doing it in
                        // finally frees it even when the conversion throws.
                        DeleteObject(hBitmap);
                    }
                } return null;
            }
        }

        internal double AnnotationControlMaxWidth
        {
            get
            {
                // Leaves 110 units below the tag's maximum width, with a floor of 20: 900 gives
                // 790, 100 gives 20, and no tag gives 20.
                var actualSize = (tag != null) ? tag.AnnotationControlMaxWidth - 110 : annotationControlMinWidth;
                actualSize = (actualSize < annotationControlMinWidth) ? annotationControlMinWidth : actualSize;
                return actualSize;
            }
        }
    }
}
