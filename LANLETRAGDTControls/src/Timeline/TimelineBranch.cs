using System;
using System.Collections.Generic;
using System.Drawing;

namespace LANLETRA.GDTControls.Timeline
{
    /// <summary>
    /// One row of a TimelineControl, with its items and its sub-branches (the rows drawn under
    /// it). A sub-branch knows its parent from its constructor, but only appears once it is
    /// added with AddSubBranch.
    /// </summary>
    public class TimelineBranch
    {
        public TimelineBranch(TimelineControl parentControl)
        {
            this.ParentControl = parentControl;
            this.Text = string.Empty;
            this.HasCorrespondingTab = true;
            this.EnableMask = true;
            this.Sorted = true;
            this.Mask = new MaskBuffer();
            this.SubBranches = new List<TimelineBranch>();
            this.TimelineItems = new List<TimelineItem>();
        }

        public TimelineBranch(TimelineBranch parent)
            : this(parent.ParentControl)
        {
            this.Parent = parent;
        }

        public TimelineControl ParentControl { get; private set; }
        public TimelineBranch Parent { get; private set; }
        public string Text { get; set; }
        public bool HasCorrespondingTab { get; set; }

        /// <summary>
        /// The top of the row in control coordinates, set by the control's layout.
        /// </summary>
        public int Y { get; internal set; }

        public MaskBuffer Mask { get; private set; }
        public bool EnableMask { get; private set; }

        /// <summary>
        /// True while the items were added in start-time order.
        /// </summary>
        public bool Sorted { get; private set; }

        public List<TimelineBranch> SubBranches { get; private set; }
        public List<TimelineItem> TimelineItems { get; private set; }

        public void AddSubBranch(TimelineBranch branch)
        {
            branch.Parent = this;
            SubBranches.Add(branch);
            ParentControl.Invalidate();
        }

        /// <summary>
        /// The item's Index becomes its position in this branch, and the control's time range
        /// grows to take it in.
        /// </summary>
        public void AddTimelineItem(TimelineItem item)
        {
            if (TimelineItems.Count > 0 && item.StartTime < TimelineItems[TimelineItems.Count - 1].StartTime)
            {
                Sorted = false;
            }
            item.Index = TimelineItems.Count;
            TimelineItems.Add(item);
            ParentControl.ExtendRange(item.StartTime, item.EndTime);
        }

        /// <summary>
        /// The pixel columns of the row already drawn in this paint, so an item that would only
        /// cover drawn pixels is skipped. Positions are relative to the start of the row.
        /// </summary>
        public class MaskBuffer
        {
            private bool[] mask = new bool[0];

            internal void Reset(int rowWidth)
            {
                if (mask.Length != rowWidth)
                {
                    mask = new bool[rowWidth];
                }
                else
                {
                    Array.Clear(mask, 0, mask.Length);
                }
            }

            /// <summary>
            /// True when every pixel column from position over the rect's width is already drawn
            /// (or the width is empty).
            /// </summary>
            public bool CheckMask(int position, Rectangle rect)
            {
                int end = Math.Min(position + rect.Width, mask.Length);
                for (int i = Math.Max(position, 0); i < end; i++)
                {
                    if (!mask[i])
                    {
                        return false;
                    }
                }
                return true;
            }

            public void SetMask(int position, Rectangle rect)
            {
                int end = Math.Min(position + rect.Width, mask.Length);
                for (int i = Math.Max(position, 0); i < end; i++)
                {
                    mask[i] = true;
                }
            }
        }
    }
}
