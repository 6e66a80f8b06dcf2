using System.Collections.Generic;
using System.IO;
using iTextSharp.text;
using iTextSharp.text.pdf;
using iTextSharp.text.pdf.collection;

namespace EMLConverterWizard.Tests
{
    /// <summary>A bookmark: its title, the page it opens and its children.</summary>
    sealed class Mark
    {
        public readonly string Title;
        public readonly int Page;
        public readonly Mark[] Kids;

        public Mark(string title, int page, params Mark[] kids)
        {
            Title = title;
            Page = page;
            Kids = kids;
        }
    }

    /// <summary>Builds the small PDFs the tests run on, with the same library the program uses.</summary>
    static class Pdfs
    {
        /// <summary>
        /// A document of the given number of pages, with bookmarks; page n is 200 + 10n points
        /// wide, so that a copied page tells where it came from.
        /// </summary>
        public static byte[] Document(int pages, params Mark[] marks)
        {
            return Write(pages, writer =>
            {
                foreach (Mark mark in marks)
                    AddMark(writer, writer.DirectContent.RootOutline, mark);
            });
        }

        static void AddMark(PdfWriter writer, PdfOutline parent, Mark mark)
        {
            var outline = new PdfOutline(parent, PdfAction.GotoLocalPage(mark.Page, new PdfDestination(PdfDestination.FIT), writer), mark.Title);
            foreach (Mark kid in mark.Kids)
                AddMark(writer, outline, kid);
        }

        /// <summary>
        /// A portfolio: its /Collection /Folders tree is the given root folder, and each file is
        /// embedded under its name-tree key (a "&lt;id&gt;" prefix names the folder it sits in).
        /// </summary>
        public static byte[] Portfolio(PdfDictionary root, IDictionary<string, byte[]> files)
        {
            return Write(1, writer =>
            {
                foreach (var file in files)
                {
                    string name = file.Key.Substring(file.Key.IndexOf('>') + 1);
                    writer.AddFileAttachment(file.Key, PdfFileSpecification.FileEmbedded(writer, name, name, file.Value));
                }
                var collection = new PdfCollection(PdfCollection.DETAILS);
                collection.Put(new PdfName("Folders"), root);
                writer.Collection = collection;
            });
        }

        /// <summary>A portfolio folder with its first child and its next sibling.</summary>
        public static PdfDictionary Folder(int id, string name, PdfDictionary child = null, PdfDictionary next = null)
        {
            var folder = new PdfDictionary(new PdfName("Folder"));
            folder.Put(PdfName.Id, new PdfNumber(id));
            folder.Put(PdfName.Name, new PdfString(name));
            if (child != null) folder.Put(new PdfName("Child"), child);
            if (next != null) folder.Put(PdfName.Next, next);
            return folder;
        }

        static byte[] Write(int pages, System.Action<PdfWriter> extra)
        {
            var stream = new MemoryStream();
            var document = new Document(PageSize.A5);
            PdfWriter writer = PdfWriter.GetInstance(document, stream);
            document.Open();
            for (int i = 1; i <= pages; i++)
            {
                document.SetPageSize(new Rectangle(200 + 10 * i, 300));
                document.NewPage();
                document.Add(new Paragraph("Page " + i));
            }
            extra(writer);
            document.Close();
            return stream.ToArray();
        }

        public static int PageCount(string path)
        {
            var reader = new PdfReader(path);
            int pages = reader.NumberOfPages;
            reader.Close();
            return pages;
        }

        public static float PageWidth(string path, int page)
        {
            var reader = new PdfReader(path);
            float width = reader.GetPageSize(page).Width;
            reader.Close();
            return width;
        }

        /// <summary>The text the page's content streams draw, as the raw bytes spell it.</summary>
        public static string PageContent(string path, int page)
        {
            var reader = new PdfReader(path);
            string content = System.Text.Encoding.ASCII.GetString(reader.GetPageContent(page));
            reader.Close();
            return content;
        }
    }
}
