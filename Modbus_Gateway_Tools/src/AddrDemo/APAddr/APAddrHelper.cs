/*
 * Lays out a fixed address range as rows of cells for a WPF DataGrid, and marks each address as
 * blank, normal, in conflict or selected, based on the checked ports in PIn. Each public
 * Gen...AddrBoxDataList method gets a range, splits it into rows of BoxAddrColCount cells and asks
 * a per-address type method about each cell. The SB and RB paths match step for step and differ
 * only in which start and length pair of a port they read. InitAddrBoxColsAndRowHeaders prepares
 * the grid itself: one template column per column index, built from a XAML resource, plus a
 * LoadingRow handler that labels each row. The column templates read a row's cells by the same
 * integer keys the generators write, so both must use the same BoxAddrColCount.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

using System.Windows.Controls;
using System.Windows;
using System.IO;
using System.Windows.Markup;
using System.Runtime.CompilerServices;

namespace AddrDemo.APAddr
{
    /// <summary>
    /// Builds the rows and columns of the address grid from PIn; BoxAddrColCount must be non-zero,
    /// as it is used as a divisor.
    /// </summary>
    public class APAddrHelper
    {
        /// <summary>
        /// Every method reads this object afresh and never copies it, so it must be non-null before
        /// any call, and a property changed between calls shows up in the next generated list.
        /// </summary>
        public APAddrHelper_PIn PIn { get; set; }

        /// <summary>
        /// Static and shared by all helper instances. It remembers the LoadingRow handler attached
        /// to each grid so a later call can detach it. The weak keys let a discarded grid be
        /// collected even though the table still holds an entry for it.
        /// </summary>
        private static readonly ConditionalWeakTable<DataGrid, EventHandler<DataGridRowEventArgs>> LoadingRowHandlers = new ConditionalWeakTable<DataGrid, EventHandler<DataGridRowEventArgs>>();

        /// <summary>
        /// Returns the shared static list itself, so a change made through this reference also
        /// changes every cell's AddrTypeEx lookup.
        /// </summary>
        public List<APAddrTypeEx> GetAPAddrTypeExList()
        {
            return APAddrTypeEx.AddrTypeExList;
        }

        /// <summary>
        /// The range is computed here only to decide whether to build anything. The sub method
        /// computes it again and uses it for the actual layout.
        /// </summary>
        public List<APAddrBoxRow> GenSBAddrBoxDataList()
        {
            List<APAddrBoxRow> r = new List<APAddrBoxRow>();

            var x = this.GetSBBoxAddrRange();//a(2000~6999)

            int nAddrStartMin = x.Item1;
            int nAddrStartMax = x.Item2;

            // A (0, 0) range means nothing to draw, which only happens in auto mode with no
            // checked port.
            if (nAddrStartMin != 0 || nAddrStartMax != 0)
            {
                r = this.GenSBAddrBoxDataList_Sub();
            }

            return r;
        }

        /// <summary>
        /// Follows the same rules as the SB version but uses the RB range and the RB type
        /// classification.
        /// </summary>
        public List<APAddrBoxRow> GenRBAddrBoxDataList()
        {
            List<APAddrBoxRow> r = new List<APAddrBoxRow>();

            var x = this.GetRBBoxAddrRange();

            int nAddrStartMin = x.Item1;
            int nAddrStartMax = x.Item2;

            if (nAddrStartMin != 0 || nAddrStartMax != 0)
            {
                r = this.GenRBAddrBoxDataList_Sub();
            }

            return r;
        }

        /// <summary>
        /// Addresses are laid out row by row: the cell at row k, column c holds min + k *
        /// BoxAddrColCount + c. With min 2000 and 16 columns, row 1, column 0 is 2016.
        /// </summary>
        private List<APAddrBoxRow> GenSBAddrBoxDataList_Sub()
        {
            List<APAddrBoxRow> r = new List<APAddrBoxRow>();

            var x = this.GetSBBoxAddrRange();//a(2000~6999)

            int nAddrStartMin = x.Item1;
            int nAddrStartMax = x.Item2;

            // Rows are rounded up: 5000 addresses over 16 columns give 312 full rows plus 1, so
            // the last row holds addresses past the range end.
            int nRowCount = (nAddrStartMax - nAddrStartMin + 1) / this.PIn.BoxAddrColCount;
            nRowCount = nRowCount + (((nAddrStartMax - nAddrStartMin + 1) % this.PIn.BoxAddrColCount) > 0 ? 1 : 0);

            // With 313 rows of 16, the last row starts at 2000 + 312 * 16 = 6992 and runs to 7007.
            // Addresses 7000 to 7007 are therefore classified like any other address, normally as
            // Blank.
            int nAddrValue = nAddrStartMin;
            for (int nRowIndex = 0; nRowIndex < nRowCount; nRowIndex++)
            {
                APAddrBoxRow oRow = new APAddrBoxRow();

                for (int nColIndex = 0; nColIndex < this.PIn.BoxAddrColCount; nColIndex++)
                {
                    // The column index is the dictionary key the column template looks up.
                    oRow.Add(nColIndex, new APAddrBoxCell()
                    {
                        AddrValue = nAddrValue,
                        AddrType = this.GetSBAddrType(nAddrValue),
                    });

                    nAddrValue++;
                }

                r.Add(oRow);
            }

            return r;
        }

        /// <summary>
        /// Produces the same row-major layout as the SB version, but each cell's type comes from
        /// the RB ranges.
        /// </summary>
        private List<APAddrBoxRow> GenRBAddrBoxDataList_Sub()
        {
            List<APAddrBoxRow> r = new List<APAddrBoxRow>();

            var x = this.GetRBBoxAddrRange();

            int nAddrStartMin = x.Item1;
            int nAddrStartMax = x.Item2;

            int nRowCount = (nAddrStartMax - nAddrStartMin + 1) / this.PIn.BoxAddrColCount;
            nRowCount = nRowCount + (((nAddrStartMax - nAddrStartMin + 1) % this.PIn.BoxAddrColCount) > 0 ? 1 : 0);

            int nAddrValue = nAddrStartMin;
            for (int nRowIndex = 0; nRowIndex < nRowCount; nRowIndex++)
            {
                APAddrBoxRow oRow = new APAddrBoxRow();

                for (int nColIndex = 0; nColIndex < this.PIn.BoxAddrColCount; nColIndex++)
                {
                    oRow.Add(nColIndex, new APAddrBoxCell()
                    {
                        AddrValue = nAddrValue,
                        AddrType = this.GetRBAddrType(nAddrValue),
                    });

                    nAddrValue++;
                }

                r.Add(oRow);
            }

            return r;
        }

        /// <summary>
        /// Can be called again to re-initialise the same grid. It replaces both the columns and the
        /// row-header handler, so the display base in effect at this call is the one used
        /// afterwards.
        /// </summary>
        public void InitAddrBoxColsAndRowHeaders(DataGrid Dgr)
        {
            var CovR = new APAddrValue2TextConverter()
            {
                ConvertBase = this.PIn.AddrValueDisplayBase,
                Padding2Length = 4,
            };

            // The lambda captures CovR, whose base was copied from PIn at this call. A later
            // change to AddrValueDisplayBase only affects headers after this method runs again. It
            // expects every row's DataContext to be an APAddrBoxRow with a key 0.
            EventHandler<DataGridRowEventArgs> LoadingRow = (s1, e1) =>
            {
                APAddrBoxRow oAddrRow = e1.Row.DataContext as APAddrBoxRow;
                // The row header is the address of the row's first cell, padded to 4 digits in the
                // display base.
                string t = (CovR.Convert(oAddrRow[0].AddrValue, null, null, null) as string ?? "");
                e1.Row.Header = new TextBlock() { ToolTip = t, Text = t };
            };

            EventHandler<DataGridRowEventArgs> OldLoadingRow;
            // The previous handler is detached first, so rows don't get labelled twice. It is also
            // removed from the table first because ConditionalWeakTable.Add throws when the key is
            // already present.
            if (LoadingRowHandlers.TryGetValue(Dgr, out OldLoadingRow))
            {
                Dgr.LoadingRow -= OldLoadingRow;
                LoadingRowHandlers.Remove(Dgr);
            }
            Dgr.LoadingRow += LoadingRow;
            LoadingRowHandlers.Add(Dgr, LoadingRow);

            // Column headers show the column index, not an address, so they use the shorter
            // padding.
            var CovC = new APAddrValue2TextConverter()
            {
                ConvertBase = this.PIn.AddrValueDisplayBase,
                Padding2Length = 2,
            };

            // Cleared first so repeated calls do not stack duplicate columns.
            Dgr.Columns.Clear();
            // Columns are added in index order 0 to BoxAddrColCount - 1, matching the keys the
            // generators store in each row.
            for (int i = 0; i < this.PIn.BoxAddrColCount; i++)
            {
                string sHeader = (CovC.Convert(i, null, null, null) as string ?? "");

                Dgr.Columns.Add(new DataGridTemplateColumn()
                {
                    Header = new TextBlock() { Text = sHeader, ToolTip = sHeader },
                    Width = new DataGridLength(1, DataGridLengthUnitType.Star),
                    CellTemplate = this.GenTplCol(i),
                });
            }

        }

        /// <summary>
        /// Returns an inclusive (first, last) address pair. Auto mode looks only at the top-level
        /// ports in AddrPortExList, not at their children.
        /// </summary>
        private Tuple<int, int> GetSBBoxAddrRange()
        {
            Tuple<int, int> r = new Tuple<int, int>(0, 0);

            // Every branch that sets a range sets the same fixed area; only auto mode with no
            // checked port returns (0, 0).
            if (this.PIn.AutoGenBoxAddr)
            {
                if (this.PIn.AddrPortExList != null)
                {
                    var Ports = this.PIn.AddrPortExList.Where(x => (x.IsChecked));

                    // FirstOrDefault only tests whether any top-level port is checked.
                    var oMaxRange = Ports.FirstOrDefault();

                    if (oMaxRange != null)
                    {
                        int MinAddrStart = Ports.Select(x => new { P = x, Val = x.SBAStart }).Min(c => c.Val);
                        int MaxAddrEnd = Ports.Where(x => x.IsChecked).Select(x => new { P = x, Val = (x.SBAStart + x.SBALength) }).Max(c => c.Val);

                        r = new Tuple<int, int>(0x7D0, 0x1B57);
                    }

                }
            }
            else
            {
                int MinAddrStart = this.PIn.BoxAddrStart;
                int MinAddrReadLen = this.PIn.BoxAddrStart;
                int MaxAddrEnd = this.PIn.BoxAddrStart + this.PIn.BoxSALength - 1;
                r = new Tuple<int, int>(0x7D0, 0x1B57);//从2000到6999,写死的映射区
            }

            return r;
        }

        /// <summary>
        /// Runs two passes: first it classifies the address from the checked child ranges, then it
        /// lets the selected port override that result. If AddrPortExList is null and no selection
        /// covers the address, the result stays Unknown.
        /// </summary>
        private APAddrType GetSBAddrType(int AddrValue)
        {
            APAddrType r = APAddrType.Unknown;

            try
            {
                #region ====默认展示状态====

                if (this.PIn.AddrPortExList != null)
                {
                    int ConflictCount = 0;
                    // Only checked children are counted, never top-level ports, and zero-length
                    // ranges never match.
                    foreach (var item in this.PIn.AddrPortExList)
                    {
                        foreach (var pratt in item.Children)
                        {
                            if (pratt.IsChecked)
                            {
                                int nSrcAddrStart = pratt.SBAStart;
                                int nSrcAddrEnd = pratt.SBAStart + pratt.SBALength - 1;//注意这个-1

                                // Example: child A with start 2000 and length 10 covers 2000 to
                                // 2009, and child B with start 2005 and length 10 covers 2005 to
                                // 2014. Address 2007 then counts 2 and becomes Confilict, 2003 and
                                // 2012 count 1 and become Normal, and 2015 counts 0 and becomes
                                // Blank.
                                if (AddrValue >= nSrcAddrStart && AddrValue <= nSrcAddrEnd && pratt.SBALength > 0)
                                {
                                    ConflictCount++;
                                }
                            }
                        }
                    }

                    // Two or more ranges covering one address, including two children of the same
                    // port, count as a conflict.
                    if (ConflictCount >= 2)
                    {
                        r = APAddrType.Confilict;//冲突了
                    }
                    else if (ConflictCount <= 0)
                    {
                        r = APAddrType.Blank;//它是空白地址
                    }
                    else
                    {
                        r = APAddrType.Normal;//正常
                    }
                }

                #endregion ====/默认展示状态====

                #region ====鼠标点选状态====

                // Selection wins over the default state, so a selected address shows as selected
                // even when it conflicts.
                if (this.PIn.SelectedAddrPortEx != null)
                {
                    // The selected port is judged only by its own IsChecked flag and its own SB
                    // range; it doesn't have to appear in AddrPortExList.
                    if (this.PIn.SelectedAddrPortEx.IsChecked)
                    {
                        var oData = this.PIn.SelectedAddrPortEx;
                        int nAddrStart = oData.SBAStart;
                        int nAddrEnd = oData.SBAStart + oData.SBALength - 1;//注意这个-1

                        if (AddrValue >= nAddrStart && AddrValue <= nAddrEnd && oData.SBALength > 0)
                        {
                            r = APAddrType.Selected;//选定地址
                        }
                    }
                }

                #endregion ====/鼠标点选状态====
            }
            catch (SystemException ex)
            {
            }
            // A SystemException thrown above, such as a NullReferenceException from a null
            // Children list, ends up here. The method then returns whatever r held when the
            // exception was raised.
            return r;
        }

        private Tuple<int, int> GetRBBoxAddrRange()
        {
            Tuple<int, int> r = new Tuple<int, int>(0, 0);

            if (this.PIn.AutoGenBoxAddr)
            {
                if (this.PIn.AddrPortExList != null)
                {
                    var Ports = this.PIn.AddrPortExList.Where(x => (x.IsChecked));

                    var oMaxRange = Ports.FirstOrDefault();

                    if (oMaxRange != null)
                    {
                        int MinAddrStart = Ports.Select(x => new { P = x, Val = x.RBAStart }).Min(c => c.Val);
                        int MaxAddrEnd = Ports.Where(x => x.IsChecked).Select(x => new { P = x, Val = (x.RBAStart + x.RBALength) }).Max(c => c.Val);

                        r = new Tuple<int, int>(0x7D0, 0x1B57);
                    }
                }
            }
            else
            {
                int MinAddrStart = this.PIn.BoxAddrStart;
                int MinAddrReadLen = this.PIn.BoxAddrStart;
                int MaxAddrEnd = this.PIn.BoxAddrStart + this.PIn.BoxSALength - 1;
                r = new Tuple<int, int>(0x7D0, 0x1B57);
            }

            return r;
        }

        /// <summary>
        /// Follows the same two passes as GetSBAddrType but reads the RB fields. It has no
        /// try/catch, so an exception from a null Children list reaches the caller.
        /// </summary>
        private APAddrType GetRBAddrType(int AddrValue)
        {
            APAddrType r = APAddrType.Unknown;

            #region ====默认展示状态====

            if (this.PIn.AddrPortExList != null)
            {
                // Take(2) stops after the second match, since only "none, one, or more" matters.
                int ConflictCount = (from SrcPort in this.PIn.AddrPortExList
                                     from pratt in SrcPort.Children
                                     where pratt.IsChecked && pratt.RBALength > 0
                                     let nSrcAddrStart = pratt.RBAStart
                                     let nSrcAddrEnd = pratt.RBAStart + pratt.RBALength - 1//注意这个-1
                                     where AddrValue >= nSrcAddrStart && AddrValue <= nSrcAddrEnd && pratt.RBALength > 0
                                     select SrcPort
                                      ).Take(2).Count();

                // The query yields one element per matching child, even though it selects the
                // parent. Two overlapping children of the same port therefore also count 2, as in
                // the SB version.
                if (ConflictCount >= 2)
                {
                    r = APAddrType.Confilict;//冲突了
                }
                else if (ConflictCount <= 0)
                {
                    r = APAddrType.Blank;//它是空白地址
                }
                else
                {
                    r = APAddrType.Normal;
                }
            }

            #endregion ====/默认展示状态====

            #region ====鼠标点选状态====

            // Selection overrides the default state here too, using the selected port's RB range.
            if (this.PIn.SelectedAddrPortEx != null)
            {
                if (this.PIn.SelectedAddrPortEx.IsChecked)
                {
                    var oData = this.PIn.SelectedAddrPortEx;
                    int nAddrStart = oData.RBAStart;
                    int nAddrEnd = oData.RBAStart + oData.RBALength - 1;//注意这个-1

                    if (AddrValue >= nAddrStart && AddrValue <= nAddrEnd && oData.RBALength > 0)
                    {
                        r = APAddrType.Selected;//选定地址
                    }
                }
            }

            #endregion ====/鼠标点选状态====

            return r;
        }

        /// <summary>
        /// Output matches APAddrValue2TextConverter with padding 2; the base must be 2, 8, 10 or 16
        /// or Convert.ToString throws.
        /// </summary>
        private string GenAddrBoxColHeaderText(int Value)
        {
            // Convert.ToString writes hex digits in lowercase; ToUpper turns them to uppercase. In
            // base 16, value 10 becomes "a", then "A", then is padded to "0A".
            string r = Convert.ToString(Value, this.PIn.AddrValueDisplayBase).Trim().ToUpper();
            while (r.Length < 2)
            {
                r = "0" + r;
            }
            return r;
        }

        /// <summary>
        /// Uses the same conversion as the column header but pads to 4 characters. In base 16, 2000
        /// becomes "7d0" and then "07D0"; in base 10 it stays "2000".
        /// </summary>
        private string GenAddrBoxRowHeaderText(int Value)
        {
            string r = Convert.ToString(Value, this.PIn.AddrValueDisplayBase).Trim().ToUpper();
            while (r.Length < 4)
            {
                r = "0" + r;
            }
            return r;
        }

        private DataTemplate GenTplCol(int ColIndex)
        {
            // The resource text must be XAML whose root is a DataTemplate. Otherwise the "as" cast
            // below returns null, or XamlReader.Load throws on text that isn't valid XAML.
            string sTpl = Modbus_Gateway_Tools.Properties.Resources.APAddrTplCol;
            // Each column gets its own copy of the resource template with its index substituted
            // for ~ColIndex~.
            sTpl = sTpl.Replace("~ColIndex~", ColIndex + "");

            MemoryStream ms = new MemoryStream(Encoding.UTF8.GetBytes(sTpl));
            // XamlReader.Load parses the stream into live objects, so every call builds a new,
            // independent template for its column.
            var r = XamlReader.Load(ms) as DataTemplate;
            ms.Dispose();
            return r;
        }

    }

    /// <summary>
    /// A plain settings holder with no change notification. The grid only reflects new values after
    /// the Gen... methods and InitAddrBoxColsAndRowHeaders are called again.
    /// </summary>
    public class APAddrHelper_PIn
    {
        /// <summary>
        /// Defaults: 16 columns, decimal display, manual range, no ports, nothing selected.
        /// </summary>
        public APAddrHelper_PIn()
        {
            this.BoxAddrStart = 0;
            this.BoxSALength = 1024;
            this.BoxAddrColCount = 16;
            this.AutoGenBoxAddr = false;
            // The list starts empty rather than null, so the type methods take the counting branch
            // and report Blank for every address until ports are added. In auto mode the empty
            // list gives a (0, 0) range and an empty row list.
            this.AddrPortExList = new List<APAddrPort>();
            this.SelectedAddrPortEx = null;
            this.AddrValueDisplayBase = 10;
        }

        public int BoxAddrStart { get; set; }
        public int BoxSALength { get; set; }
        public int BoxAddrColCount { get; set; }
        public bool AutoGenBoxAddr { get; set; }
        public List<APAddrPort> AddrPortExList { get; set; }
        public APAddrPort SelectedAddrPortEx { get; set; }
        /// <summary>
        /// Must be 2, 8, 10 or 16, the bases Convert.ToString accepts.
        /// </summary>
        public int AddrValueDisplayBase { get; set; }
    }

    /// <summary>
    /// Keys are column indexes from 0 to BoxAddrColCount - 1.
    /// </summary>
    public class APAddrBoxRow:Dictionary<int, APAddrBoxCell>
    {
    }

    /// <summary>
    /// One grid cell. The generators fill in AddrValue and AddrType once, when they build the rows.
    /// </summary>
    public class APAddrBoxCell
    {
        public int AddrValue { get; set; }
        public APAddrType AddrType { get; set; }
        public APAddrTypeEx AddrTypeEx
        {
            get
            {
                // Looked up on every read; null if AddrType has no entry in the list.
                return APAddrTypeEx.AddrTypeExList.Where(x => x.TypeValue == this.AddrType).FirstOrDefault();
            }
        }
    }
}
