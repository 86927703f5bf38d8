/*
 * A canvas that lines its children up left to right, in which a child's Canvas.Left is read as a
 * drag offset from its slot and not as a position. In each arrange pass the child with a non-zero
 * offset is found, and GetMoveCount turns that offset into how many neighbours it has passed.
 * GetReArrangeIndexs then builds the slot order that results, so the other children shift to show
 * where the dragged one will land. The dragged child itself is drawn at its old slot plus the
 * offset. StopThumb lets the thumb adorner tell subscribers that the drag has ended.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;

namespace DordeRo.Controls
{
    using Controls = System.Windows.Controls;

    public class HorizontalStackCanvas : Controls.Canvas
    {
        /// <summary>
        /// Signed count of slots the dragged child has moved: positive to the right, negative to
        /// the left, zero when no reorder is due.
        /// </summary>
        private int _MovingCount = 0;

        /// <summary>
        /// Children are measured with unlimited width, and the desired size is the sum of their
        /// widths with the tallest height, so it can go past the constraint.
        /// </summary>
        protected override Size MeasureOverride(Size constraint)
        {
            Size size = new Size();
            foreach (UIElement element in this.Children)
            {
                element.Measure(new Size(Double.PositiveInfinity, constraint.Height));
                size.Width += element.DesiredSize.Width;
                size.Height = Math.Max(size.Height, element.DesiredSize.Height);
            }

            return size;
        }

        /// <summary>
        /// Walks neighbours in the drag direction, taking off each neighbour fully passed and
        /// counting one more if over half of the next is covered. E.g. start 1, neighbours 40 and
        /// 60 wide, distance 100: 100&gt;40 leaves 60, 60&gt;30 gives 2; distance 70 leaves 30, not
        /// over 30, gives 1.
        /// </summary>
        private int GetMoveCount(int startIndex, double distance)
        {
            if (distance > 0)
            {
                int i = startIndex;
                for (; i + 1 < Children.Count; ++i)
                {
                    if (distance > Children[i + 1].DesiredSize.Width)
                    {
                        distance -= Children[i + 1].DesiredSize.Width;
                    }
                    else if (distance > Children[i + 1].DesiredSize.Width / 2)
                    {
                        ++i;
                        break;
                    }
                    else
                    {
                        break;
                    }
                }
                return i - startIndex;
            }
            else
            {
                // Mirror of the branch above using the left neighbours, so the result is zero or
                // negative; a distance of 0 also lands here and returns 0.
                distance = Math.Abs(distance);
                int i = startIndex;
                for (; i - 1 >= 0; i--)
                {
                    if (distance > Children[i - 1].DesiredSize.Width)
                    {
                        distance -= Children[i - 1].DesiredSize.Width;
                    }
                    else if (distance > Children[i - 1].DesiredSize.Width / 2)
                    {
                        --i;
                        break;
                    }
                    else
                    {
                        break;
                    }
                }
                return i - startIndex;
            }
        }

        /// <summary>
        /// Index of the child being dragged, or -1; it is recomputed at the start of each
        /// ArrangeOverride.
        /// </summary>
        int _MovingIndex = -1;

        protected override Size ArrangeOverride(Size arrangeSize)
        {
            _MovingIndex = -1;
            _MovingCount = 0;

            // If more than one child has a non-zero offset, the last one found is used.
            for (int i = 0; i < Children.Count; ++i)
            {
                var t = Controls.Canvas.GetLeft(Children[i]);
                if (!Double.IsNaN(t) && t != 0)
                {
                    _MovingIndex = i;
                    _MovingCount = GetMoveCount(_MovingIndex, t);
                }
            }

       
            // Null means there is no drag or the offset has not yet crossed far enough to change
            // any slot.
            IList<int> indexs = GetReArrangeIndexs();
            if (indexs != null)
            {
                double x = 0;
                double y = 0;
                foreach (int i in indexs)
                {
                    var child = Children[i];
                    // The dragged child is skipped here, but x still moves past its width, so its
                    // new slot stays empty for it.
                    if (i != _MovingIndex)
                    {
                        child.Arrange(new Rect(x, y, child.DesiredSize.Width, arrangeSize.Height));
                    }
                    x += child.DesiredSize.Width;
                }

                x = 0;
                y = 0;
                // Second pass in plain index order: the dragged child is drawn at its original
                // slot plus its offset, kept at 0 or more so it cannot leave the left edge.
                for (int i = 0; i < Children.Count; ++i)
                {
                    var child = Children[i];
                    var t = Controls.Canvas.GetLeft(child);
                    if (Double.IsNaN(t))
                    {
                        t = 0;
                    }
                    if (i == _MovingIndex)
                    {
                        child.Arrange(new Rect(Math.Max(0, x + t), y, child.DesiredSize.Width, arrangeSize.Height));
                    }
                    x += child.DesiredSize.Width;
                }
            }
            else
            {
                // With no reorder, every child sits at its natural slot plus any offset, kept at 0
                // or more.
                double x = 0;
                double y = 0;
                foreach (UIElement child in Children)
                {
                    var t = Controls.Canvas.GetLeft(child);
                    if (Double.IsNaN(t))
                    {
                        t = 0;
                    }

                    child.Arrange(new Rect(Math.Max(0, x + t), y, child.DesiredSize.Width, arrangeSize.Height));
                    x += child.DesiredSize.Width;
                }
            }
            return arrangeSize;
        }

        /// <summary>
        /// Builds the slot order from the state left by the last arrange pass. E.g. four children
        /// with index 1 and count 2 gives [0,2,3,1]; index 3 and count -2 gives [0,3,1,2]. It
        /// returns null when there is no move.
        /// </summary>
        public IList<int> GetReArrangeIndexs()
        {
            if (_MovingCount != 0 && _MovingIndex > -1)
            {
                IList<int> indexs = new List<int>(Children.Count);
                for (int i = 0; i < Children.Count; ++i)
                {
                    indexs.Add(i);
                }
                if (_MovingCount > 0)
                {
                    for (int i = _MovingIndex; i < _MovingIndex + _MovingCount; ++i)
                    {
                        indexs[i] += 1;
                    }
                    indexs[_MovingIndex + _MovingCount] = _MovingIndex;
                }
                else
                {
                    for (int i = _MovingIndex; i > _MovingIndex + _MovingCount; i--)
                    {
                        indexs[i] -= 1;
                    }
                    indexs[_MovingIndex + _MovingCount] = _MovingIndex;
                }
                return indexs;
            }
            return null;
        }

        public event EventHandler StopThumbEvent;
        /// <summary>
        /// Raises StopThumbEvent for subscribers; the canvas itself changes no child order here.
        /// </summary>
        public void StopThumb()
        {
            if (this.StopThumbEvent != null)
            {
                this.StopThumbEvent(this, new EventArgs());
            }
        }
    }
}
