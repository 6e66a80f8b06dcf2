/*
 * Calls single steps of the run by name through the Wizard helper and checks the rules they keep:
 * folder titles and attachment names must stay inside the output folder, and a bookmarked part's
 * page range ends before the next part. The lists that the steps fill or consult, such as
 * folderPaths and pagesInParts, are read or seeded through Wizard.Field.
 */
using System.Collections.Generic;
using System.IO;
using iTextSharp.text.pdf;
using Xunit;

namespace EMLConverterWizard.Tests
{
    /// <summary>The rules the run rests on, called as the run calls them.</summary>
    public class RuleTests
    {
        [Fact]
        public void AFolderTitleThatLeavesItsParentIsSkippedWithItsChildren()
        {
            using (var wizard = new Wizard())
            {
                string parent = Path.Combine(wizard.Dir, "Case.pdf");
                Directory.CreateDirectory(parent);
                // Folder takes an id and a title, then a first child and a next sibling, as the
                // assertions bear out: root 1 holds "..", numbered 2, whose child is Deep (4) and
                // whose sibling is Ok (3).
                PdfDictionary root = Pdfs.Folder(1, "", Pdfs.Folder(2, "..", Pdfs.Folder(4, "Deep"), Pdfs.Folder(3, "Ok")));

                wizard.Invoke("CreatePortfolioFolders", root, parent);

                // The root maps to the parent itself. ".." is dropped together with its child
                // Deep, but its sibling Ok is kept, so paths and ids stay paired index by index.
                Assert.Equal(new[] { parent, Path.Combine(parent, "Ok") }, wizard.Field<List<string>>("folderPaths"));
                Assert.Equal(new[] { 1, 3 }, wizard.Field<List<int>>("folderIds"));
                Assert.False(Directory.Exists(Path.Combine(wizard.Dir, "Deep")));
            }
        }

        [Fact]
        public void APartRunsUpToThePageBeforeTheNextPartOrTheLastPage()
        {
            using (var wizard = new Wizard())
            {
                var reader = new PdfReader(Pdfs.Document(6));
                var parts = new[] { "p/Intro_1.pdf", "p/Body_4.pdf" };
                // The fourth element carries the by-reference argument, which reflection writes
                // back into the array after the call.
                object[] call = { reader, "1", parts, -1 };

                // With the next part at page 4, part 1 ends on page 3.
                Assert.True((bool)wizard.Invoke("VerifyContinuousFilenumber", call));
                Assert.Equal(3, call[3]);

                call = new object[] { reader, "4", parts, -1 };
                // Part 4 is the last one, so it runs to page 6, the last page, yet the call still
                // reports false.
                Assert.False((bool)wizard.Invoke("VerifyContinuousFilenumber", call));
                Assert.Equal(6, call[3]);

                // When the next part starts right after it, on page 2, the call gives no end page
                // and leaves -1.
                call = new object[] { reader, "1", new[] { "p/Intro_1.pdf", "p/Body_2.pdf" }, -1 };
                Assert.False((bool)wizard.Invoke("VerifyContinuousFilenumber", call));
                Assert.Equal(-1, call[3]);

                // A page already taken by another part blocks the range, so the end stays -1.
                wizard.Field<List<int>>("pagesInParts").Add(2);
                call = new object[] { reader, "1", parts, -1 };
                Assert.False((bool)wizard.Invoke("VerifyContinuousFilenumber", call));
                Assert.Equal(-1, call[3]);
            }
        }

        [Fact]
        public void AnAttachmentWhoseNameLeavesItsFolderIsNotWritten()
        {
            using (var wizard = new Wizard())
            {
                string folder = Path.Combine(wizard.Dir, "Case.pdf");
                Directory.CreateDirectory(folder);
                var reader = new PdfReader(Pdfs.Portfolio(Pdfs.Folder(1, ""), new Dictionary<string, byte[]>
                {
                    { "good.pdf", Pdfs.Document(1) },
                    { "../evil.pdf", Pdfs.Document(1) },
                }));
                // The embedded-files name tree is a flat array of alternating names and file-spec
                // dictionaries, hence the step of two.
                PdfArray names = reader.Catalog.GetAsDict(PdfName.Names).GetAsDict(PdfName.Embeddedfiles).GetAsArray(PdfName.Names);
                for (int i = 0; i < names.Size; i += 2)
                    wizard.Invoke("ExtractEmbeddedFiles", reader, names.GetAsString(i), names.GetAsDict(i + 1), folder);

                Assert.True(File.Exists(Path.Combine(folder, "good.pdf")));
                // Following "../" would have put evil.pdf beside Case.pdf, outside its folder.
                Assert.False(File.Exists(Path.Combine(wizard.Dir, "evil.pdf")));
            }
        }
    }
}
