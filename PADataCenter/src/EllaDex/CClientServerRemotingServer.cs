/*
 * Publishes one CClientServerRemoteService instance over a named IPC channel for client processes
 * on the same machine. EstablishConnection registers the channel and marshals the object once.
 * ReleaseConnection disconnects the object and unregisters the channel, after which
 * EstablishConnection can run again.
 */
using System.Collections;
using System.Runtime.Remoting;
using System.Runtime.Remoting.Channels;
using System.Runtime.Remoting.Channels.Ipc;
using System.Runtime.Serialization.Formatters;
using CalroVia;

namespace EllaDex
{
    /// <summary>
    /// Hosts the remote service object for the clients, over IPC at
    /// ipc://CDataCenterClientServerRemotingServer_PortName/CClientServerRemoteService.
    /// </summary>
    public class CClientServerRemotingServer
    {
        private IpcChannel channel;
        private CClientServerRemoteService cClientServerRemoteService;

        public CClientServerRemoteService RemoteService { get { return cClientServerRemoteService; } }

        public void EstablishConnection()
        {
            // A channel that is already set means the service is already published, so any further
            // call returns without registering a second channel.
            if (channel != null)
            {
                return;
            }
            // Clients hand in their callback sinks, which needs the full filter level.
            BinaryServerFormatterSinkProvider serverFormatter = new BinaryServerFormatterSinkProvider();
            serverFormatter.TypeFilterLevel = TypeFilterLevel.Full;
            BinaryClientFormatterSinkProvider clientFormatter = new BinaryClientFormatterSinkProvider();

            Hashtable properties = new Hashtable();
            properties["name"] = "CDataCenterClientServerRemotingServer_Name";
            properties["portName"] = "CDataCenterClientServerRemotingServer_PortName";
            // The Windows group whose accounts are allowed to open the IPC port.
            properties["authorizedGroup"] = "Everyone";
            properties["exclusiveAddressUse"] = false;

            channel = new IpcChannel(properties, clientFormatter, serverFormatter);
            ChannelServices.RegisterChannel(channel, false);
            cClientServerRemoteService = new CClientServerRemoteService();
            // Marshal publishes this single instance, so every client call reaches the same object
            // that RemoteService returns.
            RemotingServices.Marshal(cClientServerRemoteService, "CClientServerRemoteService");
        }

        /// <summary>Safe on a server never established.</summary>
        public void ReleaseConnection()
        {
            if (channel == null)
            {
                return;
            }
            RemotingServices.Disconnect(cClientServerRemoteService);
            ChannelServices.UnregisterChannel(channel);
            // Clearing the field lets a later EstablishConnection publish a fresh instance.
            // RemoteService keeps returning the old object until that happens.
            channel = null;
        }
    }
}
