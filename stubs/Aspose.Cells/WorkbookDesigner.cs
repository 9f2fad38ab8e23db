// Replaces Aspose.Cells.WorkbookDesigner: fills a template workbook's smart markers from named
// data sources. Only the members the Excel export calls: Workbook, SetDataSource and Process.
// Markers are whole cell texts: "&=$Name" takes the text of the source Name; "&=Name.Field" takes
// the property Field of each item of the list Name, one row per item, the marker's row first and
// new rows inserted under it with the marker row's formatting. A marker whose source was not set
// is left empty.
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using ClosedXML.Excel;

namespace Aspose.Cells
{
    public class WorkbookDesigner
    {
        private readonly Dictionary<string, object> _DataSources = new Dictionary<string, object>();

        public Workbook Workbook { get; set; }

        public void SetDataSource(string dataSource, object data)
        {
            _DataSources[dataSource] = data;
        }

        public void Process()
        {
            foreach (IXLWorksheet sheet in Workbook.Book.Worksheets)
            {
                List<IXLCell> markers = sheet.CellsUsed(c => c.DataType == XLDataType.Text && c.GetString().StartsWith("&=")).ToList();
                // Bottom up, so the rows a list inserts do not move the markers still to fill.
                foreach (IGrouping<int, IXLCell> row in markers.GroupBy(c => c.Address.RowNumber).OrderByDescending(x => x.Key))
                {
                    List<IXLCell> listCells = new List<IXLCell>();
                    foreach (IXLCell cell in row)
                    {
                        string marker = cell.GetString().Substring(2);
                        if (marker.StartsWith("$"))
                        {
                            object value;
                            _DataSources.TryGetValue(marker.Substring(1), out value);
                            cell.SetValue(value == null ? "" : value.ToString());
                        }
                        else
                        {
                            listCells.Add(cell);
                        }
                    }
                    if (listCells.Count == 0)
                    {
                        continue;
                    }
                    List<List<object>> lists = listCells.Select(c => Items(c.GetString().Substring(2).Split('.')[0])).ToList();
                    int count = lists.Max(x => x.Count);
                    if (count > 1)
                    {
                        sheet.Row(row.Key).InsertRowsBelow(count - 1);
                    }
                    for (int i = 0; i < listCells.Count; i++)
                    {
                        IXLCell cell = listCells[i];
                        string field = cell.GetString().Substring(2).Split('.')[1];
                        int column = cell.Address.ColumnNumber;
                        for (int n = 0; n < System.Math.Max(count, 1); n++)
                        {
                            IXLCell target = sheet.Cell(row.Key + n, column);
                            object value = null;
                            if (n < lists[i].Count && lists[i][n] != null)
                            {
                                PropertyInfo property = lists[i][n].GetType().GetProperty(field);
                                value = property == null ? null : property.GetValue(lists[i][n]);
                            }
                            if (n > 0)
                            {
                                target.Style = cell.Style;
                            }
                            target.SetValue(value == null ? "" : value.ToString());
                        }
                    }
                }
            }
        }

        private List<object> Items(string dataSource)
        {
            object data;
            _DataSources.TryGetValue(dataSource, out data);
            IEnumerable items = data as IEnumerable;
            return (items == null || data is string) ? new List<object>() : items.Cast<object>().ToList();
        }
    }
}
