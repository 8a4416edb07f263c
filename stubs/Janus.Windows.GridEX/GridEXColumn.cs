// Stand-in for the commercial grid Janus.Windows.GridEX (see GridEX.cs): the column definitions
// and the settings types the quick data view uses.
using System;
using System.Collections.Generic;

namespace Janus.Windows.GridEX
{
    public enum ColumnType { Text, Image }
    public enum EditType { Static, TextBox }
    public enum InheritableBoolean { Default, True, False }
    public enum FilterEditType { Combo, TextBox }
    public enum BoundMode { Unbound, Bound }
    public enum View { TableView, CardView }
    public enum FilterMode { None, Manual }
    public enum CardViewGridlines { None, Both }
    public enum GridEXBuiltInText { GroupByBoxInfo }

    /// <summary>A column of the grid: the field it shows, its caption and its look.</summary>
    public class GridEXColumn
    {
        public GridEXColumn(string dataMember, ColumnType columnType, EditType editType)
        {
            DataMember = dataMember;
            ColumnType = columnType;
            EditType = editType;
            Key = dataMember;
            Caption = dataMember;
            Width = 100;
            Visible = true;
        }

        public string DataMember { get; private set; }
        public ColumnType ColumnType { get; private set; }
        public EditType EditType { get; private set; }
        public string Caption { get; set; }
        public object Tag { get; set; }
        public string Key { get; set; }
        public bool ShowInFieldChooser { get; set; }
        public InheritableBoolean AllowRemove { get; set; }
        public FilterEditType FilterEditType { get; set; }
        public int Width { get; set; }
        public string InputMask { get; set; }
        public bool Visible { get; set; }
    }

    public class GridEXColumnCollection : List<GridEXColumn>
    {
        public GridEXColumn this[string key]
        {
            get { return Find(c => c.Key == key); }
        }
    }

    public class GridEXTable
    {
        private readonly GridEXColumnCollection aColumns = new GridEXColumnCollection();

        public GridEXColumnCollection Columns { get { return aColumns; } }
    }

    /// <summary>The grid's own texts, by kind.</summary>
    public class GridEXBuiltInTexts
    {
        private readonly Dictionary<GridEXBuiltInText, string> aTexts = new Dictionary<GridEXBuiltInText, string>();

        public string this[GridEXBuiltInText enText]
        {
            get { string sText; return aTexts.TryGetValue(enText, out sText) ? sText : ""; }
            set { aTexts[enText] = value; }
        }
    }
}
