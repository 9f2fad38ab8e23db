// Replaces Aspose.Words.BorderCollection as the reports use it on a cell format: one line
// style and one colour for all four sides of the cell.
using System.Drawing;
using Aspose.Words.Tables;

namespace Aspose.Words
{
    public class BorderCollection
    {
        private readonly CellFormat _Owner;
        private LineStyle _LineStyle;
        private Color _Color = Color.Black;

        internal BorderCollection(CellFormat owner)
        {
            _Owner = owner;
        }

        public LineStyle LineStyle
        {
            get { return _LineStyle; }
            set { _LineStyle = value; _Owner.Apply(); }
        }

        public Color Color
        {
            get { return _Color; }
            set { _Color = value; _Owner.Apply(); }
        }

        internal void Load(LineStyle lineStyle, Color color)
        {
            _LineStyle = lineStyle;
            _Color = color;
        }
    }
}
