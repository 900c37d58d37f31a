/*
 * One draggable vertex handle of a counter line. The owner sets Index and Position before the
 * handle loads. On load, Position becomes a translate transform, which the owner later reads back
 * as the drag start. Moving over the point sets an arrow cursor unless Ctrl is held, in which case
 * the cursor is left unchanged.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;

namespace PeopleCounterUserControls
{
    public partial class CounterLinePoint : UserControl
    {
        public int Index { get; set; }
        public Point Position { get; set; }
        public CounterLinePoint()
        {
            InitializeComponent();
        }

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            TransformGroup transformGroup = new TransformGroup();
            TranslateTransform translateTransform = new TranslateTransform();
            transformGroup.Children.Add(translateTransform);
            translateTransform.X = this.Position.X;
            translateTransform.Y = this.Position.Y;
            this.RenderTransform = transformGroup;

            LayoutRoot.Visibility = System.Windows.Visibility.Visible;
        }

        private void CountPoint_MouseMove(object sender, MouseEventArgs e)
        {
			if (Keyboard.Modifiers == ModifierKeys.Control) return;
            CountPoint.Cursor = Cursors.Arrow;
        }
    }
}
