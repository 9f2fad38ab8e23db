// Replaces the Aspose.Words enumerations the reports use: the cell border line style and the
// paragraph alignment. Values as in the original; the first of each is the unset state.
namespace Aspose.Words
{
    public enum LineStyle
    {
        None = 0,
        Single = 1
    }

    public enum ParagraphAlignment
    {
        Left = 0,
        Center = 1
    }
}
