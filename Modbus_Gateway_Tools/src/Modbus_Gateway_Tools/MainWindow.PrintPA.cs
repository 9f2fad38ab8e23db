/*
 * Fills the PA.docx Word template with localized captions and with the device and parameter values
 * held in _MdPrintTable, then asks for a printer and opens a print preview of the filled document.
 * GetModbusPrintDatas runs first. Each caption bookmark is then set from App.Source.LangText, and
 * each non-null list is copied into a DataTable and written out as a new Word table at its own
 * bookmark. One DocumentBuilder cursor is shared by every section: each section moves it to a
 * template header table to copy column widths, then to its bookmark to write rows. Header tables
 * are found by position, and positions shift as tables are inserted, so the order of the sections
 * matters. Any SystemException ends the run and is logged, and nothing is saved to disk.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

using Modbus_Gateway_Tools.Models;
using Modbus_Gateway_Tools.Utils;

using Aspose.Words;
using Aspose.Words.Rendering;
using Aspose.Words.Tables;

using System.Windows.Documents;

namespace Modbus_Gateway_Tools
{
    /// <summary>
    /// MainWindow.xaml 的交互逻辑
    /// </summary>
    public partial class MainWindow : Window
    {
        #region 打印
        /// <summary>
        /// 打印
        /// </summary>
        private void PrintModbusToPADatas()
        {
            // All the work, from loading the data to disposing the preview, sits in this one try
            // block. A failure in any section also skips every section after it, and because the
            // preview opens only at the very end, a failed run shows no dialog at all rather than
            // a half-filled report.
            try
            {
                // Everything below reads _MdPrintTable, so this call must come before the template
                // is filled.
                GetModbusPrintDatas();
                // The template is located relative to the executable's base directory, not the
                // current directory. Each call loads a fresh copy into memory, and nothing in this
                // method saves it back.
                Document doc = new Document(AppDomain.CurrentDomain.BaseDirectory + "Templates\\PA.docx");
                // The builder keeps one cursor for the whole document. MoveToCell and
                // MoveToBookmark below reposition it, and StartTable, InsertCell and Write act
                // wherever it was last left. For that reason each section must move it to its own
                // bookmark right before StartTable.
                DocumentBuilder builder = new DocumentBuilder(doc);

                // A single variable is reused for every caption lookup. Each lookup assigns it
                // afresh, so each null test refers to the bookmark just looked up and never to an
                // earlier one.
                Bookmark mark = null;
                // Captions are optional. A bookmark missing from the template is skipped, so a
                // trimmed template still prints.
                mark = doc.Range.Bookmarks["Title"];
                if (mark != null)
                {
                    // Captions come from App.Source.LangText and follow the chosen language.
                    // Bookmarks ending in Tab get captions, and their partners (MftID, DevID,
                    // Protocol) get the device values as stored.
                    mark.Text = App.Source.LangText["P_Title"];
                }

                // Setting Bookmark.Text replaces whatever the template holds between the
                // bookmark's start and end. The template can therefore carry any placeholder
                // wording there, and that wording is gone once the caption is written.
                mark = doc.Range.Bookmarks["MftIDTab"];
                if (mark != null)
                {
                    mark.Text = App.Source.LangText["Info_MftID"];
                }

                // MftID, DevID and Protocol are the only bookmarks in this method filled from
                // _MdPrintTable. Every other caption takes its text from App.Source.LangText, and
                // the table bookmarks are set to an empty string.
                mark = doc.Range.Bookmarks["MftID"];
                if (mark != null)
                {
                    // This value is printed as it is, with no language lookup.
                    mark.Text = _MdPrintTable.MfgID;
                }

                mark = doc.Range.Bookmarks["DevIDTab"];
                if (mark != null)
                {
                    mark.Text = App.Source.LangText["Info_DevType"];
                }

                mark = doc.Range.Bookmarks["DevID"];
                if (mark != null)
                {
                    mark.Text = _MdPrintTable.DevTypeID;
                }

                mark = doc.Range.Bookmarks["ProtocolTab"];
                if (mark != null)
                {
                    mark.Text = App.Source.LangText["Info_ProType"];
                }

                mark = doc.Range.Bookmarks["Protocol"];
                if (mark != null)
                {
                    mark.Text = _MdPrintTable.ProtocolType;
                }


                #region 公共区

                // The public area has three captions: a title and two column headings. DG1_Name
                // and DG1_Value are reused unchanged by the exclusive register section near the
                // end, so changing either key changes both sections.
                mark = doc.Range.Bookmarks["PublicTableTitle"];
                if (mark != null)
                {
                    mark.Text = App.Source.LangText["P_PublicFormTitle"];
                }

                mark = doc.Range.Bookmarks["PublicTableName"];
                if (mark != null)
                {
                    mark.Text = App.Source.LangText["DG1_Name"];
                }

                mark = doc.Range.Bookmarks["PublicTableValue"];
                if (mark != null)
                {
                    mark.Text = App.Source.LangText["DG1_Value"];
                }

                // With a null list, no table is inserted and the bookmark placeholder is left as
                // it is. The header table still counts toward the indices, so later sections then
                // find their headers one position lower than the even numbers they use.
                if (_MdPrintTable.PublicTableList != null)
                {


                    // The column names are only lookup keys inside this DataTable and are never
                    // printed. The visible headers come from the PublicTableName and
                    // PublicTableValue bookmarks.
                    DataTable Datas_Pub = new DataTable();
                    // Type.GetType("System.String") resolves to the same type as typeof(string),
                    // so both columns hold text. Each printed cell is later produced by calling
                    // ToString on the stored value.
                    DataColumn ColumnA = new DataColumn("名称", Type.GetType("System.String"));
                    DataColumn ColumnB = new DataColumn("值", Type.GetType("System.String"));

                    // The count is read once and drives both the DataTable fill and the Word row
                    // loop, so each list entry yields exactly one printed row. With an empty list,
                    // both loops run zero times.
                    int nCount = _MdPrintTable.PublicTableList.Count;
                    Datas_Pub.Columns.Add(ColumnA);
                    Datas_Pub.Columns.Add(ColumnB);
                    // rowA is reused on every pass. NewRow builds a detached row with this table's
                    // two columns, and Rows.Add appends it, so row i of Datas_Pub is entry i of
                    // the list.
                    DataRow rowA = null;

                    for (int i = 0; i < nCount; i++)
                    {
                        PublicTableInfo pubTableInfo = new PublicTableInfo();
                        // The entry is read by index, and only its Name and Value reach the
                        // report.
                        pubTableInfo = _MdPrintTable.PublicTableList[i];

                        rowA = Datas_Pub.NewRow();
                        rowA["名称"] = pubTableInfo.Name;
                        rowA["值"] = pubTableInfo.Value;

                        Datas_Pub.Rows.Add(rowA);
                    }

                    // listWidth gets one width per column, index-aligned with j in the writing
                    // loop. For example, if the template's two header cells are 150 and 300 points
                    // wide, listWidth becomes [150, 300] and every generated row uses those two
                    // widths.
                    List<double> listWidth = new List<double>();

                    for (int j = 0; j < Datas_Pub.Columns.Count; ++j)
                    {
                        // Widths are read from the first row of table 0, the public header in the
                        // template, so the generated rows line up under the header columns. That
                        // row must have at least as many cells as Datas_Pub has columns (two).
                        builder.MoveToCell(0, 0, j, 0);
                        // CellFormat describes the cell the cursor has just entered, so reading
                        // Width straight after MoveToCell gives that template cell's width in
                        // points.
                        double width = builder.CellFormat.Width;
                        // After this loop, listWidth.Count equals Datas_Pub.Columns.Count, which
                        // keeps listWidth[j] in range in the writing loop below.
                        listWidth.Add(width);
                    }

                    // The rows are built at the bookmark's position, so the new table appears
                    // wherever PublicTable sits in the template, which must be after the public
                    // header table for the index rule to hold.
                    builder.MoveToBookmark("PublicTable");
                    // StartTable opens a new table at the bookmark position. Each row is closed
                    // with EndRow, and the table itself is closed only by EndTable further down.
                    builder.StartTable();
                    // There is one Word row per list entry, in list order, with one cell per
                    // DataTable column. For example, three entries give three rows of two cells,
                    // which is six InsertCell calls.
                    for (int i = 0; i < nCount; i++)
                    {
                        // The inner loop walks the two columns, name first and value second,
                        // because that is the order in which they were added.
                        for (int j = 0; j < Datas_Pub.Columns.Count; j++)
                        {
                            //而后，就可以写入第一个单元格了  
                            builder.InsertCell();
                            //边框
                            builder.CellFormat.Borders.LineStyle = LineStyle.Single;
                            // Each generated cell gets a single black border, whatever borders the
                            // template's header cells use, so the new rows print with grid lines.
                            builder.CellFormat.Borders.Color = System.Drawing.Color.Black;
                            // builder.CellFormat carries over from the last cell the builder
                            // touched, including the template cell read by MoveToCell. For that
                            // reason, every attribute is set again for each cell, and listWidth[j]
                            // ties the width to the column position.
                            builder.CellFormat.Width = listWidth[j];
                            // Vertical merge is forced off so that a merge flag left in the
                            // builder's formatting cannot join a generated row to the one above
                            // it.
                            builder.CellFormat.VerticalMerge = CellMerge.None;
                            // Cell text is centered vertically here, and the next line centers the
                            // paragraph horizontally. Both are set per cell for the same
                            // carry-over reason as the width.
                            builder.CellFormat.VerticalAlignment = CellVerticalAlignment.Center;

                            //水平方向上居中对齐
                            builder.ParagraphFormat.Alignment = ParagraphAlignment.Center;
                            // Cells are written in column order, so the order of Columns.Add fixes
                            // the printed order and must match the header cells in the template. A
                            // null field is stored in the row as DBNull and prints as an empty
                            // cell.
                            builder.Write(Datas_Pub.Rows[i][j].ToString());
                        }

                        //该行结束
                        builder.EndRow();
                    }
                    // Unlike the captions above, the table bookmark is used without a null check,
                    // so the template must contain it. If it is missing, the indexer returns null,
                    // this line throws a NullReferenceException, and the catch below logs it. The
                    // placeholder text is cleared only when the list is non-null.
                    doc.Range.Bookmarks["PublicTable"].Text = "";
                    // The order in this section is: clear the placeholder text, close the table,
                    // then end the bookmark by name. The AI to OCTET sections use a different
                    // order, closing the table first and calling no EndBookmark.
                    builder.EndTable();
                    builder.EndBookmark("PublicTable");
                }

                #endregion

                #region 模拟量输入表

                // Each parameter section opens with six captions: a section title with its own
                // key, followed by five column headings.
                mark = doc.Range.Bookmarks["AITableTitle"];
                if (mark != null)
                {
                    mark.Text = App.Source.LangText["P_AIFormTitle"];
                }

                // The five column captions use the same language keys in every parameter section;
                // only the title key differs from one section to the next.
                mark = doc.Range.Bookmarks["AIMode"];
                if (mark != null)
                {
                    mark.Text = App.Source.LangText["DG2_ReadMode"];
                }

                mark = doc.Range.Bookmarks["AIReadCode"];
                if (mark != null)
                {
                    mark.Text = App.Source.LangText["DG2_ReadFunCode"];
                }

                mark = doc.Range.Bookmarks["AIWriteCode"];
                if (mark != null)
                {
                    mark.Text = App.Source.LangText["DG2_WriteFunCode"];
                }

                mark = doc.Range.Bookmarks["AIDataType"];
                if (mark != null)
                {
                    mark.Text = App.Source.LangText["DG2_DataFormat"];
                }

                mark = doc.Range.Bookmarks["AIAddr"];
                if (mark != null)
                {
                    mark.Text = App.Source.LangText["DG2_RegAddress"];
                }
                // A null AnalogInputParamTableList skips the table but not the captions above it,
                // so the AI heading and its five column labels still print with no rows beneath
                // them.
                if (_MdPrintTable.AnalogInputParamTableList != null)
                {
                    // The table name and column names do not appear in the output. The five
                    // columns map one to one onto the ParameterTableInfo fields copied below, in
                    // the order Mode, ReadCode, WriteCode, DataType, ADDR.
                    DataTable Datas_AnalogIn = new DataTable("AITable");
                    DataColumn ColumnA = new DataColumn("Mode", Type.GetType("System.String"));
                    DataColumn ColumnB = new DataColumn("ReadCode", Type.GetType("System.String"));
                    DataColumn ColumnC = new DataColumn("WriteCode", Type.GetType("System.String"));
                    DataColumn ColumnD = new DataColumn("DataType", Type.GetType("System.String"));
                    DataColumn ColumnE = new DataColumn("ADDR", Type.GetType("System.String"));

                    int nCount = _MdPrintTable.AnalogInputParamTableList.Count;
                    Datas_AnalogIn.Columns.Add(ColumnA);
                    Datas_AnalogIn.Columns.Add(ColumnB);
                    Datas_AnalogIn.Columns.Add(ColumnC);
                    Datas_AnalogIn.Columns.Add(ColumnD);
                    Datas_AnalogIn.Columns.Add(ColumnE);
                    DataRow rowA = null;

                    // Each ParameterTableInfo contributes five fields. ReadMode goes under the
                    // Mode column and DataFormat under DataType, so the DataTable column names
                    // differ from the names of the fields they hold.
                    for (int i = 0; i < nCount; i++)
                    {
                        ParameterTableInfo parameterTableInfo = new ParameterTableInfo();
                        parameterTableInfo = _MdPrintTable.AnalogInputParamTableList[i];

                        rowA = Datas_AnalogIn.NewRow();
                        rowA["Mode"] = parameterTableInfo.ReadMode;
                        rowA["ReadCode"] = parameterTableInfo.ReadFunCode;
                        rowA["WriteCode"] = parameterTableInfo.WriteFunCode;
                        rowA["DataType"] = parameterTableInfo.DataFormat;
                        rowA["ADDR"] = parameterTableInfo.Address;

                        Datas_AnalogIn.Rows.Add(rowA);
                    }

                    // Five widths are read here, one for each column from Mode to ADDR. The AI
                    // header's first row therefore needs at least five cells, so that j can reach
                    // cell index 4.
                    List<double> listWidth = new List<double>();

                    for (int j = 0; j < Datas_AnalogIn.Columns.Count; ++j)
                    {
                        // Table indices count every table in the body, including the ones this
                        // method has already inserted. The public header is table 0 and the rows
                        // built for it become table 1, so the analog input header sits at index 2.
                        // Each later section adds 2 (AO 4, DI 6, DO 8, FLOAT 10, UNSIGN32 12,
                        // UNSIGN16 14, UNSIGN8 16, OCTET 18). This holds only while every earlier
                        // section has inserted exactly one table right after its own header.
                        builder.MoveToCell(2, 0, j, 0);
                        double width = builder.CellFormat.Width;
                        listWidth.Add(width);
                    }

                    // Same placement rule: AITable must sit after the AI header table in the
                    // template.
                    builder.MoveToBookmark("AITable");
                    // All widths were collected before this move, so the cursor goes to the
                    // bookmark only once, and all 5 × nCount cells are written there as a single
                    // table.
                    builder.StartTable();
                    // Each entry becomes one row of five cells. For example, a list of 4
                    // parameters gives 4 rows and 20 InsertCell calls.
                    for (int i = 0; i < nCount; i++)
                    {
                        for (int j = 0; j < Datas_AnalogIn.Columns.Count; j++)
                        {
                            //而后，就可以写入第一个单元格了  
                            builder.InsertCell();
                            //边框
                            builder.CellFormat.Borders.LineStyle = LineStyle.Single;
                            // Border style, color, width, merge and both alignments are set again
                            // in this fixed sequence for every one of the five cells in a row, so
                            // no cell's look depends on the cell written before it.
                            builder.CellFormat.Borders.Color = System.Drawing.Color.Black;
                            // The width at index j is the one copied from header cell j. Cell 0 of
                            // every row therefore matches the Mode heading, and cell 4 matches the
                            // register address heading.
                            builder.CellFormat.Width = listWidth[j];
                            builder.CellFormat.VerticalMerge = CellMerge.None;
                            builder.CellFormat.VerticalAlignment = CellVerticalAlignment.Center;

                            //水平方向上居中对齐
                            builder.ParagraphFormat.Alignment = ParagraphAlignment.Center;
                            // The stored value is converted with ToString. Because the columns
                            // hold strings, this prints the text exactly as the DataTable holds
                            // it, with no number formatting added.
                            builder.Write(Datas_AnalogIn.Rows[i][j].ToString());
                        }

                        //该行结束
                        builder.EndRow();
                    }

                    // Here the table is closed before the placeholder text is cleared, and no
                    // EndBookmark follows. The public and exclusive sections do these steps in the
                    // opposite order.
                    builder.EndTable();
                    // AITable must exist in the template, just like PublicTable; a null bookmark
                    // here throws and ends the whole print run.
                    doc.Range.Bookmarks["AITable"].Text = "";
                }

                #endregion


                #region 模拟量输出表

                // The AO captions use the same five heading keys as AI. Only P_AOFormTitle is
                // specific to this section.
                mark = doc.Range.Bookmarks["AOTableTitle"];
                if (mark != null)
                {
                    mark.Text = App.Source.LangText["P_AOFormTitle"];
                }

                mark = doc.Range.Bookmarks["AOMode"];
                if (mark != null)
                {
                    mark.Text = App.Source.LangText["DG2_ReadMode"];
                }

                mark = doc.Range.Bookmarks["AOReadCode"];
                if (mark != null)
                {
                    mark.Text = App.Source.LangText["DG2_ReadFunCode"];
                }

                mark = doc.Range.Bookmarks["AOWriteCode"];
                if (mark != null)
                {
                    mark.Text = App.Source.LangText["DG2_WriteFunCode"];
                }

                mark = doc.Range.Bookmarks["AODataType"];
                if (mark != null)
                {
                    mark.Text = App.Source.LangText["DG2_DataFormat"];
                }

                mark = doc.Range.Bookmarks["AOAddr"];
                if (mark != null)
                {
                    mark.Text = App.Source.LangText["DG2_RegAddress"];
                }

                // For example, if this list is null, no table follows the AO header, so the DI
                // section's index 6 lands on the table after the DI header. After the DI rows are
                // inserted, the DO section's index 8 is off by one in the same way, and so on down
                // the report.
                if (_MdPrintTable.AnalogOutputParamTableList != null)
                {
                    DataTable Datas_AnalogOut = new DataTable("AOTable");
                    DataColumn ColumnA = new DataColumn("Mode", Type.GetType("System.String"));
                    DataColumn ColumnB = new DataColumn("ReadCode", Type.GetType("System.String"));
                    DataColumn ColumnC = new DataColumn("WriteCode", Type.GetType("System.String"));
                    DataColumn ColumnD = new DataColumn("DataType", Type.GetType("System.String"));
                    DataColumn ColumnE = new DataColumn("ADDR", Type.GetType("System.String"));

                    int nCount = _MdPrintTable.AnalogOutputParamTableList.Count;
                    Datas_AnalogOut.Columns.Add(ColumnA);
                    Datas_AnalogOut.Columns.Add(ColumnB);
                    Datas_AnalogOut.Columns.Add(ColumnC);
                    Datas_AnalogOut.Columns.Add(ColumnD);
                    Datas_AnalogOut.Columns.Add(ColumnE);
                    DataRow rowA = null;

                    // Row i of Datas_AnalogOut is entry i of the output list. The same five fields
                    // are copied as in the AI section, in the same order.
                    for (int i = 0; i < nCount; i++)
                    {
                        ParameterTableInfo parameterTableInfo = new ParameterTableInfo();
                        parameterTableInfo = _MdPrintTable.AnalogOutputParamTableList[i];

                        rowA = Datas_AnalogOut.NewRow();
                        rowA["Mode"] = parameterTableInfo.ReadMode;
                        rowA["ReadCode"] = parameterTableInfo.ReadFunCode;
                        rowA["WriteCode"] = parameterTableInfo.WriteFunCode;
                        rowA["DataType"] = parameterTableInfo.DataFormat;
                        rowA["ADDR"] = parameterTableInfo.Address;

                        Datas_AnalogOut.Rows.Add(rowA);
                    }

                    List<double> listWidth = new List<double>();

                    for (int j = 0; j < Datas_AnalogOut.Columns.Count; ++j)
                    {
                        // The AO header is table 4: the public header and its rows are 0 and 1,
                        // and the AI header and its rows are 2 and 3.
                        builder.MoveToCell(4, 0, j, 0);
                        double width = builder.CellFormat.Width;
                        listWidth.Add(width);
                    }

                    // The cursor leaves the AO header, whose cells were only read, and moves to
                    // the AOTable bookmark. The rows written from here form a table of their own.
                    builder.MoveToBookmark("AOTable");
                    builder.StartTable();
                    for (int i = 0; i < nCount; i++)
                    {
                        for (int j = 0; j < Datas_AnalogOut.Columns.Count; j++)
                        {
                            //而后，就可以写入第一个单元格了  
                            builder.InsertCell();
                            //边框
                            builder.CellFormat.Borders.LineStyle = LineStyle.Single;
                            builder.CellFormat.Borders.Color = System.Drawing.Color.Black;
                            builder.CellFormat.Width = listWidth[j];
                            builder.CellFormat.VerticalMerge = CellMerge.None;
                            builder.CellFormat.VerticalAlignment = CellVerticalAlignment.Center;

                            //水平方向上居中对齐
                            builder.ParagraphFormat.Alignment = ParagraphAlignment.Center;
                            // Row i and column j of the DataTable become row i, cell j in Word.
                            // For example, i = 0 and j = 3 prints the DataFormat of the first AO
                            // entry.
                            builder.Write(Datas_AnalogOut.Rows[i][j].ToString());
                        }

                        //该行结束
                        builder.EndRow();
                    }

                    // As in AI, the table is closed before the AOTable placeholder is cleared, and
                    // no EndBookmark call follows.
                    builder.EndTable();
                    // AOTable must exist in the template; a null bookmark here throws and ends the
                    // whole print run.
                    doc.Range.Bookmarks["AOTable"].Text = "";
                }

                #endregion

                #region 数字量输入表

                // The DI section repeats the AI steps one for one: six captions, a five-column
                // DataTable from DigitalInputParamTableList, widths from a header table, and rows
                // written at the DITable bookmark.
                mark = doc.Range.Bookmarks["DITableTitle"];
                if (mark != null)
                {
                    mark.Text = App.Source.LangText["P_DIFormTitle"];
                }

                mark = doc.Range.Bookmarks["DIMode"];
                if (mark != null)
                {
                    mark.Text = App.Source.LangText["DG2_ReadMode"];
                }

                mark = doc.Range.Bookmarks["DIReadCode"];
                if (mark != null)
                {
                    mark.Text = App.Source.LangText["DG2_ReadFunCode"];
                }

                mark = doc.Range.Bookmarks["DIWriteCode"];
                if (mark != null)
                {
                    mark.Text = App.Source.LangText["DG2_WriteFunCode"];
                }

                mark = doc.Range.Bookmarks["DIDataType"];
                if (mark != null)
                {
                    mark.Text = App.Source.LangText["DG2_DataFormat"];
                }

                mark = doc.Range.Bookmarks["DIAddr"];
                if (mark != null)
                {
                    mark.Text = App.Source.LangText["DG2_RegAddress"];
                }

                // Only a null list skips the table. An empty list still reaches StartTable and
                // EndTable at the DITable bookmark, with no rows written between them.
                if (_MdPrintTable.DigitalInputParamTableList != null)
                {
                    DataTable Datas_DigitalIn = new DataTable("DITable");
                    DataColumn ColumnA = new DataColumn("Mode", Type.GetType("System.String"));
                    DataColumn ColumnB = new DataColumn("ReadCode", Type.GetType("System.String"));
                    DataColumn ColumnC = new DataColumn("WriteCode", Type.GetType("System.String"));
                    DataColumn ColumnD = new DataColumn("DataType", Type.GetType("System.String"));
                    DataColumn ColumnE = new DataColumn("ADDR", Type.GetType("System.String"));

                    int nCount = _MdPrintTable.DigitalInputParamTableList.Count;
                    Datas_DigitalIn.Columns.Add(ColumnA);
                    Datas_DigitalIn.Columns.Add(ColumnB);
                    Datas_DigitalIn.Columns.Add(ColumnC);
                    Datas_DigitalIn.Columns.Add(ColumnD);
                    Datas_DigitalIn.Columns.Add(ColumnE);
                    DataRow rowA = null;

                    for (int i = 0; i < nCount; i++)
                    {
                        ParameterTableInfo parameterTableInfo = new ParameterTableInfo();
                        parameterTableInfo = _MdPrintTable.DigitalInputParamTableList[i];

                        rowA = Datas_DigitalIn.NewRow();
                        rowA["Mode"] = parameterTableInfo.ReadMode;
                        rowA["ReadCode"] = parameterTableInfo.ReadFunCode;
                        rowA["WriteCode"] = parameterTableInfo.WriteFunCode;
                        rowA["DataType"] = parameterTableInfo.DataFormat;
                        rowA["ADDR"] = parameterTableInfo.Address;

                        Datas_DigitalIn.Rows.Add(rowA);
                    }

                    List<double> listWidth = new List<double>();

                    for (int j = 0; j < Datas_DigitalIn.Columns.Count; ++j)
                    {
                        // The DI header is table 6, after three header-and-rows pairs (public, AI,
                        // AO).
                        builder.MoveToCell(6, 0, j, 0);
                        double width = builder.CellFormat.Width;
                        listWidth.Add(width);
                    }

                    // The cursor moves from table 6 to DITable. The header cells whose widths were
                    // copied are only read, never written.
                    builder.MoveToBookmark("DITable");
                    builder.StartTable();
                    for (int i = 0; i < nCount; i++)
                    {
                        for (int j = 0; j < Datas_DigitalIn.Columns.Count; j++)
                        {
                            //而后，就可以写入第一个单元格了  
                            builder.InsertCell();
                            //边框
                            builder.CellFormat.Borders.LineStyle = LineStyle.Single;
                            builder.CellFormat.Borders.Color = System.Drawing.Color.Black;
                            builder.CellFormat.Width = listWidth[j];
                            builder.CellFormat.VerticalMerge = CellMerge.None;
                            builder.CellFormat.VerticalAlignment = CellVerticalAlignment.Center;

                            //水平方向上居中对齐
                            builder.ParagraphFormat.Alignment = ParagraphAlignment.Center;
                            // For example, i = 2 and j = 4 prints the Address of the third DI
                            // entry, under the register address heading.
                            builder.Write(Datas_DigitalIn.Rows[i][j].ToString());
                        }

                        //该行结束
                        builder.EndRow();
                    }

                    builder.EndTable();
                    // If this bookmark lookup returns null, the exception skips DO, FLOAT,
                    // UNSIGN32, UNSIGN16, UNSIGN8, OCTET and the exclusive area, and none of them
                    // are filled.
                    doc.Range.Bookmarks["DITable"].Text = "";
                }

                #endregion

                #region 数字量输出表

                // The DO captions follow the same pattern. P_DOFormTitle is the only key that
                // differs from the other parameter sections.
                mark = doc.Range.Bookmarks["DOTableTitle"];
                if (mark != null)
                {
                    mark.Text = App.Source.LangText["P_DOFormTitle"];
                }

                mark = doc.Range.Bookmarks["DOMode"];
                if (mark != null)
                {
                    mark.Text = App.Source.LangText["DG2_ReadMode"];
                }

                mark = doc.Range.Bookmarks["DOReadCode"];
                if (mark != null)
                {
                    mark.Text = App.Source.LangText["DG2_ReadFunCode"];
                }

                mark = doc.Range.Bookmarks["DOWriteCode"];
                if (mark != null)
                {
                    mark.Text = App.Source.LangText["DG2_WriteFunCode"];
                }

                mark = doc.Range.Bookmarks["DODataType"];
                if (mark != null)
                {
                    mark.Text = App.Source.LangText["DG2_DataFormat"];
                }

                mark = doc.Range.Bookmarks["DOAddr"];
                if (mark != null)
                {
                    mark.Text = App.Source.LangText["DG2_RegAddress"];
                }

                // DigitalOutputParamTableList feeds the DO rows in list order. The five fields
                // copied per entry are the same ParameterTableInfo members that every parameter
                // section uses.
                if (_MdPrintTable.DigitalOutputParamTableList != null)
                {
                    DataTable Datas_DigitalOut = new DataTable("DOTable");
                    DataColumn ColumnA = new DataColumn("Mode", Type.GetType("System.String"));
                    DataColumn ColumnB = new DataColumn("ReadCode", Type.GetType("System.String"));
                    DataColumn ColumnC = new DataColumn("WriteCode", Type.GetType("System.String"));
                    DataColumn ColumnD = new DataColumn("DataType", Type.GetType("System.String"));
                    DataColumn ColumnE = new DataColumn("ADDR", Type.GetType("System.String"));

                    // nCount here counts DO entries only. Each section computes its own count, so
                    // lists of different lengths give tables of different heights.
                    int nCount = _MdPrintTable.DigitalOutputParamTableList.Count;
                    Datas_DigitalOut.Columns.Add(ColumnA);
                    Datas_DigitalOut.Columns.Add(ColumnB);
                    Datas_DigitalOut.Columns.Add(ColumnC);
                    Datas_DigitalOut.Columns.Add(ColumnD);
                    Datas_DigitalOut.Columns.Add(ColumnE);
                    DataRow rowA = null;

                    for (int i = 0; i < nCount; i++)
                    {
                        ParameterTableInfo parameterTableInfo = new ParameterTableInfo();
                        parameterTableInfo = _MdPrintTable.DigitalOutputParamTableList[i];

                        rowA = Datas_DigitalOut.NewRow();
                        rowA["Mode"] = parameterTableInfo.ReadMode;
                        rowA["ReadCode"] = parameterTableInfo.ReadFunCode;
                        rowA["WriteCode"] = parameterTableInfo.WriteFunCode;
                        rowA["DataType"] = parameterTableInfo.DataFormat;
                        rowA["ADDR"] = parameterTableInfo.Address;

                        Datas_DigitalOut.Rows.Add(rowA);
                    }

                    List<double> listWidth = new List<double>();

                    for (int j = 0; j < Datas_DigitalOut.Columns.Count; ++j)
                    {
                        // The DO header is table 8, after four header-and-rows pairs.
                        builder.MoveToCell(8, 0, j, 0);
                        // The DO rows written below become table 9. Before they exist, the FLOAT
                        // header sits at index 9, and once they are inserted it moves to 10, which
                        // is the index the FLOAT section reads.
                        double width = builder.CellFormat.Width;
                        listWidth.Add(width);
                    }

                    builder.MoveToBookmark("DOTable");
                    builder.StartTable();
                    for (int i = 0; i < nCount; i++)
                    {
                        for (int j = 0; j < Datas_DigitalOut.Columns.Count; j++)
                        {
                            //而后，就可以写入第一个单元格了  
                            builder.InsertCell();
                            //边框
                            builder.CellFormat.Borders.LineStyle = LineStyle.Single;
                            builder.CellFormat.Borders.Color = System.Drawing.Color.Black;
                            builder.CellFormat.Width = listWidth[j];
                            builder.CellFormat.VerticalMerge = CellMerge.None;
                            builder.CellFormat.VerticalAlignment = CellVerticalAlignment.Center;

                            //水平方向上居中对齐
                            builder.ParagraphFormat.Alignment = ParagraphAlignment.Center;
                            // Cell 1 of every DO row shows ReadFunCode and cell 2 shows
                            // WriteFunCode, because ReadCode and WriteCode were added to the
                            // DataTable in that order.
                            builder.Write(Datas_DigitalOut.Rows[i][j].ToString());
                        }

                        //该行结束
                        builder.EndRow();
                    }

                    builder.EndTable();
                    // Clearing DOTable removes the template's placeholder text now that the
                    // generated rows stand at that spot.
                    doc.Range.Bookmarks["DOTable"].Text = "";
                }

                #endregion

                #region float表

                // FLOAT, UNSIGN32, UNSIGN16, UNSIGN8 and OCTET follow, each with the same six
                // captions and five columns as the I/O sections. They differ only in title key,
                // source list, bookmark names and header index.
                mark = doc.Range.Bookmarks["FLOATTableTitle"];
                if (mark != null)
                {
                    mark.Text = App.Source.LangText["P_FLOATFormTitle"];
                }

                mark = doc.Range.Bookmarks["FLOATMode"];
                if (mark != null)
                {
                    mark.Text = App.Source.LangText["DG2_ReadMode"];
                }

                mark = doc.Range.Bookmarks["FLOATReadCode"];
                if (mark != null)
                {
                    mark.Text = App.Source.LangText["DG2_ReadFunCode"];
                }

                mark = doc.Range.Bookmarks["FLOATWriteCode"];
                if (mark != null)
                {
                    mark.Text = App.Source.LangText["DG2_WriteFunCode"];
                }

                mark = doc.Range.Bookmarks["FLOATDataType"];
                if (mark != null)
                {
                    mark.Text = App.Source.LangText["DG2_DataFormat"];
                }

                mark = doc.Range.Bookmarks["FLOATAddr"];
                if (mark != null)
                {
                    mark.Text = App.Source.LangText["DG2_RegAddress"];
                }

                // FloatParamTableList drives this section. A count of 3, for instance, yields 3
                // rows of 5 cells, 15 InsertCell calls in all.
                if (_MdPrintTable.FloatParamTableList != null)
                {
                    // The DataTable is named FLOATTable, the same as the bookmark, but nothing
                    // here looks the table up by that name.
                    DataTable Datas_Float = new DataTable("FLOATTable");
                    DataColumn ColumnA = new DataColumn("Mode", Type.GetType("System.String"));
                    DataColumn ColumnB = new DataColumn("ReadCode", Type.GetType("System.String"));
                    DataColumn ColumnC = new DataColumn("WriteCode", Type.GetType("System.String"));
                    DataColumn ColumnD = new DataColumn("DataType", Type.GetType("System.String"));
                    DataColumn ColumnE = new DataColumn("ADDR", Type.GetType("System.String"));

                    int nCount = _MdPrintTable.FloatParamTableList.Count;
                    Datas_Float.Columns.Add(ColumnA);
                    Datas_Float.Columns.Add(ColumnB);
                    Datas_Float.Columns.Add(ColumnC);
                    Datas_Float.Columns.Add(ColumnD);
                    Datas_Float.Columns.Add(ColumnE);
                    DataRow rowA = null;

                    for (int i = 0; i < nCount; i++)
                    {
                        ParameterTableInfo parameterTableInfo = new ParameterTableInfo();
                        parameterTableInfo = _MdPrintTable.FloatParamTableList[i];

                        rowA = Datas_Float.NewRow();
                        rowA["Mode"] = parameterTableInfo.ReadMode;
                        rowA["ReadCode"] = parameterTableInfo.ReadFunCode;
                        rowA["WriteCode"] = parameterTableInfo.WriteFunCode;
                        rowA["DataType"] = parameterTableInfo.DataFormat;
                        rowA["ADDR"] = parameterTableInfo.Address;

                        Datas_Float.Rows.Add(rowA);
                    }

                    List<double> listWidth = new List<double>();

                    for (int j = 0; j < Datas_Float.Columns.Count; ++j)
                    {
                        // The FLOAT header is table 10, after five header-and-rows pairs.
                        builder.MoveToCell(10, 0, j, 0);
                        double width = builder.CellFormat.Width;
                        listWidth.Add(width);
                    }

                    builder.MoveToBookmark("FLOATTable");
                    builder.StartTable();
                    for (int i = 0; i < nCount; i++)
                    {
                        for (int j = 0; j < Datas_Float.Columns.Count; j++)
                        {
                            //而后，就可以写入第一个单元格了  
                            builder.InsertCell();
                            //边框
                            builder.CellFormat.Borders.LineStyle = LineStyle.Single;
                            builder.CellFormat.Borders.Color = System.Drawing.Color.Black;
                            builder.CellFormat.Width = listWidth[j];
                            builder.CellFormat.VerticalMerge = CellMerge.None;
                            builder.CellFormat.VerticalAlignment = CellVerticalAlignment.Center;

                            //水平方向上居中对齐
                            builder.ParagraphFormat.Alignment = ParagraphAlignment.Center;
                            // For each i, j runs from 0 to 4. A FLOAT list of 2 entries therefore
                            // writes cells (0,0) through (0,4), then (1,0) through (1,4).
                            builder.Write(Datas_Float.Rows[i][j].ToString());
                        }

                        //该行结束
                        builder.EndRow();
                    }

                    builder.EndTable();
                    doc.Range.Bookmarks["FLOATTable"].Text = "";
                }

                #endregion

                #region UNSIGN32表

                // The bookmarks in this section are spelled UNSIGN32, while the list further down
                // is USIGN32ParamTableList. Each name must match its own side: the template's
                // bookmarks and the property on _MdPrintTable.
                mark = doc.Range.Bookmarks["UNSIGN32TableTitle"];
                if (mark != null)
                {
                    mark.Text = App.Source.LangText["P_UNSIGN32FormTitle"];
                }

                mark = doc.Range.Bookmarks["UNSIGN32Mode"];
                if (mark != null)
                {
                    mark.Text = App.Source.LangText["DG2_ReadMode"];
                }

                mark = doc.Range.Bookmarks["UNSIGN32ReadCode"];
                if (mark != null)
                {
                    mark.Text = App.Source.LangText["DG2_ReadFunCode"];
                }

                mark = doc.Range.Bookmarks["UNSIGN32WriteCode"];
                if (mark != null)
                {
                    mark.Text = App.Source.LangText["DG2_WriteFunCode"];
                }

                mark = doc.Range.Bookmarks["UNSIGN32DataType"];
                if (mark != null)
                {
                    mark.Text = App.Source.LangText["DG2_DataFormat"];
                }

                mark = doc.Range.Bookmarks["UNSIGN32Addr"];
                if (mark != null)
                {
                    mark.Text = App.Source.LangText["DG2_RegAddress"];
                }

                // USIGN32ParamTableList is read only when it is non-null. Its entries are the same
                // ParameterTableInfo type, so the five copied fields are identical to the FLOAT
                // section's.
                if (_MdPrintTable.USIGN32ParamTableList != null)
                {
                    DataTable Datas_USign32 = new DataTable("UNSIGN32Table");
                    DataColumn ColumnA = new DataColumn("Mode", Type.GetType("System.String"));
                    DataColumn ColumnB = new DataColumn("ReadCode", Type.GetType("System.String"));
                    DataColumn ColumnC = new DataColumn("WriteCode", Type.GetType("System.String"));
                    DataColumn ColumnD = new DataColumn("DataType", Type.GetType("System.String"));
                    DataColumn ColumnE = new DataColumn("ADDR", Type.GetType("System.String"));

                    int nCount = _MdPrintTable.USIGN32ParamTableList.Count;
                    Datas_USign32.Columns.Add(ColumnA);
                    Datas_USign32.Columns.Add(ColumnB);
                    Datas_USign32.Columns.Add(ColumnC);
                    Datas_USign32.Columns.Add(ColumnD);
                    Datas_USign32.Columns.Add(ColumnE);
                    DataRow rowA = null;

                    for (int i = 0; i < nCount; i++)
                    {
                        ParameterTableInfo parameterTableInfo = new ParameterTableInfo();
                        parameterTableInfo = _MdPrintTable.USIGN32ParamTableList[i];

                        rowA = Datas_USign32.NewRow();
                        rowA["Mode"] = parameterTableInfo.ReadMode;
                        rowA["ReadCode"] = parameterTableInfo.ReadFunCode;
                        rowA["WriteCode"] = parameterTableInfo.WriteFunCode;
                        rowA["DataType"] = parameterTableInfo.DataFormat;
                        rowA["ADDR"] = parameterTableInfo.Address;

                        Datas_USign32.Rows.Add(rowA);
                    }

                    List<double> listWidth = new List<double>();

                    for (int j = 0; j < Datas_USign32.Columns.Count; ++j)
                    {
                        // The UNSIGN32 header is table 12, after six header-and-rows pairs.
                        builder.MoveToCell(12, 0, j, 0);
                        double width = builder.CellFormat.Width;
                        listWidth.Add(width);
                    }

                    builder.MoveToBookmark("UNSIGN32Table");
                    builder.StartTable();
                    for (int i = 0; i < nCount; i++)
                    {
                        for (int j = 0; j < Datas_USign32.Columns.Count; j++)
                        {
                            //而后，就可以写入第一个单元格了  
                            builder.InsertCell();
                            //边框
                            builder.CellFormat.Borders.LineStyle = LineStyle.Single;
                            builder.CellFormat.Borders.Color = System.Drawing.Color.Black;
                            builder.CellFormat.Width = listWidth[j];
                            builder.CellFormat.VerticalMerge = CellMerge.None;
                            builder.CellFormat.VerticalAlignment = CellVerticalAlignment.Center;

                            //水平方向上居中对齐
                            builder.ParagraphFormat.Alignment = ParagraphAlignment.Center;
                            // The text written is exactly what ToString gives for the stored
                            // value. No unit or number format is applied at this point.
                            builder.Write(Datas_USign32.Rows[i][j].ToString());
                        }

                        //该行结束
                        builder.EndRow();
                    }

                    builder.EndTable();
                    doc.Range.Bookmarks["UNSIGN32Table"].Text = "";
                }

                #endregion

                #region UNSIGN16表

                // UNSIGN16 uses the same caption pattern, and only P_UNSIGN16FormTitle is its own
                // key.
                mark = doc.Range.Bookmarks["UNSIGN16TableTitle"];
                if (mark != null)
                {
                    mark.Text = App.Source.LangText["P_UNSIGN16FormTitle"];
                }

                mark = doc.Range.Bookmarks["UNSIGN16Mode"];
                if (mark != null)
                {
                    mark.Text = App.Source.LangText["DG2_ReadMode"];
                }

                mark = doc.Range.Bookmarks["UNSIGN16ReadCode"];
                if (mark != null)
                {
                    mark.Text = App.Source.LangText["DG2_ReadFunCode"];
                }

                mark = doc.Range.Bookmarks["UNSIGN16WriteCode"];
                if (mark != null)
                {
                    mark.Text = App.Source.LangText["DG2_WriteFunCode"];
                }

                mark = doc.Range.Bookmarks["UNSIGN16DataType"];
                if (mark != null)
                {
                    mark.Text = App.Source.LangText["DG2_DataFormat"];
                }

                mark = doc.Range.Bookmarks["UNSIGN16Addr"];
                if (mark != null)
                {
                    mark.Text = App.Source.LangText["DG2_RegAddress"];
                }

                // USIGN16ParamTableList feeds this section's rows. When it is null, the
                // UNSIGN16Table placeholder text stays on the printed page.
                if (_MdPrintTable.USIGN16ParamTableList != null)
                {
                    DataTable Datas_USign16 = new DataTable("UNSIGN16Table");
                    DataColumn ColumnA = new DataColumn("Mode", Type.GetType("System.String"));
                    DataColumn ColumnB = new DataColumn("ReadCode", Type.GetType("System.String"));
                    DataColumn ColumnC = new DataColumn("WriteCode", Type.GetType("System.String"));
                    DataColumn ColumnD = new DataColumn("DataType", Type.GetType("System.String"));
                    DataColumn ColumnE = new DataColumn("ADDR", Type.GetType("System.String"));

                    int nCount = _MdPrintTable.USIGN16ParamTableList.Count;
                    Datas_USign16.Columns.Add(ColumnA);
                    Datas_USign16.Columns.Add(ColumnB);
                    Datas_USign16.Columns.Add(ColumnC);
                    Datas_USign16.Columns.Add(ColumnD);
                    Datas_USign16.Columns.Add(ColumnE);
                    DataRow rowA = null;

                    for (int i = 0; i < nCount; i++)
                    {
                        ParameterTableInfo parameterTableInfo = new ParameterTableInfo();
                        parameterTableInfo = _MdPrintTable.USIGN16ParamTableList[i];

                        rowA = Datas_USign16.NewRow();
                        rowA["Mode"] = parameterTableInfo.ReadMode;
                        rowA["ReadCode"] = parameterTableInfo.ReadFunCode;
                        rowA["WriteCode"] = parameterTableInfo.WriteFunCode;
                        rowA["DataType"] = parameterTableInfo.DataFormat;
                        rowA["ADDR"] = parameterTableInfo.Address;

                        Datas_USign16.Rows.Add(rowA);
                    }

                    List<double> listWidth = new List<double>();

                    for (int j = 0; j < Datas_USign16.Columns.Count; ++j)
                    {
                        // The UNSIGN16 header is table 14, after seven header-and-rows pairs.
                        builder.MoveToCell(14, 0, j, 0);
                        double width = builder.CellFormat.Width;
                        listWidth.Add(width);
                    }

                    // The widths were read before this move because MoveToCell relocates the
                    // cursor. Reading them after StartTable would pull the cursor out of the table
                    // being built.
                    builder.MoveToBookmark("UNSIGN16Table");
                    builder.StartTable();
                    for (int i = 0; i < nCount; i++)
                    {
                        for (int j = 0; j < Datas_USign16.Columns.Count; j++)
                        {
                            //而后，就可以写入第一个单元格了  
                            builder.InsertCell();
                            //边框
                            builder.CellFormat.Borders.LineStyle = LineStyle.Single;
                            builder.CellFormat.Borders.Color = System.Drawing.Color.Black;
                            builder.CellFormat.Width = listWidth[j];
                            builder.CellFormat.VerticalMerge = CellMerge.None;
                            builder.CellFormat.VerticalAlignment = CellVerticalAlignment.Center;

                            //水平方向上居中对齐
                            builder.ParagraphFormat.Alignment = ParagraphAlignment.Center;
                            builder.Write(Datas_USign16.Rows[i][j].ToString());
                        }

                        //该行结束
                        builder.EndRow();
                    }

                    builder.EndTable();
                    doc.Range.Bookmarks["UNSIGN16Table"].Text = "";
                }

                #endregion

                #region UNSIGN8表

                // UNSIGN8 again uses the shared heading keys, with P_UNSIGN8FormTitle as its only
                // section-specific caption.
                mark = doc.Range.Bookmarks["UNSIGN8TableTitle"];
                if (mark != null)
                {
                    mark.Text = App.Source.LangText["P_UNSIGN8FormTitle"];
                }

                mark = doc.Range.Bookmarks["UNSIGN8Mode"];
                if (mark != null)
                {
                    mark.Text = App.Source.LangText["DG2_ReadMode"];
                }

                mark = doc.Range.Bookmarks["UNSIGN8ReadCode"];
                if (mark != null)
                {
                    mark.Text = App.Source.LangText["DG2_ReadFunCode"];
                }

                mark = doc.Range.Bookmarks["UNSIGN8WriteCode"];
                if (mark != null)
                {
                    mark.Text = App.Source.LangText["DG2_WriteFunCode"];
                }

                mark = doc.Range.Bookmarks["UNSIGN8DataType"];
                if (mark != null)
                {
                    mark.Text = App.Source.LangText["DG2_DataFormat"];
                }

                mark = doc.Range.Bookmarks["UNSIGN8Addr"];
                if (mark != null)
                {
                    mark.Text = App.Source.LangText["DG2_RegAddress"];
                }

                // With every list present, these UNSIGN8 rows are the ninth generated table in the
                // report, after public, AI, AO, DI, DO, FLOAT, UNSIGN32 and UNSIGN16.
                if (_MdPrintTable.USIGN8ParamTableList != null)
                {
                    DataTable Datas_USign8 = new DataTable("UNSIGN8Table");
                    DataColumn ColumnA = new DataColumn("Mode", Type.GetType("System.String"));
                    DataColumn ColumnB = new DataColumn("ReadCode", Type.GetType("System.String"));
                    DataColumn ColumnC = new DataColumn("WriteCode", Type.GetType("System.String"));
                    DataColumn ColumnD = new DataColumn("DataType", Type.GetType("System.String"));
                    DataColumn ColumnE = new DataColumn("ADDR", Type.GetType("System.String"));

                    int nCount = _MdPrintTable.USIGN8ParamTableList.Count;
                    Datas_USign8.Columns.Add(ColumnA);
                    Datas_USign8.Columns.Add(ColumnB);
                    Datas_USign8.Columns.Add(ColumnC);
                    Datas_USign8.Columns.Add(ColumnD);
                    Datas_USign8.Columns.Add(ColumnE);
                    DataRow rowA = null;

                    for (int i = 0; i < nCount; i++)
                    {
                        ParameterTableInfo parameterTableInfo = new ParameterTableInfo();
                        parameterTableInfo = _MdPrintTable.USIGN8ParamTableList[i];

                        rowA = Datas_USign8.NewRow();
                        rowA["Mode"] = parameterTableInfo.ReadMode;
                        rowA["ReadCode"] = parameterTableInfo.ReadFunCode;
                        rowA["WriteCode"] = parameterTableInfo.WriteFunCode;
                        rowA["DataType"] = parameterTableInfo.DataFormat;
                        rowA["ADDR"] = parameterTableInfo.Address;

                        Datas_USign8.Rows.Add(rowA);
                    }

                    List<double> listWidth = new List<double>();

                    for (int j = 0; j < Datas_USign8.Columns.Count; ++j)
                    {
                        // The UNSIGN8 header is table 16, after eight header-and-rows pairs.
                        builder.MoveToCell(16, 0, j, 0);
                        // Once the rows below are inserted they become table 17, which places the
                        // OCTET header at 18, the index the next section reads.
                        double width = builder.CellFormat.Width;
                        listWidth.Add(width);
                    }

                    builder.MoveToBookmark("UNSIGN8Table");
                    builder.StartTable();
                    for (int i = 0; i < nCount; i++)
                    {
                        for (int j = 0; j < Datas_USign8.Columns.Count; j++)
                        {
                            //而后，就可以写入第一个单元格了  
                            builder.InsertCell();
                            //边框
                            builder.CellFormat.Borders.LineStyle = LineStyle.Single;
                            builder.CellFormat.Borders.Color = System.Drawing.Color.Black;
                            builder.CellFormat.Width = listWidth[j];
                            builder.CellFormat.VerticalMerge = CellMerge.None;
                            builder.CellFormat.VerticalAlignment = CellVerticalAlignment.Center;

                            //水平方向上居中对齐
                            builder.ParagraphFormat.Alignment = ParagraphAlignment.Center;
                            builder.Write(Datas_USign8.Rows[i][j].ToString());
                        }

                        //该行结束
                        builder.EndRow();
                    }

                    builder.EndTable();
                    doc.Range.Bookmarks["UNSIGN8Table"].Text = "";
                }

                #endregion

                #region Octet表

                // OCTET is the last parameter section, and its header at table 18 is the highest
                // index the method reads. With all lists present, the body holds at least 20
                // tables once the OCTET rows are written.
                mark = doc.Range.Bookmarks["OCTETTableTitle"];
                if (mark != null)
                {
                    mark.Text = App.Source.LangText["P_OCTETFormTitle"];
                }

                mark = doc.Range.Bookmarks["OCTETMode"];
                if (mark != null)
                {
                    mark.Text = App.Source.LangText["DG2_ReadMode"];
                }

                mark = doc.Range.Bookmarks["OCTETReadCode"];
                if (mark != null)
                {
                    mark.Text = App.Source.LangText["DG2_ReadFunCode"];
                }

                mark = doc.Range.Bookmarks["OCTETWriteCode"];
                if (mark != null)
                {
                    mark.Text = App.Source.LangText["DG2_WriteFunCode"];
                }

                mark = doc.Range.Bookmarks["OCTETDataType"];
                if (mark != null)
                {
                    mark.Text = App.Source.LangText["DG2_DataFormat"];
                }

                mark = doc.Range.Bookmarks["OCTETAddr"];
                if (mark != null)
                {
                    mark.Text = App.Source.LangText["DG2_RegAddress"];
                }

                // OctetParamTableList is the last list of ParameterTableInfo entries. After it,
                // only the Name/Value exclusive list remains.
                if (_MdPrintTable.OctetParamTableList != null)
                {
                    DataTable Datas_Octet = new DataTable("OCTETTable");
                    DataColumn ColumnA = new DataColumn("Mode", Type.GetType("System.String"));
                    DataColumn ColumnB = new DataColumn("ReadCode", Type.GetType("System.String"));
                    DataColumn ColumnC = new DataColumn("WriteCode", Type.GetType("System.String"));
                    DataColumn ColumnD = new DataColumn("DataType", Type.GetType("System.String"));
                    DataColumn ColumnE = new DataColumn("ADDR", Type.GetType("System.String"));

                    int nCount = _MdPrintTable.OctetParamTableList.Count;
                    Datas_Octet.Columns.Add(ColumnA);
                    Datas_Octet.Columns.Add(ColumnB);
                    Datas_Octet.Columns.Add(ColumnC);
                    Datas_Octet.Columns.Add(ColumnD);
                    Datas_Octet.Columns.Add(ColumnE);
                    DataRow rowA = null;

                    for (int i = 0; i < nCount; i++)
                    {
                        ParameterTableInfo parameterTableInfo = new ParameterTableInfo();
                        parameterTableInfo = _MdPrintTable.OctetParamTableList[i];

                        rowA = Datas_Octet.NewRow();
                        rowA["Mode"] = parameterTableInfo.ReadMode;
                        rowA["ReadCode"] = parameterTableInfo.ReadFunCode;
                        rowA["WriteCode"] = parameterTableInfo.WriteFunCode;
                        rowA["DataType"] = parameterTableInfo.DataFormat;
                        rowA["ADDR"] = parameterTableInfo.Address;

                        Datas_Octet.Rows.Add(rowA);
                    }

                    List<double> listWidth = new List<double>();

                    for (int j = 0; j < Datas_Octet.Columns.Count; ++j)
                    {
                        // The OCTET header is table 18, after nine header-and-rows pairs.
                        builder.MoveToCell(18, 0, j, 0);
                        double width = builder.CellFormat.Width;
                        listWidth.Add(width);
                    }

                    builder.MoveToBookmark("OCTETTable");
                    builder.StartTable();
                    for (int i = 0; i < nCount; i++)
                    {
                        for (int j = 0; j < Datas_Octet.Columns.Count; j++)
                        {
                            //而后，就可以写入第一个单元格了  
                            builder.InsertCell();
                            //边框
                            builder.CellFormat.Borders.LineStyle = LineStyle.Single;
                            builder.CellFormat.Borders.Color = System.Drawing.Color.Black;
                            builder.CellFormat.Width = listWidth[j];
                            builder.CellFormat.VerticalMerge = CellMerge.None;
                            builder.CellFormat.VerticalAlignment = CellVerticalAlignment.Center;

                            //水平方向上居中对齐
                            builder.ParagraphFormat.Alignment = ParagraphAlignment.Center;
                            builder.Write(Datas_Octet.Rows[i][j].ToString());
                        }

                        //该行结束
                        builder.EndRow();
                    }

                    builder.EndTable();
                    doc.Range.Bookmarks["OCTETTable"].Text = "";
                }

                #endregion

                #region 单独寄存器地址区

                // This section reuses the Name/Value layout and caption keys of the public area
                // instead of the five parameter columns.
                mark = doc.Range.Bookmarks["PA_ExclusiveTableTitle"];
                if (mark != null)
                {
                    mark.Text = App.Source.LangText["PA_ExclusiveFormTitle"];
                }

                mark = doc.Range.Bookmarks["PA_ExclusiveName"];
                if (mark != null)
                {
                    mark.Text = App.Source.LangText["DG1_Name"];
                }

                mark = doc.Range.Bookmarks["PA_ExclusiveValue"];
                if (mark != null)
                {
                    mark.Text = App.Source.LangText["DG1_Value"];
                }

                // A null ExclusiveTableList skips the rows and leaves the PA_ExclusiveDatas
                // placeholder in place; the captions above are filled either way.
                if (_MdPrintTable.ExclusiveTableList != null)
                {
                    // The names Datas_Pub and pubTableInfo repeat the public section's names, but
                    // each is declared inside its own if block, so they are separate variables.
                    DataTable Datas_Pub = new DataTable();
                    DataColumn ColumnA = new DataColumn("名称", Type.GetType("System.String"));
                    DataColumn ColumnB = new DataColumn("值", Type.GetType("System.String"));

                    // ExclusiveTableList holds PublicTableInfo entries, the same type as the
                    // public list, so only Name and Value are printed for each exclusive register.
                    int nCount = _MdPrintTable.ExclusiveTableList.Count;
                    Datas_Pub.Columns.Add(ColumnA);
                    Datas_Pub.Columns.Add(ColumnB);
                    DataRow rowA = null;

                    for (int i = 0; i < nCount; i++)
                    {
                        PublicTableInfo pubTableInfo = new PublicTableInfo();
                        pubTableInfo = _MdPrintTable.ExclusiveTableList[i];

                        rowA = Datas_Pub.NewRow();
                        rowA["名称"] = pubTableInfo.Name;
                        rowA["值"] = pubTableInfo.Value;

                        Datas_Pub.Rows.Add(rowA);
                    }

                    List<double> listWidth = new List<double>();

                    for (int j = 0; j < Datas_Pub.Columns.Count; ++j)
                    {
                        // Table 0 is still the public header here, because every table this method
                        // inserted lies after it. The exclusive rows therefore take their two
                        // column widths from the public header, not from a table of their own.
                        builder.MoveToCell(0, 0, j, 0);
                        double width = builder.CellFormat.Width;
                        listWidth.Add(width);
                    }

                    // The bookmark for these rows is named PA_ExclusiveDatas, not the ...Table
                    // pattern used by the other sections; the template must use exactly this name.
                    builder.MoveToBookmark("PA_ExclusiveDatas");
                    builder.StartTable();
                    for (int i = 0; i < nCount; i++)
                    {
                        for (int j = 0; j < Datas_Pub.Columns.Count; j++)
                        {
                            //而后，就可以写入第一个单元格了  
                            builder.InsertCell();
                            //边框
                            builder.CellFormat.Borders.LineStyle = LineStyle.Single;
                            builder.CellFormat.Borders.Color = System.Drawing.Color.Black;
                            // listWidth holds the public header's two widths here, so the
                            // exclusive Name and Value cells line up with the public table's
                            // columns on the page.
                            builder.CellFormat.Width = listWidth[j];
                            builder.CellFormat.VerticalMerge = CellMerge.None;
                            builder.CellFormat.VerticalAlignment = CellVerticalAlignment.Center;

                            //水平方向上居中对齐
                            builder.ParagraphFormat.Alignment = ParagraphAlignment.Center;
                            // Exclusive rows print the name in the left cell and the value in the
                            // right one, in the same arrangement as the public table.
                            builder.Write(Datas_Pub.Rows[i][j].ToString());
                        }

                        //该行结束
                        builder.EndRow();
                    }
                    // PA_ExclusiveDatas must exist in the template. As in the public section, its
                    // text is cleared before EndTable, and the bookmark is ended explicitly
                    // afterwards.
                    doc.Range.Bookmarks["PA_ExclusiveDatas"].Text = "";
                    builder.EndTable();
                    builder.EndBookmark("PA_ExclusiveDatas");
                }

                #endregion


                //打开打印对话框
                PrintDialog dia = new PrintDialog();
                // ShowDialog returns bool?. Only an explicit false (cancel) stops here, and the
                // filled document is then dropped without being printed or saved.
                if (dia.ShowDialog() == false)
                {
                    // No printer was chosen, so the method returns here. Nothing that needs
                    // disposing has been created yet, and the filled document is dropped along
                    // with the method's locals.
                    return;
                }

                // The Windows Forms PrinterSettings type is written out in full because
                // System.Drawing.Printing is not among this file's using directives.
                System.Drawing.Printing.PrinterSettings printSetting = new System.Drawing.Printing.PrinterSettings();
                // Only the queue's full name crosses from the WPF dialog to the Windows Forms
                // settings. Copies, page range and other choices made in the dialog are not
                // carried over, so printing uses that printer's default settings.
                printSetting.PrinterName = dia.PrintQueue.FullName;

                // The filled in-memory document is handed to the preview through this wrapper; the
                // template file is not touched.
                AsposeWordsPrintDocument printDocument = new AsposeWordsPrintDocument(doc);
                // The settings are set on printDocument, so when that document is printed, the
                // output goes to the printer chosen in the dialog rather than the system default.
                printDocument.PrinterSettings = printSetting;
                // A new preview dialog is created for each report and disposed once it closes, so
                // no preview state carries over between runs.
                ActivePrintPreviewDialog printPreviewDialog = new ActivePrintPreviewDialog();
                //此句是打印预览关键，照抄，不理解啥意思  
                printPreviewDialog.Hide();
                printPreviewDialog.PrintPreviewControl.InvalidatePreview();
                // Document is assigned before the dialog is shown, so the preview renders the
                // filled document rather than an empty page.
                printPreviewDialog.Document = printDocument;
                // With a taskbar entry and a minimize button, the modal preview can be minimized
                // and brought back from the taskbar.
                printPreviewDialog.ShowInTaskbar = true;
                printPreviewDialog.MinimizeBox = true;
                // A zoom of 1 shows the page at 100 percent instead of letting the control fit the
                // page to the window.
                printPreviewDialog.PrintPreviewControl.Zoom = 1;
                // DocumentName is the name the print job carries while it prints; it does not
                // write a .docx file anywhere.
                printPreviewDialog.Document.DocumentName = "Modbus Parameters.docx";
                // This call is modal, so the method returns only after the user closes the
                // preview.
                printPreviewDialog.ShowDialog();
                // Dispose runs only after the modal preview has closed, so printDocument stays
                // usable for as long as the preview may render or print it. The preview is
                // disposed before the document it shows.
                printPreviewDialog.Dispose();
                printDocument.Dispose();
            }

            catch (SystemException ex)
            {
                // Only exceptions derived from SystemException are logged here; any other
                // exception type leaves the method unhandled. A missing template file or a missing
                // table bookmark both end up here, and in that case no preview is shown.
                WriteExceptionLog(ex);    
            }
        }

        #endregion
    }
}
