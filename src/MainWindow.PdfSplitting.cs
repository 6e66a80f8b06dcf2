/*
 * Splits a PDF into one file per bookmark and records bookmark title chains in a CSV file.
 * PDFSplitWithBookmarks walks the bookmark tree recursively: for each bookmark it builds a file
 * name and a folder name from the title and page, then either copies a prepared single-page file
 * from pagesFolder or extracts the page itself through PDFCopyPages. PDFCopyPages writes a page
 * range to a new document, undoing page rotation, and when isUnregistered is set stamps the
 * txtWatermark text under every page. WriteBookmarkRowsForAllLevels walks the same tree to append
 * CSV rows for one page. VerifyInIndexEntries and VerifyContinuousFilenumber match page numbers
 * against the text after the last "_" of file entries. The form-level userCanceled,
 * processedFiles, pagesInParts and the two check boxes steer all of these.
 */
using iTextSharp.text;
using iTextSharp.text.pdf;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Resources;
using System.Threading;
using System.Windows.Forms;
using System.util;

namespace EMLConverterWizard
{
    public partial class MainWindow : Form
    {
        #region " Convenience Methods "

        /// <summary>
        /// Trims the name, then replaces characters that Windows forbids in file names, plus tab,
        /// CR and LF, with "_". For example "A/B: C?" becomes "A_B_ C_". An empty string is left as
        /// it is. A null name makes the Length call throw, the empty catch swallows it, and the
        /// name stays null.
        /// </summary>
        private void ValidateFilename(ref string FileName)
        {
            try
            {

                if (FileName.Length > 0)
                {
                    FileName = FileName.Trim();

                    FileName = FileName.Replace(":", "_");
                    FileName = FileName.Replace("*", "_");
                    FileName = FileName.Replace("?", "_");
                    FileName = FileName.Replace(">", "_");
                    FileName = FileName.Replace("<", "_");
                    FileName = FileName.Replace("|", "_");
                    FileName = FileName.Replace("\"", "_");
                    // Both slashes are replaced so that a bookmark title joined onto a folder path
                    // cannot add extra path levels.
                    FileName = FileName.Replace("\\", "_");
                    FileName = FileName.Replace("/", "_");
                    FileName = FileName.Replace("\t", "_");
                    FileName = FileName.Replace("\n", "_");
                    FileName = FileName.Replace("\r", "_");
                }
            }
            catch { }
        }
        #endregion

        #region " Private Methods "

        /// <summary>
        /// Writes pages start..end of reader into file, one output page per source page, and
        /// destFile is used only as the folder for the temporary watermark file. Any exception,
        /// including the one thrown for an unknown rotation, is swallowed, so callers get no sign
        /// that the copy failed.
        /// </summary>
        private void PDFCopyPages(iTextSharp.text.pdf.PdfReader reader, string sourceFile, string file, int start, int end, string destFile)
        {
            try
            {
                int srcPages = reader.NumberOfPages;
                // An invalid range is widened to the end of the document. In a 10-page file, start
                // 3 with end 2 or end 12 both copy pages 3..10.
                bool isok = (end >= start && end <= srcPages);
                if (!isok) end = srcPages;

                int outPages = 0;

                // The first page's rotated size is used only to create the document; each page's
                // own size is set before its NewPage call.
                iTextSharp.text.Document document = new iTextSharp.text.Document(reader.GetPageSizeWithRotation(1));

                using (FileStream fs = new System.IO.FileStream(file, FileMode.Create))
                {
                    PdfWriter pdfWriter = PdfWriter.GetInstance(document, fs);

                    document.Open();

                    PdfContentByte pdfContentByte = pdfWriter.DirectContent;

                    for (int i = start; i <= end; i++)
                    {
                        // SetPageSize applies to the next page that is created, so it must come
                        // before NewPage. In the other order each page would get the previous
                        // page's size.
                        document.SetPageSize(reader.GetPageSizeWithRotation(i));
                        document.NewPage();

                        outPages++;

                        // The imported page holds the unrotated content. The switch applies a
                        // transform matrix that turns it to match the rotation and moves it back
                        // into the visible box. For a 612x792 page rotated 90, the rotated size is
                        // 792x612, and the content is rotated and then moved up by 612.
                        PdfImportedPage page = pdfWriter.GetImportedPage(reader, i);

                        switch (reader.GetPageRotation(i))
                        {
                            case 0:
                                pdfContentByte.AddTemplate(page, 1.0F, 0, 0, 1.0F, 0, 0);
                                break;
                            case 90:
                                pdfContentByte.AddTemplate(page, 0, -1.0F, 1.0F, 0, 0, reader.GetPageSizeWithRotation(i).Height);
                                break;
                            case 180:
                                pdfContentByte.AddTemplate(page, -1.0F, 0, 0, -1.0F,
                                    reader.GetPageSizeWithRotation(i).Width, reader.GetPageSizeWithRotation(i).Height);
                                break;
                            case 270:
                                pdfContentByte.AddTemplate(page, 0, 1.0F, -1.0F, 0, reader.GetPageSizeWithRotation(i).Width, 0);
                                break;
                            default:
                                // Only rotations 0, 90, 180 and 270 are handled; any other value
                                // throws, and the outer catch ends the copy silently.
                                throw new InvalidOperationException(string.Format("Unexpected File.5781->{0}", reader.GetPageSizeWithRotation(i).Rotation));
                        }
                    }
                    // Closing the document writes out the remaining PDF data before the stream is
                    // disposed. The file must be complete before it is reopened below for
                    // watermarking.
                    document.Close();
                } // File Stream Closed Here

                // When isUnregistered is set, the finished file is reread and stamped into a
                // temporary file, and that file then replaces the original. A stamper cannot write
                // into the file its reader has open.
                if (isUnregistered)
                {
                    string tempFilename = destFile + Path.DirectorySeparatorChar + "file.pdf.tmp";

                    PdfReader readerW = new PdfReader(file);
                    FileStream os = new FileStream(tempFilename, FileMode.Create);
                    PdfStamper stamper = new PdfStamper(readerW, os);
                    PdfWriter writerW;
                    writerW = stamper.Writer;

                    for (int p = 1; p <= readerW.NumberOfPages; p++)
                    {
                        iTextSharp.text.Rectangle cropBox = readerW.GetPageSizeWithRotation(p);
                        // Under-content is drawn beneath the page's existing content, so the 40%
                        // opacity blue text sits behind it.
                        PdfContentByte cb = stamper.GetUnderContent(p);

                        // The font is loaded from a fixed Windows font file at size 20, once for
                        // every page. If that file cannot be loaded, the catch ends the watermark
                        // step and the temporary file stays on disk.
                        cb.SetFontAndSize(BaseFont.CreateFont("C://Windows//Fonts//monofont.ttf",
                            BaseFont.WINANSI,
                            false),
                            20
                            );
                        PdfGState gs = new PdfGState();
                        gs.FillOpacity = 0.4f;
                        cb.SetGState(gs);
                        cb.SetColorFill(BaseColor.Blue);
                        cb.BeginText();
                        // The text is centred on the middle of the rotated page size and drawn at
                        // 45 degrees.
                        cb.ShowTextAligned(Element.ALIGN_CENTER,
                            $"{txtWatermark.Text}",
                            (cropBox.Width) / 2,
                             cropBox.Height / 2, 45);
                        cb.EndText();

                    }
                    // Closing the stamper finishes the temporary file, so it must happen before
                    // the copy below.
                    stamper.Close();
                    readerW.Close();

                    // The original is deleted first because File.Copy without the overwrite flag
                    // throws when the target already exists.
                    if (File.Exists(tempFilename))
                    {
                        if (File.Exists(file)) File.Delete(file);
                        File.Copy(tempFilename, file);
                        File.Delete(tempFilename);
                    }
                }

            }
            catch { }
        }

        /// <summary>
        /// Walks the bookmark tree looking for bookmarks whose page equals rowPage.
        /// For each one it appends a line to csvFilePath holding the quoted, comma-separated chain
        /// of titles that leads to it. For example "Part 1","Scope",.
        /// </summary>
        private void WriteBookmarkRowsForAllLevels(iTextSharp.text.pdf.PdfReader reader,
            string sourceFile,
            IList<INullValueDictionary<String, Object>> bookmarks,
            string parentTitle,
            int parentPage, int rowPage,
            ref string csvRow,
            string csvFilePath,
            ref bool headingWritten,
            string fileName
            )
        {
            try
            {
                // csvRow is passed by ref and grows as the walk goes down. Saving the parent's
                // prefix and restoring it for each sibling keeps one sibling's titles out of the
                // next sibling's row.
                var parentRow = csvRow;

                if (bookmarks != null)
                {
                    int p = 0;
                    foreach (Dictionary<String, Object> bookmark in bookmarks)
                    {
                        csvRow = parentRow;

                        if (userCanceled)
                        {
                            break;
                        }


                        var quotes = '"';
                        var comma = ',';

                        IList<INullValueDictionary<String, Object>> kids = null;
                        var title = string.Empty;
                        int pageno = 0;
                        var isNoBookmark = false;
                        // Keys are read one at a time. The title is title-cased in the current
                        // culture, so "part one" becomes "Part One". The first space-separated
                        // token of the Page value is the page number, so "5 Fit" gives 5. A
                        // missing Page key leaves 0, and a non-numeric token throws, which ends
                        // this level of the walk.
                        foreach (var k in bookmark.Keys)
                        {
                            if (userCanceled)
                            {
                                break;
                            }

                            if (k.Equals("Title"))
                            {
                                title = System.Convert.ToString(bookmark[k]);
                                var currentCulture = System.Threading.Thread.CurrentThread.CurrentCulture;
                                var textInfo = currentCulture.TextInfo;
                                title = textInfo.ToTitleCase(title);
                            }

                            if (k.Equals("Kids"))
                            {
                                kids = (IList<INullValueDictionary<String, Object>>)bookmark[k];

                            }

                            if (k.Equals("Page"))
                            {
                                var pgval = System.Convert.ToString(bookmark[k]);
                                var pg = pgval.Split(' ');
                                if (pg != null)
                                {
                                    pageno = System.Convert.ToInt32(pg[0]);
                                }
                            }
                        }

                        // A match writes the row on a new line, for example "Part 1","Scope", for
                        // the child Scope under Part 1. isNoBookmark then stops the title from
                        // being added a second time below.
                        if (pageno == rowPage)
                        {
                            csvRow = $"{csvRow}{quotes}{title}{quotes}{comma}";
                            System.IO.File.AppendAllText(csvFilePath, "\r\n");
                            System.IO.File.AppendAllText(csvFilePath, csvRow);
                            // headingWritten is only ever set to true here and never reset, so it reports
                            // whether any bookmark matched in the whole walk.
                            headingWritten = true;
                            isNoBookmark = true;
                        }

                        // Bookmarks without a title are not descended into. A titled bookmark adds
                        // its title to the row prefix and recurses into its kids; null kids make
                        // that call do nothing.
                        if (string.IsNullOrEmpty(title) == false)
                        {
                            if (isNoBookmark == false)
                            {
                                csvRow = $"{csvRow}{quotes}{title}{quotes}{comma}";
                            }

                            if (p + 1 >= bookmarks.Count)
                                WriteBookmarkRowsForAllLevels(reader,
                                                 sourceFile,
                                                 kids,
                                                 title,
                                                 pageno,
                                                 rowPage,
                                                 ref csvRow,
                                                 csvFilePath,
                                                 ref headingWritten,
                                                 fileName
                                                 );
                            else WriteBookmarkRowsForAllLevels(reader,
                                                 sourceFile,
                                                 kids,
                                                 title,
                                                 pageno,
                                                 rowPage,
                                                 ref csvRow,
                                                 csvFilePath,
                                                 ref headingWritten,
                                                 fileName
                                                 );
                        }

                        // p counts this bookmark's position among its siblings.
                        p++;
                    }
                }
            }
            catch { }
        }

        /// <summary>
        /// Handles one bookmark: it writes that bookmark's file, then recurses into its children
        /// with the bookmark's folder as their destination. The name gains "_page" only when either
        /// check box is ticked, so "Scope" on page 7 becomes "Scope_7.pdf" in that mode and
        /// "Scope.pdf" otherwise.
        /// </summary>
        private void PDFSplitWithBookmarks(iTextSharp.text.pdf.PdfReader reader,
            string sourceFile,
            IList<INullValueDictionary<String, Object>> bookmarks,
            string title,
            int pageno,
            string destFolder,
            INullValueDictionary<String, Object> nextBookmark,
            string pagesFolder,
            string rootFolder)
        {
            try
            {
                // folderName keeps the title before any ".pdf" is added, and is used later for the
                // child folder or prefix.
                var folderName = title;

                if (title.IndexOf(".pdf", 0, StringComparison.OrdinalIgnoreCase) == -1)
                {
                    if (chkExtractParts.Checked || chkSplitPages.Checked)
                    {
                        title = title + "_" + pageno.ToString() + ".pdf";
                    }
                    else
                    {
                        title += ".pdf";
                    }
                }
                else
                {
                    if (chkExtractParts.Checked || chkSplitPages.Checked)
                    {
                        // The last four characters are removed, so "Report.pdf" on page 7 becomes
                        // "Report_7.pdf".
                        title = title.Substring(0, title.Length - 4);
                        title = title + "_" + pageno.ToString() + ".pdf";
                    }
                }

                // While isUnregistered is set, files are written only while processedFiles is at
                // most 4. The counter still rises below, so the walk goes on but later bookmarks
                // produce no file.
                if (!isUnregistered || processedFiles <= 4)
                {
                    ValidateFilename(ref title);

                    var outFile = string.Empty;
                    if (chkExtractParts.Checked || chkSplitPages.Checked)
                    {
                        // In the check-box modes the tree is flattened into file names. Under root
                        // "out", "Part 1" on page 1 gives "out\Part 1_1.pdf", and its child
                        // "Scope" on page 7 gives "out\Part 1_Scope_7.pdf".
                        if (destFolder == rootFolder)
                            outFile = destFolder + Path.DirectorySeparatorChar + title;
                        else
                            outFile = destFolder + "_" + title;
                    }
                    else
                    {
                        outFile = destFolder + Path.DirectorySeparatorChar + title;
                        // On a name clash a number 1..99 is appended: "Scope1.pdf", then
                        // "Scope2.pdf", and so on. If all of them exist, "Scope99.pdf" is used and
                        // later overwritten.
                        if (File.Exists(outFile))
                        {
                            for (int i = 1; i < 100; i++)
                            {
                                title = title.Replace(".pdf", "");
                                outFile = destFolder + Path.DirectorySeparatorChar + title + i.ToString() + ".pdf";
                                if (File.Exists(outFile) == false)
                                    break;
                            }
                        }
                    }

                    if (chkExtractParts.Checked || chkSplitPages.Checked)
                    {
                        // Prefix modes copy a single-page file named "<page>.pdf" from
                        // pagesFolder. If that file does not exist, nothing is written. A file of
                        // the same name holds the same page, so it is overwritten.
                        var pageFile = pagesFolder + Path.DirectorySeparatorChar + pageno.ToString() + ".pdf";
                        if (File.Exists(pageFile))
                        {
                            File.Copy(pageFile, outFile, true);
                        }
                    }
                    else
                    {
                        // Only the bookmark's own page is extracted, since start and end are both
                        // pageno.
                        PDFCopyPages(reader, sourceFile, outFile, pageno, pageno, destFolder);
                    }
                }

                processedFiles++;

                ValidateFilename(ref folderName);

                var subFolder = string.Empty;
                // In the check-box modes subFolder is only a name prefix for the children's files.
                // No directory is created for it.
                if (chkExtractParts.Checked || chkSplitPages.Checked)
                {
                    if (destFolder == rootFolder)
                        subFolder = destFolder + Path.DirectorySeparatorChar + folderName;
                    else
                        subFolder = destFolder + "_" + folderName;
                }
                else
                {
                    subFolder = destFolder + Path.DirectorySeparatorChar + folderName;
                }

                if (bookmarks != null)
                {
                    // In folder mode a directory is created whenever the bookmark has a non-null
                    // kids list, even an empty one.
                    if (!chkExtractParts.Checked && !chkSplitPages.Checked)
                    {
                        if (Directory.Exists(subFolder) == false)
                        {
                            Directory.CreateDirectory(subFolder);
                        }
                    }

                    int p = 0;
                    foreach (Dictionary<String, Object> bookmark in bookmarks)
                    {
                        if (userCanceled)
                        {
                            break;
                        }

                        IList<INullValueDictionary<String, Object>> kids = null;
                        var childTitle = string.Empty;
                        int childPage = 0;
                        // Reads Title, Kids and Page in the same way as
                        // WriteBookmarkRowsForAllLevels, with the same title-casing and
                        // first-token page parsing.
                        foreach (var k in bookmark.Keys)
                        {
                            if (userCanceled)
                            {
                                break;
                            }

                            if (k.Equals("Title"))
                            {
                                childTitle = System.Convert.ToString(bookmark[k]);
                                var currentCulture = System.Threading.Thread.CurrentThread.CurrentCulture;
                                var textInfo = currentCulture.TextInfo;
                                childTitle = textInfo.ToTitleCase(childTitle);
                            }

                            if (k.Equals("Kids"))
                            {
                                kids = (IList<INullValueDictionary<String, Object>>)bookmark[k];
                            }

                            if (k.Equals("Page"))
                            {
                                var pgval = System.Convert.ToString(bookmark[k]);
                                var pg = pgval.Split(' ');
                                if (pg != null)
                                {
                                    childPage = System.Convert.ToInt32(pg[0]);
                                }
                            }
                        }

                        if (string.IsNullOrEmpty(childTitle) == false)
                        {
                            // Each titled child is split into subFolder. Untitled children and
                            // their whole subtrees are skipped.
                            if (p + 1 >= bookmarks.Count)
                                PDFSplitWithBookmarks(reader,
                                                 sourceFile,
                                                 kids,
                                                 childTitle,
                                                 childPage,
                                                 subFolder,
                                                 null,
                                                 pagesFolder,
                                                 rootFolder);
                            else PDFSplitWithBookmarks(reader,
                                                 sourceFile,
                                                 kids,
                                                 childTitle,
                                                 childPage,
                                                 subFolder,
                                                 bookmarks[p + 1],
                                                 pagesFolder,
                                                 rootFolder);
                        }

                        p++;
                    }
                }
            }
            catch { }
        }

        /// <summary>
        /// Finds the entries whose text after the last "_" equals pageFileName. fileName
        /// receives the part of that entry after the last "\". If several entries match, the last
        /// one wins. If none match, fileName is unchanged.
        /// </summary>
        private void VerifyInIndexEntries(string pageFileName,
            string[] fileEntries,
            ref string fileName)
        {
            for (int i = 0; i < fileEntries.Length; i++)
            {
                try
                {
                    string line = fileEntries[i];
                    // For the entry "out\Part 1_Scope_7.pdf" and pageFileName "7.pdf", the suffix
                    // "7.pdf" matches and fileName becomes "Part 1_Scope_7.pdf". An exception on a
                    // single entry skips only that entry.
                    int idx = line.LastIndexOf('_');
                    if (idx != -1)
                    {
                        var lastComingEntry = line.Substring(idx + 1);
                        if (pageFileName == lastComingEntry)
                        {
                            idx = line.LastIndexOf(Path.DirectorySeparatorChar);
                            if (idx != -1)
                            {
                                fileName = fileEntries[i].Substring(idx + 1);
                            }
                        }
                    }
                }
                catch { }
            }
        }

        /// <summary>
        /// Starting from pageNumber (sp), it looks for an entry whose suffix
        /// after the last "_", without ".pdf", is sp+1. After a full pass with no match, it moves
        /// sp on by one, stores it in lastPage and scans again. It stops at the last page of the
        /// document or when sp+1 is in the set. It returns true only when a match is found, sp+1 is
        /// not in the set and lastPage is not -1.
        /// </summary>
        private bool VerifyContinuousFilenumber(
            iTextSharp.text.pdf.PdfReader reader,
            string pageNumber,
            string[] fileEntries,
            ref int lastPage)
        {
            bool nextPageFound = false;

            try
            {
                // A value that is not a number or is outside the Int16 range throws, the outer
                // catch takes it, and the method returns false.
                int sp = Convert.ToInt16(pageNumber);

                // f is declared outside the loop so that setting it to -1 below, followed by the
                // loop's f++, restarts the scan at entry 0 for the next sp.
                int f = 0;
                for (; f < fileEntries.Length; f++)
                {
                    try
                    {
                        // Once sp+1 passes the last page the scan stops and returns the current
                        // flag, which is false. An empty fileEntries array also returns false.
                        if (sp + 1 > reader.NumberOfPages)
                        {
                            break;
                        }
                        
                        var fentry = fileEntries[f];
                        int idx = fentry.LastIndexOf('_');
                        if (idx != -1)
                        {
                            var f1 = fentry.Substring(idx + 1);
                            f1 = f1.Replace(".pdf", "");

                            // A non-numeric suffix matches no page, and the pass goes on.
                            short i2;
                            // Example with a 10-page reader, entries {"a_6.pdf"}, pageNumber "3",
                            // lastPage 2 and an empty pagesInParts: the passes looking for 4 and 5
                            // fail, moving sp and lastPage to 4 and then 5. The pass looking for 6
                            // matches, so the method returns true with lastPage 5.
                            if (short.TryParse(f1, out i2) && i2 == sp+1)
                            {
                                nextPageFound = true;
                            }
                        }
                        
                        if (nextPageFound)
                        {
                            // A match is dropped when sp+1 is already in pagesInParts. It is also
                            // dropped when lastPage is -1, so a match on the very first pass,
                            // which leaves lastPage unchanged, returns false if lastPage came in
                            // as -1.
                            if (pagesInParts.Contains(sp + 1))
                            {
                                nextPageFound = false;
                            }
                            else
                            {
                                if (lastPage == -1)
                                {
                                    nextPageFound = false;
                                }
                            }
                            
                            break;
                        }

                        // This check runs only after the last entry has been tested, so a whole
                        // pass has found no match for sp+1.
                        if (f == fileEntries.Length - 1)
                        {
                            if (pagesInParts.Contains(sp + 1))
                            {
                                nextPageFound = false;
                                break;
                            }
                            
                            sp = sp + 1;
                            lastPage = sp;
                            f = -1;
                            continue;
                        }
                    }
                    catch { }
                }
            }
            catch { }

            return nextPageFound;
        }
        #endregion " Private Methods "
    }
}
