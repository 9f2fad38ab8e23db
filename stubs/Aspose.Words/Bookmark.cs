// Replaces Aspose.Words.Bookmark: only setting Text, which replaces what lies between the
// bookmark's start and end with the given text (an empty text leaves the bookmark empty).
// The new text keeps the character formatting of the first run it replaces.
using System.Collections.Generic;
using System.Linq;
using DocumentFormat.OpenXml;
using DocumentFormat.OpenXml.Wordprocessing;

namespace Aspose.Words
{
    public class Bookmark
    {
        private readonly Document _Doc;
        private readonly BookmarkStart _Start;

        internal Bookmark(Document doc, BookmarkStart start)
        {
            _Doc = doc;
            _Start = start;
        }

        public string Text
        {
            set
            {
                List<OpenXmlElement> all = _Doc.Body.Descendants().ToList();
                BookmarkEnd end = all.OfType<BookmarkEnd>().FirstOrDefault(x => x.Id == _Start.Id);
                int first = all.IndexOf(_Start);
                int last = end == null ? first : all.IndexOf(end);
                List<Run> runs = new List<Run>();
                for (int i = first + 1; i < last; i++)
                {
                    if (all[i] is Run run)
                    {
                        runs.Add(run);
                    }
                }
                RunProperties format = runs.Select(x => x.RunProperties).FirstOrDefault(x => x != null);
                format = format == null ? null : (RunProperties)format.CloneNode(true);
                foreach (Run run in runs)
                {
                    run.Remove();
                }
                if (string.IsNullOrEmpty(value))
                {
                    return;
                }
                Run text = new Run(new Text(value) { Space = SpaceProcessingModeValues.Preserve });
                if (format != null)
                {
                    text.PrependChild(format);
                }
                if (_Start.Parent is Paragraph)
                {
                    _Start.InsertAfterSelf(text);
                }
                else
                {
                    // A start between paragraphs: the text goes to the start of the next paragraph.
                    Paragraph para = all.Skip(first + 1).OfType<Paragraph>().First();
                    DocumentBuilder.InsertAtStart(para, text);
                }
            }
        }
    }
}
