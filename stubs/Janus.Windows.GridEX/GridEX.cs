// Stand-in for the commercial grid Janus.Windows.GridEX, which no registry serves. Built on
// DataGridView, with only what the quick data view uses: the columns of its root table bound to a
// DataTable, table and card views, a filter row, collapsed and expanded cards, card grid lines, a
// field chooser, printing, and saving and resetting the layout.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Drawing.Printing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using System.Xml.Linq;

namespace Janus.Windows.GridEX
{
    public class GridEX : UserControl, ISupportInitialize
    {
        private readonly DataGridView dgvView = new DataGridView();
        private readonly TextBox txtFilter = new TextBox();
        private readonly GridEXBuiltInTexts cBuiltInTexts = new GridEXBuiltInTexts();
        private readonly Dictionary<string, Tuple<bool, int>> aDefaults = new Dictionary<string, Tuple<bool, int>>();
        private View enView = View.TableView;
        private FilterMode enFilterMode = FilterMode.None;
        private CardViewGridlines enCardViewGridlines = CardViewGridlines.Both;
        private bool bCardsCollapsed;
        private object oDataSource;

        /// <summary>Raised when the shown columns change, for the field chooser.</summary>
        public event EventHandler ColumnsChanged = delegate { };

        public GridEX()
        {
            RootTable = new GridEXTable();
            dgvView.Dock = DockStyle.Fill;
            dgvView.AutoGenerateColumns = false;
            dgvView.ReadOnly = true;
            dgvView.AllowUserToAddRows = false;
            dgvView.RowHeadersVisible = false;
            // A captured picture is shown from its bytes; no picture, or bytes that are no image,
            // show empty.
            dgvView.DataError += (s, e) => e.ThrowException = false;
            dgvView.CellFormatting += (s, e) =>
            {
                if (dgvView.Columns[e.ColumnIndex] is DataGridViewImageColumn)
                {
                    e.Value = ImageOf(e.Value as byte[]);
                    e.FormattingApplied = true;
                }
            };
            txtFilter.Dock = DockStyle.Top;
            txtFilter.Visible = false;
            txtFilter.TextChanged += (s, e) => Rebuild();
            Controls.Add(dgvView);
            Controls.Add(txtFilter);
        }

        public void BeginInit() { }
        public void EndInit() { }

        public GridEXTable RootTable { get; set; }
        public BoundMode BoundMode { get; set; }
        public GridEXBuiltInTexts BuiltInTexts { get { return cBuiltInTexts; } }

        public InheritableBoolean AllowEdit
        {
            get { return dgvView.ReadOnly ? InheritableBoolean.False : InheritableBoolean.True; }
            set { dgvView.ReadOnly = value != InheritableBoolean.True; }
        }

        public object DataSource
        {
            get { return oDataSource; }
            set
            {
                oDataSource = value;
                foreach (GridEXColumn cColumn in RootTable.Columns)
                {
                    if (!aDefaults.ContainsKey(cColumn.Key)) aDefaults[cColumn.Key] = Tuple.Create(cColumn.Visible, cColumn.Width);
                }
                ApplySavedSettings();
                Rebuild();
            }
        }

        public View View
        {
            get { return enView; }
            set { enView = value; Rebuild(); }
        }

        /// <summary>Manual shows the filter row: a text that the rows' shown values must contain.</summary>
        public FilterMode FilterMode
        {
            get { return enFilterMode; }
            set { enFilterMode = value; txtFilter.Visible = value == FilterMode.Manual; if (value == FilterMode.None) txtFilter.Text = ""; Rebuild(); }
        }

        public CardViewGridlines CardViewGridlines
        {
            get { return enCardViewGridlines; }
            set { enCardViewGridlines = value; Rebuild(); }
        }

        public void CollapseCards() { bCardsCollapsed = true; Rebuild(); }
        public void ExpandCards() { bCardsCollapsed = false; Rebuild(); }

        public IEnumerable<GridEXColumn> VisibleColumns { get { return RootTable.Columns.Where(c => c.Visible); } }

        /// <summary>The rows shown: those of the data source that pass the filter.</summary>
        public DataRow[] ShownRows
        {
            get
            {
                DataTable dtTable = oDataSource as DataTable;
                if (dtTable == null) return new DataRow[0];
                string sFilter = txtFilter.Text.Trim();
                return dtTable.Rows.Cast<DataRow>().Where(r => sFilter.Length == 0 || VisibleColumns.Any(c => dtTable.Columns.Contains(c.DataMember) && !(r[c.DataMember] is byte[]) && Convert.ToString(r[c.DataMember]).IndexOf(sFilter, StringComparison.OrdinalIgnoreCase) >= 0)).ToArray();
            }
        }

        private static Image ImageOf(byte[] byImage)
        {
            try
            {
                return byImage == null ? null : Image.FromStream(new MemoryStream(byImage));
            }
            catch (ArgumentException)
            {
                return null;
            }
        }

        /// <summary>A value as the grid and the printout show it.</summary>
        public static string ShownText(object oValue)
        {
            byte[] byImage = oValue as byte[];
            return byImage != null ? "[image, " + byImage.Length + " bytes]" : Convert.ToString(oValue);
        }

        public void Rebuild()
        {
            DataTable dtTable = oDataSource as DataTable;
            dgvView.DataSource = null;
            dgvView.Columns.Clear();
            if (dtTable != null && enView == View.TableView)
            {
                DataTable dtShown = dtTable.Clone();
                foreach (DataRow drRow in ShownRows) dtShown.ImportRow(drRow);
                foreach (GridEXColumn cColumn in VisibleColumns.Where(c => dtTable.Columns.Contains(c.DataMember)))
                {
                    DataGridViewColumn dgvColumn = cColumn.ColumnType == ColumnType.Image ? (DataGridViewColumn)new DataGridViewImageColumn() : new DataGridViewTextBoxColumn();
                    dgvColumn.Name = cColumn.Key;
                    dgvColumn.DataPropertyName = cColumn.DataMember;
                    dgvColumn.HeaderText = cColumn.Caption;
                    dgvColumn.Width = cColumn.Width;
                    dgvView.Columns.Add(dgvColumn);
                }
                dgvView.CellBorderStyle = DataGridViewCellBorderStyle.Single;
                dgvView.DataSource = dtShown;
            }
            else if (dtTable != null)
            {
                // A card a record: each shown column's caption and value, or only the first when
                // the cards are collapsed.
                DataTable dtCards = new DataTable();
                dtCards.Columns.Add("Field");
                dtCards.Columns.Add("Value");
                GridEXColumn[] aColumns = VisibleColumns.Where(c => dtTable.Columns.Contains(c.DataMember)).ToArray();
                foreach (DataRow drRow in ShownRows)
                {
                    foreach (GridEXColumn cColumn in aColumns.Take(bCardsCollapsed ? 1 : aColumns.Length))
                    {
                        dtCards.Rows.Add(cColumn.Caption, ShownText(drRow[cColumn.DataMember]));
                    }
                    dtCards.Rows.Add("", "");
                }
                dgvView.Columns.Add(new DataGridViewTextBoxColumn { DataPropertyName = "Field", HeaderText = "", Width = 150 });
                dgvView.Columns.Add(new DataGridViewTextBoxColumn { DataPropertyName = "Value", HeaderText = "", AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill });
                dgvView.CellBorderStyle = enCardViewGridlines == CardViewGridlines.Both ? DataGridViewCellBorderStyle.Single : DataGridViewCellBorderStyle.None;
                dgvView.DataSource = dtCards;
            }
            ColumnsChanged(this, EventArgs.Empty);
        }

        /// <summary>The layout is kept per grid in the user's application data.</summary>
        private string SettingsFile
        {
            get { return Path.Combine(Application.LocalUserAppDataPath, "GridEX." + Name + ".layout.xml"); }
        }

        /// <summary>Keeps the shown columns, their widths, the view and the filter mode.</summary>
        public void SaveComponentSettings()
        {
            foreach (DataGridViewColumn dgvColumn in dgvView.Columns)
            {
                GridEXColumn cColumn = RootTable.Columns[dgvColumn.Name];
                if (cColumn != null) cColumn.Width = dgvColumn.Width;
            }
            new XElement("GridEX", new XAttribute("View", enView), new XAttribute("FilterMode", enFilterMode),
                RootTable.Columns.Select(c => new XElement("Column", new XAttribute("Key", c.Key), new XAttribute("Visible", c.Visible), new XAttribute("Width", c.Width)))).Save(SettingsFile);
        }

        /// <summary>Forgets the kept layout: the columns as the program defines them, the table view.</summary>
        public void ResetComponentSettings()
        {
            File.Delete(SettingsFile);
            foreach (GridEXColumn cColumn in RootTable.Columns)
            {
                Tuple<bool, int> aDefault;
                if (aDefaults.TryGetValue(cColumn.Key, out aDefault))
                {
                    cColumn.Visible = aDefault.Item1;
                    cColumn.Width = aDefault.Item2;
                }
            }
            enView = View.TableView;
            FilterMode = FilterMode.None;
        }

        private void ApplySavedSettings()
        {
            if (!File.Exists(SettingsFile)) return;
            XElement xSettings = XElement.Load(SettingsFile);
            enView = (View)Enum.Parse(typeof(View), (string)xSettings.Attribute("View"));
            enFilterMode = (FilterMode)Enum.Parse(typeof(FilterMode), (string)xSettings.Attribute("FilterMode"));
            txtFilter.Visible = enFilterMode == FilterMode.Manual;
            foreach (XElement xColumn in xSettings.Elements("Column"))
            {
                GridEXColumn cColumn = RootTable.Columns[(string)xColumn.Attribute("Key")];
                if (cColumn == null) continue;
                cColumn.Visible = (bool)xColumn.Attribute("Visible");
                cColumn.Width = (int)xColumn.Attribute("Width");
            }
        }
    }

    /// <summary>Lists the columns that may be chosen; a checked column is shown.</summary>
    public class GridEXFieldChooserControl : UserControl
    {
        private readonly CheckedListBox lstFields = new CheckedListBox();
        private GridEX cGridEX;
        private bool bFilling;

        public GridEXFieldChooserControl()
        {
            lstFields.Dock = DockStyle.Fill;
            lstFields.CheckOnClick = true;
            lstFields.ItemCheck += (s, e) =>
            {
                if (bFilling) return;
                GridEXColumn cColumn = cGridEX.RootTable.Columns.Where(c => c.ShowInFieldChooser).ElementAt(e.Index);
                cColumn.Visible = e.NewValue == CheckState.Checked;
                BeginInvoke(new MethodInvoker(cGridEX.Rebuild));
            };
            Controls.Add(lstFields);
        }

        public GridEX GridEX
        {
            get { return cGridEX; }
            set { cGridEX = value; cGridEX.ColumnsChanged += (s, e) => Fill(); Fill(); }
        }

        private void Fill()
        {
            bFilling = true;
            lstFields.Items.Clear();
            foreach (GridEXColumn cColumn in cGridEX.RootTable.Columns.Where(c => c.ShowInFieldChooser))
            {
                lstFields.Items.Add(cColumn.Caption, cColumn.Visible);
            }
            // Mono draws the last item added without its check mark until the list is drawn again.
            lstFields.Invalidate();
            bFilling = false;
        }
    }

    /// <summary>Prints the grid's shown rows and columns as a table, page after page.</summary>
    public class GridEXPrintDocument : PrintDocument
    {
        private int nNextRow;

        public GridEX GridEX { get; set; }

        protected override void OnBeginPrint(PrintEventArgs e)
        {
            nNextRow = 0;
            base.OnBeginPrint(e);
        }

        protected override void OnPrintPage(PrintPageEventArgs e)
        {
            GridEXColumn[] aColumns = GridEX.VisibleColumns.ToArray();
            DataRow[] aRows = GridEX.ShownRows;
            Font fntText = GridEX.Font;
            float fLine = fntText.GetHeight(e.Graphics) + 4;
            float fColumn = aColumns.Length > 0 ? e.MarginBounds.Width / (float)aColumns.Length : e.MarginBounds.Width;
            float fTop = e.MarginBounds.Top;
            for (int i = 0; i < aColumns.Length; i++)
            {
                e.Graphics.DrawString(aColumns[i].Caption, new Font(fntText, FontStyle.Bold), Brushes.Black, new RectangleF(e.MarginBounds.Left + i * fColumn, fTop, fColumn, fLine));
            }
            fTop += fLine;
            while (nNextRow < aRows.Length && fTop + fLine <= e.MarginBounds.Bottom)
            {
                DataRow drRow = aRows[nNextRow++];
                for (int i = 0; i < aColumns.Length; i++)
                {
                    object oValue = drRow.Table.Columns.Contains(aColumns[i].DataMember) ? drRow[aColumns[i].DataMember] : null;
                    e.Graphics.DrawString(Janus.Windows.GridEX.GridEX.ShownText(oValue), fntText, Brushes.Black, new RectangleF(e.MarginBounds.Left + i * fColumn, fTop, fColumn, fLine));
                }
                fTop += fLine;
            }
            e.HasMorePages = nNextRow < aRows.Length;
            base.OnPrintPage(e);
        }
    }
}
