// Replaces Aspose.Words.Rendering.AsposeWordsPrintDocument, which renders a document's pages for
// the print preview and the printer. This is a plain System.Drawing.Printing.PrintDocument
// stand-in, not a full Word layout: it draws the body's paragraphs (text, size, bold, alignment,
// spacing after) and tables (cell widths, text, vertical centring, cell and table borders) top
// to bottom, with the page margins and orientation of the document, starting a new page where a
// paragraph or a table row no longer fits.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Printing;
using System.Globalization;
using System.Linq;
using System.Text;
using Font = System.Drawing.Font;
using Color = System.Drawing.Color;
using DocumentFormat.OpenXml;
using DocumentFormat.OpenXml.Wordprocessing;

namespace Aspose.Words.Rendering
{
    public class AsposeWordsPrintDocument : PrintDocument
    {
        private const float CellPadding = 5.4f;   // left and right, in points
        private const float CellVPadding = 2f;    // top and bottom, in points

        private readonly Document _Doc;
        private readonly Dictionary<string, Font> _Fonts = new Dictionary<string, Font>();
        private List<List<Action<Graphics>>> _Pages;
        private int _PageIndex;

        public AsposeWordsPrintDocument(Document doc)
        {
            _Doc = doc;
            SectionProperties sect = doc.Body.Elements<SectionProperties>().LastOrDefault();
            PageSize size = sect == null ? null : sect.GetFirstChild<PageSize>();
            if (size != null && ((size.Orient != null && size.Orient.Value == PageOrientationValues.Landscape) ||
                (size.Width != null && size.Height != null && size.Width.Value > size.Height.Value)))
            {
                DefaultPageSettings.Landscape = true;
            }
        }

        protected override void OnBeginPrint(PrintEventArgs e)
        {
            base.OnBeginPrint(e);
            // Laid out again for every run (each preview refresh, each print).
            _Pages = null;
            _PageIndex = 0;
        }

        protected override void OnPrintPage(PrintPageEventArgs e)
        {
            base.OnPrintPage(e);
            Graphics g = e.Graphics;
            g.PageUnit = GraphicsUnit.Point;
            if (!PrintController.IsPreview)
            {
                // A printer's graphics start at its printable area, not at the paper's corner.
                g.TranslateTransform(-e.PageSettings.HardMarginX * 0.72f, -e.PageSettings.HardMarginY * 0.72f);
            }
            if (_Pages == null)
            {
                _Pages = Layout(g, e.PageBounds.Width * 0.72f, e.PageBounds.Height * 0.72f);
            }
            if (_PageIndex < _Pages.Count)
            {
                foreach (Action<Graphics> draw in _Pages[_PageIndex])
                {
                    draw(g);
                }
            }
            _PageIndex++;
            e.HasMorePages = _PageIndex < _Pages.Count;
        }

        protected override void OnEndPrint(PrintEventArgs e)
        {
            base.OnEndPrint(e);
            foreach (Font font in _Fonts.Values)
            {
                font.Dispose();
            }
            _Fonts.Clear();
        }

        private List<List<Action<Graphics>>> Layout(Graphics g, float pageWidth, float pageHeight)
        {
            SectionProperties sect = _Doc.Body.Elements<SectionProperties>().LastOrDefault();
            PageMargin margin = sect == null ? null : sect.GetFirstChild<PageMargin>();
            float top = margin != null && margin.Top != null ? Math.Abs(margin.Top.Value) / 20f : 72f;
            float bottom = pageHeight - (margin != null && margin.Bottom != null ? Math.Abs(margin.Bottom.Value) / 20f : 72f);
            float left = margin != null && margin.Left != null ? margin.Left.Value / 20f : 72f;
            float width = pageWidth - left - (margin != null && margin.Right != null ? margin.Right.Value / 20f : 72f);

            List<List<Action<Graphics>>> pages = new List<List<Action<Graphics>>>();
            List<Action<Graphics>> page = new List<Action<Graphics>>();
            pages.Add(page);
            float y = top;
            foreach (OpenXmlElement block in _Doc.Body.ChildElements)
            {
                if (block is Paragraph para)
                {
                    string text = ParagraphText(para);
                    Font font = ParagraphFont(para, text);
                    StringFormat format = Format(para);
                    float height = text.Length == 0 ? font.GetHeight(g) : g.MeasureString(text, font, new SizeF(width, 100000f), format).Height;
                    if (y + height > bottom && y > top)
                    {
                        page = new List<Action<Graphics>>();
                        pages.Add(page);
                        y = top;
                    }
                    if (text.Length != 0)
                    {
                        RectangleF rect = new RectangleF(left, y, width, height);
                        page.Add(x => x.DrawString(text, font, Brushes.Black, rect, format));
                    }
                    y += height + SpacingAfter(para);
                }
                else if (block is Table table)
                {
                    List<TableRow> rows = table.Elements<TableRow>().ToList();
                    TableBorders tableBorders = table.GetFirstChild<TableProperties>() == null ? null : table.GetFirstChild<TableProperties>().TableBorders;
                    for (int r = 0; r < rows.Count; r++)
                    {
                        List<TableCell> cells = rows[r].Elements<TableCell>().ToList();
                        float[] widths = cells.Select(c => CellWidth(c, width / Math.Max(cells.Count, 1))).ToArray();
                        string[] texts = cells.Select(c => string.Join("\n", c.Elements<Paragraph>().Select(ParagraphText))).ToArray();
                        Font[] fonts = cells.Select((c, i) => ParagraphFont(c.Elements<Paragraph>().FirstOrDefault(), texts[i])).ToArray();
                        StringFormat[] formats = cells.Select(c => Format(c.Elements<Paragraph>().FirstOrDefault())).ToArray();
                        float[] heights = new float[cells.Count];
                        float rowHeight = 0;
                        for (int c = 0; c < cells.Count; c++)
                        {
                            heights[c] = texts[c].Length == 0 ? fonts[c].GetHeight(g)
                                : g.MeasureString(texts[c], fonts[c], new SizeF(Math.Max(widths[c] - 2 * CellPadding, 1f), 100000f), formats[c]).Height;
                            rowHeight = Math.Max(rowHeight, heights[c] + 2 * CellVPadding);
                        }
                        if (y + rowHeight > bottom && y > top)
                        {
                            page = new List<Action<Graphics>>();
                            pages.Add(page);
                            y = top;
                        }
                        float x0 = left;
                        for (int c = 0; c < cells.Count; c++)
                        {
                            TableCellProperties props = cells[c].TableCellProperties;
                            TableCellBorders own = props == null ? null : props.TableCellBorders;
                            float offset = CellVPadding;
                            if (props != null && props.TableCellVerticalAlignment != null && props.TableCellVerticalAlignment.Val != null &&
                                props.TableCellVerticalAlignment.Val.Value == TableVerticalAlignmentValues.Center)
                            {
                                offset = (rowHeight - heights[c]) / 2;
                            }
                            if (texts[c].Length != 0)
                            {
                                string text = texts[c];
                                Font font = fonts[c];
                                StringFormat format = formats[c];
                                RectangleF rect = new RectangleF(x0 + CellPadding, y + offset, Math.Max(widths[c] - 2 * CellPadding, 1f), heights[c]);
                                page.Add(x => x.DrawString(text, font, Brushes.Black, rect, format));
                            }
                            float x1 = x0 + widths[c], y0 = y, y1 = y + rowHeight;
                            AddLine(page, own == null ? null : own.TopBorder, tableBorders == null ? null : (r == 0 ? (BorderType)tableBorders.TopBorder : tableBorders.InsideHorizontalBorder), x0, y0, x1, y0);
                            AddLine(page, own == null ? null : own.BottomBorder, tableBorders == null ? null : (r == rows.Count - 1 ? (BorderType)tableBorders.BottomBorder : tableBorders.InsideHorizontalBorder), x0, y1, x1, y1);
                            AddLine(page, own == null ? null : own.LeftBorder, tableBorders == null ? null : (c == 0 ? (BorderType)tableBorders.LeftBorder : tableBorders.InsideVerticalBorder), x0, y0, x0, y1);
                            AddLine(page, own == null ? null : own.RightBorder, tableBorders == null ? null : (c == cells.Count - 1 ? (BorderType)tableBorders.RightBorder : tableBorders.InsideVerticalBorder), x1, y0, x1, y1);
                            x0 = x1;
                        }
                        y += rowHeight;
                    }
                }
            }
            return pages;
        }

        private static void AddLine(List<Action<Graphics>> page, BorderType own, BorderType inherited, float x0, float y0, float x1, float y1)
        {
            BorderType border = own ?? inherited;
            if (border == null || border.Val == null || border.Val.Value == BorderValues.None || border.Val.Value == BorderValues.Nil)
            {
                return;
            }
            Color color = Color.Black;
            if (border.Color != null && border.Color.Value != "auto")
            {
                color = Color.FromArgb(int.Parse("FF" + border.Color.Value, NumberStyles.HexNumber));
            }
            float size = border.Size == null ? 0.5f : Math.Max(border.Size.Value / 8f, 0.5f);
            page.Add(g =>
            {
                using (Pen pen = new Pen(color, size))
                {
                    g.DrawLine(pen, x0, y0, x1, y1);
                }
            });
        }

        private static float CellWidth(TableCell cell, float fallback)
        {
            TableCellWidth width = cell.TableCellProperties == null ? null : cell.TableCellProperties.TableCellWidth;
            if (width != null && width.Width != null && (width.Type == null || width.Type.Value == TableWidthUnitValues.Dxa))
            {
                float value = float.Parse(width.Width.Value, CultureInfo.InvariantCulture) / 20f;
                if (value > 0)
                {
                    return value;
                }
            }
            return fallback;
        }

        private static string ParagraphText(Paragraph para)
        {
            StringBuilder text = new StringBuilder();
            foreach (Run run in para.Descendants<Run>())
            {
                foreach (OpenXmlElement item in run.ChildElements)
                {
                    if (item is Text t)
                    {
                        text.Append(t.Text);
                    }
                    else if (item is TabChar)
                    {
                        text.Append("    ");
                    }
                    else if (item is Break || item is CarriageReturn)
                    {
                        text.Append('\n');
                    }
                }
            }
            return text.ToString();
        }

        private static float SpacingAfter(Paragraph para)
        {
            SpacingBetweenLines spacing = para.ParagraphProperties == null ? null : para.ParagraphProperties.SpacingBetweenLines;
            if (spacing != null && spacing.After != null)
            {
                return float.Parse(spacing.After.Value, CultureInfo.InvariantCulture) / 20f;
            }
            return 0f;
        }

        private static StringFormat Format(Paragraph para)
        {
            StringFormat format = new StringFormat(StringFormat.GenericDefault);
            Justification jc = (para == null || para.ParagraphProperties == null) ? null : para.ParagraphProperties.Justification;
            if (jc != null && jc.Val != null)
            {
                if (jc.Val.Value == JustificationValues.Center)
                {
                    format.Alignment = StringAlignment.Center;
                }
                else if (jc.Val.Value == JustificationValues.Right)
                {
                    format.Alignment = StringAlignment.Far;
                }
            }
            return format;
        }

        /// <summary>
        /// The font of a paragraph's first formatted run, else the document's default; an East
        /// Asian face for text with East Asian characters.
        /// </summary>
        private Font ParagraphFont(Paragraph para, string text)
        {
            RunProperties run = para == null ? null : para.Descendants<Run>().Select(x => x.RunProperties).FirstOrDefault(x => x != null);
            RunPropertiesBaseStyle defaults = null;
            Styles styles = _Doc.Styles;
            if (styles != null && styles.DocDefaults != null && styles.DocDefaults.RunPropertiesDefault != null)
            {
                defaults = styles.DocDefaults.RunPropertiesDefault.RunPropertiesBaseStyle;
            }
            float size = 10.5f;
            if (run != null && run.FontSize != null && run.FontSize.Val != null)
            {
                size = float.Parse(run.FontSize.Val.Value, CultureInfo.InvariantCulture) / 2f;
            }
            else if (defaults != null && defaults.FontSize != null && defaults.FontSize.Val != null)
            {
                size = float.Parse(defaults.FontSize.Val.Value, CultureInfo.InvariantCulture) / 2f;
            }
            bool bold = run != null && run.Bold != null && (run.Bold.Val == null || run.Bold.Val.Value);
            bool eastAsian = text.Any(c => c >= '\u2E80');
            RunFonts fonts = (run != null ? run.RunFonts : null) ?? (defaults != null ? defaults.RunFonts : null);
            string family = eastAsian ? (fonts != null && fonts.EastAsia != null ? fonts.EastAsia.Value : "SimSun")
                : (fonts != null && fonts.Ascii != null ? fonts.Ascii.Value : "Arial");
            string key = family + "|" + size.ToString(CultureInfo.InvariantCulture) + "|" + bold;
            Font font;
            if (!_Fonts.TryGetValue(key, out font))
            {
                font = new Font(family, size, bold ? FontStyle.Bold : FontStyle.Regular, GraphicsUnit.Point);
                _Fonts.Add(key, font);
            }
            return font;
        }
    }
}
