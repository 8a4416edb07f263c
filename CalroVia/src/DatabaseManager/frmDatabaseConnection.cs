/*
 * Keeps the SQL Server login settings in an XML file beside the executable and edits them in a
 * small dialog. ReadDatabaseSettings returns a single DataRow, filled from the file or with
 * defaults. The form shows that row in three text boxes and, on OK, writes the edited values back
 * into the same row and saves its whole DataSet. GetConnectionString turns such a row into a
 * SqlClient connection string.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.IO;
using System.Windows.Forms;

namespace DatabaseManager
{
    /// <summary>
    /// The database settings: the server ("host,port"), the login and its password, kept in
    /// DatabaseConnection.xml beside the programs. The form edits them; GetConnectionString makes
    /// the connection string of a settings row, naming the master database.
    /// </summary>
    public class frmDatabaseConnection : Form
    {
        /// <summary>
        /// A bare file name; each use joins it with a folder.
        /// </summary>
        private const string sFileName = "DatabaseConnection.xml";

        private readonly TextBox txtServer = new TextBox();
        private readonly TextBox txtUserName = new TextBox();
        private readonly TextBox txtPassword = new TextBox();
        /// <summary>
        /// The row read in the constructor; OK writes into it so that its DataSet can be saved
        /// whole.
        /// </summary>
        private readonly DataRow drSettings;

        public frmDatabaseConnection()
        {
            // Read before the fields are built, because AddField takes its values from this row.
            drSettings = ReadDatabaseSettings(Application.StartupPath);

            this.Text = "Database Connection";
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.StartPosition = FormStartPosition.CenterParent;
            this.ClientSize = new System.Drawing.Size(320, 130);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            // Rows sit 30 pixels apart (10, 40, 70), above the buttons at 100 in a client area 130
            // high.
            AddField("Server", txtServer, 10, drSettings["Server"].ToString());
            AddField("User name", txtUserName, 40, drSettings["UserName"].ToString());
            AddField("Password", txtPassword, 70, drSettings["Password"].ToString());
            txtPassword.UseSystemPasswordChar = true;

            Button btnOK = new Button();
            btnOK.Text = "OK";
            // After the Click handler runs, this DialogResult closes a modal dialog with OK;
            // Cancel closes it without saving.
            btnOK.DialogResult = DialogResult.OK;
            btnOK.Location = new System.Drawing.Point(150, 100);
            Button btnCancel = new Button();
            btnCancel.Text = "Cancel";
            btnCancel.DialogResult = DialogResult.Cancel;
            btnCancel.Location = new System.Drawing.Point(235, 100);
            btnOK.Click += new EventHandler(btnOK_Click);
            this.Controls.Add(btnOK);
            this.Controls.Add(btnCancel);
            this.AcceptButton = btnOK;
            this.CancelButton = btnCancel;
        }

        private void AddField(string sLabel, TextBox txtField, int nTop, string sValue)
        {
            Label lblField = new Label();
            lblField.Text = sLabel;
            // The label sits 3 pixels lower than its box so the texts line up; the box starts at
            // 95, just past the 80-wide label.
            lblField.SetBounds(10, nTop + 3, 80, lblField.Height);
            this.Controls.Add(lblField);
            txtField.SetBounds(95, nTop, 215, 20);
            txtField.Text = sValue;
            this.Controls.Add(txtField);
        }

        private void btnOK_Click(object sender, EventArgs e)
        {
            // Server and login are trimmed; the password is stored exactly as typed.
            drSettings["Server"] = txtServer.Text.Trim();
            drSettings["UserName"] = txtUserName.Text.Trim();
            drSettings["Password"] = txtPassword.Text;
            // WriteXml saves the whole DataSet: a DatabaseConnection root with one
            // DatabaseConnection element per row, the shape that ReadDatabaseSettings reads back.
            drSettings.Table.DataSet.WriteXml(Path.Combine(Application.StartupPath, sFileName));
        }

        /// <summary>
        /// The settings row of the file in the folder given, or the defaults (this machine at port
        /// 1433, login sa, no password) when there is none yet.
        /// </summary>
        public static DataRow ReadDatabaseSettings(string sPath)
        {
            // The DataSet and the table both carry the name used in the file, so ReadXml puts the
            // file's rows into this table with these three columns.
            DataSet dsSettings = new DataSet("DatabaseConnection");
            DataTable dtSettings = dsSettings.Tables.Add("DatabaseConnection");
            dtSettings.Columns.Add("Server");
            dtSettings.Columns.Add("UserName");
            dtSettings.Columns.Add("Password");
            string sFile = Path.Combine(sPath, sFileName);
            if (File.Exists(sFile))
            {
                dsSettings.ReadXml(sFile);
            }
            // A missing file and a file with no rows both get the default row.
            if (dtSettings.Rows.Count == 0)
            {
                dtSettings.Rows.Add("127.0.0.1,1433", "sa", "");
            }
            // Only the first row is used.
            return dtSettings.Rows[0];
        }

        /// <summary>
        /// The connection string of the settings row, to the master database; empty when the row
        /// names no server.
        /// </summary>
        public void GetConnectionString(DataRow drData, ref string sConnectionString)
        {
            // Cleared first, so the result is "" whenever the method returns early.
            sConnectionString = "";
            if (drData == null || drData["Server"].ToString().Trim().Length == 0)
            {
                return;
            }
            SqlConnectionStringBuilder cBuilder = new SqlConnectionStringBuilder();
            // The "host,port" text goes straight into Data Source, as in the default row's server.
            cBuilder.DataSource = drData["Server"].ToString().Trim();
            cBuilder.InitialCatalog = "master";
            cBuilder.UserID = drData["UserName"].ToString().Trim();
            // Not trimmed, matching the way the form saves it.
            cBuilder.Password = drData["Password"].ToString();
            sConnectionString = cBuilder.ConnectionString;
        }
    }
}
