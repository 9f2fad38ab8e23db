// Replaces Aspose.Words.Document: a Word document loaded from a .docx file into memory.
// Only what the reports call: the constructor from a path and Range. The file itself is read
// once and never written back; the document is worked on as an in-memory copy through
// DocumentFormat.OpenXml.
using System.IO;
using DocumentFormat.OpenXml.Packaging;
using DocumentFormat.OpenXml.Wordprocessing;

namespace Aspose.Words
{
    public class Document
    {
        private readonly WordprocessingDocument _Package;

        public Document(string fileName)
        {
            MemoryStream stream = new MemoryStream();
            using (FileStream file = File.OpenRead(fileName))
            {
                file.CopyTo(stream);
            }
            _Package = WordprocessingDocument.Open(stream, true);
            Range = new Range(this);
        }

        /// <summary>
        /// The whole document's range; the reports reach its bookmarks through it.
        /// </summary>
        public Range Range { get; }

        internal Body Body
        {
            get { return _Package.MainDocumentPart.Document.Body; }
        }
    }
}
