/*
 * Lets the user edit a count line of up to 16 vertices on a canvas and writes the result back to
 * the FlashCountline in its DataContext. The model's points are copied into m_rawPoints, and every
 * edit changes that list first. CountLineControlHelper then derives normals, arrows and midpoints
 * from it, and DrawNormalsArrowsAndMidPoints repaints. The supported edits are dragging a vertex,
 * dragging the whole path, clicking a midpoint to insert a vertex and releasing a vertex with Ctrl
 * to delete it. Mouse-up pushes the points back to the model with UpdateLine. Drag deltas are
 * screen pixels divided by GlobalData.scale, with Y negated.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Ink;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Shapes;
using Helpers;
using Global;
using System.ComponentModel;
using System.Windows.Controls.Primitives;
using DorlaTia.BlackfinCore;

namespace PeopleCounterUserControls

{
    /// <summary>
    /// Interaction logic for CounterLine.xaml
    /// </summary>
    public partial class CounterLine : UserControl
    {
        #region Member Variables.
        /// <summary>
        /// Shared brush: SetLineColour changes its Color in place, so every stroke and fill already
        /// using it is recoloured as well.
        /// </summary>
        SolidColorBrush lineColour = new SolidColorBrush();
        /// <summary>
        /// Vertices in control units and in line order; this is the working copy that UpdateLine
        /// writes to the model.
        /// </summary>
        PointCollection m_rawPoints = new PointCollection();
        PointCollection m_midPoints = new PointCollection();
        List<CountLineControlHelper.NormalData> m_normalData = new List<CountLineControlHelper.NormalData>();
        /// <summary>
        /// One vertex handle per raw point at the same position; each handle's Index addresses
        /// m_rawPoints.
        /// </summary>
        List<CounterLinePoint> m_counterLinePoints = new List<CounterLinePoint>();
        /// <summary>
        /// True at 16 vertices, the limit on inserts; while it is true no midpoints are drawn, so
        /// no vertex can be added.
        /// </summary>
        bool m_maxPointsReached = false;
        /// <summary>
        /// Vertex drag state: the mouse position at press in window coordinates and the handle's
        /// translation at press; each move is measured from these, not accumulated.
        /// </summary>
        Point m_startDragPoint = new Point();
        Point m_startPos = new Point();
        bool m_dragStarted = false;
        CounterLinePoint m_selectedCountLinePoint = null;
        /// <summary>
        /// Whole-line drag state; m_startLineDragPoint is moved to the latest mouse position on
        /// every move.
        /// </summary>
        Point m_startLineDragPoint = new Point();
        Point m_startLinePos = new Point();
        bool m_dragLineStarted = false;
        #endregion
        #region Constructor and Loaded function.
        public CounterLine()
        {
            InitializeComponent();
        }
        void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            // The DataContext is expected to be a FlashCountline by load time; the handler is also
            // called once directly, with null args, to build the initial state.
            var countline = this.DataContext as FlashCountline;
            countline.PropertyChanged += CounterLine_PropertyChanged;
            CounterLine_PropertyChanged(this.DataContext, null);

        }
        #endregion
        #region Private Functions.
        /// <summary>
        /// Set the colour of the line based on the line number.
        /// </summary>
        /// <param name="lineNumber">The line number.</param>
        void SetLineColour(UInt16 lineNumber)
        {
            switch (lineNumber)
            {
                case (ushort)Flash_Countlines.FKE_LINEDEF0: lineColour.Color = Color.FromArgb(255, 0, 140, 0); break;
                case (ushort)Flash_Countlines.FKE_LINEDEF1: lineColour.Color = Color.FromArgb(255, 255, 0, 0); break;
            }
        }
        /// <summary>
        /// Property Changed event function for the count line.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">Event Arguments.</param>
        void CounterLine_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Rebuilds everything from the model, discarding local edits and existing handles; a
            // sender that is not a FlashCountline is ignored.
            FlashCountline line = sender as FlashCountline;
            if (line != null)
            {
                m_rawPoints.Clear();
                m_midPoints.Clear();
                m_normalData.Clear();
                m_counterLinePoints.Clear();
                this.CountPointHolder.Children.Clear();
                int i = 0;
                foreach (var point in line.PointList)
                {
                    var counterLinePoint = new CounterLinePoint();
                    // Indices follow list order, so handle i matches raw point i.
                    counterLinePoint.Index = i++;
                    counterLinePoint.Position = point.ThePoint;
                    this.CountPointHolder.Children.Add(counterLinePoint);

                    m_counterLinePoints.Add(counterLinePoint);
                    m_rawPoints.Add(point.ThePoint);
                }
                // Example: a model with 16 points sets the flag and hides midpoints, while 15
                // points still allows one insertion.
                if (m_rawPoints.Count < 16)
                {
                    m_maxPointsReached = false;
                }
                else
                {
                    m_maxPointsReached = true;
                }

                CountLineControlHelper.CalculateNormalsArrowsAndMidPoints(m_rawPoints, ref m_normalData, ref m_midPoints, m_maxPointsReached);
                SetLineColour(line.lineNumber);
                //Draw the line and what nots.
                this.DrawNormalsArrowsAndMidPoints();
            }
        }
        /// <summary>
        /// Draw the normals, arrow heads, small lines and mid points for the line. 
        /// </summary>
        private void DrawNormalsArrowsAndMidPoints()
        {
            // Normals, arrows and midpoints are recreated from scratch on each call; the vertex
            // handles live in CountPointHolder and are left alone.
            this.LineHolder.Children.Clear();

            // With fewer than two vertices nothing is drawn, and LineHolder stays empty.
            if (m_rawPoints.Count >= 2)
            {
                //Set the temporary line colour to the lineColour.
                this.CountLinePath.Stroke = lineColour;
                // The path figure starts at the first vertex, and its polyline segment takes the
                // raw points.
                this.CountLineStart.StartPoint = this.m_rawPoints[0];

                this.PolyCountLine.Points = m_rawPoints;
                Line normalLine;
                foreach (CountLineControlHelper.NormalData normalData in m_normalData)
                {
                    Polygon arrowHead = new Polygon();

                    /////////////////////
                    //Add the normal line.
                    /////////////////////
                    normalLine = normalData.normalLine;
                    /////////////////////
                    //Add the arrow head.
                    /////////////////////

                    PointCollection arrow = new PointCollection();
                    foreach (Point normalpoint in normalData.arrowPoints)
                    {
                        arrow.Add(normalpoint);
                    }
                    //Add them to the canvas.
                    this.LineHolder.Children.Add(normalLine);
                    // Each normal contributes its line and a filled arrow polygon built from its
                    // arrow points, both in the line colour.
                    this.LineHolder.Children.Add(arrowHead);

                    //Set the parameters for both the line and Arrow head.
                    normalLine.StrokeThickness = 2;
                    normalLine.Stroke = lineColour;
                    arrowHead.Points = arrow;
                    arrowHead.Fill = lineColour;
                }
                // Midpoint handles exist only below the vertex limit, and this is what stops
                // insertion at 16 vertices.
                if (!m_maxPointsReached)
                {
                    int i = 0;
                    foreach (Point midPoint in m_midPoints)
                    {
                        CounterLineMidPoint counterMidPoint = new CounterLineMidPoint();

                        //Add them to the canvas.
                        this.LineHolder.Children.Add(counterMidPoint);
                        counterMidPoint.Position = midPoint;

                        // The k-th midpoint gets Index k+1, so inserting at that index places the
                        // new vertex right after raw point k; for example, the first midpoint
                        // inserts at 1, between vertices 0 and 1.
                        counterMidPoint.Index = i + 1;
                        counterMidPoint.MidPoint.Fill = lineColour;
                        i++;
                    }
                }
            }

        }
        /// <summary>
        /// Update a blackfin with the current line from here.
        /// </summary>
        /// <param name="countline">The blackfins line.</param>
        private void UpdateLine(FlashCountline countline)
        {
            // With the same count, the model points are overwritten in place; with a different
            // count (after an insert or delete), the model list is rebuilt from scratch.
            if (this.m_rawPoints.Count == countline.PointList.Count)
            {
                int i = 0;
                foreach (var point in this.m_rawPoints)
                {
                    countline.PointList[i++].ThePoint = point;
                }
            }
            else
            {
                countline.PointList.Clear();
                foreach (var point in this.m_rawPoints)
                {
                    var newPoint = new BlackfinPoint();
                    newPoint.ThePoint = point;
                    countline.PointList.Add(newPoint);
                }
            }
            // Sets bit 0 of Status and stores the vertex count as a byte before notifying the
            // model.
            countline.Status |= 1;
            countline.NumVertices = (byte)countline.PointList.Count;
            countline.DataUpdated();
        }
        #endregion
        #region CountPointHolder Mouse Functions
        /// <summary>
        /// Counter Point Holder Mouse Move function.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The Event Arguemnts.</param>
        private void CountPointHolder_MouseMove(object sender, MouseEventArgs e)
        {
            // Acts only while a vertex drag started by a plain click is active; a vertex selected
            // with Ctrl is captured but never moved.
            if ((sender as FrameworkElement).Name == "CountPointHolder" && m_dragStarted == true && m_selectedCountLinePoint != null)
            {
                
                TransformGroup transformGroup = new TransformGroup();
                TranslateTransform translateTransform = new TranslateTransform();
                Point pos = new Point();
                Point adjustmentPoint = new Point();
                pos = e.GetPosition(null);
                transformGroup.Children.Add(translateTransform);
                Point adjustment = new Point();
                ScaleTransform revertScale = new ScaleTransform();
                ScaleTransform globalScale = GlobalData.scale;

                revertScale.ScaleX = 1 / globalScale.ScaleX;
                revertScale.ScaleY = 1 / globalScale.ScaleY;
       
                // Example: at scale 2, moving the mouse 10 right and 6 down gives (10, -6), then
                // (5, -3) after undoing the scale; the sign flip makes downward mouse motion
                // decrease Y.
                adjustment.X = pos.X - m_startDragPoint.X;
                adjustment.Y = (pos.Y - m_startDragPoint.Y) * -1;

                adjustment = revertScale.Transform(adjustment);


                // Measured from the press position, so each move places the handle relative to
                // where it was at press, not where it was on the previous move.
                adjustmentPoint.X = m_startPos.X + adjustment.X;
                adjustmentPoint.Y = m_startPos.Y + adjustment.Y;


                translateTransform.X = adjustmentPoint.X;
                translateTransform.Y = adjustmentPoint.Y;

                m_selectedCountLinePoint.RenderTransform = transformGroup;

                m_selectedCountLinePoint.Position = adjustmentPoint;

                // The raw point at the handle's Index follows the handle, then the geometry is
                // recomputed and redrawn.
                m_rawPoints[m_selectedCountLinePoint.Index] = adjustmentPoint;

                this.m_midPoints.Clear();
                this.m_normalData.Clear();
                CountLineControlHelper.CalculateNormalsArrowsAndMidPoints(m_rawPoints, ref m_normalData, ref m_midPoints, m_maxPointsReached);

                //Draw the line and what nots.
                this.DrawNormalsArrowsAndMidPoints();
            }
        }
        /// <summary>
        /// Counter Point Holder Mouse Left Button Up.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The Event Arguemnts.</param>
        private void CountPointHolder_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            // Only a vertex selected by the button-down handler is acted on.
            if (m_selectedCountLinePoint != null)
            {
                var countline = this.DataContext as FlashCountline;
                // Releasing with Ctrl deletes the vertex, but only while the model holds more than
                // two points.
                if (Keyboard.Modifiers == ModifierKeys.Control && countline.PointList.Count > 2)
                {
                    this.m_rawPoints.RemoveAt(m_selectedCountLinePoint.Index);
                    // Deleting frees a slot, so midpoints return and insertion becomes possible
                    // again.
                    m_maxPointsReached = false;
                }
                m_selectedCountLinePoint.ReleaseMouseCapture();
                m_dragStarted = false;

                // Pushes the edited points to the model; after a delete the counts differ, so the
                // model list is rebuilt.
                this.UpdateLine(countline);

                m_selectedCountLinePoint = null;
            }
        }
        /// <summary>
        /// Counter Point Holder Mouse Left Button down function, this is mainly to catch the case 
        /// When you click on the line and if control is down you move the mid point, and if you want 
        /// to add another point.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The Event arguments.</param>
        private void CountPointHolder_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            
            // The clicked element is identified by its XAML name, and the owning handle control
            // sits two parents above it.
            FrameworkElement obj = e.OriginalSource as FrameworkElement;
            string name = obj.Name;
            if ("CountPoint" == name)
            {
                 var point = (((obj.Parent as FrameworkElement).Parent) as CounterLinePoint);
                 // Only a plain click starts a drag; with a modifier the vertex is still selected
                 // and captured, so a Ctrl release can delete it.
                 if (Keyboard.Modifiers == ModifierKeys.None)
                 {
                     m_startDragPoint = e.GetPosition(null);
                     m_dragStarted = true;

                     m_startPos.X = 0;
                     m_startPos.Y = 0;
                     // Applying the handle's transform to the origin reads its current
                     // translation, which is the base for the drag.
                     m_startPos = point.RenderTransform.Transform(m_startPos);
                 }
                 e.Handled = true; 
                 m_selectedCountLinePoint = point;
                 
                 // Capture routes the following moves and the release to the handle, and those
                 // events bubble up to these CountPointHolder handlers.
                 point.CaptureMouse();
            }
            else if ("MidPoint" == name)
            {
                if (Keyboard.Modifiers == ModifierKeys.None)
                {
                    var countline = this.DataContext as FlashCountline;
                    // Insertion is allowed only below 16 vertices and only when a model is
                    // present.
                    if (countline != null && m_rawPoints.Count < 16)
                    {
                        var midpoint = (((obj.Parent as FrameworkElement).Parent) as CounterLineMidPoint);

                        CounterLinePoint counterlinepoint = new CounterLinePoint();

                        // The new vertex starts at the midpoint's position and is dragged at once,
                        // so click-dragging a midpoint splits a segment and moves the new corner.
                        this.m_rawPoints.Insert(midpoint.Index, midpoint.Position);
                        counterlinepoint.Index = midpoint.Index;
                        counterlinepoint.Position = midpoint.Position;


                        m_selectedCountLinePoint = counterlinepoint;

                        m_counterLinePoints.Insert(midpoint.Index, counterlinepoint);

                        // Appended to the canvas children; order there does not matter because
                        // each handle is placed by its own transform.
                        this.CountPointHolder.Children.Add(counterlinepoint);

                        counterlinepoint.CaptureMouse();
                        m_startDragPoint = e.GetPosition(null);
                        m_dragStarted = true;

                        m_startPos.X = 0;
                        m_startPos.Y = 0;
                        // The drag base is the midpoint handle's translation, because the new
                        // handle only gets its transform when it loads.
                        m_startPos = midpoint.RenderTransform.Transform(m_startPos);
                        e.Handled = true;

                        // Inserting shifts every later vertex, so all handle indices are
                        // renumbered to match their raw point index again.
                        for (int i = 0; i < m_counterLinePoints.Count; i++)
                        {
                            m_counterLinePoints[i].Index = i;
                        }

                        // Example: inserting into a 15-vertex line reaches 16 and hides the
                        // midpoints on the redraw below.
                        if (m_rawPoints.Count == 16)
                        {
                            m_maxPointsReached = true;
                        }

                        this.m_midPoints.Clear();
                        this.m_normalData.Clear();
                        CountLineControlHelper.CalculateNormalsArrowsAndMidPoints(m_rawPoints, ref m_normalData, ref m_midPoints, m_maxPointsReached);

                        //Draw the line and what nots.
                        this.DrawNormalsArrowsAndMidPoints();
                    }
                    else
                    {
                        // Reached with 16 or more vertices or with no model; it marks the line as
                        // full.
                        m_maxPointsReached = true;
                    }
                }
            }
        }
        #endregion
        #region Path Mouse Functions.
        /// <summary>
        /// Path Mouse Left Button down, this is when the whole line is being dragged.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">Event Arguments.</param>
        private void Path_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Starts dragging the whole line; capture keeps the moves and the release on the path
            // even when the mouse leaves it.
            m_startLineDragPoint = e.GetPosition(null);
            m_dragLineStarted = true;

            m_startLinePos.X = 0;
            m_startLinePos.Y = 0;
            m_startLinePos = this.CountLinePath.RenderTransform.Transform(m_startLinePos);
            e.Handled = true;
            this.CountLinePath.CaptureMouse();
        }
        /// <summary>
        /// Path Mouse Left Button up, this is when the whole line is being dragged.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">Event Arguments.</param>
        private void Path_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            this.m_dragLineStarted = false;
            this.CountLinePath.ReleaseMouseCapture();
            // The point count is unchanged by a whole-line drag, so UpdateLine overwrites the
            // model points in place.
            this.UpdateLine(this.DataContext as FlashCountline);
        }
        /// <summary>
        /// Path Mouse Move, this is when the whole line is being dragged.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">Event Arguments.</param>
        private void Path_MouseMove(object sender, MouseEventArgs e)
        {
            if (this.m_dragLineStarted == true)
            {
                Point pos = new Point();
                pos = e.GetPosition(null);
                Point adjustment = new Point();

                ScaleTransform revertScale = new ScaleTransform();
                ScaleTransform globalScale = GlobalData.scale;

                revertScale.ScaleX = 1 / globalScale.ScaleX;
                revertScale.ScaleY = 1 / globalScale.ScaleY;

                // Unlike a vertex drag, each move applies only the delta since the previous move
                // and then advances m_startLineDragPoint; for example, moves of 4 then 6 pixels
                // right at scale 1 shift every vertex by 4, then by 6.
                adjustment.X = pos.X - m_startLineDragPoint.X;
                adjustment.Y = (pos.Y - m_startLineDragPoint.Y) * -1;

                adjustment = revertScale.Transform(adjustment);

                for (int i = 0; i < m_rawPoints.Count; i++)
                {
                    Point newPoint = new Point();

                    newPoint.X = m_rawPoints[i].X + adjustment.X;
                    newPoint.Y = m_rawPoints[i].Y + adjustment.Y;

                    m_rawPoints[i] = newPoint;

                }
                this.m_startLineDragPoint = pos;

                this.m_midPoints.Clear();
                this.m_normalData.Clear();
                CountLineControlHelper.CalculateNormalsArrowsAndMidPoints(m_rawPoints, ref m_normalData, ref m_midPoints, m_maxPointsReached);

                //Draw the line and what nots.
                this.DrawNormalsArrowsAndMidPoints();
                // Handles are repositioned by pairing raw point j with handle j, so the two lists
                // must keep the same length and order.
                int j = 0;
                foreach (var point in m_rawPoints)
                {
                    TransformGroup transformGroup = new TransformGroup();
                    TranslateTransform translateTransform = new TranslateTransform();
                    
                    transformGroup.Children.Add(translateTransform);
                    
                    translateTransform.X = point.X;
                    translateTransform.Y = point.Y;
                    this.m_counterLinePoints[j].Position = point;
                    this.m_counterLinePoints[j].RenderTransform = transformGroup;

                    j++;
                }
            }
        }
        #endregion
    }
}
