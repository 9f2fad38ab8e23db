// Replaces the Aspose.Words.Tables enumerations the reports use: a cell's vertical merge and
// vertical alignment. Values as in the original; the first of each is the unset state.
namespace Aspose.Words.Tables
{
    public enum CellMerge
    {
        None = 0
    }

    public enum CellVerticalAlignment
    {
        Top = 0,
        Center = 1
    }
}
