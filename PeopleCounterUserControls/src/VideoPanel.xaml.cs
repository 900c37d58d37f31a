/*
 * Shows live video frames from a VirtualBlackfin inside a panel that can be dragged within its
 * parent. Start launches a background worker that keeps sending single stream requests for the
 * unit's VIDEO stream until Stop cancels it or a request fails. Incoming frames arrive through a
 * handler attached whenever a unit is assigned, and a one-second timer asks the unit for its
 * recording status. When the unit reports recording, the image is swapped for a recording view and
 * the worker is cancelled. CanStart and CanStop are derived from the recording flag and the
 * worker's IsBusy, so every state change raises PropertyChanged for both to keep bound controls
 * current.
 */
#region

using System.Collections.Concurrent;
using System.ComponentModel;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using DorlaTia.BlackfinCore;

#endregion

// ReSharper disable CheckNamespace
namespace PeopleCounterUserControls
// ReSharper restore CheckNamespace
{
	public partial class VideoPanel : UserControl, INotifyPropertyChanged
	{
		public delegate void DialogClosedHandler();
		public event DialogClosedHandler DialogClosed;

		public BitmapSource CurrentFrame { get; private set; }

		/// <summary>
		/// Moves the frame handler from the old unit to the new one, so frames from a previously
		/// assigned unit stop updating this panel.
		/// </summary>
		public VirtualBlackfin VirtualBlackfin { 
			get
			{
				return m_vbf;
			}
			set
			{
				if (m_vbf != null)
					m_vbf.VideoCapabilities.VideoFrameReceivedEvent -= FrameReceived;

				m_vbf = value;
				if (value != null)
				{
					value.VideoCapabilities.VideoFrameReceivedEvent += FrameReceived;
					// Reacts only to IsRecording: recording hides the image and stops the request
					// loop, and the end of recording restores the image unless the frame-rate
					// failure message is showing.
					value.VideoCapabilities.PropertyChanged += (ox, ex) =>
					{
						if (ex.PropertyName != "IsRecording")
							return;
						
						if (value.VideoCapabilities.IsRecording)
						{
							VideoImage.Visibility = Visibility.Collapsed;
							RecordingGrid.Visibility = Visibility.Visible;
							FrameRateFail.Visibility = Visibility.Collapsed;

							if (m_backgroundFrameGetter.IsBusy)
							{
								m_backgroundFrameGetter.CancelAsync();
							}
						}
						else
						{
							if (FrameRateFail.Visibility == Visibility.Collapsed)
							{
								VideoImage.Visibility = Visibility.Visible;
							}
							else
							{
								VideoImage.Visibility = Visibility.Collapsed;
							}

							RecordingGrid.Visibility = Visibility.Collapsed;
						}

						if (PropertyChanged != null)
						{
							PropertyChanged(this, new PropertyChangedEventArgs("CanStart"));
							PropertyChanged(this, new PropertyChangedEventArgs("CanStop"));
						}
					};
				}

				// A null property name tells bindings that every property may have changed.
				if (PropertyChanged != null)
					PropertyChanged(this, new PropertyChangedEventArgs(null));
			}
		}

		private readonly BackgroundWorker m_backgroundFrameGetter = new BackgroundWorker();
		private VideoCapabilities.VideoFrameReceivedHandler FrameReceived;
		private VirtualBlackfin m_vbf;
		private Timer timer;

		public VideoPanel()
		{
			// Required to initialize variables
			InitializeComponent();

			LayoutRoot.DataContext = this;

			m_backgroundFrameGetter.DoWork += m_backgroundFrameGetter_DoWork;
			m_backgroundFrameGetter.RunWorkerCompleted += m_backgroundFrameGetter_RunWorkerCompleted;
			m_backgroundFrameGetter.WorkerSupportsCancellation = true;

			// Fires after one second and then every second on a thread-pool thread, doing nothing
			// while no unit is assigned.
			timer = new Timer(o =>
			{
				if (VirtualBlackfin == null)
					return;

				VirtualBlackfin.VideoCapabilities.WriteGetRecordingStatus();
			}, null, 1000, 1000);

			// Only frames with SessionID 0 are taken; CurrentFrame is always stored, but bindings
			// are notified only while the image is visible.
			FrameReceived = f =>
			{
				if (f.SessionID != 0)
					return;

				CurrentFrame = f.Image;
				if (VideoImage.Visibility == Visibility.Visible && PropertyChanged != null)
					PropertyChanged(this, new PropertyChangedEventArgs("CurrentFrame"));
			};

			Translate = new TranslateTransform();
		}

		void m_backgroundFrameGetter_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
		{
			// The checks run before reading Result because BackgroundWorker throws on Result after
			// an error or a cancellation; since DoWork never sets Cancel, a stop through
			// CancelAsync ends with Result true and counts as success.
			var success = e.Error == null && !e.Cancelled && (bool)e.Result;
			if (success == false)
			{
				VideoImage.Visibility = Visibility.Collapsed;
				FrameRateFail.Visibility = Visibility.Visible;
				if (PropertyChanged != null)
				{
					PropertyChanged(this, new PropertyChangedEventArgs("CanStart"));
					PropertyChanged(this, new PropertyChangedEventArgs("CanStop"));
				}
			}
			else
			{
				if (PropertyChanged != null)
				{
					PropertyChanged(this, new PropertyChangedEventArgs("CanStart"));
					PropertyChanged(this, new PropertyChangedEventArgs("CanStop"));
				}
			}
		}

		void m_backgroundFrameGetter_DoWork(object sender, DoWorkEventArgs e)
		{
			StreamData sd = null;
			// The loop keeps the last VIDEO entry, so with several such streams the later one is
			// used.
			foreach (var data in m_vbf.StreamList)
			{
				if (data.commandcode == (byte)Commands.VIDEO)
				{
					sd = data;
				}
			}

			if (sd != null)
			{
				// Each pass sends one request; the loop ends on cancellation, or at once with
				// Result false on the first failed write.
				while (!m_backgroundFrameGetter.CancellationPending)
				{
					if (!m_vbf.WriteSingleStreamRequest(sd))
					{
						e.Result = false;
						return;
					}
				}

				e.Result = true;
			}
			else
				e.Result = false;
			
		}

		~VideoPanel()
		{
			timer.Dispose();
		}

		public void VideoPanelOpened()
		{
			VideoImage.Visibility = Visibility.Visible;
			FrameRateFail.Visibility = Visibility.Collapsed;
			RecordingGrid.Visibility = Visibility.Collapsed;

            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(null));
		}

		public void Hide(object sender, RoutedEventArgs e)
		{
			this.Stop(this, null);
			if (DialogClosed != null)
				DialogClosed();
		}

		public void Start(object sender, RoutedEventArgs e)
		{
			VideoImage.Visibility = Visibility.Visible;
			FrameRateFail.Visibility = Visibility.Collapsed;
			RecordingGrid.Visibility = Visibility.Collapsed;

			m_backgroundFrameGetter.RunWorkerAsync();
			if (PropertyChanged != null)
			{
				PropertyChanged(this, new PropertyChangedEventArgs("CanStart"));
				PropertyChanged(this, new PropertyChangedEventArgs("CanStop"));
			}
		}

		public void Stop(object sender, RoutedEventArgs e)
		{
			if (m_vbf == null)
				return;

			// CancelAsync only sets a flag, so IsBusy and CanStop stay true until the worker
			// finishes and the completion handler raises the notifications again.
			m_backgroundFrameGetter.CancelAsync();
			
			if (PropertyChanged != null)
			{
				PropertyChanged(this, new PropertyChangedEventArgs("CanStart"));
				PropertyChanged(this, new PropertyChangedEventArgs("CanStop"));
			}
		}

		public bool CanStart
		{
			get
			{
				// While recording, both CanStart and CanStop are false; otherwise exactly one is
				// true, depending on IsBusy.
				return m_vbf != null && !m_vbf.VideoCapabilities.IsRecording && !m_backgroundFrameGetter.IsBusy;
			}
		}

		public bool CanStop
		{
			get
			{
				return m_vbf != null && !m_vbf.VideoCapabilities.IsRecording && m_backgroundFrameGetter.IsBusy;
			}
		}
		#region INotifyPropertyChanged Members

		public event PropertyChangedEventHandler PropertyChanged;

		#endregion


		#region Move Dialog

		// last point where moving dialog
		private bool m_dragDialogStarted;
		private Point m_startDragDialogPoint = new Point(0, 0);

		private double leftEdge = 0.0;
		private double rightEdge = 0.0;
		private double topEdge = 0.0;
		private double bottomEdge = 0.0;

		// ref to translate transform
		private TranslateTransform Translate;

		private void DraggableWindow_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
		{
			m_startDragDialogPoint = e.GetPosition(LayoutRoot);
			m_dragDialogStarted = true;
			// These hold the pointer's distance to each edge of this control; for example Width
			// 400 pressed at X = 50 gives leftEdge 50 and rightEdge 350.
			leftEdge = m_startDragDialogPoint.X;
			rightEdge = this.Width - m_startDragDialogPoint.X;
			topEdge = m_startDragDialogPoint.Y;
			bottomEdge = this.Height - m_startDragDialogPoint.Y;
			(e.OriginalSource as FrameworkElement).CaptureMouse();
		}

		private void DraggableWindow_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
		{
			if (e.OriginalSource != null)
			{
				m_dragDialogStarted = false;
				(e.OriginalSource as FrameworkElement).ReleaseMouseCapture();
			}
		}

		private void DraggableWindow_MouseMove(object sender, MouseEventArgs e)
		{
			if (m_dragDialogStarted)
			{
				Point newPoint = new Point(0, 0);
				newPoint = e.GetPosition(LayoutRoot);
				var parent = this.Parent as UIElement;
				Point positionInParent;
				positionInParent = e.GetPosition(parent);
				Point p;
				p = new Point(0, 0);
				// LayoutRoot moves with the control, so this delta is the pointer's movement since
				// the last applied shift, and it is added to the running translation.
				p.X = newPoint.X - m_startDragDialogPoint.X;
				p.Y = newPoint.Y - m_startDragDialogPoint.Y;
				// An axis moves only while the pointer stays far enough from the parent's edges to
				// keep the whole control inside; with the numbers above and a parent 1000 wide,
				// horizontal moves happen only for pointer X between 50 and 650.
				if (positionInParent.X > leftEdge)
				{
					if (parent.RenderSize.Width - positionInParent.X > rightEdge)
					{
						Translate.X += p.X;
						this.RenderTransform = Translate;
					}
				}
				if (positionInParent.Y > topEdge)
				{
					if (parent.RenderSize.Height - positionInParent.Y > bottomEdge)
					{
						Translate.Y += p.Y;
						this.RenderTransform = Translate;
					}
				}
			}
		}

		#endregion
	}
}
