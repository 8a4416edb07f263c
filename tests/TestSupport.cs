/*
 * Shared helpers for the tests: loopback ports and temp folders, polling waits with and without a
 * message pump, and lookup of form controls. Others read files in shared mode, run a one-shot HTTP
 * server for a picture, and fill and compare public fields by reflection. Test parallelization is
 * off for the assembly, so settings files under the startup path are never used by two tests at
 * once.
 */
using System;
using System.IO;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Xunit;

// The parts keep their settings files in Application.StartupPath, which all tests share.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    static class TestSupport
    {
        public static string StartupFile(string sName)
        {
            return Path.Combine(Application.StartupPath, sName);
        }

        public static void DeleteStartupFiles(params string[] sNames)
        {
            foreach (string sName in sNames)
            {
                // File.Delete does nothing for a file that is not there, so tests can clear names
                // they may not have created.
                File.Delete(StartupFile(sName));
            }
        }

        public static string TempFolder()
        {
            // The N format gives 32 hex digits, so each call gets a new folder; nothing here
            // deletes it.
            string sFolder = Path.Combine(Path.GetTempPath(), "dc-tests-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(sFolder);
            return sFolder;
        }

        public static ushort FreePort()
        {
            // Port 0 lets the system pick an unused port, which is read back from the bound
            // endpoint and released before return.
            System.Net.Sockets.TcpListener listener = new System.Net.Sockets.TcpListener(System.Net.IPAddress.Loopback, 0);
            listener.Start();
            ushort usPort = (ushort)((System.Net.IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return usPort;
        }

        /// <summary>Waits until the condition holds or the time is up; returns the last result.</summary>
        public static bool WaitFor(Func<bool> fCondition, int nMilliseconds = 10000)
        {
            DateTime dtEnd = DateTime.Now.AddMilliseconds(nMilliseconds);
            // Checks before each 50 ms sleep and once more at the end, so the result matches the
            // state when the wait stops. A condition that holds at once still runs twice, which
            // matters when it has side effects.
            while (!fCondition() && DateTime.Now < dtEnd)
            {
                Thread.Sleep(50);
            }
            return fCondition();
        }

        /// <summary>A control of a form by its name, wherever it sits in the form.</summary>
        public static T Control<T>(Control cParent, string sName) where T : Control
        {
            // Searches all nested controls; no match throws on the index, and a control of another
            // type fails the cast.
            return (T)cParent.Controls.Find(sName, true)[0];
        }

        /// <summary>Waits as WaitFor does, letting the forms of this thread handle their messages.</summary>
        public static bool Pump(Func<bool> fCondition, int nMilliseconds = 10000)
        {
            return WaitFor(() => { Application.DoEvents(); return fCondition(); }, nMilliseconds);
        }

        public static string ReadShared(string sFileName)
        {
            using (FileStream stream = new FileStream(sFileName, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
            using (StreamReader reader = new StreamReader(stream))
            {
                return reader.ReadToEnd();
            }
        }

        /// <summary>Sets every public field to a value that differs from its default, by field position.</summary>
        public static object FillFields(object oObject)
        {
            int n = 1;
            foreach (FieldInfo field in oObject.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance))
            {
                Type t = field.FieldType;
                object oValue;
                // n counts every public field. With a string field and then an int field of 0, the
                // string becomes "value 1" and the int becomes 0 + 7 + 2 = 9; bools flip and enums
                // move three up.
                if (t == typeof(string)) oValue = "value " + n;
                else if (t == typeof(bool)) oValue = !(bool)field.GetValue(oObject);
                else if (t.IsEnum) oValue = Enum.ToObject(t, (int)Convert.ChangeType(field.GetValue(oObject), typeof(int)) + 3);
                else oValue = Convert.ChangeType(((int)Convert.ChangeType(field.GetValue(oObject), typeof(int))) + 7 + n, t);
                field.SetValue(oObject, oValue);
                n++;
            }
            return oObject;
        }

        /// <summary>An IP camera on 127.0.0.1 that answers one request with the picture; the URL it serves it at.</summary>
        public static string Camera(byte[] byPicture, out System.Net.HttpListener cCamera)
        {
            // An HttpListener prefix must end with a slash; paths under it, such as the returned
            // snapshot.jpg, reach this listener.
            string sURL = "http://127.0.0.1:" + FreePort() + "/";
            System.Net.HttpListener cListener = new System.Net.HttpListener();
            cListener.Prefixes.Add(sURL);
            cListener.Start();
            // A background thread cannot keep the process alive; it serves one request and ends,
            // and the caller gets the listener to stop it.
            new Thread(() =>
            {
                System.Net.HttpListenerContext cContext = cListener.GetContext();
                cContext.Response.OutputStream.Write(byPicture, 0, byPicture.Length);
                cContext.Response.Close();
            }) { IsBackground = true }.Start();
            cCamera = cListener;
            return sURL + "snapshot.jpg";
        }

        public static void AssertSameFields(object oExpected, object oActual)
        {
            Assert.Equal(oExpected.GetType(), oActual.GetType());
            foreach (FieldInfo field in oExpected.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance))
            {
                // The static Equals compares boxed values by value, and the message names the
                // field that differs.
                Assert.True(Equals(field.GetValue(oExpected), field.GetValue(oActual)), oExpected.GetType().Name + "." + field.Name);
            }
        }
    }
}
