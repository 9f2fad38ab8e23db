/*
 * Builds a printable parameter report from a Word template and shows it in a print preview.
 * GetModbusPrintDatas fills the shared _MdPrintTable first. Its identification strings and ten
 * lists then flow into the template: one list of name/value pairs, and nine of read mode, function
 * code, data format and address entries. Every label comes from App.Source.LangText. A single
 * DocumentBuilder is moved around the document: for each list it reads header cell widths from a
 * template table found by position, then jumps to a bookmark and writes a new bordered table row
 * by row. Sections must run in template order, because each header's table index counts the data
 * tables inserted before it. After a print dialog picks the printer, the filled document is
 * wrapped for printing and shown modally, and any SystemException along the way goes to
 * WriteExceptionLog.
 */
using System;
using System.Drawing;
using System.Xml.XPath;
using System.Collections.Generic;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using System.Windows;
using System.Windows.Forms;
using System.Printing;
using System.Data;
using System.Windows.Media;

using LogToFile;

using Aspose.Words;
using Aspose.Words.Tables;
using Aspose.Words.Rendering;
using Modbus_Gateway_Tools.Utils;
using Modbus_Gateway_Tools.Models;

using _Color = System.Drawing.Color;

namespace Modbus_Gateway_Tools
{
    /// <summary>
    /// MainWindow.xaml 的交互逻辑
    /// </summary>
    public partial class MainWindow : Window
    {
        /// <summary>
        /// Fills Templates\FF.docx with identification fields, a public parameter table and nine
        /// register tables. It then asks for print confirmation and opens a print preview. In the
        /// template, each section is a header table followed by a bookmark where the data rows go,
        /// and tables are counted from 0 in document order.
        /// </summary>
        private void PrintModbusToFFH1Datas()
        {
            // The try spans the whole method, both dialogs included. Only SystemException and
            // types derived from it are caught below; an exception of any other type goes on to
            // the caller.
            try
            {
                // Must run first. It fills _MdPrintTable, and every section below reads it.
                GetModbusPrintDatas();
                // BaseDirectory ends with a separator, so this resolves to the Templates folder
                // beside the executable, whatever the current directory is. The bookmark names and
                // table order used below must all exist in this file.
                Document doc = new Document(AppDomain.CurrentDomain.BaseDirectory + "Templates\\FF.docx");
                // This one builder serves every section. Each section moves it with MoveToCell and
                // MoveToBookmark, so its cursor position and the formatting last set on it carry
                // over from one section to the next.
                DocumentBuilder builder = new DocumentBuilder(doc);
                // Reused for every label lookup. It is reassigned just before each null check, so
                // a null from one missing bookmark never affects the next check.
                Bookmark bookmark = null;
                //标题
                bookmark = doc.Range.Bookmarks["Title"];
                // Label bookmarks are optional: if the template lacks one, that label is skipped.
                // The table bookmarks further down are read without such a check.
                if (bookmark != null)
                {
                    // Setting Bookmark.Text replaces the bookmark's contents with the localized
                    // string from LangText.
                    bookmark.Text = App.Source.LangText["P_Title"];
                }
                //X1
                bookmark = doc.Range.Bookmarks["MftIDTab"];
                // Each identification field is a pair of bookmarks: the one ending in Tab gets a
                // localized label, and the one without it gets the matching value from
                // _MdPrintTable. X1 pairs the manufacturer label with MfgID.
                if (bookmark != null)
                {
                    bookmark.Text = App.Source.LangText["Info_MftID"];
                }
                bookmark = doc.Range.Bookmarks["MftID"];
                if (bookmark != null)
                {
                    // The MftID bookmark takes the MfgID string exactly as GetModbusPrintDatas
                    // stored it; nothing is formatted or trimmed here.
                    bookmark.Text = _MdPrintTable.MfgID;
                }
                //X2
                bookmark = doc.Range.Bookmarks["DevIDTab"];
                if (bookmark != null)
                {
                    // X2 puts the Info_DevType label into the DevIDTab bookmark.
                    bookmark.Text = App.Source.LangText["Info_DevType"];
                }
                bookmark = doc.Range.Bookmarks["DevID"];
                if (bookmark != null)
                {
                    // The DevID bookmark takes DevTypeID from the print data, as is.
                    bookmark.Text = _MdPrintTable.DevTypeID;
                }
                //X3
                bookmark = doc.Range.Bookmarks["ProtocolTab"];
                if (bookmark != null)
                {
                    // X3 follows the same pattern: label key Info_ProType here, and ProtocolType
                    // into the Protocol bookmark below.
                    bookmark.Text = App.Source.LangText["Info_ProType"];
                }
                bookmark = doc.Range.Bookmarks["Protocol"];
                if (bookmark != null)
                {
                    bookmark.Text = _MdPrintTable.ProtocolType;
                }
                //公共参数表
                bookmark = doc.Range.Bookmarks["PublicTableTitle"];
                if (bookmark != null)
                {
                    // The three public-section labels are the section heading and the two column
                    // heads, name and value. They are filled whether or not the list below exists.
                    bookmark.Text = App.Source.LangText["P_PublicFormTitle"];
                }
                bookmark = doc.Range.Bookmarks["PublicTableName"];
                if (bookmark != null)
                {
                    bookmark.Text = App.Source.LangText["DG1_Name"];
                }
                bookmark = doc.Range.Bookmarks["PublicTableValue"];
                if (bookmark != null)
                {
                    bookmark.Text = App.Source.LangText["DG1_Value"];
                }

                // A null list still leaves the heading labels filled. No rows are added, and the
                // PublicTable bookmark keeps its template text. Only in this branch must the
                // template contain the bookmark and the header table read by MoveToCell.
                if (_MdPrintTable.PublicTableList != null)
                {
                    // String columns only serve as a grid; each value is written to Word by row
                    // and column position, not by column name.
                    DataTable publicTable = new DataTable();
                    // The two column names only serve as keys for the row fill below. They are
                    // never written to the document.
                    DataColumn colName = new DataColumn("名称", Type.GetType("System.String"));
                    DataColumn colvalue = new DataColumn("值", Type.GetType("System.String"));
                    // The count is read once. It drives both the DataTable fill and the number of
                    // Word rows, so the two always have the same length.
                    int itemsCount = _MdPrintTable.PublicTableList.Count;
                    // The order of adding sets the column indexes: name is 0 and value is 1. The
                    // write loop walks j in that order, and the header widths are read in the same
                    // order.
                    publicTable.Columns.Add(colName);
                    publicTable.Columns.Add(colvalue);
                    DataRow item = null;
                    // Copies each PublicTableInfo, in list order, into one DataRow. With an empty
                    // list the loop does not run, and the DataTable keeps its two columns but has
                    // no rows.
                    for (int i = 0; i < itemsCount; i++)
                    {
                        PublicTableInfo table = new PublicTableInfo();
                        table = _MdPrintTable.PublicTableList[i];
                        // NewRow returns a row with this table's columns but does not attach it.
                        // Rows.Add below makes it part of publicTable, so that Rows[i] in the
                        // write loop finds entry i.
                        item = publicTable.NewRow();
                        item["名称"] = table.Name;
                        item["值"] = table.Value;
                        publicTable.Rows.Add(item);
                    }

                    // Widths are in points as Aspose reports them, one entry per DataTable column.
                    // They are indexed by j in the row loop.
                    var cellWidths = new List<double>();
                    // Runs once per column, twice here. This gives cellWidths[0] for the name
                    // column and cellWidths[1] for the value column.
                    for (int i = 0; i < publicTable.Columns.Count; ++i)
                    {
                        // MoveToCell(table 0, row 0, cell i, offset 0) reads the width of each
                        // header cell, so the data columns line up with the printed header. The
                        // header row must have at least as many cells as publicTable has columns
                        // (2), or MoveToCell throws.
                        builder.MoveToCell(0, 0, i, 0);
                        // After MoveToCell, CellFormat describes the cell the builder now stands
                        // in, so this line reads that header cell's width and changes nothing.
                        double cellWidth = builder.CellFormat.Width;
                        cellWidths.Add(cellWidth);
                    }

                    // MoveToBookmark returns false instead of throwing when the bookmark is
                    // missing. The builder then stays in the header cell it last moved to, and the
                    // row loop writes there. The bookmark lookup below then returns null and
                    // throws.
                    builder.MoveToBookmark("PublicTable");
                    // Opens a new table at the bookmark position, separate from the template's
                    // header table. This is the extra table each later index counts.
                    builder.StartTable();
                    // One Word row per list entry, one cell per column. For example, 4 entries
                    // give 4 rows of 2 cells.
                    for (int i = 0; i < itemsCount; i++)
                    {
                        // j walks the columns left to right, so each row is written name first,
                        // then value. Rows follow list order, so the printed table keeps the order
                        // of PublicTableList.
                        for (int j = 0; j < publicTable.Columns.Count; j++)
                        {
                            // Formatting set after InsertCell applies to the cell just inserted
                            // and stays on the builder for the cells that follow.
                            builder.InsertCell();
                            // Borders are set on each data cell rather than taken from the
                            // template, so the inserted rows always print with single black lines.
                            builder.CellFormat.Borders.LineStyle = LineStyle.Single;
                            builder.CellFormat.Borders.Color = _Color.Black;
                            // Width is set again for every cell because builder formatting carries
                            // over. Without this, the first cell of each new row would keep the
                            // width of the previous row's last column.
                            builder.CellFormat.Width = cellWidths[j];
                            // Each entry gets its own cell in every column; no cell is merged with
                            // the one above it.
                            builder.CellFormat.VerticalMerge = CellMerge.None;
                            // Centred both vertically and horizontally. The paragraph alignment
                            // also stays on the builder for the text that follows.
                            builder.CellFormat.VerticalAlignment = CellVerticalAlignment.Center;
                            builder.ParagraphFormat.Alignment = ParagraphAlignment.Center;
                            // Every value goes through ToString, so each cell shows the text form
                            // of the stored entry.
                            builder.Write(publicTable.Rows[i][j].ToString());
                        }
                        // EndRow closes the cells just inserted as one row, and the next
                        // InsertCell begins a new row. Without it, every cell of the list would
                        // land in a single long row.
                        builder.EndRow();
                    }
                    // Clears the placeholder text the template holds at this bookmark once the
                    // rows are written. If the template has no such bookmark, the indexer yields
                    // null and this line throws a NullReferenceException, which the catch below
                    // logs.
                    doc.Range.Bookmarks["PublicTable"].Text = "";
                    // In this section EndTable comes after the placeholder is cleared and is
                    // followed by EndBookmark. Each register section below closes its table first
                    // and ends no bookmark.
                    builder.EndTable();
                    // Ends a bookmark named PublicTable at the builder's position after the table.
                    // Only this section does so.
                    builder.EndBookmark("PublicTable");
                }

                //AI参数设置表
                bookmark = doc.Range.Bookmarks["AITableTitle"];
                // Each register section repeats the public section's three steps: fill the heading
                // and five column labels, build a DataTable from its list, then read the header
                // widths and write rows at the section's bookmark.
                if (bookmark != null)
                {
                    bookmark.Text = App.Source.LangText["P_AIFormTitle"];
                }
                // All register sections share the same DG2_ column labels; only the title key and
                // the bookmark prefix differ per section.
                bookmark = doc.Range.Bookmarks["AIMode"];
                if (bookmark != null)
                {
                    // The five label bookmarks name the columns in the same left-to-right order as
                    // the data written below: mode, read function code, write function code, data
                    // format, address.
                    bookmark.Text = App.Source.LangText["DG2_ReadMode"];
                }
                bookmark = doc.Range.Bookmarks["AIReadCode"];
                if (bookmark != null)
                {
                    bookmark.Text = App.Source.LangText["DG2_ReadFunCode"];
                }
                bookmark = doc.Range.Bookmarks["AIWriteCode"];
                if (bookmark != null)
                {
                    bookmark.Text = App.Source.LangText["DG2_WriteFunCode"];
                }
                bookmark = doc.Range.Bookmarks["AIDataType"];
                if (bookmark != null)
                {
                    bookmark.Text = App.Source.LangText["DG2_DataFormat"];
                }
                bookmark = doc.Range.Bookmarks["AIAddr"];
                if (bookmark != null)
                {
                    bookmark.Text = App.Source.LangText["DG2_RegAddress"];
                }
                // Same rule as the public table: null skips the rows, and the AITable bookmark and
                // table 2 are needed only when the list exists.
                if (_MdPrintTable.AnalogInputParamTableList != null)
                {
                    // Column order here (mode, read code, write code, data format, address) is the
                    // left-to-right order of the Word cells. It must match the five header cells
                    // of table 2.
                    DataTable aiTable = new DataTable("AITable");
                    // Creating the columns here only gives them names and a string type. They join
                    // aiTable, in a fixed order, in the block that follows.
                    DataColumn colMode = new DataColumn("Mode", Type.GetType("System.String"));
                    DataColumn colReadCode = new DataColumn("ReadCode", Type.GetType("System.String"));
                    DataColumn colWriteCode = new DataColumn("WriteCode", Type.GetType("System.String"));
                    DataColumn colDataType = new DataColumn("DataType", Type.GetType("System.String"));
                    DataColumn colADDR = new DataColumn("ADDR", Type.GetType("System.String"));
                    // Taken once, so the DataTable fill and the Word row loop both run this many
                    // times. A count of 0 gives a DataTable with five columns and no rows.
                    int AIParamItemsCount = _MdPrintTable.AnalogInputParamTableList.Count;
                    aiTable.Columns.Add(colMode);
                    aiTable.Columns.Add(colReadCode);
                    aiTable.Columns.Add(colWriteCode);
                    aiTable.Columns.Add(colDataType);
                    aiTable.Columns.Add(colADDR);
                    // Reassigned to a fresh NewRow on each pass, so no value carries over from the
                    // previous entry.
                    DataRow dataRow = null;
                    for (int i = 0; i < AIParamItemsCount; i++)
                    {
                        ParameterTableInfo table = new ParameterTableInfo();
                        table = _MdPrintTable.AnalogInputParamTableList[i];
                        dataRow = aiTable.NewRow();
                        // Each ParameterTableInfo field fills one column: ReadMode into Mode,
                        // ReadFunCode into ReadCode, WriteFunCode into WriteCode, DataFormat into
                        // DataType and Address into ADDR.
                        dataRow["Mode"] = table.ReadMode;
                        dataRow["ReadCode"] = table.ReadFunCode;
                        dataRow["WriteCode"] = table.WriteFunCode;
                        dataRow["DataType"] = table.DataFormat;
                        dataRow["ADDR"] = table.Address;
                        aiTable.Rows.Add(dataRow);
                    }

                    // Read before MoveToBookmark. MoveToCell moves the builder, so the order of
                    // these two steps matters.
                    var cellWidths = new List<double>();
                    // Five columns mean five header cells are read, cellWidths[0] to
                    // cellWidths[4]. Each width is later applied to the data cell with the same
                    // index.
                    for (int i = 0; i < aiTable.Columns.Count; ++i)
                    {
                        // The analog-input header is table 2 because the public section has two
                        // tables: its template header (0) and the data table inserted after it
                        // (1). Each later section adds one more pair. This only holds if every
                        // earlier section really inserted its data table.
                        builder.MoveToCell(2, 0, i, 0);
                        double cellWidth = builder.CellFormat.Width;
                        cellWidths.Add(cellWidth);
                    }

                    // The builder leaves header table 2 here. The width list built above is the
                    // only thing that carries from that table into the new rows.
                    builder.MoveToBookmark("AITable");
                    // Begins the analog-input data table at the bookmark. It becomes table 3 in
                    // the count that the later sections rely on.
                    builder.StartTable();
                    // Five cells per row: 3 entries give 3 rows and 15 cells.
                    for (int i = 0; i < AIParamItemsCount; i++)
                    {
                        // For one entry, j runs from 0 to 4 and writes mode, read code, write
                        // code, data format and address into one row.
                        for (int j = 0; j < aiTable.Columns.Count; j++)
                        {
                            builder.InsertCell();
                            builder.CellFormat.Borders.LineStyle = LineStyle.Single;
                            builder.CellFormat.Borders.Color = _Color.Black;
                            builder.CellFormat.Width = cellWidths[j];
                            builder.CellFormat.VerticalMerge = CellMerge.None;
                            builder.CellFormat.VerticalAlignment = CellVerticalAlignment.Center;
                            builder.ParagraphFormat.Alignment = ParagraphAlignment.Center;
                            builder.Write(aiTable.Rows[i][j].ToString());
                        }
                        // Closes each five-cell row before the next list entry starts its own row.
                        builder.EndRow();
                    }
                    // Here the table is closed before the placeholder is cleared, which is the
                    // reverse of the public section. No EndBookmark follows.
                    builder.EndTable();
                    // Clears the template's placeholder text at the AITable bookmark after the
                    // rows are built. A missing bookmark throws here and the method goes to the
                    // catch without a preview.
                    doc.Range.Bookmarks["AITable"].Text = "";
                }

                
                //AO参数设置表
                bookmark = doc.Range.Bookmarks["AOTableTitle"];  
                if (bookmark != null)
                {
                    // The analog-output section differs from the analog-input one only in its
                    // title key, P_AOFormTitle, and the AO bookmark prefix. Its column labels
                    // reuse the same DG2_ keys.
                    bookmark.Text = App.Source.LangText["P_AOFormTitle"];
                }
                bookmark = doc.Range.Bookmarks["AOMode"];
                if (bookmark != null)
                {
                    bookmark.Text = App.Source.LangText["DG2_ReadMode"];
                }
                bookmark = doc.Range.Bookmarks["AOReadCode"];
                if (bookmark != null)
                {
                    bookmark.Text = App.Source.LangText["DG2_ReadFunCode"];
                }
                bookmark = doc.Range.Bookmarks["AOWriteCode"];
                if (bookmark != null)
                {
                    bookmark.Text = App.Source.LangText["DG2_WriteFunCode"];
                }
                bookmark = doc.Range.Bookmarks["AODataType"];
                if (bookmark != null)
                {
                    bookmark.Text = App.Source.LangText["DG2_DataFormat"];
                }
                bookmark = doc.Range.Bookmarks["AOAddr"];
                if (bookmark != null)
                {
                    bookmark.Text = App.Source.LangText["DG2_RegAddress"];
                }
                // A null AnalogOutputParamTableList skips the whole block below, including the
                // width read from table 4. Only the labels above remain filled.
                if (_MdPrintTable.AnalogOutputParamTableList != null)
                {
                    // The DataTable name matches the bookmark name, but the bookmark is never
                    // found through it; the bookmark is named again as a literal further down.
                    DataTable aoTable = new DataTable("AOTable");
                    DataColumn colMode = new DataColumn("Mode", Type.GetType("System.String"));
                    DataColumn colReadCode = new DataColumn("ReadCode", Type.GetType("System.String"));
                    DataColumn colWriteCode = new DataColumn("WriteCode", Type.GetType("System.String"));
                    DataColumn colDataType = new DataColumn("DataType", Type.GetType("System.String"));
                    DataColumn colADDR = new DataColumn("ADDR", Type.GetType("System.String"));
                    // For example, 3 analog-output entries give 3 DataRows here, and later 3 Word
                    // rows of 5 cells, 15 cells in all.
                    int AOParamItemsCount = _MdPrintTable.AnalogOutputParamTableList.Count;
                    aoTable.Columns.Add(colMode);
                    aoTable.Columns.Add(colReadCode);
                    aoTable.Columns.Add(colWriteCode);
                    aoTable.Columns.Add(colDataType);
                    aoTable.Columns.Add(colADDR);
                    DataRow dataRow = null;
                    for (int i = 0; i < AOParamItemsCount; i++)
                    {
                        ParameterTableInfo table = new ParameterTableInfo();
                        table = _MdPrintTable.AnalogOutputParamTableList[i];
                        // Same five-column layout and order as the analog-input table; the header
                        // cells come from table 4.
                        dataRow = aoTable.NewRow();
                        dataRow["Mode"] = table.ReadMode;
                        dataRow["ReadCode"] = table.ReadFunCode;
                        dataRow["WriteCode"] = table.WriteFunCode;
                        dataRow["DataType"] = table.DataFormat;
                        dataRow["ADDR"] = table.Address;
                        aoTable.Rows.Add(dataRow);
                    }

                    // Widths come from row 0 of the header table only. Any further rows the
                    // template has in that header are not read.
                    var cellWidths = new List<double>();
                    for (int i = 0; i < aoTable.Columns.Count; ++i)
                    {
                        // Table 4 is the analog-output header: two tables each from the public and
                        // analog-input sections come before it.
                        builder.MoveToCell(4, 0, i, 0);
                        double cellWidth = builder.CellFormat.Width;
                        cellWidths.Add(cellWidth);
                    }

                    // Moves from header table 4 to the AOTable bookmark before the new table
                    // starts, so the rows are written at the bookmark and not inside the header.
                    builder.MoveToBookmark("AOTable");
                    // This analog-output data table becomes table 5 in the count.
                    builder.StartTable();
                    for (int i = 0; i < AOParamItemsCount; i++)
                    {
                        for (int j = 0; j < aoTable.Columns.Count; j++)
                        {
                            builder.InsertCell();
                            builder.CellFormat.Borders.LineStyle = LineStyle.Single;
                            builder.CellFormat.Borders.Color = _Color.Black;
                            builder.CellFormat.Width = cellWidths[j];
                            builder.CellFormat.VerticalMerge = CellMerge.None;
                            builder.CellFormat.VerticalAlignment = CellVerticalAlignment.Center;
                            builder.ParagraphFormat.Alignment = ParagraphAlignment.Center;
                            builder.Write(aoTable.Rows[i][j].ToString());
                        }
                        // One EndRow per list entry, so the Word table has exactly
                        // AOParamItemsCount rows.
                        builder.EndRow();
                    }
                    builder.EndTable();
                    // As in the analog-input section, the AOTable placeholder is emptied only
                    // after every row is written and the table is closed.
                    doc.Range.Bookmarks["AOTable"].Text = "";
                }

                //DI参数设置表
                bookmark = doc.Range.Bookmarks["DITableTitle"];
                if (bookmark != null)
                {
                    // The digital-input section uses P_DIFormTitle for its heading and the DI
                    // prefix for all six label bookmarks.
                    bookmark.Text = App.Source.LangText["P_DIFormTitle"];
                }
                bookmark = doc.Range.Bookmarks["DIMode"];
                if (bookmark != null)
                {
                    bookmark.Text = App.Source.LangText["DG2_ReadMode"];
                }
                bookmark = doc.Range.Bookmarks["DIReadCode"];
                if (bookmark != null)
                {
                    bookmark.Text = App.Source.LangText["DG2_ReadFunCode"];
                }
                bookmark = doc.Range.Bookmarks["DIWriteCode"];
                if (bookmark != null)
                {
                    bookmark.Text = App.Source.LangText["DG2_WriteFunCode"];
                }
                bookmark = doc.Range.Bookmarks["DIDataType"];
                if (bookmark != null)
                {
                    bookmark.Text = App.Source.LangText["DG2_DataFormat"];
                }
                bookmark = doc.Range.Bookmarks["DIAddr"];
                if (bookmark != null)
                {
                    bookmark.Text = App.Source.LangText["DG2_RegAddress"];
                }
                // Null skips everything below, including the MoveToCell on table 6 and the DITable
                // bookmark.
                if (_MdPrintTable.DigitalInputParamTableList != null)
                {
                    DataTable diTable = new DataTable("DITable");
                    DataColumn colMode = new DataColumn("Mode", Type.GetType("System.String"));
                    DataColumn colReadCode = new DataColumn("ReadCode", Type.GetType("System.String"));
                    DataColumn colWriteCode = new DataColumn("WriteCode", Type.GetType("System.String"));
                    DataColumn colDataType = new DataColumn("DataType", Type.GetType("System.String"));
                    DataColumn colADDR = new DataColumn("ADDR", Type.GetType("System.String"));
                    // With 2 digital-input entries, the loops below make 2 rows and call
                    // InsertCell 10 times.
                    int DIParamItemsCount = _MdPrintTable.DigitalInputParamTableList.Count;
                    diTable.Columns.Add(colMode);
                    diTable.Columns.Add(colReadCode);
                    diTable.Columns.Add(colWriteCode);
                    diTable.Columns.Add(colDataType);
                    diTable.Columns.Add(colADDR);
                    DataRow dataRow = null;
                    for (int i = 0; i < DIParamItemsCount; i++)
                    {
                        ParameterTableInfo table = new ParameterTableInfo();
                        table = _MdPrintTable.DigitalInputParamTableList[i];
                        dataRow = diTable.NewRow();
                        dataRow["Mode"] = table.ReadMode;
                        dataRow["ReadCode"] = table.ReadFunCode;
                        dataRow["WriteCode"] = table.WriteFunCode;
                        dataRow["DataType"] = table.DataFormat;
                        dataRow["ADDR"] = table.Address;
                        diTable.Rows.Add(dataRow);
                    }

                    // The widths list is new for this section. Each section measures its own
                    // header and does not reuse the widths of an earlier table.
                    var cellWidths = new List<double>();
                    for (int i = 0; i < diTable.Columns.Count; ++i)
                    {
                        // Table 6 = 3 earlier sections × 2 tables (header plus inserted data
                        // table).
                        builder.MoveToCell(6, 0, i, 0);
                        double cellWidth = builder.CellFormat.Width;
                        cellWidths.Add(cellWidth);
                    }

                    // Leaves header table 6 for the DITable bookmark. If the bookmark is missing,
                    // the rows are written in the header cell where the builder stands.
                    builder.MoveToBookmark("DITable");
                    // This digital-input data table becomes table 7.
                    builder.StartTable();
                    for (int i = 0; i < DIParamItemsCount; i++)
                    {
                        for (int j = 0; j < diTable.Columns.Count; j++)
                        {
                            builder.InsertCell();
                            builder.CellFormat.Borders.LineStyle = LineStyle.Single;
                            builder.CellFormat.Borders.Color = _Color.Black;
                            builder.CellFormat.Width = cellWidths[j];
                            builder.CellFormat.VerticalMerge = CellMerge.None;
                            builder.CellFormat.VerticalAlignment = CellVerticalAlignment.Center;
                            builder.ParagraphFormat.Alignment = ParagraphAlignment.Center;
                            builder.Write(diTable.Rows[i][j].ToString());
                        }
                        // Ends the row for entry i. The cell formatting set in the inner loop
                        // stays on the builder for the next row's first cell, but each cell resets
                        // it anyway.
                        builder.EndRow();
                    }
                    builder.EndTable();
                    // Clears the DITable placeholder after the table is closed. A missing bookmark
                    // throws here, before any of the later sections run.
                    doc.Range.Bookmarks["DITable"].Text = "";
                }

                //DO参数设置表
                bookmark = doc.Range.Bookmarks["DOTableTitle"];
                if (bookmark != null)
                {
                    // The digital-output heading key is P_DOFormTitle, and its label bookmarks
                    // carry the DO prefix.
                    bookmark.Text = App.Source.LangText["P_DOFormTitle"];
                }
                bookmark = doc.Range.Bookmarks["DOMode"];
                if (bookmark != null)
                {
                    bookmark.Text = App.Source.LangText["DG2_ReadMode"];
                }
                bookmark = doc.Range.Bookmarks["DOReadCode"];
                if (bookmark != null)
                {
                    bookmark.Text = App.Source.LangText["DG2_ReadFunCode"];
                }
                bookmark = doc.Range.Bookmarks["DOWriteCode"];
                if (bookmark != null)
                {
                    bookmark.Text = App.Source.LangText["DG2_WriteFunCode"];
                }
                bookmark = doc.Range.Bookmarks["DODataType"];
                if (bookmark != null)
                {
                    bookmark.Text = App.Source.LangText["DG2_DataFormat"];
                }
                bookmark = doc.Range.Bookmarks["DOAddr"];
                if (bookmark != null)
                {
                    bookmark.Text = App.Source.LangText["DG2_RegAddress"];
                }
                // A null DigitalOutputParamTableList leaves the DO labels filled and adds no rows.
                if (_MdPrintTable.DigitalOutputParamTableList != null)
                {
                    DataTable doTable = new DataTable("DOTable");
                    DataColumn colMode = new DataColumn("Mode", Type.GetType("System.String"));
                    DataColumn colReadCode = new DataColumn("ReadCode", Type.GetType("System.String"));
                    DataColumn colWriteCode = new DataColumn("WriteCode", Type.GetType("System.String"));
                    DataColumn colDataType = new DataColumn("DataType", Type.GetType("System.String"));
                    DataColumn colADDR = new DataColumn("ADDR", Type.GetType("System.String"));
                    // Read once. It drives both the DataTable fill and the number of EndRow calls,
                    // so the printed row count equals the list length.
                    int DOParamItemsCount = _MdPrintTable.DigitalOutputParamTableList.Count;
                    doTable.Columns.Add(colMode);
                    doTable.Columns.Add(colReadCode);
                    doTable.Columns.Add(colWriteCode);
                    doTable.Columns.Add(colDataType);
                    doTable.Columns.Add(colADDR);
                    DataRow dataRow = null;
                    for (int i = 0; i < DOParamItemsCount; i++)
                    {
                        ParameterTableInfo table = new ParameterTableInfo();
                        table = _MdPrintTable.DigitalOutputParamTableList[i];
                        dataRow = doTable.NewRow();
                        dataRow["Mode"] = table.ReadMode;
                        dataRow["ReadCode"] = table.ReadFunCode;
                        dataRow["WriteCode"] = table.WriteFunCode;
                        dataRow["DataType"] = table.DataFormat;
                        dataRow["ADDR"] = table.Address;
                        doTable.Rows.Add(dataRow);
                    }

                    var cellWidths = new List<double>();
                    for (int i = 0; i < doTable.Columns.Count; ++i)
                    {
                        // Table 8 = 4 earlier sections × 2 tables.
                        builder.MoveToCell(8, 0, i, 0);
                        double cellWidth = builder.CellFormat.Width;
                        cellWidths.Add(cellWidth);
                    }

                    // Moves from header table 8 to the DOTable bookmark.
                    builder.MoveToBookmark("DOTable");
                    // This digital-output data table becomes table 9.
                    builder.StartTable();
                    for (int i = 0; i < DOParamItemsCount; i++)
                    {
                        for (int j = 0; j < doTable.Columns.Count; j++)
                        {
                            builder.InsertCell();
                            builder.CellFormat.Borders.LineStyle = LineStyle.Single;
                            builder.CellFormat.Borders.Color = _Color.Black;
                            builder.CellFormat.Width = cellWidths[j];
                            builder.CellFormat.VerticalMerge = CellMerge.None;
                            builder.CellFormat.VerticalAlignment = CellVerticalAlignment.Center;
                            builder.ParagraphFormat.Alignment = ParagraphAlignment.Center;
                            // Each value is written as the ToString text of its DataRow cell, in
                            // the centred paragraph format set just above.
                            builder.Write(doTable.Rows[i][j].ToString());
                        }
                        builder.EndRow();
                    }
                    builder.EndTable();
                    // Clears the DOTable placeholder once the digital-output table is closed.
                    doc.Range.Bookmarks["DOTable"].Text = "";
                }

                //FLOAT参数设置表
                bookmark = doc.Range.Bookmarks["FLOATTableTitle"];
                if (bookmark != null)
                {
                    // The float section uses P_FLOATFormTitle and the FLOAT bookmark prefix. Its
                    // five column labels repeat the same DG2_ keys.
                    bookmark.Text = App.Source.LangText["P_FLOATFormTitle"];
                }
                bookmark = doc.Range.Bookmarks["FLOATMode"];
                if (bookmark != null)
                {
                    bookmark.Text = App.Source.LangText["DG2_ReadMode"];
                }
                bookmark = doc.Range.Bookmarks["FLOATReadCode"];
                if (bookmark != null)
                {
                    bookmark.Text = App.Source.LangText["DG2_ReadFunCode"];
                }
                bookmark = doc.Range.Bookmarks["FLOATWriteCode"];
                if (bookmark != null)
                {
                    bookmark.Text = App.Source.LangText["DG2_WriteFunCode"];
                }
                bookmark = doc.Range.Bookmarks["FLOATDataType"];
                if (bookmark != null)
                {
                    bookmark.Text = App.Source.LangText["DG2_DataFormat"];
                }
                bookmark = doc.Range.Bookmarks["FLOATAddr"];
                if (bookmark != null)
                {
                    bookmark.Text = App.Source.LangText["DG2_RegAddress"];
                }
                // Null skips the MoveToCell on table 10 and the FLOATTable bookmark; only the
                // labels above stay filled.
                if (_MdPrintTable.FloatParamTableList != null)
                {
                    DataTable floatTable = new DataTable("FLOATTable");
                    DataColumn colMode = new DataColumn("Mode", Type.GetType("System.String"));
                    DataColumn colReadCode = new DataColumn("ReadCode", Type.GetType("System.String"));
                    DataColumn colWriteCode = new DataColumn("WriteCode", Type.GetType("System.String"));
                    DataColumn colDataType = new DataColumn("DataType", Type.GetType("System.String"));
                    DataColumn colADDR = new DataColumn("ADDR", Type.GetType("System.String"));
                    // For example, a single float entry gives one DataRow and later one Word row
                    // of five cells.
                    int FLOATParamItemsCount = _MdPrintTable.FloatParamTableList.Count;
                    floatTable.Columns.Add(colMode);
                    floatTable.Columns.Add(colReadCode);
                    floatTable.Columns.Add(colWriteCode);
                    floatTable.Columns.Add(colDataType);
                    floatTable.Columns.Add(colADDR);
                    DataRow dataRow = null;
                    for (int i = 0; i < FLOATParamItemsCount; i++)
                    {
                        ParameterTableInfo table = new ParameterTableInfo();
                        table = _MdPrintTable.FloatParamTableList[i];
                        dataRow = floatTable.NewRow();
                        dataRow["Mode"] = table.ReadMode;
                        dataRow["ReadCode"] = table.ReadFunCode;
                        dataRow["WriteCode"] = table.WriteFunCode;
                        dataRow["DataType"] = table.DataFormat;
                        dataRow["ADDR"] = table.Address;
                        floatTable.Rows.Add(dataRow);
                    }

                    var cellWidths = new List<double>();
                    for (int i = 0; i < floatTable.Columns.Count; ++i)
                    {
                        // Table 10 = 5 earlier sections (public, AI, AO, DI, DO) × 2 tables.
                        builder.MoveToCell(10, 0, i, 0);
                        double cellWidth = builder.CellFormat.Width;
                        cellWidths.Add(cellWidth);
                    }

                    // Leaves header table 10 for the FLOATTable bookmark.
                    builder.MoveToBookmark("FLOATTable");
                    // This float data table becomes table 11.
                    builder.StartTable();
                    for (int i = 0; i < FLOATParamItemsCount; i++)
                    {
                        for (int j = 0; j < floatTable.Columns.Count; j++)
                        {
                            builder.InsertCell();
                            builder.CellFormat.Borders.LineStyle = LineStyle.Single;
                            builder.CellFormat.Borders.Color = _Color.Black;
                            builder.CellFormat.Width = cellWidths[j];
                            builder.CellFormat.VerticalMerge = CellMerge.None;
                            builder.CellFormat.VerticalAlignment = CellVerticalAlignment.Center;
                            builder.ParagraphFormat.Alignment = ParagraphAlignment.Center;
                            builder.Write(floatTable.Rows[i][j].ToString());
                        }
                        builder.EndRow();
                    }
                    builder.EndTable();

                    // Empties the FLOATTable placeholder after the table has been closed.
                    doc.Range.Bookmarks["FLOATTable"].Text = "";
                }
                
                //UNSIGN32参数设置表
                bookmark = doc.Range.Bookmarks["UNSIGN32TableTitle"];
                if (bookmark != null)
                {
                    // The 32-bit section reads its heading from P_UNSIGN32FormTitle, and its
                    // bookmarks use the UNSIGN32 prefix.
                    bookmark.Text = App.Source.LangText["P_UNSIGN32FormTitle"];
                }
                bookmark = doc.Range.Bookmarks["UNSIGN32Mode"];
                if (bookmark != null)
                {
                    bookmark.Text = App.Source.LangText["DG2_ReadMode"];
                }
                bookmark = doc.Range.Bookmarks["UNSIGN32ReadCode"];
                if (bookmark != null)
                {
                    bookmark.Text = App.Source.LangText["DG2_ReadFunCode"];
                }
                bookmark = doc.Range.Bookmarks["UNSIGN32WriteCode"];
                if (bookmark != null)
                {
                    bookmark.Text = App.Source.LangText["DG2_WriteFunCode"];
                }
                bookmark = doc.Range.Bookmarks["UNSIGN32DataType"];
                if (bookmark != null)
                {
                    bookmark.Text = App.Source.LangText["DG2_DataFormat"];
                }
                bookmark = doc.Range.Bookmarks["UNSIGN32Addr"];
                if (bookmark != null)
                {
                    bookmark.Text = App.Source.LangText["DG2_RegAddress"];
                }
                // The list read here is USIGN32ParamTableList, while the bookmarks and label keys
                // use the UNSIGN32 prefix. Null skips the rows.
                if (_MdPrintTable.USIGN32ParamTableList != null)
                {
                    DataTable u32Table = new DataTable("UNSIGN32Table");
                    DataColumn colMode = new DataColumn("Mode", Type.GetType("System.String"));
                    DataColumn colReadCode = new DataColumn("ReadCode", Type.GetType("System.String"));
                    DataColumn colWriteCode = new DataColumn("WriteCode", Type.GetType("System.String"));
                    DataColumn colDataType = new DataColumn("DataType", Type.GetType("System.String"));
                    DataColumn colADDR = new DataColumn("ADDR", Type.GetType("System.String"));
                    // The row count for this section. Zero leaves both loops below idle, but
                    // StartTable and EndTable still run.
                    int U32ParamItemsCount = _MdPrintTable.USIGN32ParamTableList.Count;
                    u32Table.Columns.Add(colMode);
                    u32Table.Columns.Add(colReadCode);
                    u32Table.Columns.Add(colWriteCode);
                    u32Table.Columns.Add(colDataType);
                    u32Table.Columns.Add(colADDR);
                    DataRow dataRow = null;
                    for (int i = 0; i < U32ParamItemsCount; i++)
                    {
                        ParameterTableInfo table = new ParameterTableInfo();
                        table = _MdPrintTable.USIGN32ParamTableList[i];
                        dataRow = u32Table.NewRow();
                        dataRow["Mode"] = table.ReadMode;
                        dataRow["ReadCode"] = table.ReadFunCode;
                        dataRow["WriteCode"] = table.WriteFunCode;
                        dataRow["DataType"] = table.DataFormat;
                        dataRow["ADDR"] = table.Address;
                        u32Table.Rows.Add(dataRow);
                    }

                    var cellWidths = new List<double>();
                    for (int i = 0; i < u32Table.Columns.Count; ++i)
                    {
                        // Table 12 = 6 earlier sections × 2 tables.
                        builder.MoveToCell(12, 0, i, 0);
                        double cellWidth = builder.CellFormat.Width;
                        cellWidths.Add(cellWidth);
                    }

                    // Moves from header table 12 to the UNSIGN32Table bookmark.
                    builder.MoveToBookmark("UNSIGN32Table");
                    // This data table becomes table 13.
                    builder.StartTable();
                    for (int i = 0; i < U32ParamItemsCount; i++)
                    {
                        for (int j = 0; j < u32Table.Columns.Count; j++)
                        {
                            builder.InsertCell();
                            builder.CellFormat.Borders.LineStyle = LineStyle.Single;
                            builder.CellFormat.Borders.Color = _Color.Black;
                            builder.CellFormat.Width = cellWidths[j];
                            builder.CellFormat.VerticalMerge = CellMerge.None;
                            builder.CellFormat.VerticalAlignment = CellVerticalAlignment.Center;
                            builder.ParagraphFormat.Alignment = ParagraphAlignment.Center;
                            builder.Write(u32Table.Rows[i][j].ToString());
                        }
                        builder.EndRow();
                    }
                    builder.EndTable();
                    // Clears the UNSIGN32Table placeholder after the table has been closed.
                    doc.Range.Bookmarks["UNSIGN32Table"].Text = "";
                }

                //UNSIGN16参数设置表
                bookmark = doc.Range.Bookmarks["UNSIGN16TableTitle"];
                if (bookmark != null)
                {
                    // The 16-bit section takes P_UNSIGN16FormTitle as its heading key, with the
                    // UNSIGN16 prefix on its bookmarks.
                    bookmark.Text = App.Source.LangText["P_UNSIGN16FormTitle"];
                }
                bookmark = doc.Range.Bookmarks["UNSIGN16Mode"];
                if (bookmark != null)
                {
                    bookmark.Text = App.Source.LangText["DG2_ReadMode"];
                }
                bookmark = doc.Range.Bookmarks["UNSIGN16ReadCode"];
                if (bookmark != null)
                {
                    bookmark.Text = App.Source.LangText["DG2_ReadFunCode"];
                }
                bookmark = doc.Range.Bookmarks["UNSIGN16WriteCode"];
                if (bookmark != null)
                {
                    bookmark.Text = App.Source.LangText["DG2_WriteFunCode"];
                }
                bookmark = doc.Range.Bookmarks["UNSIGN16DataType"];
                if (bookmark != null)
                {
                    bookmark.Text = App.Source.LangText["DG2_DataFormat"];
                }
                bookmark = doc.Range.Bookmarks["UNSIGN16Addr"];
                if (bookmark != null)
                {
                    bookmark.Text = App.Source.LangText["DG2_RegAddress"];
                }
                // USIGN16ParamTableList feeds this section. A null list leaves only the labels
                // above filled.
                if (_MdPrintTable.USIGN16ParamTableList != null)
                {
                    DataTable u16Table = new DataTable("UNSIGN16Table");
                    DataColumn colMode = new DataColumn("Mode", Type.GetType("System.String"));
                    DataColumn colReadCode = new DataColumn("ReadCode", Type.GetType("System.String"));
                    DataColumn colWriteCode = new DataColumn("WriteCode", Type.GetType("System.String"));
                    DataColumn colDataType = new DataColumn("DataType", Type.GetType("System.String"));
                    DataColumn colADDR = new DataColumn("ADDR", Type.GetType("System.String"));
                    // For example, 4 entries here mean 4 DataRows, then 4 Word rows and 20
                    // InsertCell calls.
                    int U16ParamItemsCount = _MdPrintTable.USIGN16ParamTableList.Count;
                    u16Table.Columns.Add(colMode);
                    u16Table.Columns.Add(colReadCode);
                    u16Table.Columns.Add(colWriteCode);
                    u16Table.Columns.Add(colDataType);
                    u16Table.Columns.Add(colADDR);
                    DataRow dataRow = null;
                    for (int i = 0; i < U16ParamItemsCount; i++)
                    {
                        ParameterTableInfo table = new ParameterTableInfo();
                        table = _MdPrintTable.USIGN16ParamTableList[i];
                        dataRow = u16Table.NewRow();
                        dataRow["Mode"] = table.ReadMode;
                        dataRow["ReadCode"] = table.ReadFunCode;
                        dataRow["WriteCode"] = table.WriteFunCode;
                        dataRow["DataType"] = table.DataFormat;
                        dataRow["ADDR"] = table.Address;
                        u16Table.Rows.Add(dataRow);
                    }

                    var cellWidths = new List<double>();
                    for (int i = 0; i < u16Table.Columns.Count; ++i)
                    {
                        // Table 14 = 7 earlier sections × 2 tables.
                        builder.MoveToCell(14, 0, i, 0);
                        double cellWidth = builder.CellFormat.Width;
                        cellWidths.Add(cellWidth);
                    }

                    // Moves from header table 14 to the UNSIGN16Table bookmark.
                    builder.MoveToBookmark("UNSIGN16Table");
                    // This data table becomes table 15.
                    builder.StartTable();
                    for (int i = 0; i < U16ParamItemsCount; i++)
                    {
                        for (int j = 0; j < u16Table.Columns.Count; j++)
                        {
                            builder.InsertCell();
                            builder.CellFormat.Borders.LineStyle = LineStyle.Single;
                            builder.CellFormat.Borders.Color = _Color.Black;
                            builder.CellFormat.Width = cellWidths[j];
                            builder.CellFormat.VerticalMerge = CellMerge.None;
                            builder.CellFormat.VerticalAlignment = CellVerticalAlignment.Center;
                            builder.ParagraphFormat.Alignment = ParagraphAlignment.Center;
                            builder.Write(u16Table.Rows[i][j].ToString());
                        }
                        builder.EndRow();
                    }
                    builder.EndTable();
                    // Clears the UNSIGN16Table placeholder after the table has been closed.
                    doc.Range.Bookmarks["UNSIGN16Table"].Text = "";
                }

                //UNSIGN8参数设置表
                bookmark = doc.Range.Bookmarks["UNSIGN8TableTitle"];
                if (bookmark != null)
                {
                    // The 8-bit section uses P_UNSIGN8FormTitle and the UNSIGN8 bookmark prefix.
                    bookmark.Text = App.Source.LangText["P_UNSIGN8FormTitle"];
                }
                bookmark = doc.Range.Bookmarks["UNSIGN8Mode"];
                if (bookmark != null)
                {
                    bookmark.Text = App.Source.LangText["DG2_ReadMode"];
                }
                bookmark = doc.Range.Bookmarks["UNSIGN8ReadCode"];
                if (bookmark != null)
                {
                    bookmark.Text = App.Source.LangText["DG2_ReadFunCode"];
                }
                bookmark = doc.Range.Bookmarks["UNSIGN8WriteCode"];
                if (bookmark != null)
                {
                    bookmark.Text = App.Source.LangText["DG2_WriteFunCode"];
                }
                bookmark = doc.Range.Bookmarks["UNSIGN8DataType"];
                if (bookmark != null)
                {
                    bookmark.Text = App.Source.LangText["DG2_DataFormat"];
                }
                bookmark = doc.Range.Bookmarks["UNSIGN8Addr"];
                if (bookmark != null)
                {
                    bookmark.Text = App.Source.LangText["DG2_RegAddress"];
                }
                // USIGN8ParamTableList feeds this section. Null skips the header read on table 16
                // and the UNSIGN8Table bookmark.
                if (_MdPrintTable.USIGN8ParamTableList != null)
                {
                    DataTable u8Table = new DataTable("UNSIGN8Table");
                    DataColumn colMode = new DataColumn("Mode", Type.GetType("System.String"));
                    DataColumn colReadCode = new DataColumn("ReadCode", Type.GetType("System.String"));
                    DataColumn colWriteCode = new DataColumn("WriteCode", Type.GetType("System.String"));
                    DataColumn colDataType = new DataColumn("DataType", Type.GetType("System.String"));
                    DataColumn colADDR = new DataColumn("ADDR", Type.GetType("System.String"));
                    int U8ParamItemsCount = _MdPrintTable.USIGN8ParamTableList.Count;
                    u8Table.Columns.Add(colMode);
                    u8Table.Columns.Add(colReadCode);
                    u8Table.Columns.Add(colWriteCode);
                    u8Table.Columns.Add(colDataType);
                    u8Table.Columns.Add(colADDR);
                    DataRow dataRow = null;
                    for (int i = 0; i < U8ParamItemsCount; i++)
                    {
                        ParameterTableInfo table = new ParameterTableInfo();
                        table = _MdPrintTable.USIGN8ParamTableList[i];
                        dataRow = u8Table.NewRow();
                        dataRow["Mode"] = table.ReadMode;
                        dataRow["ReadCode"] = table.ReadFunCode;
                        dataRow["WriteCode"] = table.WriteFunCode;
                        dataRow["DataType"] = table.DataFormat;
                        dataRow["ADDR"] = table.Address;
                        u8Table.Rows.Add(dataRow);
                    }

                    var cellWidths = new List<double>();
                    for (int i = 0; i < u8Table.Columns.Count; ++i)
                    {
                        // Table 16 = 8 earlier sections × 2 tables.
                        builder.MoveToCell(16, 0, i, 0);
                        double cellWidth = builder.CellFormat.Width;
                        cellWidths.Add(cellWidth);
                    }

                    // Moves from header table 16 to the UNSIGN8Table bookmark.
                    builder.MoveToBookmark("UNSIGN8Table");
                    // This data table becomes table 17.
                    builder.StartTable();
                    for (int i = 0; i < U8ParamItemsCount; i++)
                    {
                        for (int j = 0; j < u8Table.Columns.Count; j++)
                        {
                            builder.InsertCell();
                            builder.CellFormat.Borders.LineStyle = LineStyle.Single;
                            builder.CellFormat.Borders.Color = _Color.Black;
                            builder.CellFormat.Width = cellWidths[j];
                            builder.CellFormat.VerticalMerge = CellMerge.None;
                            builder.CellFormat.VerticalAlignment = CellVerticalAlignment.Center;
                            builder.ParagraphFormat.Alignment = ParagraphAlignment.Center;
                            builder.Write(u8Table.Rows[i][j].ToString());
                        }
                        builder.EndRow();
                    }
                    builder.EndTable();
                    // Clears the UNSIGN8Table placeholder after the table has been closed.
                    doc.Range.Bookmarks["UNSIGN8Table"].Text = "";
                }

                //OCTET参数设置表
                bookmark = doc.Range.Bookmarks["OCTETTableTitle"];
                if (bookmark != null)
                {
                    // The octet section is the last of the nine register sections. Its heading key
                    // is P_OCTETFormTitle.
                    bookmark.Text = App.Source.LangText["P_OCTETFormTitle"];
                }
                bookmark = doc.Range.Bookmarks["OCTETMode"];
                if (bookmark != null)
                {
                    bookmark.Text = App.Source.LangText["DG2_ReadMode"];
                }
                bookmark = doc.Range.Bookmarks["OCTETReadCode"];
                if (bookmark != null)
                {
                    bookmark.Text = App.Source.LangText["DG2_ReadFunCode"];
                }
                bookmark = doc.Range.Bookmarks["OCTETWriteCode"];
                if (bookmark != null)
                {
                    bookmark.Text = App.Source.LangText["DG2_WriteFunCode"];
                }
                bookmark = doc.Range.Bookmarks["OCTETDataType"];
                if (bookmark != null)
                {
                    bookmark.Text = App.Source.LangText["DG2_DataFormat"];
                }
                bookmark = doc.Range.Bookmarks["OCTETAddr"];
                if (bookmark != null)
                {
                    bookmark.Text = App.Source.LangText["DG2_RegAddress"];
                }
                // A null OctetParamTableList ends the document building with the octet labels
                // filled but no octet rows.
                if (_MdPrintTable.OctetParamTableList != null)
                {
                    DataTable octetTable = new DataTable("OCTETTable");
                    DataColumn colMode = new DataColumn("Mode", Type.GetType("System.String"));
                    DataColumn colReadCode = new DataColumn("ReadCode", Type.GetType("System.String"));
                    DataColumn colWriteCode = new DataColumn("WriteCode", Type.GetType("System.String"));
                    DataColumn colDataType = new DataColumn("DataType", Type.GetType("System.String"));
                    DataColumn colADDR = new DataColumn("ADDR", Type.GetType("System.String"));
                    // The last section's row count. After this block no further table indexes
                    // depend on what it inserts.
                    int OCTETParamItemsCount = _MdPrintTable.OctetParamTableList.Count;
                    octetTable.Columns.Add(colMode);
                    octetTable.Columns.Add(colReadCode);
                    octetTable.Columns.Add(colWriteCode);
                    octetTable.Columns.Add(colDataType);
                    octetTable.Columns.Add(colADDR);
                    DataRow dataRow = null;
                    for (int i = 0; i < OCTETParamItemsCount; i++)
                    {
                        ParameterTableInfo table = new ParameterTableInfo();
                        table = _MdPrintTable.OctetParamTableList[i];
                        dataRow = octetTable.NewRow();
                        dataRow["Mode"] = table.ReadMode;
                        dataRow["ReadCode"] = table.ReadFunCode;
                        dataRow["WriteCode"] = table.WriteFunCode;
                        dataRow["DataType"] = table.DataFormat;
                        dataRow["ADDR"] = table.Address;
                        octetTable.Rows.Add(dataRow);
                    }

                    var cellWidths = new List<double>();
                    for (int i = 0; i < octetTable.Columns.Count; ++i)
                    {
                        // Table 18 = 9 earlier sections × 2 tables. Reordering or removing a
                        // section in the template shifts every index after it.
                        builder.MoveToCell(18, 0, i, 0);
                        double cellWidth = builder.CellFormat.Width;
                        cellWidths.Add(cellWidth);
                    }

                    // Moves from header table 18 to the OCTETTable bookmark.
                    builder.MoveToBookmark("OCTETTable");
                    // This data table becomes table 19, the last one inserted.
                    builder.StartTable();
                    for (int i = 0; i < OCTETParamItemsCount; i++)
                    {
                        for (int j = 0; j < octetTable.Columns.Count; j++)
                        {
                            builder.InsertCell();
                            builder.CellFormat.Borders.LineStyle = LineStyle.Single;
                            builder.CellFormat.Borders.Color = _Color.Black;
                            builder.CellFormat.Width = cellWidths[j];
                            builder.CellFormat.VerticalMerge = CellMerge.None;
                            builder.CellFormat.VerticalAlignment = CellVerticalAlignment.Center;
                            builder.ParagraphFormat.Alignment = ParagraphAlignment.Center;
                            builder.Write(octetTable.Rows[i][j].ToString());
                        }
                        builder.EndRow();
                    }
                    builder.EndTable();
                    // Clears the OCTETTable placeholder. After this line the document is complete,
                    // and nothing below changes its content.
                    doc.Range.Bookmarks["OCTETTable"].Text = "";
                }

                // Shown only after the whole document is built, so any failure above ends in the
                // catch before the user is asked.
                System.Windows.Controls.PrintDialog printDlg = new System.Windows.Controls.PrintDialog();
                // ShowDialog returns bool?. Only an explicit false, from cancel or close, leaves
                // here; the filled document is then dropped without a preview.
                if (printDlg.ShowDialog() == false)
                {
                    // Returning here skips the preview. The filled document is never saved or
                    // printed, and nothing else needs undoing.
                    return;
                }

                // The printer chosen in the dialog above is handed to the print document by its
                // full name.
                System.Drawing.Printing.PrinterSettings printSettings = new System.Drawing.Printing.PrinterSettings();
                // Reached only when ShowDialog did not return false. FullName identifies the queue
                // chosen in the WPF dialog, so the System.Drawing settings address the same
                // printer.
                printSettings.PrinterName = printDlg.PrintQueue.FullName;

                // Wraps the Aspose document as a System.Drawing PrintDocument, so the Windows
                // Forms preview dialog can render and page through it.
                AsposeWordsPrintDocument printDocument = new AsposeWordsPrintDocument(doc);
                // The print document targets the chosen printer through these settings. This holds
                // for the preview and for printing from it.
                printDocument.PrinterSettings = printSettings;

                ActivePrintPreviewDialog printPreviewDialog = new ActivePrintPreviewDialog();
                printPreviewDialog.Hide();
                // InvalidatePreview runs before any document is assigned; the pages shown come
                // from the Document set below.
                printPreviewDialog.PrintPreviewControl.InvalidatePreview();
                // From here the preview draws pages from printDocument, which reflects the
                // document as filled above.
                printPreviewDialog.Document = printDocument;
                // Gives the modal preview a taskbar entry, so it can be found if it ends up behind
                // the main window.
                printPreviewDialog.ShowInTaskbar = true;
                // Together with ShowInTaskbar, this lets the user minimize the modal preview to
                // the taskbar.
                printPreviewDialog.MinimizeBox = true;
                // Zoom 1 shows the pages at 100 percent.
                printPreviewDialog.PrintPreviewControl.Zoom = 1;
                // This name is used as the job name in the print queue if the user prints from the
                // preview.
                printPreviewDialog.Document.DocumentName = "Modbus Parameters.docx";
                // Modal: the method returns only after the preview window is closed.
                printPreviewDialog.ShowDialog();
                // The dialog and print document are released only after ShowDialog returns,
                // because the open preview keeps reading pages from printDocument.
                printPreviewDialog.Dispose();
                printDocument.Dispose();
            }
            catch (SystemException SysE)
            {
                // Any SystemException from loading the template, filling bookmarks, building
                // tables or showing the dialogs ends here. It is logged, and the method returns
                // without a preview.
                WriteExceptionLog(SysE);
            }
        }
    }
}
