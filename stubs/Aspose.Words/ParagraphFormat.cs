// Replaces Aspose.Words.ParagraphFormat as DocumentBuilder.ParagraphFormat: the formatting of
// the paragraph the builder writes in and of the paragraphs it starts next. Only Alignment.
using DocumentFormat.OpenXml.Wordprocessing;

namespace Aspose.Words
{
    public class ParagraphFormat
    {
        private Paragraph _Para;
        private ParagraphAlignment _Alignment;

        internal ParagraphFormat()
        {
        }

        public ParagraphAlignment Alignment
        {
            get { return _Alignment; }
            set { _Alignment = value; Apply(); }
        }

        /// <summary>
        /// The builder moved into an existing paragraph: take over its alignment.
        /// </summary>
        internal void Read(Paragraph para)
        {
            _Para = para;
            Justification jc = para.ParagraphProperties == null ? null : para.ParagraphProperties.Justification;
            _Alignment = (jc != null && jc.Val != null && jc.Val.Value == JustificationValues.Center)
                ? ParagraphAlignment.Center : ParagraphAlignment.Left;
        }

        /// <summary>
        /// The builder started a new paragraph: it gets the current formatting.
        /// </summary>
        internal void Attach(Paragraph para)
        {
            _Para = para;
            Apply();
        }

        private void Apply()
        {
            if (_Para == null)
            {
                return;
            }
            if (_Para.ParagraphProperties == null)
            {
                _Para.ParagraphProperties = new ParagraphProperties();
            }
            _Para.ParagraphProperties.Justification = new Justification
            {
                Val = _Alignment == ParagraphAlignment.Center ? JustificationValues.Center : JustificationValues.Left
            };
        }
    }
}
