// Replaces Aspose.Words.Rendering.AsposeWordsPrintDocument, which lays out and renders a
// document's pages for the print preview and the printer. Page rendering is not rebuilt: this is
// a plain System.Drawing.Printing.PrintDocument stand-in that prints the document's text, a line
// for each paragraph (a tab as spacing) and each table row (its cells' texts side by side), page
// after page.
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Printing;
using System.Linq;
using DocumentFormat.OpenXml;
using Paragraph = DocumentFormat.OpenXml.Wordprocessing.Paragraph;
using Table = DocumentFormat.OpenXml.Wordprocessing.Table;
using TableRow = DocumentFormat.OpenXml.Wordprocessing.TableRow;
using TableCell = DocumentFormat.OpenXml.Wordprocessing.TableCell;
using TabChar = DocumentFormat.OpenXml.Wordprocessing.TabChar;

namespace Aspose.Words.Rendering
{
    public class AsposeWordsPrintDocument : PrintDocument
    {
        private readonly Document _Doc;
        private List<string> _Lines;
        private int _NextLine;

        public AsposeWordsPrintDocument(Document doc)
        {
            _Doc = doc;
        }

        protected override void OnBeginPrint(PrintEventArgs e)
        {
            base.OnBeginPrint(e);
            _Lines = new List<string>();
            foreach (OpenXmlElement block in _Doc.Body.ChildElements)
            {
                if (block is Paragraph)
                    _Lines.Add(string.Concat(block.Descendants().Select(x =>
                        x is TabChar ? "    " : x is OpenXmlLeafTextElement ? x.InnerText : "")));
                else if (block is Table)
                    _Lines.AddRange(block.Elements<TableRow>().Select(row =>
                        string.Join("    ", row.Elements<TableCell>().Select(cell => cell.InnerText))));
            }
            _NextLine = 0;
        }

        protected override void OnPrintPage(PrintPageEventArgs e)
        {
            base.OnPrintPage(e);
            using (Font font = new Font(FontFamily.GenericSansSerif, 9f))
            {
                float y = e.MarginBounds.Top;
                float height = font.GetHeight(e.Graphics);
                while (_NextLine < _Lines.Count && y + height <= e.MarginBounds.Bottom)
                {
                    e.Graphics.DrawString(_Lines[_NextLine++], font, Brushes.Black, e.MarginBounds.Left, y);
                    y += height;
                }
            }
            e.HasMorePages = _NextLine < _Lines.Count;
        }
    }
}
