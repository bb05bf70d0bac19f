/*
 * Backs one annotation adornment in the editor. It reads the visible categorized messages of an
 * AnnotationTag and turns them into tree nodes, a capped tooltip, a count header and
 * expand/collapse menu text. Expansion state and control height live on the tag, so the view model
 * writes through to it and sets SizeChanged when the layout may need redoing. The constructor
 * unhooks any earlier view model of the same tag from the tag and its messages before hooking
 * itself up, so only the latest one forwards changes. Tag notifications are re-raised under their
 * own names, and any change on a message is re-raised as IsVisible.
 */
using Intel.Misc.Utilities;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Text;
using Intel.CommonTools.Tags;

namespace Intel.CommonTools.Annotations
{
    class AdornmentViewModel : INotifyPropertyChanged
    {
        #region private members
        private AnnotationFactory annotationFactory;
        private AnnotationTag tag;
        /// <summary>
        /// Taken from the package when the view model is created; used only to look up detailed
        /// loop messages for the tooltip.
        /// </summary>
        CompilerReportProvider provider = IntelCommonPkg.Package.ReportsProvider;
        #endregion

        #region public propertyies
        public event PropertyChangedEventHandler PropertyChanged;
        internal const int NUMBER_OF_TOOLTIP_LINES = 23;

        /// <summary>
        /// Wraps each visible message in a new AnnotationTreeNode on every enumeration, so nodes
        /// are not kept between reads.
        /// </summary>
        public IEnumerable<AnnotationTreeNode> Messages
        {
            get
            {
                IEnumerable<CategorizedMessage> data = tag.TagData.CategorizedMessages.Where(data2 => data2.IsVisible);
                foreach (var item in data) yield return new AnnotationTreeNode(item, tag);
            }
        }

        public AnnotationFactory AnnotationFactory { get { return annotationFactory; } }

        /// <summary>
        /// Yields one line per visible message, its text followed by its inline link. Under a loop
        /// header it also yields each detailed provider message with the same LoopId, indented by
        /// four spaces.
        /// </summary>
        private IEnumerable<String> toolTip
        {
            get
            {
                foreach (var annotation in tag.TagData.CategorizedMessages.Where(data => data.IsVisible))
                {
                    yield return annotation.AnnotationMessage + " " + annotation.InlinedLink;
                    if (annotation.MessageKind == OptReportMessageKind.LoopBasedHeader)
                        foreach (var item in provider.LoopBasedMessagesInAdornmentTable.Where(item => item.LoopId == (annotation as LoopBasedHeaderMessage).LoopId).Select(item => "    " + item.AnnotationMessage))
                            yield return item;
                }
            }
        }

        public String ToolTipMessage
        {
            get 
            {
                // While the report is expanded no tooltip is built and null is returned.
                if (IsReportExpanded)
                    return null;

                StringBuilder sb = new StringBuilder(NUMBER_OF_TOOLTIP_LINES); // no more than 23 lines will be shown anyway; 
                int count = 0;
                toolTip.TakeWhile(item => count++ < NUMBER_OF_TOOLTIP_LINES - 1).
                    ForEach(item => sb.AppendLine(item));
                if (count > NUMBER_OF_TOOLTIP_LINES - 1) 
                    sb.AppendLine("...");
                return sb.ToString();
            }
        }

        public String MenuText
        {
            get { return IsReportExpanded ? Resources.MenuCollapse : Resources.MenuExpand; }
        }

        public String AnnotationHeader
        {
            get 
            { 
                // A null tag counts as zero visible messages; for example 5 visible messages give
                // OptimizationNotes_N formatted with 5.
                int count = tag != null ? tag.TagData.CategorizedMessages.Where(data => data.IsVisible).Count() : 0;
                if (count == 0) return Resources.OptimizationNotes_0;
                if (count == 1) return Resources.OptimizationNotes_1;
                return String.Format(Resources.OptimizationNotes_N, count); 
            }
        }

        public bool IsReportExpanded
        {
            get { return tag.IsReportExpanded; }
            // Writes through to the tag, so a later view model for the same tag reads the same
            // state. MenuText is raised too because its text is derived from this value.
            set
            {
                tag.IsReportExpanded = value;
                SizeChanged = true;
                if (PropertyChanged != null)
                {
                    PropertyChanged(this, new PropertyChangedEventArgs("IsReportExpanded"));
                    PropertyChanged(this, new PropertyChangedEventArgs("MenuText"));
                }
            }
        }

        public bool IsExpanderCollapsed { get { return !IsReportExpanded; } }

        /// <summary>
        /// Set to true on construction, on expand or collapse, and when a loop node in the tree is
        /// expanded or collapsed.
        /// </summary>
        internal bool SizeChanged { get; set; }

        internal double AnnotationControlHeight
        {
            get { return tag.AnnotationControlHeight; }
            set { tag.AnnotationControlHeight = value; }
        }

        public bool IsEnabled { get { return tag.IsEnabled; } }

        public bool IsVisible { get { return tag.IsVisible; } }

        #endregion

        #region constructor
        public AdornmentViewModel(AnnotationTag tag, AnnotationFactory factory)
        {
            this.tag = tag;

            // The model that this one replaces no longer listens to the tag or its messages.
            var previous = tag.ViewModel as AdornmentViewModel;
            if (previous != null && previous != this)
            {
                tag.TagData.CategorizedMessages.ForEach(annotation => annotation.PropertyChanged -= previous.LoopData_PropertyChanged);
                tag.PropertyChanged -= previous.OnPropertyChanged;
            }

            tag.TagData.CategorizedMessages.ForEach(annotation => annotation.PropertyChanged += LoopData_PropertyChanged);

            SizeChanged = true; annotationFactory = factory;

            // Assigned only after the previous model was read from tag.ViewModel and unhooked
            // above; doing this first would lose the previous model.
            tag.ViewModel = this; tag.PropertyChanged += OnPropertyChanged;
        }
        #endregion

        /// <summary>
        /// Reports IsVisible whatever property changed on a message; the factory answers IsVisible
        /// by rebuilding all annotation tags.
        /// </summary>
        private void LoopData_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // IsVisible also changes for contained reports, notify UI
            OnPropertyChanged(this, new PropertyChangedEventArgs("IsVisible"));
        }

        /// <summary>
        /// Re-raises the tag's notifications with this object as sender, so bindings and the
        /// factory's handler see them under the same property names.
        /// </summary>
        private void OnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(e.PropertyName));
        }
    }
}
