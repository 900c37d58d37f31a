/*
 * Draws one unit as a marker whose ID, lens label, master badge, tooltip and position all come
 * from the VirtualBlackfin set as its DataContext. On load it subscribes to that unit's
 * WorldPosition changes and runs the handler once, so the marker is filled in before any change
 * arrives. Each run rereads the global unit of measurement, builds the tooltip in metric or
 * converted values and shifts the marker with a render transform. Selection and master state are
 * each kept as a bool plus a visual, and the selectUnit/unselectUnit and setMaster/setNode pairs
 * set both together.
 */
#region

using System;
using System.Windows.Controls;
using Global;
using DorlaTia.BlackfinCore;
using System.Windows.Media;
using System.ComponentModel;

#endregion

// ReSharper disable CheckNamespace
namespace PeopleCounterUserControls
// ReSharper restore CheckNamespace
{
    public partial class RestoreUnit : UserControl
    {
        private UnitOfMeasurement unitMeasurement;

        public string ID
        {
            get{ return textboxID.Text; }

            set
            {
                textboxID.Text = value;
            }
        }

		/// <summary>
		/// Any lens other than TRK_LENS_40 or TRK_LENS_60 shows no lens label and reads back as the
		/// default (no lens).
		/// </summary>
		public LensType Lens
		{
			// The 40-degree label is checked first, so if both labels were visible this would read
			// back as TRK_LENS_40.
			get
			{
				if (deg40.Visibility == System.Windows.Visibility.Visible)
					return LensType.TRK_LENS_40;
				else if (deg60.Visibility == System.Windows.Visibility.Visible)
					return LensType.TRK_LENS_60;
				else
					return default(LensType);
			}
			set
			{
                if (value == LensType.TRK_LENS_40)
                {
                    deg40.Visibility = System.Windows.Visibility.Visible;
                    deg60.Visibility = System.Windows.Visibility.Collapsed;
                }
                else if (value == LensType.TRK_LENS_60)
                {
                    deg40.Visibility = System.Windows.Visibility.Collapsed;
                    deg60.Visibility = System.Windows.Visibility.Visible;
                }
                else
                {
                    deg40.Visibility = System.Windows.Visibility.Collapsed;
                    deg60.Visibility = System.Windows.Visibility.Collapsed;
                }
			}
		}

		public string toolTip
		{
			get
			{
				return tooltip.Content.ToString();
			}
			set
			{
				tooltip.Content = value;
			}
		}

        public bool IsSelected { get; set; }

		public bool IsMaster { get; set; }

        public RestoreUnit()
        {
            InitializeComponent();

        }

        public void selectUnit()
        {
            selected.Visibility = System.Windows.Visibility.Visible;
            IsSelected = true;
        }

        public void unselectUnit()
        {
            selected.Visibility = System.Windows.Visibility.Collapsed;
            IsSelected = false;
        }

		public void setMaster()
		{
			unitMaster.Visibility = System.Windows.Visibility.Visible;
			IsMaster = true;
		}

		public void setNode()
		{
			unitMaster.Visibility = System.Windows.Visibility.Collapsed;
			IsMaster = false;
		}

        private void UserControl_Loaded(object sender, System.Windows.RoutedEventArgs e)
        {
            if (DataContext != null)
            {
                (DataContext as VirtualBlackfin).WorldPosition.PropertyChanged +=
                    RestoreUnit_PropertyChanged;
                // Passing nulls is fine because the handler ignores its sender and arguments; this
                // call fills in the marker at once instead of waiting for the first position
                // change.
                RestoreUnit_PropertyChanged(null, null);
            }

            IsSelected = false;
        }

        void RestoreUnit_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Get the unitMeasurement from the singleton
            unitMeasurement = GlobalData.unitmeasurement;

            var vbf = DataContext as VirtualBlackfin;

            // The unit is reread on every call, so a changed global setting shows up the next time
            // a position change arrives.
            if (unitMeasurement == UnitOfMeasurement.Metric)
            {
                this.toolTip = "X:" + vbf.FlashTable.X.ToString() + ", Y:" + vbf.FlashTable.Y.ToString() + ", H:" + vbf.FlashTable.Height.ToString();
            }
            else
            {
                // Rounds up after converting; for example X = 100 gives 39.37 and shows 40. A
                // result outside the short range makes Convert.ToInt16 throw an OverflowException.
                short tempX = Convert.ToInt16(Math.Ceiling(Convert.ToDouble(vbf.FlashTable.X) * 0.39370078740157477)); //divided by 2.54
                short tempY = Convert.ToInt16(Math.Ceiling(Convert.ToDouble(vbf.FlashTable.Y) * 0.39370078740157477));
                short tempH = Convert.ToInt16(Math.Ceiling(Convert.ToDouble(vbf.FlashTable.Height) * 0.39370078740157477));
                this.toolTip = "X:" + tempX.ToString() + ", Y:" + tempY.ToString() + ", H:" + tempH.ToString();
            }

            var tt = new TranslateTransform();

            ID = vbf.FlashTable.ID.ToString();
			Lens = vbf.FlashTable.Lens;
            this.DataContext = vbf;

			// Master state follows the world position on every change, so the badge and IsMaster
			// are rewritten each time rather than only on load.
			if (vbf.WorldPosition.Master)
			{
				setMaster();
			}
			else
			{
				setNode();
			}

			// id 127 means that the unit position is undefined, so the unit stays at 0,0
			if (vbf.FlashTable.ID != 127)
			{
				// Y is negated because WPF's Y axis grows downward; for example X = 200 and Y =
				// 100 give a translation of (140, -160).
				tt.X = vbf.FlashTable.X - 60;
				tt.Y = vbf.FlashTable.Y * -1 - 60;
				// Only reached for IDs other than 127; for 127 no new transform is assigned, so
				// LayoutRoot keeps whatever RenderTransform it already has.
				LayoutRoot.RenderTransform = tt;
			}

        }
    }
}
