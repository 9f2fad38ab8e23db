/*
 * Fills a WPF FlowDocument with the contents of a ModbusPrintTable by appending styled rows to ten
 * TableRowGroups that the document names rowsDetails through rowsDetails9. Render is the only
 * entry point. It casts the untyped data argument, looks up each named group and the BorderedCell
 * style in the document, then walks one list per group. The first group gets two-column Name/Value
 * rows from the public table, and each of the other nine gets three-column
 * ReadMode/DataFormat/Address rows from one parameter list. Rows are only appended, so rendering
 * twice into the same document repeats every row.
 */
using Modbus_Gateway_Tools.Models;
using System.Windows;
using System.Windows.Documents;
using System.Windows.Forms;

namespace Modbus_Gateway_Tools
{
    /// <summary>
    /// The class keeps no fields, so one instance can render any number of documents, each call
    /// touching only the doc it is given.
    /// </summary>
    class FlowDocumentTable : IDocumentRenderer
    {
        /// <summary>
        /// Expects doc to hold all ten named row groups and data to be a ModbusPrintTable. The
        /// as-casts turn a missing group or another data type into null, and the first list access
        /// or Rows.Add on it then throws a NullReferenceException; rows already added to earlier
        /// groups stay in place.
        /// </summary>
        public void Render(FlowDocument doc, object data)
        {
            // This group holds the general Name/Value rows taken from PublicTableList.
            TableRowGroup publicTableRowGroup = doc.FindName("rowsDetails") as TableRowGroup;
            // Cast once and reused for all ten lists below.
            ModbusPrintTable table = data as ModbusPrintTable;
            // The same BorderedCell resource is fetched again before each block, so all ten tables
            // share one cell style.
            Style borderStyle = doc.Resources["BorderedCell"] as Style;
            // Adds one row per entry in list order; an empty list leaves the group unchanged.
            foreach (PublicTableInfo info in table.PublicTableList)
            {
                TableRow row = new TableRow();
                // A TableCell holds blocks rather than plain strings, so the text is wrapped in
                // its own Paragraph and Run; adding the Name cell first makes it the left column.
                TableCell cell = new TableCell(new Paragraph(new Run(info.Name)));
                cell.Style = borderStyle;
                row.Cells.Add(cell);


                // Value becomes the second column of the same row.
                cell = new TableCell(new Paragraph(new Run(info.Value)));
                cell.Style = borderStyle;
                row.Cells.Add(cell);

                publicTableRowGroup.Rows.Add(row);

            }
            // Analog input parameters go into rowsDetails1; this block and the eight after it
            // differ only in the group name and the source list.
            TableRowGroup analogInputTableRowGroup = doc.FindName("rowsDetails1") as TableRowGroup;
            Style borderStyle1 = doc.Resources["BorderedCell"] as Style;
            foreach (ParameterTableInfo info in table.AnalogInputParamTableList)
            {
                TableRow row = new TableRow();
                // Adding cells in the order ReadMode, DataFormat, Address sets the left-to-right
                // column order in all nine parameter tables.
                TableCell cell = new TableCell(new Paragraph(new Run(info.ReadMode)));
                cell.Style = borderStyle1;
                row.Cells.Add(cell);


                cell = new TableCell(new Paragraph(new Run(info.DataFormat)));
                cell.Style = borderStyle1;
                row.Cells.Add(cell);

                cell = new TableCell(new Paragraph(new Run(info.Address)));
                cell.Style = borderStyle1;
                row.Cells.Add(cell);
                analogInputTableRowGroup.Rows.Add(row);
            }
            // Analog output parameters fill rowsDetails2.
            TableRowGroup analogOutputTableRowGroup = doc.FindName("rowsDetails2") as TableRowGroup;
            Style borderStyle2 = doc.Resources["BorderedCell"] as Style;
            foreach (ParameterTableInfo info in table.AnalogOutputParamTableList)
            {
                TableRow row = new TableRow();
                TableCell cell = new TableCell(new Paragraph(new Run(info.ReadMode)));
                cell.Style = borderStyle2;
                row.Cells.Add(cell);


                cell = new TableCell(new Paragraph(new Run(info.DataFormat)));
                cell.Style = borderStyle2;
                row.Cells.Add(cell);

                cell = new TableCell(new Paragraph(new Run(info.Address)));
                cell.Style = borderStyle2;
                row.Cells.Add(cell);
                analogOutputTableRowGroup.Rows.Add(row);
            }
            // Digital input parameters fill rowsDetails3.
            TableRowGroup digitalInputTableRowGroup = doc.FindName("rowsDetails3") as TableRowGroup;
            Style borderStyle3 = doc.Resources["BorderedCell"] as Style;
            foreach (ParameterTableInfo info in table.DigitalInputParamTableList)
            {
                TableRow row = new TableRow();
                TableCell cell = new TableCell(new Paragraph(new Run(info.ReadMode)));
                cell.Style = borderStyle3;
                row.Cells.Add(cell);


                cell = new TableCell(new Paragraph(new Run(info.DataFormat)));
                cell.Style = borderStyle3;
                row.Cells.Add(cell);

                cell = new TableCell(new Paragraph(new Run(info.Address)));
                cell.Style = borderStyle3;
                row.Cells.Add(cell);
                digitalInputTableRowGroup.Rows.Add(row);
            }
            // Digital output parameters fill rowsDetails4.
            TableRowGroup digitalOutputTableRowGroup = doc.FindName("rowsDetails4") as TableRowGroup;
            Style borderStyle4 = doc.Resources["BorderedCell"] as Style;
            foreach (ParameterTableInfo info in table.DigitalOutputParamTableList)
            {
                TableRow row = new TableRow();
                TableCell cell = new TableCell(new Paragraph(new Run(info.ReadMode)));
                cell.Style = borderStyle4;
                row.Cells.Add(cell);


                cell = new TableCell(new Paragraph(new Run(info.DataFormat)));
                cell.Style = borderStyle4;
                row.Cells.Add(cell);

                cell = new TableCell(new Paragraph(new Run(info.Address)));
                cell.Style = borderStyle4;
                row.Cells.Add(cell);
                digitalOutputTableRowGroup.Rows.Add(row);
            }
            // FloatParamTableList fills rowsDetails5.
            TableRowGroup floatTableRowGroup = doc.FindName("rowsDetails5") as TableRowGroup;
            Style borderStyle5 = doc.Resources["BorderedCell"] as Style;
            foreach (ParameterTableInfo info in table.FloatParamTableList)
            {
                TableRow row = new TableRow();
                TableCell cell = new TableCell(new Paragraph(new Run(info.ReadMode)));
                cell.Style = borderStyle5;
                row.Cells.Add(cell);


                cell = new TableCell(new Paragraph(new Run(info.DataFormat)));
                cell.Style = borderStyle5;
                row.Cells.Add(cell);

                cell = new TableCell(new Paragraph(new Run(info.Address)));
                cell.Style = borderStyle5;
                row.Cells.Add(cell);
                floatTableRowGroup.Rows.Add(row);
            }
            // USIGN32ParamTableList fills rowsDetails6.
            TableRowGroup uSIGN32TableRowGroup = doc.FindName("rowsDetails6") as TableRowGroup;
            Style borderStyle6 = doc.Resources["BorderedCell"] as Style;
            foreach (ParameterTableInfo info in table.USIGN32ParamTableList)
            {
                TableRow row = new TableRow();
                TableCell cell = new TableCell(new Paragraph(new Run(info.ReadMode)));
                cell.Style = borderStyle6;
                row.Cells.Add(cell);


                cell = new TableCell(new Paragraph(new Run(info.DataFormat)));
                cell.Style = borderStyle6;
                row.Cells.Add(cell);

                cell = new TableCell(new Paragraph(new Run(info.Address)));
                cell.Style = borderStyle6;
                row.Cells.Add(cell);
                uSIGN32TableRowGroup.Rows.Add(row);
            }
            // USIGN16ParamTableList fills rowsDetails7.
            TableRowGroup uSIGN16TableRowGroup = doc.FindName("rowsDetails7") as TableRowGroup;
            Style borderStyle7 = doc.Resources["BorderedCell"] as Style;
            foreach (ParameterTableInfo info in table.USIGN16ParamTableList)
            {
                TableRow row = new TableRow();
                TableCell cell = new TableCell(new Paragraph(new Run(info.ReadMode)));
                cell.Style = borderStyle7;
                row.Cells.Add(cell);


                cell = new TableCell(new Paragraph(new Run(info.DataFormat)));
                cell.Style = borderStyle7;
                row.Cells.Add(cell);

                cell = new TableCell(new Paragraph(new Run(info.Address)));
                cell.Style = borderStyle7;
                row.Cells.Add(cell);
                uSIGN16TableRowGroup.Rows.Add(row);
            }
            // USIGN8ParamTableList fills rowsDetails8.
            TableRowGroup uSIGN8TableRowGroup = doc.FindName("rowsDetails8") as TableRowGroup;
            Style borderStyle8 = doc.Resources["BorderedCell"] as Style;
            foreach (ParameterTableInfo info in table.USIGN8ParamTableList)
            {
                TableRow row = new TableRow();
                TableCell cell = new TableCell(new Paragraph(new Run(info.ReadMode)));
                cell.Style = borderStyle8;
                row.Cells.Add(cell);


                cell = new TableCell(new Paragraph(new Run(info.DataFormat)));
                cell.Style = borderStyle8;
                row.Cells.Add(cell);

                cell = new TableCell(new Paragraph(new Run(info.Address)));
                cell.Style = borderStyle8;
                row.Cells.Add(cell);
                uSIGN8TableRowGroup.Rows.Add(row);
            }
            // OctetParamTableList fills rowsDetails9, the last of the ten groups.
            TableRowGroup octetTableRowGroup = doc.FindName("rowsDetails9") as TableRowGroup;
            Style borderStyle9 = doc.Resources["BorderedCell"] as Style;
            foreach (ParameterTableInfo info in table.OctetParamTableList)
            {
                TableRow row = new TableRow();
                TableCell cell = new TableCell(new Paragraph(new Run(info.ReadMode)));
                cell.Style = borderStyle9;
                row.Cells.Add(cell);


                cell = new TableCell(new Paragraph(new Run(info.DataFormat)));
                cell.Style = borderStyle9;
                row.Cells.Add(cell);

                cell = new TableCell(new Paragraph(new Run(info.Address)));
                cell.Style = borderStyle9;
                row.Cells.Add(cell);
                octetTableRowGroup.Rows.Add(row);
            }
            


        }
    }
}
