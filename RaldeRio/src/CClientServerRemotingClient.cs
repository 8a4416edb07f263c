/*
 * Connects to a remoting service over a local IPC channel from a background thread, and reports
 * the first successful contact through ConnectionEstablishedEvent. EstablishConnection resets the
 * shared exit event and starts MonitorConnection. Whenever 100 ms pass with no signal,
 * MonitorConnection registers the channel if needed, then fetches and probes the service proxy,
 * ignoring failures until the next pass. ReleaseConnection signals that exit event, unregisters
 * the channel and drops the proxy, so RemoteService returns null again.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Windows.Forms;
using CalroVia;
using System.Runtime.Remoting.Channels.Ipc;

using System.Runtime.Remoting;
using System.Runtime.Remoting.Channels;
using System.Runtime.Remoting.Lifetime;
using System.Threading;

using System.Runtime.Serialization.Formatters;

namespace RaldeRio
{
    public class CClientServerRemotingClient
    {
        private CClientServerRemoteService cClientServerRemoteService;
        private CClientServerRemotingClient.CParameters cParameters;

        public CClientServerRemoteService RemoteService { get { return cClientServerRemoteService; } }

        public CClientServerRemotingClient()
        {
            cClientServerRemoteService = null;
            cParameters = new CClientServerRemotingClient.CParameters();
            // An empty handler is subscribed here so connectionEstablished is never null when
            // MonitorConnection invokes it.
            ConnectionEstablishedEvent += new EventHandler(CClientServerRemotingClient_ConnectionEstablishedEvent);
        }

        void CClientServerRemotingClient_ConnectionEstablishedEvent(object sender, EventArgs e)
        {
        }


        public void EstablishConnection()
        {
            Thread workingThread;

            workingThread = new Thread(MonitorConnection);

            // Clears an exit signal left by an earlier ReleaseConnection that no worker consumed;
            // otherwise the new worker would stop on its first wait.
            cParameters._exitThreadEvent.Reset();
            Application.DoEvents();

            workingThread.Start();
            Application.DoEvents();
        }

        public void ReleaseConnection()
        {
            // The event is auto-reset, so the running worker consumes this signal on its next
            // wait, within about 100 ms, and returns. This method does not wait for that to
            // happen.
            cParameters._exitThreadEvent.Set();
            Application.DoEvents();
            if (channel != null)
            {
                // Unregistering and nulling the field lets a later EstablishConnection build and
                // register a fresh channel under the same name and port name.
                ChannelServices.UnregisterChannel(channel);
                Application.DoEvents();

                channel = null;
                Application.DoEvents();

                GC.Collect();
                Application.DoEvents();
            }

            if (cClientServerRemoteService != null)
            {
                cClientServerRemoteService = null;
                Application.DoEvents();

                GC.Collect();
                Application.DoEvents();
            }
        }

        #region " Events "

        event EventHandler connectionEstablished;
        public event EventHandler ConnectionEstablishedEvent
        {
            // Synchronized locks the instance around add and remove, so subscribers on different
            // threads cannot lose one another's Combine or Remove.
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            add
            {
                connectionEstablished = (EventHandler)System.Delegate.Combine(connectionEstablished, value);
            }
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            remove
            {
                connectionEstablished = (EventHandler)System.Delegate.Remove(connectionEstablished, value);
            }
        }
        #endregion
        private System.Runtime.Remoting.Channels.Ipc.IpcChannel channel;
        private void MonitorConnection()
        {
            bool b_Exit = false;

            do
            {
                // WaitAny returns the index of the signalled handle, or WaitHandle.WaitTimeout
                // after 100 ms with neither set. Only that timeout reaches the connection attempt.
                switch (WaitHandle.WaitAny(cParameters._eventArray, 100, true))
                {
                    // A data signal only ends this pass; the attempt waits for the next timeout.
                    case 0:
                        break;
                    case 1:
                        b_Exit = true;
                        break;
                    default:
                        try
                        {
                            if (channel == null)
                            {
                                BinaryServerFormatterSinkProvider serverFormatter = new BinaryServerFormatterSinkProvider();
                                serverFormatter.TypeFilterLevel = TypeFilterLevel.Low;
                                BinaryClientFormatterSinkProvider clientFormatter = new BinaryClientFormatterSinkProvider();

                                Hashtable properties = new Hashtable();
                                properties["name"] = "CDataCenterClientServerRemotingClient_Name";
                                properties["typeFilterLevel"] = TypeFilterLevel.Low;
                                properties["exclusiveAddressUse"] = false;
                                properties["authorizedGroup"] = "Everyone";
                                properties["portName"] = "CDataCenterClientServerRemotingClient_PortName";

                                // Because it has a server sink and a portName, this channel also
                                // listens under its own port name as well as calling out.
                                channel = new IpcChannel(properties, clientFormatter, serverFormatter);
                                ChannelServices.RegisterChannel(channel, false);
                            }

                            // The proxy is fetched, and the connection reported, once: when the
                            // service first answers through it. Reading its ClientToHost fails
                            // while the service is not there.
                            if (cClientServerRemoteService == null)
                            {
                                CClientServerRemoteService cService = (CClientServerRemoteService)Activator.GetObject(typeof(CClientServerRemoteService), "ipc://CDataCenterClientServerRemotingServer_PortName/CClientServerRemoteService");
                                CommunicationsInfoDelegate dlgAnswer = cService.ClientToHost;
                                // Stored only after the probe succeeds, so a failed probe leaves
                                // the field null and the next pass repeats the whole step.
                                cClientServerRemoteService = cService;

                                // Raised on this worker thread rather than the UI thread, so
                                // handlers that touch controls must marshal back.
                                connectionEstablished(null, EventArgs.Empty);
                            }
                        }
                        catch
                        {
                        }
                        break;
                }
                if (b_Exit)
                    return;
            } while (true);
        }

        /// <summary>
        /// The constructor fixes the order of the two auto-reset events: index 0 is data received
        /// and index 1 is exit. MonitorConnection's switch relies on that order.
        /// </summary>
        internal class CParameters
        {
            public EventWaitHandle _dataReceivedEvent;
            public EventWaitHandle _exitThreadEvent;
            public WaitHandle[] _eventArray;

            public CParameters()
            {
                _dataReceivedEvent = new AutoResetEvent(false);
                _exitThreadEvent = new AutoResetEvent(false);
                _eventArray = new WaitHandle[2];
                _eventArray[0] = _dataReceivedEvent;
                _eventArray[1] = _exitThreadEvent;
            }
        }
    }
}
