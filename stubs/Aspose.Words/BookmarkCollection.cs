// Replaces Aspose.Words.BookmarkCollection: the bookmarks of a document looked up by name.
// Like the original, a name that is not in the document gives null.
using System.Linq;
using DocumentFormat.OpenXml.Wordprocessing;

namespace Aspose.Words
{
    public class BookmarkCollection
    {
        private readonly Document _Doc;

        internal BookmarkCollection(Document doc)
        {
            _Doc = doc;
        }

        public Bookmark this[string name]
        {
            get
            {
                BookmarkStart start = _Doc.Body.Descendants<BookmarkStart>().FirstOrDefault(x => x.Name == name);
                return start == null ? null : new Bookmark(_Doc, start);
            }
        }
    }
}
