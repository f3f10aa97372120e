/*
 * Puts an editor canvas with a resize grip over one captured element. CaptureElement, given the
 * mouse press, starts a drag: each mouse move shifts the element's Canvas.Left and Top by the
 * change since the last move, and dragging the grip changes its Width and Height. After each
 * change Follow moves the editor and the grip along. Releasing the button stops the drag but keeps
 * the grip until ReleaseElement or another capture.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;

namespace SignPdf.Service
{
    /// <summary>
    /// Lets the user move the captured element on its canvas by dragging it, and resize it with
    /// the grip at its lower right corner, until it is released.
    /// </summary>
    public class ShapeEditor : Canvas
    {
        private readonly Thumb grip = new Thumb { Width = 10, Height = 10, Cursor = Cursors.SizeNWSE, Visibility = Visibility.Collapsed };
        private FrameworkElement element;
        private Point dragStart;
        private bool dragging;

        public ShapeEditor()
        {
            Children.Add(grip);
            grip.DragDelta += Grip_DragDelta;
        }

        /// <summary>
        /// Any earlier element is released first, so its handlers are not left attached. The
        /// element's parent must be an IInputElement, and its Canvas.Left, Top, Width and Height
        /// must be set, since moves and resizes add to them.
        /// </summary>
        public void CaptureElement(FrameworkElement captured, MouseButtonEventArgs e)
        {
            ReleaseElement();
            element = captured;
            dragStart = e.GetPosition((IInputElement)element.Parent);
            dragging = true;
            element.MouseMove += Element_MouseMove;
            element.MouseLeftButtonUp += Element_MouseLeftButtonUp;
            element.CaptureMouse();
            grip.Visibility = Visibility.Visible;
            Follow();
        }

        public void ReleaseElement()
        {
            if (element == null)
                return;
            element.MouseMove -= Element_MouseMove;
            element.MouseLeftButtonUp -= Element_MouseLeftButtonUp;
            element.ReleaseMouseCapture();
            element = null;
            dragging = false;
            grip.Visibility = Visibility.Collapsed;
        }

        private void Element_MouseMove(object sender, MouseEventArgs e)
        {
            if (!dragging)
                return;
            // The offset is taken from the last position, not the first: moving from x 100 to 105
            // adds 5 to Left, and 105 becomes the new start.
            Point position = e.GetPosition((IInputElement)element.Parent);
            SetLeft(element, GetLeft(element) + position.X - dragStart.X);
            SetTop(element, GetTop(element) + position.Y - dragStart.Y);
            dragStart = position;
            Follow();
        }

        private void Element_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            dragging = false;
            element.ReleaseMouseCapture();
        }

        private void Grip_DragDelta(object sender, DragDeltaEventArgs e)
        {
            if (element == null)
                return;
            // Neither side shrinks below 10.
            element.Width = Math.Max(10, element.Width + e.HorizontalChange);
            element.Height = Math.Max(10, element.Height + e.VerticalChange);
            Follow();
        }

        /// <summary>
        /// Keeps the editor over the element and the grip on its lower right corner.
        /// </summary>
        private void Follow()
        {
            SetLeft(this, GetLeft(element));
            SetTop(this, GetTop(element));
            Width = element.Width;
            Height = element.Height;
            // The grip is centred on the corner: a 200 by 80 element puts the 10 pixel grip at
            // 195, 75.
            SetLeft(grip, element.Width - grip.Width / 2);
            SetTop(grip, element.Height - grip.Height / 2);
        }
    }
}
