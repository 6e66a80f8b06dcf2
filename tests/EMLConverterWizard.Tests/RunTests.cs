/*
 * Drives the wizard end to end through its step four run. Each test writes PDFs or portfolios into
 * an input folder, reaches step four through the Wizard helper, runs into an output folder and
 * inspects what was written there. RunAll chains Input, the option check boxes, ToStepFour and
 * Run, and returns the folder that the run makes for the input folder. Dialogs are answered with
 * Wizard.Answer and Wizard.PickFolder, and Wizard.Wait polls until its condition returns non-null.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using Xunit;

namespace EMLConverterWizard.Tests
{
    /// <summary>The run on step 4: extract, split and regroup PDFs, with progress, trial limits and cancel.</summary>
    public class RunTests
    {
        /// <summary>
        /// The default output folder on step four is built on this path.
        /// </summary>
        static readonly string Desktop = Environment.GetFolderPath(Environment.SpecialFolder.Desktop);

        /// <summary>Writes the input files into the wizard's "in" folder and returns that folder.</summary>
        static string Input(Wizard wizard, IDictionary<string, byte[]> files)
        {
            string input = Path.Combine(wizard.Dir, "in");
            Directory.CreateDirectory(input);
            foreach (var file in files)
                File.WriteAllBytes(Path.Combine(input, file.Key), file.Value);
            return input;
        }

        /// <summary>Ticks the options on step 2, leads the wizard to step 4 and runs it into "out".</summary>
        static string RunAll(Wizard wizard, IDictionary<string, byte[]> files, bool split = false, bool parts = false)
        {
            string input = Input(wizard, files);
            // Both check boxes are set on every call, so a test that asks for neither option runs
            // with both cleared.
            wizard.Call(() =>
            {
                wizard.Field<CheckBox>("chkSplitPages").Checked = split;
                wizard.Field<CheckBox>("chkExtractParts").Checked = parts;
            });
            wizard.ToStepFour(input, input);
            string output = Path.Combine(wizard.Dir, "out");
            Directory.CreateDirectory(output);
            wizard.Run(output);
            // The run makes one folder under the output folder named after the input folder, here
            // "in", and puts all results inside it.
            return Path.Combine(output, "in");
        }

        /// <summary>
        /// A portfolio with A in its folder "Sub", and at its top B, a broken Bad.pdf (listed
        /// before Sub's files) and, if named, one more one-page attachment.
        /// </summary>
        static byte[] CaseFile(byte[] a, string more = null)
        {
            // The "<12>" prefix places A in folder 12, Sub, and is not part of the written name,
            // which is A.pdf. Bad.pdf is not a PDF, and it sits ahead of Sub's files so that the
            // run must get past it.
            var files = new Dictionary<string, byte[]> { { "<12>A.pdf", a }, { "B.pdf", Pdfs.Document(2) }, { "Bad.pdf", Encoding.ASCII.GetBytes("not a PDF") } };
            if (more != null) files.Add(more, Pdfs.Document(1, new Mark("c", 1)));
            // Root 1 has Sub (12) as its first child, and Sub has no children and has Other (13)
            // as its sibling.
            return Pdfs.Portfolio(Pdfs.Folder(1, "", Pdfs.Folder(12, "Sub", null, Pdfs.Folder(13, "Other"))), files);
        }

        /// <summary>
        /// Three pages: intro on page 1 with scope under it on page 2, and body on page 3.
        /// </summary>
        static readonly byte[] ThreePages = Pdfs.Document(3, new Mark("intro", 1, new Mark("scope", 2)), new Mark("body", 3));

        [Fact]
        public void StepFourOffersTheDefaultOutputAndBrowseCreatesTheRunFolder()
        {
            using (var wizard = new Wizard())
            {
                string input = Input(wizard, new Dictionary<string, byte[]> { { "Doc.pdf", Pdfs.Document(1) } });
                wizard.ToStepFour(input, input);
                // The default is the desktop path with a fixed suffix appended.
                Assert.Equal(Desktop + "#5736#5703", wizard.Text("textBoxOutputFile"));

                wizard.Press("buttonBrowseOutput");
                // The browse dialog is answered with Dir. The wizard then appends the same suffix,
                // fills the box and creates that folder.
                Wizard.PickFolder(wizard.Dir);
                string created = wizard.Dir + "#5736#5703";
                try
                {
                    Wizard.Wait(() => wizard.Text("textBoxOutputFile") == created ? "" : null);
                    Assert.True(Directory.Exists(created));
                    Assert.Equal("#5761", wizard.Field<string>("outputFolderName"));
                }
                finally
                {
                    // created sits beside Dir rather than inside it, so the test deletes it
                    // itself, even when an assertion fails.
                    Directory.Delete(created);
                }
            }
        }

        [Fact]
        public void TheRunStartsOnlyWithAnOutputFolderAndEndsByOpeningIt()
        {
            using (var wizard = new Wizard())
            {
                string input = Input(wizard, new Dictionary<string, byte[]> { { "Doc.pdf", Pdfs.Document(1) } });
                wizard.ToStepFour(input, input);
                Assert.Equal("&Write Mark", wizard.Text("buttonNext"));
                // An output box that holds only a space counts as empty: the run shows a message
                // and never starts its processing thread.
                wizard.Call(() => wizard.Field<TextBox>("textBoxOutputFile").Text = " ");
                wizard.Press("buttonNext");
                Assert.Equal("Please specify an HTML file to be appended.", Wizard.Answer("OK"));
                Assert.Null(wizard.Field<Thread>("processingThread"));

                string output = Path.Combine(wizard.Dir, "out");
                Directory.CreateDirectory(output);
                string[] messages = wizard.Run(output);
                // A finished run shows two messages: the result followed by the output folder,
                // then the trial notice.
                Assert.Equal(Wizard.Strings("ResultsComplete") + Wizard.Strings("ResultsSaved") + output, messages[0]);
                Assert.Equal(Wizard.Strings("ExeON"), messages[1]);
                // The file at wizard.Opened should end up holding the output path and a newline,
                // which shows the wizard opened the output folder.
                Assert.Equal(output + "\n", Wizard.Wait(() => File.Exists(wizard.Opened) ? File.ReadAllText(wizard.Opened) : null));
                // Each input file gets a folder of its own name, extension included.
                Assert.True(Directory.Exists(Path.Combine(output, "in", "Doc.pdf")));
                // After the run the button is relabelled, the output box is emptied and browsing
                // is enabled again.
                Assert.Equal("#547", wizard.Text("buttonNext"));
                Assert.Equal("", wizard.Text("textBoxOutputFile"));
                Assert.True(wizard.Call(() => wizard.Field<Button>("buttonBrowseOutput").Enabled));
            }
        }

        [Fact]
        public void APortfolioGetsItsFolderTreeWithEachAttachmentInItsFolder()
        {
            using (var wizard = new Wizard())
            {
                string out_ = RunAll(wizard, new Dictionary<string, byte[]> { { "Case.pdf", CaseFile(ThreePages) } });
                string portfolio = Path.Combine(out_, "Case.pdf");
                // The attachment is copied byte for byte into its portfolio folder. The empty
                // folder Other is still created, and the broken Bad.pdf does not stop the rest.
                Assert.Equal(ThreePages, File.ReadAllBytes(Path.Combine(portfolio, "Sub", "A.pdf")));
                Assert.Equal(2, Pdfs.PageCount(Path.Combine(portfolio, "B.pdf")));
                Assert.True(Directory.Exists(Path.Combine(portfolio, "Other")));
                // Bookmarks of the attachment become folders and files at the portfolio's top,
                // with titles capitalised: scope under intro gives Intro/Scope.pdf.
                Assert.Equal(1, Pdfs.PageCount(Path.Combine(portfolio, "Intro", "Scope.pdf")));
            }
        }

        [Fact]
        public void SplittingAPortfolioWritesEachPageAndTheCsvIndex()
        {
            using (var wizard = new Wizard())
            {
                // The extra attachment C.PDF has an upper-case extension and is still split, as
                // the last assertion shows.
                string out_ = RunAll(wizard, new Dictionary<string, byte[]> { { "Case.pdf", CaseFile(ThreePages, "C.PDF") } }, split: true);
                // Pages of an attachment go into a folder named after it without its extension,
                // inside its portfolio folder.
                string pages = Path.Combine(out_, "Case.pdf", "Sub", "A");
                Assert.Equal(new[] { 1, 1, 1 }, new[] { 1, 2, 3 }.Select(p => Pdfs.PageCount(Path.Combine(pages, p + ".pdf"))));
                string[] csv = File.ReadAllLines(Path.Combine(out_, "Case.pdf", "Case.csv"));
                Assert.Equal("\"LogiNum\",\"Layer name\",\"Detail\",\"FilePath\",\"FileName\",", csv[0]);
                // Each row gives the input file, the page file and its folder, then the portfolio
                // folder and file names, then the page's capitalised bookmark path. Only rows
                // whose path has more than one title end with a comma.
                Assert.Contains("\"Case.pdf\",\"1.pdf\",\"" + pages + "\",\"Sub\",\"A\",\"Intro\"", csv);
                Assert.Contains("\"Case.pdf\",\"2.pdf\",\"" + pages + "\",\"Sub\",\"A\",\"Intro\",\"Scope\",", csv);
                Assert.Contains("\"Case.pdf\",\"3.pdf\",\"" + pages + "\",\"Sub\",\"A\",\"Body\"", csv);
                Assert.Equal(1, Pdfs.PageCount(Path.Combine(out_, "Case.pdf", "C", "1.pdf")));
            }
        }

        [Fact]
        public void SplittingAPlainPdfWritesItsPagesAndItsOwnCsv()
        {
            using (var wizard = new Wizard())
            {
                // A plain PDF gets one folder of its own name, holding its page files and a CSV
                // named after it without the extension.
                string out_ = RunAll(wizard, new Dictionary<string, byte[]> { { "Doc.pdf", ThreePages } }, split: true);
                string folder = Path.Combine(out_, "Doc.pdf");
                Assert.Equal(new[] { 1, 1, 1 }, new[] { 1, 2, 3 }.Select(p => Pdfs.PageCount(Path.Combine(folder, p + ".pdf"))));
                Assert.Equal(new[]
                {
                    "\"LogiNum\",\"Layer name\",\"Detail\",\"FilePath\",\"FileName\",",
                    "\"Doc.pdf\",\"1.pdf\",\"" + folder + "\",\"Intro\"",
                    "\"Doc.pdf\",\"2.pdf\",\"" + folder + "\",\"Intro\",\"Scope\",",
                    "\"Doc.pdf\",\"3.pdf\",\"" + folder + "\",\"Body\"",
                }, File.ReadAllLines(Path.Combine(folder, "Doc.csv")));
            }
        }

        [Fact]
        public void RegroupingWritesEachTopLevelPartAsOneFile()
        {
            using (var wizard = new Wizard())
            {
                // Parts are named by title and first page. Intro is page 1 only, and Body runs
                // from page 2 to the last page, 3.
                byte[] doc = Pdfs.Document(3, new Mark("intro", 1), new Mark("body", 2));
                string folder = Path.Combine(RunAll(wizard, new Dictionary<string, byte[]> { { "Doc.pdf", doc } }, parts: true), "Doc.pdf");
                Assert.Equal(new[] { "Body_2.pdf", "Intro_1.pdf" }, Directory.GetFileSystemEntries(folder).Select(Path.GetFileName).OrderBy(n => n));
                Assert.Equal(1, Pdfs.PageCount(Path.Combine(folder, "Intro_1.pdf")));
                Assert.Equal(2, Pdfs.PageCount(Path.Combine(folder, "Body_2.pdf")));
            }
            using (var wizard = new Wizard())
            {
                // Titles repeat here: the second intro holds scope on page 2, and that part is
                // named by its title path, Intro_Scope_2.
                byte[] doc = Pdfs.Document(2, new Mark("intro", 1), new Mark("intro", 1, new Mark("scope", 2)));
                string folder = Path.Combine(RunAll(wizard, new Dictionary<string, byte[]> { { "Doc.pdf", doc } }, parts: true), "Doc.pdf");
                Assert.Equal(new[] { "Intro_1.pdf", "Intro_Scope_2.pdf" }, Directory.GetFileSystemEntries(folder).Select(Path.GetFileName).OrderBy(n => n));
                Assert.Equal(1, Pdfs.PageCount(Path.Combine(folder, "Intro_1.pdf")));
            }
        }

        [Fact]
        public void EachBookmarkBecomesAFileAndItsChildrenAFolder()
        {
            using (var wizard = new Wizard())
            {
                string folder = Path.Combine(RunAll(wizard, new Dictionary<string, byte[]> { { "Doc.pdf", ThreePages } }), "Doc.pdf");
                // Without the options, every bookmark becomes its own file, and a bookmark with
                // children also gets a folder of the same name for them.
                Assert.Equal(new[] { "Body.pdf", "Intro", "Intro.pdf" }, Directory.GetFileSystemEntries(folder).Select(Path.GetFileName).OrderBy(n => n));
                Assert.Equal(new[] { "Scope.pdf" }, Directory.GetFileSystemEntries(Path.Combine(folder, "Intro")).Select(Path.GetFileName));
                // The widths check which source page each file starts with.
                Assert.Equal(220, Pdfs.PageWidth(Path.Combine(folder, "Intro", "Scope.pdf"), 1));
                Assert.Equal(230, Pdfs.PageWidth(Path.Combine(folder, "Body.pdf"), 1));
            }
        }

        [Fact]
        public void TheTrialWritesFiveOfEachAndWatermarksEveryPage()
        {
            using (var wizard = new Wizard())
            {
                // Seven attachments, seven parts and sixty-five attachments all pass the five-file
                // limit, so each kind is cut to five.
                var attachments = Enumerable.Range(1, 7).ToDictionary(i => "A" + i + ".pdf", i => Pdfs.Document(1));
                var marks = Enumerable.Range(1, 7).Select(i => new Mark("part" + i, i)).ToArray();
                string out_ = RunAll(wizard, new Dictionary<string, byte[]>
                {
                    { "Case.pdf", Pdfs.Portfolio(Pdfs.Folder(1, ""), attachments) },
                    { "Doc.pdf", Pdfs.Document(7, marks) },
                    // Past 64 attachments the writer splits the name tree into kids.
                    { "Big.pdf", Pdfs.Portfolio(Pdfs.Folder(1, ""), Enumerable.Range(1, 65).ToDictionary(i => "B" + i + ".pdf", i => Pdfs.Document(1))) },
                });
                Assert.Equal(5, Directory.GetFiles(Path.Combine(out_, "Case.pdf")).Length);
                Assert.Equal(5, Directory.GetFiles(Path.Combine(out_, "Big.pdf")).Length);
                string[] parts = Directory.GetFiles(Path.Combine(out_, "Doc.pdf"));
                Assert.Equal(5, parts.Length);
                string watermark = wizard.Text("txtWatermark");
                // The watermark text appears as a PDF string literal in the content of each part's
                // first page.
                Assert.All(parts, part => Assert.Contains("(" + watermark + ")", Pdfs.PageContent(part, 1)));
                // No temporary files may stay behind in the output.
                Assert.Empty(Directory.GetFiles(out_, "*.tmp", SearchOption.AllDirectories));
            }
        }

        [Fact]
        public void StartAgainPausesTheRunAndYesStopsItBeforeTheNextFile()
        {
            using (var wizard = new Wizard())
            {
                // Eighty files keep the run going long enough to interrupt it between files.
                var files = Enumerable.Range(1, 80).ToDictionary(i => "D" + i + ".pdf", i => Pdfs.Document(3, new Mark("intro", 1), new Mark("body", 2)));
                string input = Input(wizard, files);
                wizard.ToStepFour(input, input);
                string output = Path.Combine(wizard.Dir, "out");
                string done = Path.Combine(output, "in");
                // Counts the input files that have their output folder so far.
                Func<int> count = () => Directory.Exists(done) ? Directory.GetDirectories(done).Length : 0;
                wizard.Call(() => wizard.Field<TextBox>("textBoxOutputFile").Text = output);
                wizard.Press("buttonNext");
                Wizard.Wait(() => count() > 0 ? "" : null);

                // Pressing during a run pauses it: the button reads Start Again, browsing is
                // disabled and a confirmation is asked.
                wizard.Press("buttonNext");
                Assert.Equal("&Start Again", wizard.Text("buttonNext"));
                Assert.False(wizard.Call(() => wizard.Field<Button>("buttonBrowseOutput").Enabled));
                Assert.Equal("Are you sure you want to start again?", Wizard.Answer("No"));
                int atNo = count();
                // Answering No lets the run go on, so more folders appear.
                Wizard.Wait(() => count() > atNo ? "" : null);

                wizard.Press("buttonNext");
                Wizard.Answer("Yes");
                // The second OK dismisses the message that follows the result, as in a finished
                // run.
                string finished = Wizard.Answer("OK");
                Wizard.Answer("OK");
                Assert.StartsWith(Wizard.Strings("ResultsNotComplete"), finished);
                // Yes stops the run before the next file, so some but not all of the eighty files
                // are done.
                Assert.InRange(count(), atNo + 1, files.Count - 1);
            }
        }
    }
}
