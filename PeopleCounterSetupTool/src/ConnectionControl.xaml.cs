/*
 * A WPF control where the user picks a serial port or an IPv4 address, opens that link, and hands
 * the open SerialPort or Socket to subscribers through an event. The connect button calls
 * MakeConnection, which picks the serial or socket path from the radio buttons. When an attempt
 * starts, the selection panel gives way to the loading animation. Socket connects finish in
 * sktEvent_Completed, which either raises the socket event or moves failure handling onto the UI
 * thread. The skt and serialPort fields keep the pending link so the failure handlers can close
 * it.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using System.IO.Ports;
using System.Net.Sockets;
using System.Net;
using Translations.Resources;
using Global;
using System.Text.RegularExpressions;
using System.IO;

namespace People_Counter_Setup_Tool
{
    /// <summary>
    /// Interaction logic for ConnectionControl.xaml
    /// </summary>
    public partial class ConnectionControl : UserControl
    {
        #region Events

        public delegate void SocketConnectionComplete(Socket sock);
        public event SocketConnectionComplete SocketConnectionCompleteEvent;

        public delegate void SerialConnectionComplete(SerialPort serial);
        public event SerialConnectionComplete SerialConnectionCompleteEvent;

        #endregion

        #region Constructor

        /// <summary>
        /// One args object is reused for every socket attempt, so its Completed handler is added
        /// per attempt and removed again on completion.
        /// </summary>
        SocketAsyncEventArgs sktEvent = new SocketAsyncEventArgs();

        public ConnectionControl()
        {
            InitializeComponent();
            // Wires the animation's retry button to this control so a failed attempt can return to
            // the selection panel.
            loadingAnimation.AddButtonRetryClickHandler(RetryButton_Click);

            // Port names are read once, so ports attached after construction are not listed.
            listboxComports.ItemsSource = SerialPort.GetPortNames();
            loadingAnimation.Visibility = Visibility.Hidden;
            connectionSelection.Visibility = Visibility.Visible;
            // Connect stays disabled until a COM port is selected or the IP option is checked.
            buttonConnect.IsEnabled = false;
        }

        #endregion

        #region Connect Methods

        private delegate void ConnectionErrorEventDeletegate();
        private void sktEvent_Completed(object sender, SocketAsyncEventArgs e)
        {
            // Unsubscribing first stops the shared sktEvent from calling this handler twice,
            // because MakeSocketConnection subscribes again on each attempt.
            e.Completed -= sktEvent_Completed;

            if (e.SocketError == SocketError.Success)
            {
                // This can run on a worker thread after an asynchronous connect, so subscribers
                // that touch the UI must dispatch themselves.
                if (SocketConnectionCompleteEvent != null)
                    SocketConnectionCompleteEvent((Socket)e.UserToken);
            }
            else
            {
                // Failure changes UI elements, so it is posted to the dispatcher rather than run
                // on the completing thread.
                Dispatcher.BeginInvoke(new ConnectionErrorEventDeletegate(() =>
                {
                    setConnectionFailedState(e);
                }));
            }
        }

        private void setConnectionFailedState(SocketAsyncEventArgs args)
        {
            // Other errors show the SocketError name, for example "ConnectionRefused"; for
            // AccessDenied the earlier error text is left as it is.
            if (args.SocketError != SocketError.AccessDenied)
                loadingAnimation.SetTextBlockConnectingError(args.SocketError.ToString());
            VisualStateManager.GoToState(loadingAnimation, "ConnectionFailedState", false);
            if (skt != null)
                skt.Close();
        }

        /// <summary>
        /// Closes and clears both links so that a retry starts from a fresh port or socket.
        /// </summary>
        public void setConnectionFailedState(string error)
        {
            loadingAnimation.SetTextBlockConnectingError(error);
            VisualStateManager.GoToState(loadingAnimation, "ConnectionFailedState", false);

            if ((serialPort != null) && serialPort.IsOpen)
            {
                serialPort.Close();
                serialPort.Dispose();
                serialPort = null;
            }
            if (skt != null)
            {
                skt.Close();
                skt = null;
            }
        }

        private void setConnectingState()
        {
            loadingAnimation.Visibility = Visibility.Visible;
            connectionSelection.Visibility = Visibility.Hidden;
            VisualStateManager.GoToState(loadingAnimation, "ConnectingState", false);
        }
        #endregion

        #region CheckBox Events

        private void radioComport_Checked(object sender, RoutedEventArgs e)
        {
            GlobalData.connectionMode = ConnectionMode.Serial;
            textboxIP.IsEnabled = false;
            listboxComports.IsEnabled = true;
        }

        private void radioIP_Checked(object sender, RoutedEventArgs e)
        {
            GlobalData.connectionMode = ConnectionMode.Alc2200Ethernet;
            textboxIP.IsEnabled = true;
            listboxComports.IsEnabled = false;
            buttonConnect.IsEnabled = true;
        }

        #endregion

        #region Make Connection

        SerialPort serialPort = null;
        private bool MakeSerialConnection()
        {
            string port = (string)listboxComports.SelectedItem;
            try
            {
                // The serial link is fixed at 115200 baud, no parity, 8 data bits and one stop
                // bit.
                serialPort = new SerialPort(port, 115200, Parity.None, 8, StopBits.One);
                serialPort.Open();
                if (serialPort.IsOpen)
                {
                    if (SerialConnectionCompleteEvent != null)
                        SerialConnectionCompleteEvent(serialPort);
                }
                else
                {
                    setConnectionFailedState("Serial port failed to open");
                    return false;
                }
            }
            catch (Exception ex)
            {
                // On an exception, such as a port already in use, the selection is cleared and
                // false keeps the selection panel visible.
                MessageBox.Show("Serial port failed to open: " + ex.Message);
                listboxComports.SelectedIndex = -1;
                return false;
            }
            return true;
        }

        Socket skt = null;
        private bool MakeSocketConnection()
        {
            string ip = textboxIP.Text;
            // Used when the text has no ":port" suffix.
            int port = 4505;
            string connectionMessageboxIP = Translations.Resources.Translations.CONNECTION_MESSAGEBOX_IP;

            string[] sIpAndPort = ip.Split(':');

            if (sIpAndPort.Length == 2)
            {
                ip = sIpAndPort[0];

                if (!int.TryParse(sIpAndPort[1], out port))
                {
                    MessageBox.Show(connectionMessageboxIP);
                    textboxIP.Text = string.Empty;
                    return false;
                }
            }
            else if (sIpAndPort.Length == 1)
            {
                ip = sIpAndPort[0];
            }
            else
            {
                MessageBox.Show(connectionMessageboxIP);
                textboxIP.Text = string.Empty;
                return false;
            }

            IPAddress address;
            // The regex allows only dotted IPv4 text, and TryParse then rejects octets such as
            // 300. The port must be within 0–65535.
            if (Regex.IsMatch(ip, @"^\d{1,3}\.\d{1,3}\.\d{1,3}\.\d{1,3}$") && IPAddress.TryParse(ip, out address)
                && port >= IPEndPoint.MinPort && port <= IPEndPoint.MaxPort)
            {
                IPEndPoint endPoint = new IPEndPoint(address, port);
                skt = new Socket(endPoint.AddressFamily, SocketType.Stream, ProtocolType.Tcp);

                sktEvent.UserToken = skt;
                sktEvent.RemoteEndPoint = endPoint;
                sktEvent.Completed += sktEvent_Completed;

                // ConnectAsync returns false when it finished synchronously, and Completed is then
                // not raised, so the handler is called directly.
                if (!skt.ConnectAsync(sktEvent))
                {
                    sktEvent_Completed(this, sktEvent);
                }
                // True only means the attempt started; its outcome arrives in sktEvent_Completed.
                return true;
            }
            else
            {
                MessageBox.Show(connectionMessageboxIP);
                textboxIP.Text = string.Empty;
                return false;
            }
        }

        private bool MakeConnection()
        {
            // IsChecked is nullable, and an indeterminate state on either button aborts the
            // attempt.
            if ((radioComport.IsChecked == null) || (radioIP.IsChecked == null))
                return false;

            if (radioIP.IsChecked == true)
                return MakeSocketConnection();
            else if (radioComport.IsChecked == true)
                return MakeSerialConnection();

            return false;
        }
        #endregion

        #region Button Events
        private void ComPortSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (listboxComports.SelectedIndex != -1)
            {
                buttonConnect.IsEnabled = true;
            }
        }

        private void ConnectButton_Click(object sender, RoutedEventArgs e)
        {
            // For serial, the completion event has already fired inside MakeSerialConnection
            // before the connecting state is shown.
            if (MakeConnection() == true)
                setConnectingState();
        }

        private void RetryButton_Click(object sender, RoutedEventArgs e)
        {
            // Returns to the selection panel; the failed socket was already closed by
            // setConnectionFailedState.
            loadingAnimation.Visibility = Visibility.Hidden;
            connectionSelection.Visibility = Visibility.Visible;
        }

        #endregion
    }
}
