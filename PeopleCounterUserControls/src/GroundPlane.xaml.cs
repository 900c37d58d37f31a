/*
 * A user control that displays a ground plane bound to a GroundPlaneViewModel, which is assigned
 * through ViewModel and also becomes the DataContext. While the view model updates count lines,
 * its progress messages are shown in an optional alert text box given through SetAlertBox. The box
 * is cleared when a new update starts or when an update succeeds. Clicking a field of view brings
 * that unit to the top, and clicking the validation camera raises ValidationCameraClicked. The
 * view model's ValidationCamera changes show or hide the camera marker and keep it positioned over
 * the master unit.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;
using DorlaTia.BlackfinCore;
using Global;
using PeopleCounterModel;

namespace PeopleCounterUserControls
{
    public partial class GroundPlane : UserControl
    {
        // declaration
        #region events/delegates/declarations


        public event CameraClickedHandler ValidationCameraClicked;
        /// <summary>
        /// Signature for ValidationCameraClicked; the handler receives the view model's
        /// ValidationCamera at the moment of the click.
        /// </summary>
        public delegate void CameraClickedHandler(VirtualBlackfin vbf);
        /// <summary>
        /// Set only through SetAlertBox; every write checks it for null, so until it is set,
        /// progress messages and clears are dropped.
        /// </summary>
        TextBox alertBox;

        #endregion
        #region properties/fields/dps
        /// <summary>
        /// Write-only and affects just the metric grid; a caller switching units must also set
        /// ImperialVisiblity.
        /// </summary>
        public System.Windows.Visibility MetricVisibility
        {
            set
            {
                metricGrid.Visibility = value;
            }
        }

        public System.Windows.Visibility ImperialVisiblity
        {
            set
            {
                imperialGrid.Visibility = value;
            }
        }

        private GroundPlaneViewModel m_viewModel;
        public GroundPlaneViewModel ViewModel
        {
            get { return m_viewModel; }
            // Assigning DataContext makes the XAML bindings resolve against the new model; the
            // event subscriptions below are added to each model assigned.
            set
            {
                m_viewModel = value;
                this.DataContext = m_viewModel;

                m_viewModel.CountlineUpdateCompleteEvent += CountlineUpdateComplete;
                m_viewModel.CountlineUpdateProgressEvent += CountlineUpdateProgress;

                // Only "ValidationCamera" changes are handled: the marker is shown when a camera
                // is present and collapsed when it is null.
                m_viewModel.PropertyChanged += (o, e) =>
                    {
                        if (e.PropertyName == "ValidationCamera")
                        {
                            if (m_viewModel.ValidationCamera == null)
                            {
                                ValidationCam.Visibility = Visibility.Collapsed;
                            }
                            else
                            {
                                ValidationCam.Visibility = Visibility.Visible;
                            }
                            // The marker sits 30 units up and left of the master's world position,
                            // e.g. a master at (100, 50) puts it at (70, 20).
                            TranslateTransform tt = new TranslateTransform();
                                tt.X = m_viewModel.Master.WorldPosition.X - 30;
                                tt.Y = m_viewModel.Master.WorldPosition.Y - 30;
                                ValidationCam.RenderTransform = tt;

                                // Updates the same transform whenever the master's position
                                // changes, so the marker follows the master as it moves.
                                m_viewModel.Master.WorldPosition.PropertyChanged += (ox, ex) =>
                                {
                                    tt.X = m_viewModel.Master.WorldPosition.X - 30;
                                    tt.Y = m_viewModel.Master.WorldPosition.Y - 30;
                                };
                        }
                    };
            }
        }
        #endregion


        // constructor for groundplane
        #region initialization
        public GroundPlane()
        {
            InitializeComponent();
        }
        #endregion



        // callbacks
        #region callbacks
        void CountlineUpdateProgress(int percent, string message)
        {
            // Only the message is shown; the percent value is not used here.
            if (alertBox != null)
            {
                alertBox.Text = message;
            }
        }
        public void SetAlertBox(TextBox alert)
        {
            alertBox = alert;
        }
        /// <summary>
        /// Clears any earlier message, then asks the view model to recompute count lines; progress
        /// and the result return through CountlineUpdateProgress and CountlineUpdateComplete.
        /// </summary>
        private void CountLineHolder_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            if (sender != null)
            {
                if (alertBox != null)
                {
                    alertBox.Text = "";
                }
                m_viewModel.UpdateCountLines();
            }
        }
        /// <summary>
        /// Only a successful update clears the box; on failure the last progress message stays
        /// visible.
        /// </summary>
        private void CountlineUpdateComplete(bool pass)
        {
            if (pass)
            {
                if (alertBox != null)
                {
                    alertBox.Text = "";
                }
            }
        }
        private void CountLineHolder_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
        }

        /// <summary>
        /// Clicks whose original source is an element named "Settings" leave the stacking order
        /// alone; otherwise the clicked element's DataContext is taken as the VirtualBlackfin to
        /// move to the top.
        /// </summary>
        private void FieldOfView_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if ((e.OriginalSource as FrameworkElement).Name != "Settings")
            {
                VirtualBlackfin vbf = (sender as FrameworkElement).DataContext as VirtualBlackfin;
                ViewModel.MoveVirtualBlackfinToTop(vbf);
            }
        }

        private void ValidationCamera_MouseLeftButtonUp(object sender, RoutedEventArgs e)
        {
            // The event is raised only when a handler is attached.
            if (ValidationCameraClicked != null)
            {
                ValidationCameraClicked(ViewModel.ValidationCamera);
            }
        }
    #endregion
    }
}
