/*
 * Turns bytes from a serial port or a socket into queued packets, and sends packets back over
 * whichever link is open. Serial input is polled by a background worker, and socket input arrives
 * through chained asynchronous receives. Both feed ProcessData, a state machine that opens a frame
 * on ESC SOF, undoes doubled ESC and queues a copy on ESC EOF. The queue is filled on those
 * background threads and drained under the same Monitor lock by ProcessPackets, which hands each
 * packet to the subclass's GotPacket. Link failures go to ConnectionErrorEvent, and ShutdownDevice
 * resets the parser and tears down both links.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Sockets;
using System.IO.Ports;
using System.ComponentModel;
using System.Threading;

namespace DorbeFen
{
    /// <summary>
    /// The DeviceMaster base class defines all common logic needed to talk to any serial-based device.  
    /// </summary>
    /// <typeparam name="PacketType"></typeparam>
    public abstract class DeviceMaster<PacketType> where PacketType : StandardPacket, new()
	{
        /// <summary>
        /// Define all device states
        /// 
        /// LOOKING_FOR_HEADER:  Device is trying to identify the packet beginning
        /// DATA_SECTION:  Device is currently in data section of packet
        /// 
        /// </summary>
        private enum PacketState
        {
            LOOKING_FOR_HEADER,
            DATA_SECTION
        };

        /// <summary>
        /// Define all Enum types for an error event
        /// </summary>
        public enum ConnectionErrorType
        {
            FATAL,
            WARNING
        }

        /// <summary>
        /// Delegate defining connection error prototype
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="errorString"></param>
        /// <param name="exp"></param>
        public delegate void ConnectionError(object sender, string errorString, Exception exp, ConnectionErrorType errorType);

        /// <summary>
        /// Observing event to watch for critical errors
        /// </summary>
        public event ConnectionError ConnectionErrorEvent;


        /// <summary>
        /// Frame under assembly. It is created on the first SOF and then reset and reused for each
        /// later frame, which is why completed frames are copied before queuing.
        /// </summary>
        private PacketType m_packet = null;
        /// <summary>
        /// Written by the receive paths on background threads and read by ProcessPackets; every
        /// Enqueue and Dequeue in this class holds a Monitor lock on this queue.
        /// </summary>
        private Queue<PacketType> m_packetList = new Queue<PacketType>();
        private PacketState m_packetState;
        /// <summary>
        /// Set when the last byte seen was ESC. It lives across calls to ProcessData, so an ESC at
        /// the end of one read still pairs with the first byte of the next.
        /// </summary>
        private bool m_gotEsc = false;
        private Socket m_socket;
        /// <summary>
        /// Set by ShutdownDevice or by a serial read failure; it ends the serial loop and blocks
        /// further sends and socket receives.
        /// </summary>
        private bool m_deviceShutdown = false;
        /// <summary>
        /// What IsShutdown reports. With a socket it is set during ShutdownDevice; on the serial
        /// path it is set only when the worker loop ends without having been cancelled.
        /// </summary>
        private bool m_deviceShutdownComplete = false;
        private const string TraceCategory = "DorbeFen.DeviceMaster";

        private SerialPort m_serialPort = null;
        public SerialPort CommsSerialPort
        {
            get { return m_serialPort; }
            set 
            { 
                m_serialPort = value;

                // Each time the port is assigned, a new worker is started, and the old worker is
                // asked to stop.
                if (null != m_serialThread)
                {
                    // CancelAsync only raises a flag; the old loop stops when it next tests
                    // CancellationPending, and then leaves m_deviceShutdownComplete unchanged.
                    m_serialThread.CancelAsync();
                }
                m_serialThread = new System.ComponentModel.BackgroundWorker();
                m_serialThread.DoWork += new System.ComponentModel.DoWorkEventHandler(m_serialThread_DoWork);
                m_serialThread.ProgressChanged += new System.ComponentModel.ProgressChangedEventHandler(m_serialThread_ProgressChanged);
                m_serialThread.WorkerReportsProgress = true;
                m_serialThread.WorkerSupportsCancellation = true;
                m_serialThread.RunWorkerAsync();
            }
        }

        private void m_serialThread_ProgressChanged(object sender, System.ComponentModel.ProgressChangedEventArgs e)
        {
            // The only ReportProgress call passes the caught read exception as UserState, so exp
            // is that error; the port is closed after observers are told.
            Exception exp = e.UserState as System.Exception;

            if (ConnectionErrorEvent != null)
            {
                ConnectionErrorEvent(this, exp.Message, exp, ConnectionErrorType.FATAL);
            }

            m_serialPort.Close();
        }

        private void m_serialThread_DoWork(object sender, DoWorkEventArgs e)
        {
            BackgroundWorker worker = (BackgroundWorker)sender;
            while (!m_deviceShutdown && !worker.CancellationPending)
            {
                // Polls rather than blocking: the port is read only when BytesToRead is positive,
                // and each pass sleeps 1 ms, so the loop notices shutdown or cancellation
                // promptly.
                if (null != m_serialPort && m_serialPort.IsOpen && m_serialPort.BytesToRead > 0)
                {
                    try
                    {
                        int bytesTransferred = m_serialPort.Read(m_receiveBuffer, 0, m_receiveBuffer.Length);

                        if (bytesTransferred > 0)
                        {

                            ProcessData(m_receiveBuffer, bytesTransferred);
                        }
                    }
                    catch (Exception exp)
                    {
                        // The exception goes to ProgressChanged for reporting, and setting
                        // m_deviceShutdown ends this loop and blocks later sends, so one read
                        // failure is fatal for the device.
                        worker.ReportProgress(0, exp);
                        m_deviceShutdown = true;
                    }
                }

                System.Threading.Thread.Sleep(1);
            }

            // A worker replaced through CommsSerialPort leaves here with CancellationPending set
            // and does not mark completion; only a loop ended by m_deviceShutdown sets it.
            if (!worker.CancellationPending)
            {
                m_deviceShutdownComplete = true;
            }
        }

        
        
        #region Socket Code
        private SocketAsyncEventArgs m_receiveEvent = new SocketAsyncEventArgs();
        /// <summary>
        /// A 4096-byte buffer used by both serial reads and socket receives. ShutdownDevice drops
        /// it, and InitSocketComms allocates a new one if it is missing.
        /// </summary>
        private byte[] m_receiveBuffer = new byte[4096];
        #endregion

        #region Socket Definitions
        public Socket CommsSocket
        {
            get { return m_socket; }
            set 
            {
                // Order matters: InitSocketComms must bind the receive arguments to the new socket
                // and buffer before InitSocketReceive posts the first receive.
                m_socket = value; 
                InitSocketComms();
                InitSocketReceive(); 
            }
        }

        /// <summary>
        /// Uses the socket when it is connected, otherwise the open serial port. The bytes go out
        /// exactly as GetPacket returns them, with no framing, escaping or CRC added here, and
        /// nothing is sent once m_deviceShutdown is set.
        /// </summary>
        protected virtual void SendPacket(PacketType packet)
        {
            if (m_socket != null && m_socket.Connected && !m_deviceShutdown)
            {
                try
                {
                    SocketAsyncEventArgs sendEvent = new SocketAsyncEventArgs();

                    sendEvent.UserToken = m_socket;
                    sendEvent.Completed += OnSocketSend;

                    // MemoryStream.ToArray returns a new array, so the pending send keeps valid
                    // bytes even though the packet is cleaned up below before the send completes.
                    sendEvent.SetBuffer(packet.GetPacket(), 0, (int)packet.GetPacketSize());

                    bool rValue = m_socket.SendAsync(sendEvent);
                    // SendAsync returns false when it finished synchronously, and Completed is
                    // then not raised, so the result is checked directly.
                    if (!rValue)
                    {
                        SendSocketCheck(sendEvent);
                    }
                }
                catch (Exception exp)
                {
                    if (ConnectionErrorEvent != null && !m_deviceShutdown)
                    {
                        ConnectionErrorEvent(this, exp.Message, exp, ConnectionErrorType.FATAL);
                    }
                }
            }
            else if (m_serialPort != null && m_serialPort.IsOpen && !m_deviceShutdown)
            {
                try
                {
                    m_serialPort.Write(packet.GetPacket(), 0, (int)packet.GetPacketSize());
                }
                catch (Exception exp)
                {
                    if (ConnectionErrorEvent != null)
                    {
                        ConnectionErrorEvent(this, exp.Message, exp, ConnectionErrorType.FATAL);
                    }
                }
            }

            // Runs whether or not anything was sent; the packet's streams are closed and nulled,
            // so callers cannot reuse the packet after SendPacket.
            packet.CleanupPacket();
        }

        #endregion
        public DeviceMaster()
        {
        }

        ~DeviceMaster()
        {
        }

        /// <summary>
        /// Shuts down all communications with the device
        /// </summary>
        public virtual void ShutdownDevice()
        {
            // Parser state, queued packets and any pending escape are discarded, so a later
            // connection starts by looking for a header.
            m_packetState = PacketState.LOOKING_FOR_HEADER;
            m_packetList.Clear();

            if (null != m_packet)
            {
                m_packet.CleanupPacket();
            }

            m_gotEsc = false;
            // For a serial-only device being shut down for the first time, completion is cleared
            // here and set later by the worker loop when it sees m_deviceShutdown.
            if (null == m_socket && !m_deviceShutdown)
            {
                m_deviceShutdownComplete = false;
            }
            m_deviceShutdown = true;
            m_receiveBuffer = null;

            if (m_serialThread != null)
            {
                // The running loop is not cancelled here; it ends on m_deviceShutdown, and
                // detaching the handlers keeps a late read error from reaching ProgressChanged.
                m_serialThread.DoWork -= new DoWorkEventHandler(m_serialThread_DoWork);
                m_serialThread.ProgressChanged -= m_serialThread_ProgressChanged;
                m_serialThread.Dispose();
                m_serialThread = null;
            }

            if (null != m_socket)
            {
                try
                {
                    m_socket.Shutdown(SocketShutdown.Both);
                }
                catch (Exception)
                {
                }
            }

            if (null != m_socket)
            {
                m_deviceShutdownComplete = true;
            }

            // The receive arguments are unhooked and disposed; assigning CommsSocket again builds
            // new ones in InitSocketComms.
            if (null != m_receiveEvent)
            {
                m_receiveEvent.UserToken = null;
                m_receiveEvent.Completed -= OnSocketReceive;

                m_receiveEvent.Dispose();
                m_receiveEvent = null;
            }
        }


        private BackgroundWorker m_serialThread;
        /// <summary>
        /// Called by ProcessPackets on the caller's thread with the queue lock held, once per
        /// completed frame, in arrival order.
        /// </summary>
        protected abstract void GotPacket(PacketType packet);


        private void InitSocketComms()
        {
            // Unhooks the previous receive arguments, so a late completion on them no longer
            // reaches OnSocketReceive.
            if (null != m_receiveEvent)
            {
                m_receiveEvent.UserToken = null;
                m_receiveEvent.Completed -= OnSocketReceive;
            }
            m_receiveEvent = new SocketAsyncEventArgs();
            if (null == m_receiveBuffer)
            {
                m_receiveBuffer = new byte[4096];
            }
            m_receiveEvent.UserToken = m_socket;
            m_receiveEvent.Completed += new EventHandler<SocketAsyncEventArgs>(OnSocketReceive);
            // Only Length - 1 bytes are offered, so each receive returns at most 4095 bytes.
            m_receiveEvent.SetBuffer(m_receiveBuffer, 0, m_receiveBuffer.Length - 1);
        }

        /// <summary>
        /// Allows users to send out a "warning" error to the observer list.  NOTE: Any exception thrown in this callback WILL cause the app to crash.  Please take
        /// precautions when using this method.
        /// </summary>
        /// <param name="message"></param>
        /// <param name="type"></param>
        public void SendConnectionWarningError(string message, ConnectionErrorType type)
        {
            // Observers get a null exception here, as they also do for socket errors, so handlers
            // must not assume one.
            if (ConnectionErrorEvent != null)
            {
                ConnectionErrorEvent(this, message, null, type);
            }
        }

        /// <summary>
        /// Used to check if we are shutdown
        /// </summary>
        /// <returns></returns>
        public bool IsShutdown()
        {
            // Reports completion, not the request: on a serial-only device it turns true only once
            // the worker loop exits after seeing m_deviceShutdown.
            return m_deviceShutdownComplete;
        }

        /// <summary>
        /// This function is used to iterate through queued packets and dequeue them for the rest of the system.
        /// </summary>
        public void ProcessPackets()
        {
            bool gotLock = false;

            try
            {
                // Holding the lock for the whole drain keeps the receive paths from enqueuing
                // meanwhile, so the count taken below matches what gets dequeued.
                Monitor.Enter(m_packetList, ref gotLock);

                int size = m_packetList.Count;
                if (m_packetList.Count > 0)
                {
                    for (; size != 0; size--)
                    {
                        try
                        {
                            // An exception from GotPacket is swallowed, so the remaining queued
                            // packets are still delivered.
                            GotPacket(m_packetList.Dequeue());
                        }
                        catch (Exception)
                        {
                        }
                    }
                }
            }
            finally
            {
                if (true == gotLock)
                {
                    Monitor.Exit(m_packetList);
                }
            }
        }

        /// <summary>
        /// This function handles to raw comms that are passed from the asynchronous network listeners.  
        /// This is an internal function and should not be used by external classes.
        /// </summary>
        /// <param name="buffer">Buffer containing a charge of bytes from the network driver</param>
        /// <param name="size">The size of bytes to process from the data buffer</param>
        private void ProcessData(byte[] buffer, int size)
        {
            // Example: ESC SOF 01 ESC ESC 02 ESC EOF yields a queued packet holding 01 ESC 02. ESC
            // SOF opens the frame, ESC ESC writes one ESC byte, and ESC EOF closes it.
            for (int index = 0; index < size; index++)
            {
                byte b = buffer[index];

                switch (m_packetState)
                {
                    case PacketState.LOOKING_FOR_HEADER:
                        {
                            // SOF counts only right after ESC; a bare SOF, or any other byte,
                            // clears the pending escape.
                            if (true == m_gotEsc && StandardPacket.SOF == b)
                            {
                                m_gotEsc = false;
                                m_packetState = PacketState.DATA_SECTION;

                                if (null == m_packet)
                                {
                                    m_packet = new PacketType();
                                }
                                else
                                {
                                    m_packet.ResetPacket();
                                }
                                continue;
                            }
                            else if (StandardPacket.ESC == b)
                            {
                                m_gotEsc = true;
                            }
                            else
                            {
                                m_gotEsc = false;
                            }

                            continue;
                        }

                    case PacketState.DATA_SECTION:
                        {
                            {
                                // Is there an escape waiting to be dealt with?
                                if (m_gotEsc)
                                {
                                    switch (b)
                                    {
                                        // Double Esc is a shorthand for telling us that they want to write the escape byte to the packet
                                        case StandardPacket.ESC:
                                            m_gotEsc = false;
                                            m_packet.WriteRawByte(b);
                                            break;

                                        // ESC SOF inside a frame restarts it, discarding the bytes
                                        // collected so far.
                                        case StandardPacket.SOF:
                                            {
                                                m_gotEsc = false;
                                                m_packetState = PacketState.DATA_SECTION;
                                                if (null == m_packet)
                                                {
                                                    m_packet = new PacketType();
                                                }
                                                else
                                                {
                                                    m_packet.ResetPacket();
                                                }
                                                break;
                                            }

                                        // Change to our EOF packet, which should save this packet
                                        case StandardPacket.EOF:
                                            {
                                                m_gotEsc = false;

                                                m_packetState = PacketState.LOOKING_FOR_HEADER;

                                                bool gotLock = false;

                                                try
                                                {
                                                    Monitor.Enter(m_packetList, ref gotLock);

                                                    {
                                                        // A copy is queued because m_packet is reset and
                                                        // reused when the next frame starts.
                                                        PacketType newPacket = new PacketType();

                                                        newPacket.SetPacket(m_packet.GetPacket());

                                                        m_packetList.Enqueue(newPacket);
                                                    }
                                                }
                                                finally
                                                {
                                                    if (true == gotLock)
                                                    {
                                                        Monitor.Exit(m_packetList);
                                                    }
                                                }
                                            }
                                            break;

                                        // ESC followed by any other byte aborts the frame and
                                        // returns to header search; its partial bytes are dropped
                                        // at the next SOF.
                                        default:
                                            {
                                                m_gotEsc = false;
                                                m_packetState = PacketState.LOOKING_FOR_HEADER;
                                            }
                                            break;
                                    }
                                }
                                else if (StandardPacket.ESC == b)
                                {
                                    m_gotEsc = true;
                                }

                                else
                                {
                                    // m_packet is non-null here because DATA_SECTION is entered
                                    // only after it has been created or reset. No CRC check is
                                    // made at this layer.
                                    m_packet.WriteRawByte(b);
                                }
                            }
                            break;
                        }
                }
            }
        }

        private void InitSocketReceive()
        {
            // Posts one receive at a time. ProcessReceive reposts after each successful chunk, so
            // receiving continues until an error, a zero-byte read or shutdown.
            if (m_socket != null && m_socket.Connected && !m_deviceShutdown)
            {
                try
                {
                    bool rValue = m_socket.ReceiveAsync(m_receiveEvent);

                    // False means the receive finished synchronously without raising Completed, so
                    // the data is processed on this thread.
                    if (!rValue)
                    {
                        ProcessReceive(m_receiveEvent);
                    }
                }
                catch (Exception exp)
                {
                    if (ConnectionErrorEvent != null && !m_deviceShutdown)
                    {
                        ConnectionErrorEvent(this, exp.Message, exp, ConnectionErrorType.FATAL);
                    }
                }
            }
        }

        private void OnSocketReceive(object sender, SocketAsyncEventArgs e)
        {
            ProcessReceive(e);
        }

        private void ProcessReceive(SocketAsyncEventArgs e)
        {
            if (SocketError.Success == e.SocketError && SocketAsyncOperation.Receive == e.LastOperation)
            {
                if (e.BytesTransferred > 0)
                {
                    // Runs on the thread that completed the receive, concurrently with
                    // ProcessPackets, which is why queuing in ProcessData takes the lock.
                    ProcessData(e.Buffer, e.BytesTransferred);

                    InitSocketReceive();
                }
                else
                {
                    if (ConnectionErrorEvent != null)
                    {
                        ConnectionErrorEvent(this, "Connection forced close", null, ConnectionErrorType.FATAL);
                    }
                }
            }
            else
            {
                if (ConnectionErrorEvent != null && !m_deviceShutdown)
                {
                    ConnectionErrorEvent(this, e.SocketError.ToString(), null, ConnectionErrorType.FATAL);
                }
            }
        }

        private void OnSocketSend(object sender, SocketAsyncEventArgs e)
        {
            SendSocketCheck(e);
        }

        private void SendSocketCheck(SocketAsyncEventArgs e)
        {
            // Reports a failed send. The event arguments are then unhooked and disposed whether
            // the send succeeded or not.
            if (e.SocketError != SocketError.Success)
            {
                if (ConnectionErrorEvent != null && !m_deviceShutdown)
                {
                    ConnectionErrorEvent(this, e.SocketError.ToString(), null, ConnectionErrorType.FATAL);
                }
            }

            e.UserToken = null;
            e.Completed -= OnSocketSend;
            e.Dispose();
        }
    }
}
