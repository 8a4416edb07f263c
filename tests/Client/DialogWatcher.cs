/*
 * Answers message boxes from a WinForms timer, which ticks on the UI thread while a box's modal
 * loop runs. It records each box's text in aMessages.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;

namespace Tests.Client
{
    /// <summary>Answers the message boxes the code shows, and keeps their texts.</summary>
    sealed class DialogWatcher : IDisposable
    {
        public readonly List<string> aMessages = new List<string>();
        private readonly Timer tmrWatch = new Timer { Interval = 100 };

        public DialogWatcher(DialogResult enAnswer = DialogResult.OK)
        {
            tmrWatch.Tick += (s, e) =>
            {
                // Reads the private msgbox_text field by reflection. Setting DialogResult closes
                // the modal box with enAnswer.
                foreach (Form frmBox in Application.OpenForms.Cast<Form>().Where(f => f.GetType().Name == "MessageBoxForm").ToArray())
                {
                    aMessages.Add((string)frmBox.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(frmBox));
                    frmBox.DialogResult = enAnswer;
                }
            };
            tmrWatch.Start();
        }

        public void Dispose()
        {
            tmrWatch.Dispose();
        }
    }
}
