// Replaces Aspose.Cells.Workbook: an Excel workbook opened from an .xlsx file and saved to
// another. Only the members the Excel export calls: the constructor from a path and Save.
// The work goes through ClosedXML.
using ClosedXML.Excel;

namespace Aspose.Cells
{
    public class Workbook
    {
        public Workbook(string file)
        {
            Book = new XLWorkbook(file);
        }

        internal XLWorkbook Book { get; }

        public void Save(string fileName)
        {
            Book.SaveAs(fileName);
        }
    }
}
