/*
 * Loads a list of VirtualBlackfin entries into relayNodeConfigControl and shows this dialog when
 * opened. It then reports the user's choice through DialogClosedEvent, with true for continue and
 * false for cancel. Each button raises the event first and then collapses the control, so handlers
 * run while the control is still visible.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using System.Collections.Generic;
using DorlaTia.BlackfinCore;

namespace PeopleCounterUserControlsPort
{
    public partial class RelayNodeConfigDialog : UserControl
    {
        public event DialogClosed DialogClosedEvent;
        public delegate void DialogClosed(bool b);

        public RelayNodeConfigDialog()
        {
            InitializeComponent();
            // The dialog starts hidden, and only OpenRelayNodeConfigDialog makes it visible.
            this.Visibility = Visibility.Collapsed;
        }

        private void btnContinue_Click(object sender, RoutedEventArgs e)
        {
            if (DialogClosedEvent != null)
                DialogClosedEvent(true);

            this.Visibility = Visibility.Collapsed;
        }

        public void OpenRelayNodeConfigDialog(List<VirtualBlackfin> list)
        {
            relayNodeConfigControl.InitializeModel(list);
            this.Visibility = Visibility.Visible;
        }

        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            if (DialogClosedEvent != null)
                DialogClosedEvent(false);

            this.Visibility = Visibility.Collapsed;
        }
    }
}
