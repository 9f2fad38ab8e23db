// Replaces Aspose.Words.Tables.CellFormat as DocumentBuilder.CellFormat: the formatting of the
// cell the builder stands in (read from it when the builder moves into a cell, written to it when
// set) and of the cells it inserts next. Only the members the reports use: Width in points,
// VerticalMerge, VerticalAlignment and Borders.
using System;
using System.Globalization;
using Color = System.Drawing.Color;
using DocumentFormat.OpenXml.Wordprocessing;

namespace Aspose.Words.Tables
{
    public class CellFormat
    {
        private TableCell _Cell;
        private double _Width;
        private CellMerge _VerticalMerge;
        private CellVerticalAlignment _VerticalAlignment;

        internal CellFormat()
        {
            Borders = new BorderCollection(this);
        }

        /// <summary>
        /// Cell width in points (1/72 inch); a .docx keeps it in twentieths of a point.
        /// </summary>
        public double Width
        {
            get { return _Width; }
            set { _Width = value; Apply(); }
        }

        public CellMerge VerticalMerge
        {
            get { return _VerticalMerge; }
            set { _VerticalMerge = value; Apply(); }
        }

        public CellVerticalAlignment VerticalAlignment
        {
            get { return _VerticalAlignment; }
            set { _VerticalAlignment = value; Apply(); }
        }

        public BorderCollection Borders { get; }

        /// <summary>
        /// The builder moved into an existing cell: take over that cell's formatting.
        /// </summary>
        internal void Read(TableCell cell)
        {
            _Cell = cell;
            TableCellProperties props = cell.TableCellProperties;
            TableCellWidth width = props == null ? null : props.TableCellWidth;
            _Width = 0;
            if (width != null && width.Width != null && (width.Type == null || width.Type.Value == TableWidthUnitValues.Dxa))
            {
                _Width = double.Parse(width.Width.Value, CultureInfo.InvariantCulture) / 20.0;
            }
            _VerticalMerge = CellMerge.None;
            TableCellVerticalAlignment align = props == null ? null : props.TableCellVerticalAlignment;
            _VerticalAlignment = (align != null && align.Val != null && align.Val.Value == TableVerticalAlignmentValues.Center)
                ? CellVerticalAlignment.Center : CellVerticalAlignment.Top;
            TopBorder top = (props == null || props.TableCellBorders == null) ? null : props.TableCellBorders.TopBorder;
            if (top != null && top.Val != null && top.Val.Value == BorderValues.Single)
            {
                Color color = Color.Black;
                if (top.Color != null && top.Color.Value != "auto")
                {
                    color = Color.FromArgb(int.Parse("FF" + top.Color.Value, NumberStyles.HexNumber));
                }
                Borders.Load(LineStyle.Single, color);
            }
            else
            {
                Borders.Load(LineStyle.None, Borders.Color);
            }
        }

        /// <summary>
        /// The builder inserted a new cell: it gets the current formatting.
        /// </summary>
        internal void Attach(TableCell cell)
        {
            _Cell = cell;
            Apply();
        }

        /// <summary>
        /// The builder left the cell: the formatting stays for the next cells it inserts.
        /// </summary>
        internal void Detach()
        {
            _Cell = null;
        }

        internal void Apply()
        {
            if (_Cell == null)
            {
                return;
            }
            TableCellProperties props = _Cell.TableCellProperties;
            if (props == null)
            {
                props = _Cell.PrependChild(new TableCellProperties());
            }
            props.TableCellWidth = new TableCellWidth
            {
                Width = ((int)Math.Round(_Width * 20)).ToString(CultureInfo.InvariantCulture),
                Type = TableWidthUnitValues.Dxa
            };
            // CellMerge.None: the cell is not merged with the one above.
            props.VerticalMerge = null;
            props.TableCellVerticalAlignment = _VerticalAlignment == CellVerticalAlignment.Center
                ? new TableCellVerticalAlignment { Val = TableVerticalAlignmentValues.Center } : null;
            if (Borders.LineStyle == LineStyle.Single)
            {
                string color = string.Format("{0:X2}{1:X2}{2:X2}", Borders.Color.R, Borders.Color.G, Borders.Color.B);
                props.TableCellBorders = new TableCellBorders(
                    new TopBorder { Val = BorderValues.Single, Size = 4, Color = color },
                    new LeftBorder { Val = BorderValues.Single, Size = 4, Color = color },
                    new BottomBorder { Val = BorderValues.Single, Size = 4, Color = color },
                    new RightBorder { Val = BorderValues.Single, Size = 4, Color = color });
            }
            else
            {
                props.TableCellBorders = null;
            }
        }
    }
}
