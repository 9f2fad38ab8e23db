// Replaces Aspose.Words.DocumentBuilder: a cursor in a document that moves to bookmarks and table
// cells, writes text and builds tables. Only the members the reports call: MoveToBookmark,
// EndBookmark, MoveToCell, StartTable, InsertCell, Write, EndRow, EndTable, CellFormat and
// ParagraphFormat. As in the original, a table is built in front of the paragraph the cursor
// stands in, every table started counts in the document's table order (even one left without
// rows), and EndTable puts the cursor just after the table.
using System.Collections.Generic;
using System.Linq;
using DocumentFormat.OpenXml;
using DocumentFormat.OpenXml.Wordprocessing;
using Aspose.Words.Tables;

namespace Aspose.Words
{
    public class DocumentBuilder
    {
        private readonly Document _Doc;
        // The cursor: the paragraph it stands in, and the node it stands after (null: at the
        // paragraph's start).
        private Paragraph _Para;
        private OpenXmlElement _After;
        // The table being built and its open row.
        private Table _Table;
        private TableRow _Row;

        public DocumentBuilder(Document doc)
        {
            _Doc = doc;
            CellFormat = new CellFormat();
            ParagraphFormat = new ParagraphFormat();
            // A new builder stands at the start of the document.
            MoveTo(doc.Body.Descendants<Paragraph>().First(), null);
        }

        public CellFormat CellFormat { get; }

        public ParagraphFormat ParagraphFormat { get; }

        /// <summary>
        /// Moves the cursor just after the start of the named bookmark. False, with the cursor left
        /// where it was, if the document has no such bookmark.
        /// </summary>
        public bool MoveToBookmark(string bookmarkName)
        {
            BookmarkStart start = _Doc.Body.Descendants<BookmarkStart>().FirstOrDefault(x => x.Name == bookmarkName);
            if (start == null)
            {
                return false;
            }
            if (start.Parent is Paragraph para)
            {
                MoveTo(para, start);
            }
            else
            {
                // A start between paragraphs: the cursor goes to the start of the next paragraph.
                List<OpenXmlElement> all = _Doc.Body.Descendants().ToList();
                MoveTo(all.Skip(all.IndexOf(start) + 1).OfType<Paragraph>().First(), null);
            }
            return true;
        }

        /// <summary>
        /// Ends the named bookmark at the cursor: its end mark moves here.
        /// </summary>
        public void EndBookmark(string bookmarkName)
        {
            BookmarkStart start = _Doc.Body.Descendants<BookmarkStart>().FirstOrDefault(x => x.Name == bookmarkName);
            if (start == null)
            {
                return;
            }
            foreach (BookmarkEnd end in _Doc.Body.Descendants<BookmarkEnd>().Where(x => x.Id == start.Id).ToList())
            {
                end.Remove();
            }
            Insert(new BookmarkEnd { Id = start.Id });
        }

        /// <summary>
        /// Moves the cursor into a table cell: tables counted from 0 in document order, then the
        /// row and the cell in it. Only characterIndex 0 (the cell's start) is used by the reports.
        /// An index out of range throws ArgumentOutOfRangeException.
        /// </summary>
        public void MoveToCell(int tableIndex, int rowIndex, int columnIndex, int characterIndex)
        {
            Table table = _Doc.Body.Descendants<Table>().ToList()[tableIndex];
            TableRow row = table.Elements<TableRow>().ElementAt(rowIndex);
            TableCell cell = row.Elements<TableCell>().ElementAt(columnIndex);
            Paragraph para = cell.Elements<Paragraph>().FirstOrDefault();
            if (para == null)
            {
                para = cell.AppendChild(new Paragraph());
            }
            MoveTo(para, null);
        }

        /// <summary>
        /// Starts a new table in front of the cursor's paragraph.
        /// </summary>
        public void StartTable()
        {
            _Table = new Table(
                new TableProperties(new TableWidth { Width = "0", Type = TableWidthUnitValues.Auto }),
                new TableGrid());
            _Para.InsertBeforeSelf(_Table);
            _Row = null;
        }

        /// <summary>
        /// Adds a cell to the open row (opening a row if none is open) and moves the cursor into
        /// it. The cell gets the current CellFormat and its paragraph the current ParagraphFormat.
        /// </summary>
        public void InsertCell()
        {
            if (_Table == null)
            {
                StartTable();
            }
            if (_Row == null)
            {
                _Row = _Table.AppendChild(new TableRow());
            }
            Paragraph para = new Paragraph();
            TableCell cell = _Row.AppendChild(new TableCell(new TableCellProperties(), para));
            _Para = para;
            _After = null;
            CellFormat.Attach(cell);
            ParagraphFormat.Attach(para);
        }

        /// <summary>
        /// Writes text at the cursor.
        /// </summary>
        public void Write(string text)
        {
            Insert(new Run(new Text(text) { Space = SpaceProcessingModeValues.Preserve }));
        }

        /// <summary>
        /// Closes the open row; the next InsertCell opens a new one.
        /// </summary>
        public void EndRow()
        {
            _Row = null;
        }

        /// <summary>
        /// Closes the table and puts the cursor just after it.
        /// </summary>
        public void EndTable()
        {
            TableGrid grid = _Table.GetFirstChild<TableGrid>();
            TableRow first = _Table.Elements<TableRow>().FirstOrDefault();
            if (first != null)
            {
                foreach (TableCell cell in first.Elements<TableCell>())
                {
                    TableCellWidth width = cell.TableCellProperties == null ? null : cell.TableCellProperties.TableCellWidth;
                    grid.AppendChild(new GridColumn { Width = width == null ? "0" : width.Width.Value });
                }
            }
            Paragraph after = _Table.NextSibling() as Paragraph;
            if (after == null)
            {
                after = _Table.InsertAfterSelf(new Paragraph());
            }
            _Table = null;
            _Row = null;
            MoveTo(after, null);
        }

        private void MoveTo(Paragraph para, OpenXmlElement after)
        {
            _Para = para;
            _After = after;
            TableCell cell = para.Ancestors<TableCell>().FirstOrDefault();
            if (cell != null)
            {
                CellFormat.Read(cell);
            }
            else
            {
                CellFormat.Detach();
            }
            ParagraphFormat.Read(para);
        }

        private void Insert(OpenXmlElement element)
        {
            if (_After == null)
            {
                InsertAtStart(_Para, element);
            }
            else if (_After.Parent == _Para)
            {
                _After.InsertAfterSelf(element);
            }
            else
            {
                _Para.AppendChild(element);
            }
            _After = element;
        }

        internal static void InsertAtStart(Paragraph para, OpenXmlElement element)
        {
            if (para.ParagraphProperties != null)
            {
                para.ParagraphProperties.InsertAfterSelf(element);
            }
            else
            {
                para.PrependChild(element);
            }
        }
    }
}
