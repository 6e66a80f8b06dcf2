/*
 * Takes one PDF, or each file in a folder's top level whose name ends in .pdf, and writes its
 * output under a folder named after that PDF inside the output root. When the catalog yields
 * embedded-file entries, each name and file specification pair goes to ExtractEmbeddedFiles with
 * that folder, and every PDF then found under the folder is split. Each is split either one file
 * per page with rows in a shared CSV, or bookmark by bookmark through PDFSplitWithBookmarks. A PDF
 * with no extracted files takes the same choices itself; with chkExtractParts on, it also gets
 * page-range files rebuilt from an "Attachment Parts" folder that is then deleted. Form state
 * steers every step: userCanceled, isUnregistered and processedFiles bound the loops, and the
 * part-tracking collections are cleared at the start of each PDF.
 */
namespace EMLConverterWizard
{
    using iTextSharp.text;
    using iTextSharp.text.pdf;
    using System;
    using System.IO;
    using System.Linq;
    using System.Windows.Forms;
    using System.Collections.Generic;
    using System.Globalization;
    using System.Threading;
    using iTextSharp.text.pdf.security;
    using System.Text;
    using System.util;

    public partial class MainWindow : Form
    {

        /// <summary>
        /// Every failure inside is absorbed by the catches that wrap it, so the method returns
        /// without any report and only the files on disk show what was done. folderPath is the
        /// output root, strTreePath is either a single PDF or a folder of them, and num is the
        /// progress count handed to UpdateProgress.
        /// </summary>
        public void ReadFolderStructure(int num, int iSavingType, string folderPath, string strTreePath, string strCurrentFolder)
        {
            try
            {
                // File.GetAttributes below throws for a path that does not exist, and the catch
                // for this try then ends the call with nothing written.
                try
                {
                    // path starts as the source path; in the portfolio branch it is reassigned to
                    // hold the output root while folderPath is overwritten per extracted file.
                    string path = strTreePath;

                    FileAttributes attr = File.GetAttributes(path);
                    // The attribute set is tested through its text form: a folder prints as
                    // "Directory" or as a list such as "ReadOnly, Directory", both containing the
                    // word, while a plain file's attributes do not.
                    bool bIsDir = attr.ToString().IndexOf("Directory") != -1;

                    string[] aPathList;
                    if (bIsDir)
                    {
                        // Only the folder's own level is scanned, so PDFs in subfolders are not
                        // reached. num restarts at 0 so that progress counts from the folder's
                        // first file, while a single file keeps the num the caller passed.
                        aPathList = Directory.GetFiles(path, "*.pdf", SearchOption.TopDirectoryOnly);
                        num = 0;
                    }
                    else
                    {
                        // A single file is wrapped in a one-element array so both cases run
                        // through the same loop.
                        aPathList = new string[1];
                        aPathList[0] = strTreePath;
                    }

                    for (int i = 0; i < aPathList.Length; i++)
                    {
                        // Each path gets its own try, so a failure on one PDF of a folder moves on
                        // to the next file instead of ending the call.
                        try
                        {
                            // strTreePath is reused from here on as the path of the file being
                            // worked on, and later as the path of each extracted file.
                            strTreePath = aPathList[i];
                            string strFilePath = strTreePath;

                            // ToLower makes the extension test ignore case, so "Case.PDF" passes.
                            // In folder mode the GetFiles pattern has already chosen these files;
                            // in single-file mode this test is what turns away a path that is not
                            // a PDF.
                            if (strTreePath.ToLower().EndsWith(".pdf")) // File check
                            {
                                // Once userCanceled is set, the loop still walks the remaining
                                // paths but does nothing with them.
                                if (!userCanceled)
                                {
                                    //
                                    // Reporting file processing
                                    //
                                    UpdateProgress(num);
                                    num++;

                                    string folderName = string.Empty;
                                    string currentFolderName = string.Empty;

                                    // bFileProcessed becomes true only after at least one call to
                                    // ExtractEmbeddedFiles returns; it chooses the portfolio
                                    // branch over the plain-PDF branch further down.
                                    bool bFileProcessed = false;
                                    // folderName is the PDF's file name with its extension, e.g.
                                    // "Case.pdf" for "C:\In\Case.pdf". currentFolderName keeps
                                    // that name for the CSV path and rows, because folderName is
                                    // overwritten in the extracted-file loop.
                                    int index = strTreePath.LastIndexOf(Path.DirectorySeparatorChar);
                                    if (index != -1)
                                    {
                                        folderName = strTreePath.Substring(index + 1);
                                        currentFolderName = folderName;
                                    }
                                    // The output folder is named after the full file name, so
                                    // "C:\Out" and "Case.pdf" give "C:\Out\Case.pdf". If the path
                                    // held no separator, folderName stays empty and the path ends
                                    // in a bare separator.
                                    string strThisFolderPath = folderPath + Path.DirectorySeparatorChar + folderName;
                                    if (!Directory.Exists(strThisFolderPath))
                                    {
                                        DirectoryInfo di = Directory.CreateDirectory(strThisFolderPath);
                                    }

                                    // Any failure from here up to the Close call, including a PDF
                                    // with no Names or EmbeddedFiles entry, leaves bFileProcessed
                                    // false, and the file then goes down the plain-PDF branch.
                                    try
                                    {
                                        // Cleared for each PDF so that this PDF starts with both
                                        // collections empty, whatever an earlier PDF of the folder
                                        // left in them.
                                        folderIds.Clear();
                                        folderPaths.Clear();

                                        PdfReader pdfReader = new PdfReader(strTreePath);
                                        PdfDictionary dict = pdfReader.Catalog;

                                        //
                                        // START : Part test
                                        //
                                        PdfDictionary collection = null;
                                        // A Collection dictionary in the catalog is looked up
                                        // first; its entry under collectionFoldersName goes with
                                        // the output folder to CreatePortfolioFolders. The empty
                                        // catch lets a PDF without that entry, or one where the
                                        // call fails, go on to embedded-file extraction.
                                        try
                                        {
                                            PdfDictionary collectionDict = dict.GetAsDict(PdfName.Collection);
                                            if (collectionDict != null)
                                            {
                                                collection = collectionDict.GetAsDict(collectionFoldersName);
                                                CreatePortfolioFolders(collection, strThisFolderPath);
                                            }
                                        }
                                        catch
                                        {
                                        }
                                        //
                                        // END : Part test
                                        //

                                        PdfDictionary namesDict = dict.GetAsDict(PdfName.Names);
                                        // GetAsDict returns null for an absent key, so a PDF
                                        // without a Names dictionary throws here, and one without
                                        // EmbeddedFiles throws inside AddNameTreeEntries; either
                                        // way the catch below takes it and bFileProcessed stays
                                        // false.
                                        PdfDictionary embeddedFiles = namesDict.GetAsDict(PdfName.Embeddedfiles);

                                        PdfArray arr = new PdfArray();
                                        // arr ends up holding names and values side by side: each
                                        // name at an even index, and its file specification at the
                                        // odd index right after it.
                                        AddNameTreeEntries(embeddedFiles, arr);

                                        int i2 = 0;
                                        // Each pass consumes two entries: C# evaluates arguments
                                        // left to right, so GetAsString reads index i2, GetAsDict
                                        // reads i2 + 1, and i2 moves on by two. With
                                        // isUnregistered set, the loop stops once processedFiles
                                        // passes 4; starting from 0 that allows five attachments,
                                        // at counts 0 to 4. An empty arr leaves bFileProcessed
                                        // false.
                                        while (!(isUnregistered && processedFiles > 4) && i2 < arr.Size)
                                        {
                                            ExtractEmbeddedFiles(pdfReader, arr.GetAsString(i2++), arr.GetAsDict(i2++), strThisFolderPath);
                                            processedFiles++;

                                            bFileProcessed = true;
                                        }
                                        // Reached only when every extraction call returned
                                        // normally; a throw skips straight to the catch with the
                                        // reader still open.
                                        pdfReader.Close();
                                    }
                                    catch { }

                                    if (bFileProcessed)
                                    {
                                        string[] extractedFiles;
                                        // The listing takes every file under the PDF's output
                                        // folder, subfolders included, so PDFs placed in portfolio
                                        // folders are picked up too, together with any file that
                                        // was already there.
                                        extractedFiles = Directory.GetFiles(strThisFolderPath, "*.*", SearchOption.AllDirectories);

                                        // path now keeps the output root, since folderPath is
                                        // overwritten for each extracted file and restored from
                                        // path at the start of each pass and after the loop.
                                        path = folderPath;

                                        // processedFiles restarts once per portfolio, not per
                                        // extracted file, so the page cap below is shared: with
                                        // isUnregistered set, five pages in total are split across
                                        // all of this portfolio's PDFs.
                                        processedFiles = 0;

                                        attachmentParts.Clear();
                                        pagesInParts.Clear();
                                        writtenPartFiles.Clear();

                                        for (int j = 0; j < extractedFiles.Length; j++)
                                        {
                                            try
                                            {
                                                string strCurrLevel = string.Empty;
                                                folderPath = path;
                                                strTreePath = extractedFiles[j];
                                                // Only PDFs among the extracted files are split or
                                                // read for bookmarks; other files stay as extracted.
                                                if (strTreePath.ToLower().EndsWith(".pdf"))
                                                {
                                                    folderName = string.Empty;
                                                    index = strTreePath.LastIndexOf(Path.DirectorySeparatorChar);
                                                    if (index != -1)
                                                    {
                                                        folderName = strTreePath.Substring(index + 1);
                                                        folderPath = strTreePath.Substring(0, index);
                                                    }
                                                    // strCurrLevel is the name of the folder holding
                                                    // the extracted file. For
                                                    // "<root>\Case.pdf\Sub\A.pdf", folderPath becomes
                                                    // "<root>\Case.pdf\Sub" and the level is "Sub".
                                                    index = folderPath.LastIndexOf(Path.DirectorySeparatorChar);
                                                    if (index != -1)
                                                    {
                                                        strCurrLevel = folderPath.Substring(index + 1);
                                                    }

                                                    // Only the extension goes, in any case: "A.pdf" and
                                                    // "A.PDF" both become "A".
                                                    string strCurrFolderName = Path.GetFileNameWithoutExtension(folderName);
                                                    // Both names hold the same value, e.g. "A" for
                                                    // "A.pdf"; the folder name builds the split output
                                                    // path and the file name fills the fifth CSV field.
                                                    string strCurrFileName = Path.GetFileNameWithoutExtension(folderName);

                                                    PdfReader extractedFileReader = new PdfReader(strTreePath);
                                                    Document outputDocument = new Document();
                                                    MemoryStream memoryStream = new MemoryStream();
                                                    PdfWriter pdfWriter = PdfWriter.GetInstance(outputDocument, memoryStream);
                                                    outputDocument.Open();
                                                    PdfContentByte cb = pdfWriter.DirectContent;

                                                    // bookmarks holds the top-level outline entries,
                                                    // each a dictionary whose Kids entry holds the next
                                                    // level down. When it is null, this extracted file
                                                    // gets neither page files nor CSV rows, and its
                                                    // reader is just closed.
                                                    IList<INullValueDictionary<string, Object>> bookmarks = SimpleBookmark.GetBookmark(extractedFileReader);
                                                    string strExportLocation = string.Empty;

                                                    #region . Split PDFpart by pages and output with parse.csv . 

                                                    if (!Equals(bookmarks, null))
                                                    {
                                                        // chkSplitPages chooses between one file per page
                                                        // plus CSV rows, and handing each titled top-level
                                                        // bookmark to PDFSplitWithBookmarks.
                                                        if (chkSplitPages.Checked)
                                                        {
                                                            try
                                                            {
                                                                // Pages of "<root>\Case.pdf\Sub\A.pdf" go to the
                                                                // folder "<root>\Case.pdf\Sub\A" as 1.pdf, 2.pdf and
                                                                // so on, each call asking PDFCopyPages for the page
                                                                // range nPage to nPage.
                                                                strExportLocation = folderPath + Path.DirectorySeparatorChar + strCurrFolderName;
                                                                if (!Directory.Exists(strExportLocation))
                                                                {
                                                                    DirectoryInfo di = Directory.CreateDirectory(strExportLocation);
                                                                }

                                                                int nPage = 1;
                                                                // A failure in PDFCopyPages ends this loop through
                                                                // the catch below, but the CSV part still runs over
                                                                // every page number of the file.
                                                                while (!(isUnregistered && processedFiles > 4) && nPage <= extractedFileReader.NumberOfPages)
                                                                {
                                                                   
                                                                    string strCurrPDFFilePath = folderPath + Path.DirectorySeparatorChar + strCurrFolderName + Path.DirectorySeparatorChar + nPage + ".pdf";
                                                                    PDFCopyPages(extractedFileReader, strTreePath, strCurrPDFFilePath, nPage, nPage, strExportLocation);
                                                                    processedFiles++;
                                                                    nPage++;
                                                                                                                                      
                                                                }
                                                            }
                                                            catch { }

                                                            // The CSV belongs to the portfolio, not to each
                                                            // extracted file: for "Case.pdf" it is
                                                            // "<root>\Case.pdf\Case.csv". Replace is
                                                            // case-sensitive, so "Case.PDF" gives
                                                            // "Case.PDF.csv".
                                                            string strCSVFileName = currentFolderName.Replace(".pdf", "");
                                                            string strCSVFilePath = path + Path.DirectorySeparatorChar + currentFolderName + Path.DirectorySeparatorChar + strCSVFileName + ".csv";
                                                            string strParse = string.Empty;

                                                            // The header is written only when the file is
                                                            // missing, so every extracted PDF of one portfolio
                                                            // adds rows to the same CSV. The header has no line
                                                            // break at its end; each row is written after a
                                                            // "\r\n" instead.
                                                            if (!File.Exists(strCSVFilePath))
                                                            {
                                                                strParse = "\"LogiNum\",\"Layer name\",\"Detail\",\"FilePath\",\"FileName\","; // Header Line

                                                                File.WriteAllText(strCSVFilePath, strParse, UTF8Encoding.UTF8);
                                                            }

                                                            char strDQ = '"';
                                                            char strComma = ',';
                                                            // One pass per page number of the extracted file;
                                                            // the row number is also the page file name, so row
                                                            // 3 refers to 3.pdf.
                                                            int num_CSVParseRowNum = 1;

                                                            while (num_CSVParseRowNum <= extractedFileReader.NumberOfPages)
                                                            {
                                                                try
                                                                {
                                                                    // With isUnregistered set, only pages 1 to 5 get CSV
                                                                    // rows.
                                                                    if (isUnregistered && num_CSVParseRowNum > 5) { break; }

                                                                    // bHeading records whether any bookmark has written
                                                                    // a row for this page; the fallback row after the
                                                                    // bookmark loop depends on it.
                                                                    string strCSVParseRow = string.Empty;
                                                                    bool bHeading = false;

                                                                    foreach (Dictionary<string, object> dList in bookmarks)
                                                                    {
                                                                        // The base row carries five quoted fields, each
                                                                        // followed by a comma: portfolio name, page file,
                                                                        // split folder, level and file name, e.g.
                                                                        // "Case.pdf","3.pdf","<root>\Case.pdf\Sub\A","Sub","A",.
                                                                        // A bookmark title is added after it when a row is
                                                                        // written.
                                                                        strCSVParseRow =
                                                                            strDQ + currentFolderName + strDQ + strComma +
                                                                            strDQ + num_CSVParseRowNum + ".pdf" + strDQ + strComma +
                                                                            strDQ + folderPath + Path.DirectorySeparatorChar + strCurrFolderName + strDQ + strComma +
                                                                            strDQ + strCurrLevel + strDQ + strComma +
                                                                            strDQ + strCurrFileName + strDQ + strComma
                                                                            ;

                                                                        // Cancelling ends only the bookmark loop; the page
                                                                        // loop goes on and can still write fallback rows for
                                                                        // the remaining pages.
                                                                        if (userCanceled) { break; }

                                                                        int nPageNum = 0;

                                                                        string strBookMarkTitle = string.Empty;
                                                                        IList<INullValueDictionary<string, Object>> kids = null;
                                                                        int nPageTest = 0;

                                                                        // The keys are scanned rather than read directly, so
                                                                        // a bookmark lacking a title, kids or page key keeps
                                                                        // the defaults: an empty title, null kids and page
                                                                        // 0.
                                                                        foreach (var key in dList.Keys)
                                                                        {
                                                                            if (userCanceled) { break; }

                                                                            if (key.Equals(BookmarkKeyTitle))
                                                                            {
                                                                                strBookMarkTitle = Convert.ToString(dList[key]);

                                                                                nPageNum++;
                                                                                CultureInfo cultInfo = Thread.CurrentThread.CurrentCulture;
                                                                                TextInfo txtInfo = cultInfo.TextInfo;
                                                                                // The title is title-cased with the current thread's
                                                                                // culture, e.g. "chapter one" becomes "Chapter One";
                                                                                // ToTitleCase leaves words already all in capitals,
                                                                                // such as "ANNEX", as they are.
                                                                                strBookMarkTitle = txtInfo.ToTitleCase(strBookMarkTitle);
                                                                            }
                                                                            if (key.Equals(BookmarkKeyKids))
                                                                            {
                                                                                kids = (IList<INullValueDictionary<string, object>>)dList[key];
                                                                            }
                                                                            if (key.Equals(BookmarkKeyStartPage))
                                                                            {
                                                                                // Only the first space-separated token is read as
                                                                                // the page number, so a value such as "3 Fit" gives
                                                                                // 3. A token that is not a number throws, and the
                                                                                // catch for this page drops all of its rows, the
                                                                                // fallback row included.
                                                                                string strTmp = Convert.ToString(dList[key]);
                                                                                string[] astrTmp = strTmp.Split(' ');
                                                                                if (!Equals(astrTmp, null))
                                                                                {
                                                                                    nPageTest = Convert.ToInt32(astrTmp[0]);
                                                                                }
                                                                            }
                                                                        }

                                                                        // A bookmark with no title writes nothing, either
                                                                        // for itself or for its children.
                                                                        if (!string.IsNullOrEmpty(strBookMarkTitle)) // title test
                                                                        {
                                                                            if (chkSplitPages.Checked) // split pdf and add csv
                                                                            {
                                                                                try
                                                                                {
                                                                                    // A top-level bookmark writes its own row only on
                                                                                    // the page where it starts: a bookmark starting on
                                                                                    // page 3 adds its title to row 3 alone. The written
                                                                                    // row ends with the quoted title and no trailing
                                                                                    // comma.
                                                                                    if (nPageTest == num_CSVParseRowNum) // Page Test
                                                                                    {
                                                                                        strCSVParseRow = strCSVParseRow + strDQ + strBookMarkTitle + strDQ;

                                                                                        File.AppendAllText(strCSVFilePath, "\r\n");
                                                                                        File.AppendAllText(strCSVFilePath, strCSVParseRow);

                                                                                        // After the write, bHeading keeps the fallback row
                                                                                        // from being added for this page.
                                                                                        strCSVParseRow =
                                                                                            strDQ + currentFolderName + strDQ + strComma +
                                                                                            strDQ + num_CSVParseRowNum + ".pdf" + strDQ + strComma +
                                                                                            strDQ + folderPath + Path.DirectorySeparatorChar + strCurrFolderName + strDQ + strComma +
                                                                                            strDQ + strCurrLevel + strDQ + strComma +
                                                                                            strDQ + strCurrFileName + strDQ + strComma +
                                                                                            strDQ + strBookMarkTitle + strDQ + strComma;

                                                                                        bHeading = true;
                                                                                    }
                                                                                }
                                                                                catch { }

                                                                                // The row handed on always ends with the top-level
                                                                                // title and a comma, whether or not a row was
                                                                                // written above. WriteBookmarkRowsForAllLevels also
                                                                                // gets the kids, the top-level start page, the
                                                                                // current page number, the CSV path, bHeading by
                                                                                // reference and the extracted file's name.
                                                                                strCSVParseRow =
                                                                                            strDQ + currentFolderName + strDQ + strComma +
                                                                                            strDQ + num_CSVParseRowNum + ".pdf" + strDQ + strComma +
                                                                                            strDQ + folderPath + Path.DirectorySeparatorChar + strCurrFolderName + strDQ + strComma +
                                                                                            strDQ + strCurrLevel + strDQ + strComma +
                                                                                            strDQ + strCurrFileName + strDQ + strComma +
                                                                                            strDQ + strBookMarkTitle + strDQ + strComma;
                                                                                WriteBookmarkRowsForAllLevels(extractedFileReader, strTreePath, kids, strBookMarkTitle, nPageTest, num_CSVParseRowNum, ref strCSVParseRow, strCSVFilePath, ref bHeading, folderName);
                                                                            }
                                                                        }
                                                                    }
                                                                    // A page that no bookmark wrote a row for still gets
                                                                    // the five base fields alone, so each page whose
                                                                    // pass completes has at least one row.
                                                                    if (!bHeading) // heading test
                                                                    {
                                                                        strCSVParseRow =
                                                                           strDQ + currentFolderName + strDQ + strComma +
                                                                           strDQ + num_CSVParseRowNum + ".pdf" + strDQ + strComma +
                                                                           strDQ + folderPath + Path.DirectorySeparatorChar + strCurrFolderName + strDQ + strComma +
                                                                           strDQ + strCurrLevel + strDQ + strComma +
                                                                           strDQ + strCurrFileName + strDQ + strComma;

                                                                        File.AppendAllText(strCSVFilePath, "\r\n");
                                                                        File.AppendAllText(strCSVFilePath, strCSVParseRow);
                                                                    }
                                                                }
                                                                catch { }
                                                                // Incremented outside the try, so a failure on one
                                                                // page moves on to the next page instead of ending
                                                                // the loop.
                                                                num_CSVParseRowNum++;
                                                            }
                                                        }
                                                        else
                                                        {
                                                            // Without page splitting, each titled top-level
                                                            // bookmark goes to PDFSplitWithBookmarks with the
                                                            // portfolio's output folder as both folder
                                                            // arguments. strExportLocation is still empty here,
                                                            // since only the split branch sets it.
                                                            foreach (Dictionary<string, object> dList in bookmarks)
                                                            {
                                                                if (userCanceled) { break; }

                                                                int nPageNum = 0;

                                                                string strBookMarkTitle = string.Empty;
                                                                IList<INullValueDictionary<string, Object>> kids = null;
                                                                int nPageTest = 0;

                                                                foreach (var key in dList.Keys)
                                                                {
                                                                    if (userCanceled) { break; }

                                                                    if (key.Equals(BookmarkKeyTitle))
                                                                    {
                                                                        strBookMarkTitle = Convert.ToString(dList[key]);

                                                                        nPageNum++;
                                                                        CultureInfo cultInfo = Thread.CurrentThread.CurrentCulture;
                                                                        TextInfo txtInfo = cultInfo.TextInfo;
                                                                        strBookMarkTitle = txtInfo.ToTitleCase(strBookMarkTitle);
                                                                    }
                                                                    if (key.Equals(BookmarkKeyKids))
                                                                    {
                                                                        kids = (IList<INullValueDictionary<string, object>>)dList[key];
                                                                    }
                                                                    if (key.Equals(BookmarkKeyStartPage))
                                                                    {
                                                                        string strTmp = Convert.ToString(dList[key]);
                                                                        string[] astrTmp = strTmp.Split(' ');
                                                                        if (!Equals(astrTmp, null))
                                                                        {
                                                                            nPageTest = Convert.ToInt32(astrTmp[0]);
                                                                        }
                                                                    }
                                                                }

                                                                if (!string.IsNullOrEmpty(strBookMarkTitle))
                                                                {
                                                                    PDFSplitWithBookmarks(extractedFileReader, strTreePath, kids, strBookMarkTitle, nPageTest, strThisFolderPath, null, strExportLocation, strThisFolderPath);
                                                                }
                                                            }
                                                        }
                                                    }

                                                    #endregion

                                                    // The reader is closed only when nothing above threw
                                                    // for this extracted file.
                                                    extractedFileReader.Close();
                                                }
                                            }
                                            catch (Exception)
                                            {
                                            }
                                        }
                                        // Restores the output root: the last extracted PDF left
                                        // folderPath pointing at its own folder, and in folder
                                        // mode the next source PDF's output folder is built from
                                        // folderPath.
                                        folderPath = path;
                                    }
                                    else
                                    {
                                        // This branch takes a PDF from which nothing was extracted
                                        // and works on the source file itself, after the same
                                        // resets as the portfolio branch.
                                        processedFiles = 0;

                                        attachmentParts.Clear();
                                        pagesInParts.Clear();
                                        writtenPartFiles.Clear();

                                        try
                                        {
                                            PdfReader extractedFileReader = new PdfReader(strTreePath);
                                            Document outputDocument = new Document();
                                            MemoryStream memoryStream = new MemoryStream();
                                            PdfWriter pdfWriter = PdfWriter.GetInstance(outputDocument, memoryStream);
                                            outputDocument.Open();
                                            PdfContentByte cb = pdfWriter.DirectContent;

                                            // The same outline reading as in the portfolio branch,
                                            // here applied to the source PDF.
                                            IList<INullValueDictionary<string, Object>> bookmarks = SimpleBookmark.GetBookmark(extractedFileReader);
                                            string strExportLocation = string.Empty;

                                            /* Not Inner File Structure */

                                            #region . Save As Split pages of PDFpart with parse csv file when not inner folder structure . 

                                            string strAttachmentPartsPath = string.Empty;

                                            if (!Equals(bookmarks, null))
                                            {
                                                if (chkSplitPages.Checked)
                                                {
                                                    try
                                                    {
                                                        // strExportLocation equals strThisFolderPath here,
                                                        // e.g. "C:\Out\Case.pdf", and the pages go there as
                                                        // 1.pdf, 2.pdf and so on, at most five with
                                                        // isUnregistered set.
                                                        strExportLocation = folderPath + Path.DirectorySeparatorChar + folderName;
                                                        if (!Directory.Exists(strExportLocation)) { Directory.CreateDirectory(strExportLocation); }

                                                        int nPage = 1;
                                                        while (!(isUnregistered && processedFiles > 4) && nPage <= extractedFileReader.NumberOfPages)
                                                        {
                                                            string strCurrPDFFileName = folderPath + Path.DirectorySeparatorChar + folderName + Path.DirectorySeparatorChar + nPage + ".pdf";
                                                            PDFCopyPages(extractedFileReader, strTreePath, strCurrPDFFileName, nPage, nPage, strExportLocation);
                                                            processedFiles++;
                                                            nPage++;

                                                        }
                                                    }
                                                    catch { }

                                                    string strCSVFileName = currentFolderName.Replace(".pdf", "");
                                                    // For "Case.pdf" the CSV is
                                                    // "C:\Out\Case.pdf\Case.csv", and it is started
                                                    // afresh: WriteAllText replaces any file of that
                                                    // name with the header alone, unlike the portfolio
                                                    // branch, which keeps an existing CSV.
                                                    string strCSVFilePath = folderPath + Path.DirectorySeparatorChar + folderName + Path.DirectorySeparatorChar + strCSVFileName + ".csv";


                                                    string strParse = string.Empty;

                                                    strParse = "\"LogiNum\",\"Layer name\",\"Detail\",\"FilePath\",\"FileName\","; // Header Line

                                                    File.WriteAllText(strCSVFilePath, strParse, UTF8Encoding.UTF8);

                                                    char strDQ = '"';
                                                    char strComma = ',';
                                                    int num_CSVParseRowNum = 1;

                                                    while (num_CSVParseRowNum <= extractedFileReader.NumberOfPages)
                                                    {
                                                        try
                                                        {
                                                            if (isUnregistered && num_CSVParseRowNum > 5) { break; }

                                                            string strCSVParseRow = string.Empty;
                                                            bool bHeading = false;

                                                            foreach (Dictionary<string, object> dList in bookmarks)
                                                            {
                                                                // Rows in this branch have three base fields: source
                                                                // name, page file and output folder, e.g.
                                                                // "Case.pdf","3.pdf","C:\Out\Case.pdf",; there are
                                                                // no level or file name fields.
                                                                strCSVParseRow =
                                                                       strDQ + currentFolderName + strDQ + strComma +
                                                                       strDQ + num_CSVParseRowNum + ".pdf" + strDQ + strComma +
                                                                       strDQ + folderPath + Path.DirectorySeparatorChar + folderName + strDQ + strComma
                                                                       ;

                                                                if (userCanceled) { break; }

                                                                int nPageNum = 0;

                                                                string strBookMarkTitle = string.Empty;
                                                                int nPageTest = 0;

                                                                IList<INullValueDictionary<string, Object>> kids = null;

                                                                foreach (var key in dList.Keys)
                                                                {
                                                                    if (userCanceled) { break; }

                                                                    if (key.Equals(BookmarkKeyTitle))
                                                                    {
                                                                        strBookMarkTitle = Convert.ToString(dList[key]);

                                                                        nPageNum++;
                                                                        CultureInfo cultInfo = Thread.CurrentThread.CurrentCulture;
                                                                        TextInfo txtInfo = cultInfo.TextInfo;
                                                                        strBookMarkTitle = txtInfo.ToTitleCase(strBookMarkTitle);
                                                                    }
                                                                    if (key.Equals(BookmarkKeyKids))
                                                                    {
                                                                        kids = (IList<INullValueDictionary<string, object>>)dList[key];
                                                                    }
                                                                    if (key.Equals(BookmarkKeyStartPage))
                                                                    {
                                                                        string strTmp = Convert.ToString(dList[key]);
                                                                        string[] astrTmp = strTmp.Split(' ');
                                                                        if (!Equals(astrTmp, null))
                                                                        {
                                                                            nPageTest = Convert.ToInt32(astrTmp[0]);
                                                                        }
                                                                    }
                                                                }

                                                                if (!string.IsNullOrEmpty(strBookMarkTitle)) // title test
                                                                {
                                                                    if (chkSplitPages.Checked) // split pdf and add csv 
                                                                    {
                                                                        try
                                                                        {
                                                                            // As in the portfolio branch, the top-level title is
                                                                            // written only on its start page, and bHeading then
                                                                            // holds back the fallback row.
                                                                            if (nPageTest == num_CSVParseRowNum) // Page Test
                                                                            {
                                                                                strCSVParseRow = strCSVParseRow + strDQ + strBookMarkTitle + strDQ;

                                                                                File.AppendAllText(strCSVFilePath, "\r\n");
                                                                                File.AppendAllText(strCSVFilePath, strCSVParseRow);

                                                                                strCSVParseRow =
                                                                                    strDQ + currentFolderName + strDQ + strComma +
                                                                                    strDQ + num_CSVParseRowNum + ".pdf" + strDQ + strComma +
                                                                                    strDQ + folderPath + Path.DirectorySeparatorChar + folderName + strDQ + strComma;

                                                                                bHeading = true;

                                                                            }
                                                                        }
                                                                        catch { }

                                                                        // The row handed on ends with the top-level title
                                                                        // and a comma; this call gets currentFolderName, the
                                                                        // source PDF's name, where the portfolio branch
                                                                        // passes the extracted file's name.
                                                                        strCSVParseRow =
                                                                                       strDQ + currentFolderName + strDQ + strComma +
                                                                                       strDQ + num_CSVParseRowNum + ".pdf" + strDQ + strComma +
                                                                                       strDQ + folderPath + Path.DirectorySeparatorChar + folderName + strDQ + strComma +
                                                                                       strDQ + strBookMarkTitle + strDQ + strComma;
                                                                        WriteBookmarkRowsForAllLevels(extractedFileReader, strTreePath, kids, strBookMarkTitle, nPageTest, num_CSVParseRowNum, ref strCSVParseRow, strCSVFilePath, ref bHeading, currentFolderName);

                                                                    }
                                                                }
                                                            }
                                                            // A page left without a bookmark row gets the three
                                                            // base fields alone.
                                                            if (!bHeading) // heading test
                                                            {
                                                                strCSVParseRow =
                                                               strDQ + currentFolderName + strDQ + strComma +
                                                               strDQ + num_CSVParseRowNum + ".pdf" + strDQ + strComma +
                                                               strDQ + folderPath + Path.DirectorySeparatorChar + folderName + strDQ + strComma;

                                                                File.AppendAllText(strCSVFilePath, "\r\n");
                                                                File.AppendAllText(strCSVFilePath, strCSVParseRow);
                                                            }
                                                        }
                                                        catch { }
                                                        // Incremented outside the try, so a failing page
                                                        // does not end the loop.
                                                        num_CSVParseRowNum++;
                                                    }
                                                }

                                                else
                                                {
                                                    // Not Splitting Pages PDFpart when not inner folder structure

                                                    if (chkExtractParts.Checked)
                                                    {
                                                        // Move parts to Attachment Parts

                                                        try
                                                        {
                                                            // With chkExtractParts on, every page of the source
                                                            // is first written to "C:\Out\Case.pdf\Attachment
                                                            // Parts" as 1.pdf, 2.pdf and so on. This loop stops
                                                            // only on cancel; the isUnregistered cap comes
                                                            // later, when the part files are handled.
                                                            strExportLocation = folderPath + Path.DirectorySeparatorChar + folderName + Path.DirectorySeparatorChar + "Attachment Parts";

                                                            if (!Directory.Exists(strExportLocation))
                                                            {
                                                                DirectoryInfo di = Directory.CreateDirectory(strExportLocation);
                                                            }

                                                            int nPage = 1;
                                                            while (!userCanceled && nPage <= extractedFileReader.NumberOfPages)
                                                            {
                                                                string strCurrPDFFileName = folderPath + Path.DirectorySeparatorChar + folderName + Path.DirectorySeparatorChar + "Attachment Parts" + Path.DirectorySeparatorChar + nPage + ".pdf";
                                                                PDFCopyPages(extractedFileReader, strTreePath, strCurrPDFFileName, nPage, nPage, strExportLocation);
                                                                nPage++;

                                                            }
                                                        }
                                                        catch { }
                                                    }

                                                    // Each titled top-level bookmark goes to
                                                    // PDFSplitWithBookmarks; with chkExtractParts on,
                                                    // its target is the Attachment Parts folder, and
                                                    // otherwise the PDF's output folder.
                                                    foreach (Dictionary<string, object> dList in bookmarks)
                                                    {
                                                        if (userCanceled) { break; }

                                                        int nPageNum = 0;

                                                        string strBookMarkTitle = string.Empty;
                                                        IList<INullValueDictionary<string, Object>> kids = null;
                                                        int nPageTest = 0;

                                                        foreach (var key in dList.Keys)
                                                        {
                                                            if (userCanceled) { break; }

                                                            if (key.Equals(BookmarkKeyTitle))
                                                            {
                                                                strBookMarkTitle = Convert.ToString(dList[key]);

                                                                nPageNum++;
                                                                CultureInfo cultInfo = Thread.CurrentThread.CurrentCulture;
                                                                TextInfo txtInfo = cultInfo.TextInfo;
                                                                strBookMarkTitle = txtInfo.ToTitleCase(strBookMarkTitle);
                                                            }
                                                            if (key.Equals(BookmarkKeyKids))
                                                            {
                                                                kids = (IList<INullValueDictionary<string, object>>)dList[key];
                                                            }
                                                            if (key.Equals(BookmarkKeyStartPage))
                                                            {
                                                                string strTmp = Convert.ToString(dList[key]);
                                                                string[] astrTmp = strTmp.Split(' ');
                                                                if (!Equals(astrTmp, null))
                                                                {
                                                                    nPageTest = Convert.ToInt32(astrTmp[0]);
                                                                }
                                                            }
                                                        }

                                                        if (!string.IsNullOrEmpty(strBookMarkTitle)) // title test
                                                        {
                                                            if (chkExtractParts.Checked)
                                                            {
                                                                // This names the same folder as strExportLocation
                                                                // above, since strThisFolderPath is folderPath plus
                                                                // folderName in this branch. It is set only when a
                                                                // titled bookmark is met with chkExtractParts on,
                                                                // and stays empty otherwise.
                                                                strAttachmentPartsPath = strThisFolderPath + Path.DirectorySeparatorChar + "Attachment Parts";
                                                                if (!Directory.Exists(strAttachmentPartsPath))
                                                                {
                                                                    DirectoryInfo di = Directory.CreateDirectory(strAttachmentPartsPath);
                                                                }

                                                                PDFSplitWithBookmarks(extractedFileReader, strTreePath, kids, strBookMarkTitle, nPageTest, strAttachmentPartsPath, null, strExportLocation, strAttachmentPartsPath);
                                                            }
                                                            else
                                                            {
                                                                PDFSplitWithBookmarks(extractedFileReader, strTreePath, kids, strBookMarkTitle, nPageTest, strThisFolderPath, null, strExportLocation, strThisFolderPath);
                                                            }
                                                        }
                                                    }
                                                }
                                            }

                                            #region . Move All Files to parent folder . 

                                            // The part files are handled whenever chkExtractParts
                                            // is on. While strAttachmentPartsPath is still empty,
                                            // GetFiles throws ArgumentException and the catch
                                            // below skips straight to the deletes.
                                            if (chkExtractParts.Checked)
                                            {
                                                try
                                                {
                                                    string[] partFilePaths = Directory.GetFiles(strAttachmentPartsPath);

                                                    for (int i2 = 0; i2 < partFilePaths.Length; i2++)
                                                    {
                                                        if (userCanceled) { break; }
                                                        // With isUnregistered set, only the first five part
                                                        // files in the listing are handled.
                                                        if (isUnregistered && i2 > 4) { break; }

                                                        try
                                                        {
                                                            //
                                                            // NEW Filename Recovery Code - Start 
                                                            //
                                                            string str = partFilePaths[i2];
                                                            // The page number is the text after the last
                                                            // underscore in the whole path, with ".pdf" removed:
                                                            // "...\Attachment Parts\Intro_3.pdf" gives "3". A
                                                            // path with no underscore anywhere, such as the
                                                            // plain 1.pdf, 2.pdf pages, is passed over.
                                                            int nUnderscoreIndex = str.LastIndexOf('_');
                                                            if (nUnderscoreIndex != -1)
                                                            {
                                                                string str_pageNum = str.Substring(nUnderscoreIndex + 1);
                                                                str_pageNum = str_pageNum.Replace(".pdf", "");

                                                                int nLastPage = -1;
                                                                // nLastPage stays -1 unless a last page for this
                                                                // start is found. The returned flag feeds the
                                                                // single-page branch below.
                                                                bool bFoundMoreThanOne = VerifyContinuousFilenumber(extractedFileReader, str_pageNum, partFilePaths, ref nLastPage);

                                                                // A range was found, so pages start through
                                                                // nLastPage are written again from the source
                                                                // PDF as one file. The file takes the name
                                                                // VerifyInIndexEntries picks for that start page.
                                                                if (nLastPage != -1) // if more than one page
                                                                {
                                                                    string strSourceFile = string.Empty;

                                                                    VerifyInIndexEntries(str_pageNum + ".pdf", partFilePaths, ref strSourceFile);

                                                                    // The range file lands beside the source's other
                                                                    // output, in "C:\Out\Case.pdf", not in Attachment
                                                                    // Parts, which is deleted at the end.
                                                                    string strNewLocation = folderPath + Path.DirectorySeparatorChar + folderName;
                                                                    if (!Directory.Exists(strNewLocation))
                                                                    {
                                                                        DirectoryInfo di = Directory.CreateDirectory(strNewLocation);
                                                                    }

                                                                    string strNewFilePath = strNewLocation + Path.DirectorySeparatorChar + strSourceFile;

                                                                    // Convert.ToInt16 limits start pages to 32767; a
                                                                    // larger number throws and the catch for this part
                                                                    // file skips it. For "Intro_3.pdf" with nLastPage 5,
                                                                    // pages 3 to 5 go into one file.
                                                                    PDFCopyPages(extractedFileReader, strTreePath, strNewFilePath, Convert.ToInt16(str_pageNum), nLastPage, strNewLocation);

                                                                    // writtenPartFiles records each range file written,
                                                                    // so the single-page branch below will not write
                                                                    // over a file of the same name.
                                                                    if (!writtenPartFiles.Contains(strNewFilePath))
                                                                    {
                                                                        writtenPartFiles.Add(strNewFilePath);
                                                                    }

                                                                    // Each page taken into a range is recorded once in
                                                                    // pagesInParts.
                                                                    for (int i3 = Convert.ToInt16(str_pageNum); i3 <= nLastPage; i3++)
                                                                    {
                                                                        if (!pagesInParts.Contains(i3))
                                                                        {
                                                                            pagesInParts.Add(i3);
                                                                        }
                                                                    }
                                                                }
                                                                else if (!bFoundMoreThanOne)
                                                                {
                                                                    // Without a range, a part file is written as its
                                                                    // single page only when VerifyContinuousFilenumber
                                                                    // returned false; when it returned true and set no
                                                                    // last page, nothing is written for this file.
                                                                    string strNewLocation = folderPath + Path.DirectorySeparatorChar + folderName;
                                                                    if (!Directory.Exists(strNewLocation))
                                                                    {
                                                                        Directory.CreateDirectory(strNewLocation);
                                                                    }

                                                                    string strSourceFile = string.Empty;
                                                                    // The file keeps its part name, so "Intro_3.pdf"
                                                                    // becomes "C:\Out\Case.pdf\Intro_3.pdf".
                                                                    int nPageIndex = str.LastIndexOf(Path.DirectorySeparatorChar);
                                                                    if (nPageIndex != -1)
                                                                    {
                                                                        strSourceFile = partFilePaths[i2].Substring(nPageIndex + 1);
                                                                    }

                                                                    string strNewFilePath = strNewLocation + Path.DirectorySeparatorChar + strSourceFile;

                                                                    if (!writtenPartFiles.Contains(strNewFilePath))
                                                                    {
                                                                        PDFCopyPages(extractedFileReader, strTreePath, strNewFilePath, Convert.ToInt16(str_pageNum), Convert.ToInt16(str_pageNum), strNewLocation);
                                                                        // The loop runs once, recording the single page in
                                                                        // pagesInParts.
                                                                        for (int i3 = Convert.ToInt16(str_pageNum); i3 <= Convert.ToInt16(str_pageNum); i3++)
                                                                        {
                                                                            if (!pagesInParts.Contains(i3))
                                                                            {
                                                                                pagesInParts.Add(i3);
                                                                            }
                                                                        }
                                                                    }
                                                                }
                                                            }
                                                            //
                                                            // NEW Filename Recovery Code - End 
                                                            //
                                                        }
                                                        catch { }
                                                    }
                                                }
                                                catch { }

                                                try
                                                {
                                                    // When both were set, both paths name the Attachment
                                                    // Parts folder: the first Delete removes it with its
                                                    // contents, the second then throws for the missing
                                                    // folder and the catch absorbs it, as nothing else
                                                    // follows in this try. An empty
                                                    // strAttachmentPartsPath makes the first Delete
                                                    // throw before the second is reached.
                                                    Directory.Delete(strAttachmentPartsPath, true);
                                                    Directory.Delete(strExportLocation, true);
                                                }
                                                catch (Exception) { }
                                            }

                                            #endregion

                                            #endregion
                                            // The source reader is closed only when nothing above
                                            // escaped to the catch for this branch.
                                            extractedFileReader.Close();
                                        }
                                        catch (Exception)
                                        {
                                        }
                                    }
                                }
                            }
                        }
                        catch (Exception)
                        {
                        }
                    }
                }
                catch { }
            }
            catch { }
        }

        /// <summary>
        /// Appends a name tree's name and value pairs to arr in the tree's order, from the node's
        /// own Names array and from each of its Kids in turn.
        /// </summary>
        private static void AddNameTreeEntries(PdfDictionary node, PdfArray arr)
        {
            // A leaf's Names array alternates key strings and values, and every entry is copied in
            // order, so the pairs stay intact for the extraction loop. A null node, such as a
            // missing EmbeddedFiles entry, throws NullReferenceException here.
            PdfArray names = node.GetAsArray(PdfName.Names);
            if (names != null)
                for (int i = 0; i < names.Size; i++)
                    arr.Add(names[i]);
            // Intermediate nodes list child nodes under Kids, walked depth first after the node's
            // own Names, so arr keeps the tree's order. A root with Kids K1 and K2, where K1 holds
            // (a) d1 (b) d2 and K2 holds (c) d3, gives six entries and three extraction passes.
            PdfArray kids = node.GetAsArray(PdfName.Kids);
            if (kids != null)
                for (int i = 0; i < kids.Size; i++)
                    AddNameTreeEntries(kids.GetAsDict(i), arr);
        }


    }
}
