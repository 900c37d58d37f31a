/*
 * A user control for picking units to restore onto a ground plane. It shows two lists of
 * VirtualBlackfin, configured and unconfigured, held in two dependency properties. The List
 * setters copy their input into new ObservableCollections, and both the coerce and change
 * callbacks push each collection into an item list's ItemsSource. The plane is drawn through a
 * scale-then-translate transform group that the user can pan by dragging with the mouse captured.
 * Clicking a unit toggles its selection, flashes or turns off its LEDs, and reports the choice to
 * the RestoreGroundPlaneDialogViewModel in the DataContext, tagged with PlaneType.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;
using Blackfin;
using System.Collections.ObjectModel;
using PeopleCounterModel;
using DorlaTia.BlackfinCore;
using Global;

namespace PeopleCounterUserControls
{
    public partial class RestoreGroundPlaneControl : UserControl
    {
        /// <summary>
        /// The default is null, and a change callback and a coerce callback are both registered;
        /// the unconfigured property below follows the same pattern.
        /// </summary>
        public static readonly DependencyProperty ConfiguredUnitsDP =
            DependencyProperty.Register(
                "ConfiguredUnits",
                typeof(ObservableCollection<VirtualBlackfin>),
                typeof(RestoreGroundPlaneControl),
                new PropertyMetadata(null, ConfiguredUnitsDPChanged, ConfiguredUnitsDPChangedCoerceCallback));

        /// <summary>
        /// Coercion runs before the value is stored and returns it unchanged; a non-null value is
        /// already pushed to ItemsSource here, while a null only reaches the list through the
        /// change callback.
        /// </summary>
        static object ConfiguredUnitsDPChangedCoerceCallback(DependencyObject d, object baseValue)
        {
            RestoreGroundPlaneControl s = d as RestoreGroundPlaneControl;
            if( s != null && baseValue != null )
                {
                s.SetupConfiguredUnits(baseValue as ObservableCollection<VirtualBlackfin>);
                }

            return baseValue;
        }
        static void ConfiguredUnitsDPChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            RestoreGroundPlaneControl s = d as RestoreGroundPlaneControl;
            if(s != null )
            {
                s.SetupConfiguredUnits(e.NewValue as ObservableCollection<VirtualBlackfin>);
            }
        }
        private void SetupConfiguredUnits(ObservableCollection<VirtualBlackfin> vbfs)
        {
            RestoreConfiguredUnits.ItemsSource = vbfs;
        }

        public static readonly DependencyProperty UnConfiguredUnitsDP =
            DependencyProperty.Register(
                "UnConfiguredUnits",
                typeof(ObservableCollection<VirtualBlackfin>),
                typeof(RestoreGroundPlaneControl),
                new PropertyMetadata(null, UnConfiguredUnitsDPChanged, UnConfiguredUnitsDPChangedCoerceCallback));

        static object UnConfiguredUnitsDPChangedCoerceCallback(DependencyObject d, object baseValue)
        {
            RestoreGroundPlaneControl s = d as RestoreGroundPlaneControl;
            if (s != null && baseValue != null)
            {
                s.SetupUnConfiguredUnits(baseValue as ObservableCollection<VirtualBlackfin>);
            }

            return baseValue;
        }
        static void UnConfiguredUnitsDPChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            RestoreGroundPlaneControl s = d as RestoreGroundPlaneControl;
            if (s != null)
            {
                s.SetupUnConfiguredUnits(e.NewValue as ObservableCollection<VirtualBlackfin>);
            }
        }
        /// <summary>
        /// The unconfigured section is hidden for a null or empty collection, e.g. 0 units
        /// collapses it and 1 unit shows it.
        /// </summary>
        private void SetupUnConfiguredUnits(ObservableCollection<VirtualBlackfin> vbfs)
        {
            RestoreUnConfiguredUnits.ItemsSource = vbfs;
            if (vbfs == null || vbfs.Count == 0)
            {
                UnconfiguredUnitsSection.Visibility = Visibility.Collapsed;
            }
            else
            {
                UnconfiguredUnitsSection.Visibility = Visibility.Visible;
            }
        }

        /// <summary>
        /// The text box itself holds the label; there is no backing field.
        /// </summary>
        public string Label
        {
            get { return textboxGroundPlane.Text; }
            set { textboxGroundPlane.Text = value; }
        }

        /// <summary>
        /// m_dragStarted is true from mouse press to release; m_startDragPoint is the mouse
        /// position at the press relative to the window root; m_startPos is where the plane's
        /// origin was drawn at that moment.
        /// </summary>
        private bool m_dragStarted = false;
        private Point m_startDragPoint = default(Point);
        private Point m_startPos = default(Point);

        /// <summary>
        /// These setters take a List, but the property type is ObservableCollection, so the list
        /// is copied into an ObservableCollection before it is stored.
        /// </summary>
        public List<VirtualBlackfin> ConfiguredUnits
        {
            // Copying means later changes to the caller's List are not seen by the control, and
            // every set stores a new instance, so the change callback fires even for the same
            // list.
            set { this.SetValue( ConfiguredUnitsDP, value == null ? null : new ObservableCollection<VirtualBlackfin>(value)); }
        }

        public List<VirtualBlackfin> UnConfiguredUnits
        {
            set { this.SetValue(UnConfiguredUnitsDP, value == null ? null : new ObservableCollection<VirtualBlackfin>(value)); }
        }

        ScaleTransform scale;

        private UnitOfMeasurement unitMeasurement;


        TransformGroup transforms = new TransformGroup();
        TranslateTransform translate = new TranslateTransform();

        /// <summary>
        /// TransformGroup applies its children in order, so the plane is halved first and then
        /// shifted in unscaled pixels, e.g. plane point (100, 40) becomes (50, 20) and then (310,
        /// 100).
        /// </summary>
        public RestoreGroundPlaneControl()
        {
            InitializeComponent();
            scale = new ScaleTransform();
            scale.ScaleX = .5;
            scale.ScaleY = .5;

            translate.X = 260;
            translate.Y = 80;

            transforms.Children.Add(scale);
            transforms.Children.Add(translate);
            restoreGroundPlane.RenderTransform = transforms;
        }

        public void setGrid()
        {
            // Reads the global unit setting and shows the matching grid; the control itself is
            // also made visible.
            unitMeasurement = GlobalData.unitmeasurement;

            if (unitMeasurement == UnitOfMeasurement.Metric)
            {
                imperialGrid.Visibility = Visibility.Collapsed;
                metricGrid.Visibility = Visibility.Visible;
            }
            else
            {
                imperialGrid.Visibility = Visibility.Visible;
                metricGrid.Visibility = Visibility.Collapsed;
            }
            this.Visibility = Visibility.Visible;

        }
        private void ZoomAndPan_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Mapping the origin (0, 0) through the whole group gives the current pan offset,
            // since scaling leaves the origin in place.
            m_startDragPoint = e.GetPosition(null);
            m_dragStarted = true;
            m_startPos.X = 0;
            m_startPos.Y = 0;
            m_startPos = restoreGroundPlane.RenderTransform.Transform(m_startPos);
           
            // Capturing the mouse keeps move and release events coming to ZoomAndPan even when the
            // pointer leaves it during the drag.
            ZoomAndPan.CaptureMouse();
        }

        private void ZoomAndPan_MouseMove(object sender, MouseEventArgs e)
        {
            if (m_dragStarted)
            {
                Point currentMouse = new Point();
                currentMouse =  e.GetPosition(null);
                // The new offset is the start offset plus the mouse movement, e.g. start (260, 80)
                // with the mouse moving from (400, 300) to (420, 290) gives (280, 70).
                translate.X = m_startPos.X + (currentMouse.X - m_startDragPoint.X);
                translate.Y = m_startPos.Y + (currentMouse.Y - m_startDragPoint.Y);
                restoreGroundPlane.RenderTransform = transforms;
            }
        }

        private void ZoomAndPan_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            // Ends the drag and releases the capture taken on button down.
            m_dragStarted = false;
            ZoomAndPan.ReleaseMouseCapture();
        }
        private void OnSizeChange(object sender, SizeChangedEventArgs e)
        {
            // Keeps the clip rectangle matching the control's new size, anchored at its top-left
            // corner.
            ClipRect.Rect = new Rect(0, 0, e.NewSize.Width, e.NewSize.Height);
        }


        /// <summary>
        /// Identifies which plane this control represents in the Select, UnSelect and CanSelect
        /// calls to the dialog view model.
        /// </summary>
        public RestoreGroundPlaneDialogViewModel.RestorePlaneType PlaneType { get; set; }
        private void RestoreUnit_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // The unit comes from the DataContext of the element actually clicked, while the
            // sender is taken as the RestoreUnit whose selection is toggled.
            VirtualBlackfin vbf = 
               ( (e.OriginalSource as FrameworkElement).DataContext as VirtualBlackfin) ;
            RestoreUnit ru = sender as RestoreUnit;
            // Deselecting always proceeds, while selecting happens only when the view model's
            // CanSelect allows it; each branch updates the visual first, then the unit's LEDs,
            // then the view model.
            if (ru.IsSelected)
            {
                ru.unselectUnit();
                vbf.WriteTurnOffLEDs();
                ( this.DataContext as RestoreGroundPlaneDialogViewModel).UnSelect(PlaneType, vbf);
            }
            else
            {
                if ((this.DataContext as RestoreGroundPlaneDialogViewModel).CanSelect(PlaneType, vbf))
                {
                    ru.selectUnit();
                    vbf.WriteFlashLEDs();
                    ( this.DataContext as RestoreGroundPlaneDialogViewModel).Select(PlaneType, vbf);
                }
            }
        }
    }
}
