/*
 * An adorner that paints a copy of the adorned element at the current mouse cursor, over a system
 * highlight-coloured backing, to give drag feedback. Each render reads the cursor position through
 * a Win32 GetCursorPos wrapper.
 */
using System.Windows;
using System.Windows.Documents;
using System.Windows.Media;

namespace WpfDataGrid
{
    public class DragDropAdorner : Adorner
    {
        // Class-level declarations
        private readonly FrameworkElement _draggedElement;
        // Constructor keeps the dragged element and specifies that the adorner is not hit-testable.
        public DragDropAdorner(UIElement parent)
            : base(parent)
        {
            IsHitTestVisible = false;
            _draggedElement = parent as FrameworkElement;
        }

        // This draws the dragged element at the cursor location.
        protected override void OnRender(DrawingContext drawingContext)
        {
            base.OnRender(drawingContext);
            if (_draggedElement != null)
            {
                Win32.POINT p = default(Win32.POINT);
                // If reading the cursor fails, this render draws nothing.
                if (Win32.GetCursorPos(ref p))
                {
                    // Converts screen pixels into this adorner's coordinates, so the copy's
                    // top-left corner lands on the cursor.
                    var pos = PointFromScreen(new Point(p.X, p.Y));
                    var rect = new Rect(pos.X, pos.Y, _draggedElement.ActualWidth, _draggedElement.ActualHeight);
                    drawingContext.PushOpacity(1);
                    // The highlight rectangle is drawn first, so any transparent parts of the
                    // element's copy show the highlight colour behind them.
                    var brush = _draggedElement.TryFindResource(SystemColors.HighlightBrushKey) as Brush;
                    if (brush != null)
                    {
                        drawingContext.DrawRectangle(brush, new Pen(Brushes.Transparent, 0), rect);
                    }
                    drawingContext.DrawRectangle(new VisualBrush(_draggedElement), new Pen(Brushes.Transparent, 0), rect);
                    // Pops the opacity pushed above, keeping the push and the pop balanced.
                    drawingContext.Pop();
                }
            }
        }
    }
}
