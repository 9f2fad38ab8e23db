// Replaces Aspose.Words.Range: only its Bookmarks, which is all the reports use.
namespace Aspose.Words
{
    public class Range
    {
        internal Range(Document doc)
        {
            Bookmarks = new BookmarkCollection(doc);
        }

        public BookmarkCollection Bookmarks { get; }
    }
}
