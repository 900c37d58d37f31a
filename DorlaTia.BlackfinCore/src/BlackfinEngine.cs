/*
 * Manages a set of connection points, each reached over a connected socket or an open serial port,
 * and exposes one of them as the current Counter for data binding. A new endpoint is added to a
 * shared list and then pinged. If the ping fails, the endpoint is shut down, removed and null is
 * returned; if it succeeds, it becomes Counter. StartEngine runs a background loop that repeatedly
 * has each listed endpoint process packets and clock, holding a shared lock, until ShutdownEngine
 * clears the run flag and waits up to 5 seconds for the loop to report that it stopped.
 * ClockCounters instead turns that loop off and runs one pass on the caller's thread. Setting
 * Counter raises PropertyChanged.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading;
using System.IO.Ports;
using System.Net.Sockets;

using DorbeFen;

namespace DorlaTia.BlackfinCore
{
    public class BlackfinEngine : INotifyPropertyChanged
    {
        public BlackfinConnectionPoint Counter
        {
            get { return m_counter; }
            set
            {
                m_counter = value;
                NotifyPropertyChanged("Counter");
            }
        }

        public IEnumerable<BlackfinConnectionPoint> Counters
        {
            get { return m_Counters; }
        }

        public BlackfinEngine()
        {
            // Runs in the constructor, before any endpoint can be added or clocked.
            CRC.CRC8.InitTable();

        }

        /// <summary>
        /// The finalizer only stops the clocking loop. It does not shut down or remove any
        /// endpoint.
        /// </summary>
        ~BlackfinEngine()
        {
            ShutdownEngine();
        }

        public void StartEngine()
        {
            this.m_Clocker = new Thread(new ThreadStart(ThreadClockCounters));
            this.m_Clocker.IsBackground = true;
            // Both flags are set before Start, so the loop condition holds on its first check and
            // ShutdownEngine waits for this run.
            m_threadRunning = true;
            m_threadStopped = false;
            this.m_Clocker.Start();
        }

        public void ShutdownEngine()
        {
            // The loop sees this flag only between passes, so a pass already in progress finishes
            // first.
            m_threadRunning = false;

            DateTime startTime = DateTime.Now;
            // Polls every 1 ms. Before StartEngine has ever run, m_threadStopped is still false,
            // so this waits the full 5 seconds. After ClockCounters it is already true, so this
            // returns at once.
            while (m_threadStopped == false)
            {
                Thread.Sleep(1);
                //Time out sequence after 5 seconds
                if (DateTime.Now.Subtract(startTime).TotalMilliseconds > 5000)
                {
                    // On timeout the method returns even though the loop may still be running.
                    break;
                }
            }
        }

        public BlackfinConnectionPoint AddNewCounterEndPoint(System.Net.Sockets.Socket socket)
        {
            if (socket == null)
            {
                throw new System.ArgumentNullException("socket", "Socket can not be null");
            }
            else if (!socket.Connected)
            {
                throw new System.SystemException("Socket must be connected");
            }

            BlackfinConnectionPoint newCounter = new BlackfinConnectionPoint();
            newCounter.CommsSocket = socket;

            //for subscribers
            lock (m_threadSync)
            {
                // From here on the endpoint is clocked by the loop, including while the ping below
                // is pending.
                m_Counters.Add(newCounter);
            }

            // On a failed ping, Counter is left unchanged and the caller gets null.
            if (!newCounter.WritePing())
            {
                newCounter.ShutdownDevice();
                lock(m_threadSync)
                {
                    m_Counters.Remove(newCounter);
                }
                return null;
            }
            else
            {
                // The new endpoint replaces the current Counter. The previous one stays in the
                // list.
                Counter = newCounter;

                return newCounter;
            }
        }

        public BlackfinConnectionPoint AddNewCounterEndPoint(System.IO.Ports.SerialPort serialPort)
        {
            if (serialPort == null)
            {
                throw new System.ArgumentNullException("serialport", "Serial Port can not be null");
            }
            else if (!serialPort.IsOpen)
            {
                throw new System.SystemException("Serial Port must be open");
            }

            BlackfinConnectionPoint newCounter = new BlackfinConnectionPoint();
            newCounter.CommsSerialPort = serialPort;

            //for subscribers
            lock (m_threadSync)
            {
                m_Counters.Add(newCounter);
            }

            // Same failure handling as the socket overload: shut down, remove, return null.
            if (!newCounter.WritePing())
            {
                newCounter.ShutdownDevice();
                lock(m_threadSync)
                {
                    m_Counters.Remove(newCounter);
                }
                return null;
            }
            else
            {
                Counter = newCounter;
            }
            return newCounter;
        }

        /// <summary>
        /// Returns the endpoint's socket, or else its serial port, so the caller can close or reuse
        /// it. Returns null if the endpoint is not listed or has neither.
        /// </summary>
        public object RemoveCounterEndPoint(BlackfinConnectionPoint counter)
        {
            lock (m_threadSync)
            {
                if (m_Counters.Contains(counter))
                {
                    counter.ShutdownDevice();
                    m_Counters.Remove(counter);

                    // If the current endpoint is removed, the first remaining endpoint in the list
                    // becomes Counter. PropertyChanged handlers then run while the lock is held.
                    if (this.Counter == counter)
                    {
                        if (m_Counters.Count == 0)
                        {
                            this.Counter = null;
                        }
                        else
                        {
                            this.Counter = m_Counters[0];
                        }
                    }

                    if (counter.CommsSocket != null)
                    {
                        System.Net.Sockets.Socket socket = counter.CommsSocket;
                        // Clearing the parameter affects only this method's local copy.
                        counter = null;
                        return socket;
                    }
                    else if (counter.CommsSerialPort != null)
                    {
                        System.IO.Ports.SerialPort serialport = counter.CommsSerialPort;
                        counter = null;
                        return serialport;
                    }
                }
            }
            return null;
        }

        private void ThreadClockCounters()
        {

            while (m_threadRunning == true)
            {
                lock (m_threadSync)
                {
                    // No IsShutdown check here, unlike ClockCounters. Adds and removes on other
                    // threads wait until the pass ends.
                    foreach (BlackfinConnectionPoint counter in m_Counters)
                    {
                        counter.ProcessPackets();
                        counter.ClockObject();
                    }
                }

                Thread.Sleep(1);
            }

            // Signals ShutdownEngine that the loop has exited.
            m_threadStopped = true;
        }

        public void ClockCounters()
        {
            // Stops any running loop and marks it stopped. From then on, clocking happens only
            // when this method is called.
            m_threadRunning = false;
            m_threadStopped = true;

            lock (m_threadSync)
            {
                foreach (BlackfinConnectionPoint counter in m_Counters)
                {
                    // Endpoints that are already shut down are skipped.
                    if (!counter.IsShutdown())
                    {
                        counter.ProcessPackets();
                        counter.ClockObject();
                    }
                }
            }
        }

        private Thread m_Clocker;
        private bool m_threadRunning = false;
        private bool m_threadStopped = false;
        private BlackfinConnectionPoint m_counter;
        private Object m_threadSync = new Object();

        /// <summary>
        /// Collection-changed events fire on whichever thread adds or removes, under m_threadSync.
        /// </summary>
        private ObservableCollection<BlackfinConnectionPoint> m_Counters = new ObservableCollection<BlackfinConnectionPoint>();

        //---------For data context binding-----------------------------//
        public event PropertyChangedEventHandler PropertyChanged;
        private void NotifyPropertyChanged(String info)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(info));
            }
        }
        //--------------------------------------------------------------//
    }
}
