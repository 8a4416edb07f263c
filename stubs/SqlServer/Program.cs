// Stand-in for Microsoft SQL Server. The suite's own System.Data.SqlClient connects to it: it
// speaks TDS on 127.0.0.1, without encryption, and hands every statement and procedure call to
// PostgreSQL through Npgsql, changing only what the code sends and PostgreSQL reads otherwise
// (CDatabaseHost.cs). Logins are PostgreSQL's roles. It is not a SQL Server: it speaks only what
// the code sends.
// Usage: SqlServer.exe [PostgreSQL host] [PostgreSQL port]
// It listens at the port of the database settings beside it (DatabaseConnection.xml, server
// "127.0.0.1,PORT"; 1433 by default).
using System;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Windows.Forms;

namespace SqlServer
{
    public class CTdsServer
    {
        private readonly CDatabaseHost cHost;
        private TcpListener cListener;

        public CTdsServer(string sPgHost, int nPgPort)
        {
            cHost = new CDatabaseHost(sPgHost, nPgPort);
        }

        public void Start(int nPort)
        {
            cListener = new TcpListener(IPAddress.Loopback, nPort);
            cListener.Start();
            new Thread(() =>
            {
                try
                {
                    while (true)
                    {
                        CTdsSession cSession = new CTdsSession(cListener.AcceptTcpClient(), cHost);
                        new Thread(cSession.Run) { IsBackground = true }.Start();
                    }
                }
                catch (SocketException)
                {
                }
                catch (InvalidOperationException)
                {
                    // Stopped.
                }
            }) { IsBackground = true }.Start();
        }

        public void Stop()
        {
            cListener.Stop();
        }

        static int Main(string[] args)
        {
            System.Data.DataRow drSettings = DatabaseManager.frmDatabaseConnection.ReadDatabaseSettings(Application.StartupPath);
            string[] sServer = drSettings["Server"].ToString().Split(',');
            int nPort = sServer.Length > 1 ? int.Parse(sServer[1].Trim()) : 1433;

            CTdsServer cServer = new CTdsServer(args.Length > 0 ? args[0] : "127.0.0.1", args.Length > 1 ? int.Parse(args[1]) : 5432);
            cServer.Start(nPort);
            Console.WriteLine("SQL Server stand-in listening on 127.0.0.1:" + nPort);
            Thread.Sleep(Timeout.Infinite);
            return 0;
        }
    }
}
