/*
 * Drives the wizard through steps two to four with real files under wizard.Dir and checks what
 * each step leaves in its fields, text boxes and file tree. Touch builds PDF files in nested
 * folders, and Node picks a tree node by its exact text. Each test lays out a folder, chooses it
 * as input, then presses buttons and answers prompts in order. Tree nodes are read or changed only
 * inside wizard.Call, and each change the window makes on its own is awaited with Wizard.Wait
 * before the next check.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Xunit;

namespace EMLConverterWizard.Tests
{
    /// <summary>The wizard's steps, the input choice and the file tree.</summary>
    public class StepTests
    {
        /// <summary>
        /// Creates any missing parent folders first, since the tests nest files several levels
        /// deep, then writes the bytes Pdfs.Document(1) returns and hands back the path for later
        /// assertions.
        /// </summary>
        static string Touch(string path)
        {
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            File.WriteAllBytes(path, Pdfs.Document(1));
            return path;
        }

        /// <summary>
        /// Single throws when no node or more than one node carries the text, so each lookup also
        /// asserts that the name is unique at that level.
        /// </summary>
        static TreeNode Node(TreeNodeCollection nodes, string text)
        {
            return nodes.Cast<TreeNode>().Single(n => n.Text == text);
        }

        [Fact]
        public void NextMovesOnAndBackGoesBackOnlyOnYes()
        {
            using (var wizard = new Wizard())
            {
                wizard.Press("buttonNext");
                // The lambda yields a non-null string only once the step title reads step two.
                Wizard.Wait(() => wizard.Step == "Step 2 of 4: Output Settings" ? "" : null);
                Assert.True(wizard.Visible("textBoxInputFile"));

                wizard.Press("buttonBack");
                // Back on step two asks whether to cancel; answering No must leave the step
                // unchanged.
                Assert.Equal("Are you sure you want to cancel?", Wizard.Answer("No"));
                Assert.Equal("Step 2 of 4: Output Settings", wizard.Step);

                wizard.Press("buttonBack");
                Wizard.Answer("Yes");
                Assert.Equal("Step 1 of 4: Select Input File", wizard.Step);
                // Step one shows no Back button.
                Assert.False(wizard.Visible("buttonBack"));
            }
        }

        [Fact]
        public void FilesOrAFolderFillTheInputAndAnEmptyInputStaysOnStepTwo()
        {
            using (var wizard = new Wizard())
            {
                string input = Path.Combine(wizard.Dir, "in");
                // Both files share one folder, so picking them should put that folder, not a file
                // name, in the input box.
                string a = Touch(Path.Combine(input, "a.pdf"));
                string b = Touch(Path.Combine(input, "b.pdf"));
                wizard.Press("buttonNext");

                wizard.Press("buttonBrowseInput");
                Wizard.PickFiles(a, b);
                Wizard.Wait(() => wizard.Text("textBoxInputFile") == input ? "" : null);
                // Picking files marks the source as default; the folder pick below clears the
                // flag.
                Assert.True(wizard.Field<bool>("isDefaultSource"));

                wizard.Press("buttonClearInput");
                Wizard.Wait(() => wizard.Text("textBoxInputFile") == "" ? "" : null);
                // With the input box emptied, Next is refused with a message and the wizard stays
                // on step two.
                wizard.Press("buttonNext");
                Assert.Equal("Please select destination file.", Wizard.Answer("OK"));
                Assert.Equal("Step 2 of 4: Output Settings", wizard.Step);

                wizard.Press("buttonBrowseFolder");
                Wizard.PickFolder(input);
                Wizard.Wait(() => wizard.Text("textBoxInputFile") == input ? "" : null);
                Assert.False(wizard.Field<bool>("isDefaultSource"));
                // A folder pick also stores that folder as strSourceDirectory.
                Assert.Equal(input, wizard.Field<string>("strSourceDirectory"));
            }
        }

        [Fact]
        public void TheTreeListsThePickedFilesOrEveryPdfBelowTheFolder()
        {
            using (var wizard = new Wizard())
            {
                string input = Path.Combine(wizard.Dir, "in");
                string a = Touch(Path.Combine(input, "a.pdf"));
                string b = Touch(Path.Combine(input, "sub", "b.pdf"));
                string c = Touch(Path.Combine(input, "deep", "er", "c.pdf"));
                Directory.CreateDirectory(Path.Combine(input, "empty"));
                // The empty folder and the text file must not appear in the tree.
                File.WriteAllText(Path.Combine(input, "notes.txt"), "not a PDF");

                wizard.ChooseFolder(input);
                wizard.Press("buttonNext");
                TreeNodeCollection tree = wizard.LoadedTree();
                wizard.Call(() =>
                {
                    TreeNode machine = Node(tree, Environment.MachineName);
                    TreeNode folder = Node(machine.Nodes, input);
                    Assert.Equal(input, folder.Tag);
                    // The root is the machine name, then the chosen folder tagged with its path;
                    // children come in name order, and each file's tag is its full path, e.g.
                    // c.pdf is reached through deep, then er.
                    Assert.Equal(new[] { "a.pdf", "deep", "sub" }, folder.Nodes.Cast<TreeNode>().Select(n => n.Text));
                    Assert.Equal(a, Node(folder.Nodes, "a.pdf").Tag);
                    Assert.Equal(b, Node(Node(folder.Nodes, "sub").Nodes, "b.pdf").Tag);
                    Assert.Equal(c, Node(Node(Node(folder.Nodes, "deep").Nodes, "er").Nodes, "c.pdf").Tag);
                });
                // Once the load has finished, the cancel-loading button is hidden.
                Assert.False(wizard.Visible("buttonCancelLoading"));

                wizard.Press("buttonBack");
                Wizard.Answer("Yes");
                wizard.Press("buttonBrowseInput");
                Wizard.PickFiles(a, b);
                Wizard.Wait(() => wizard.Text("textBoxInputFile") == input ? "" : null);
                wizard.Press("buttonNext");
                tree = wizard.LoadedTree();
                wizard.Call(() =>
                {
                    TreeNode folder = Node(Node(tree, Environment.MachineName).Nodes, input);
                    // Picked files hang directly under their folder in the order picked, even
                    // b.pdf from sub, with no sub node.
                    Assert.Equal(new[] { a, b }, folder.Nodes.Cast<TreeNode>().Select(n => n.Tag));
                });
                // The loading label ends on the last file added, b.pdf, followed by the Added
                // string.
                Assert.Equal("b.pdf " + Wizard.Strings("Added"), wizard.Text("labelLoading"));
            }
        }

        [Fact]
        public void StoppingAScanKeepsWhatWasFound()
        {
            using (var wizard = new Wizard())
            {
                string input = Path.Combine(wizard.Dir, "in");
                // Three hundred folders of one PDF each make the scan long enough to stop partway.
                for (int i = 0; i < 300; i++)
                    Touch(Path.Combine(input, "f" + i, "x.pdf"));
                wizard.ChooseFolder(input);
                // Going back during the first load and on again starts the next load on an empty tree.
                wizard.Press("buttonNext");
                wizard.Press("buttonBack");
                Wizard.Answer("Yes");

                wizard.Press("buttonNext");
                // Cancel is pressed only once it is visible, while the second load runs.
                Wizard.Wait(() => wizard.Visible("buttonCancelLoading") ? "" : null);
                wizard.Press("buttonCancelLoading");
                // Stopping first asks the SearchSubFolder question, and Yes ends the scan.
                Assert.Equal(Wizard.Strings("SearchSubFolder"), Wizard.Answer("Yes"));
                TreeNodeCollection tree = wizard.LoadedTree();
                int found = wizard.Call(() => Node(Node(tree, Environment.MachineName).Nodes, input).Nodes.Count);
                // A count from 1 to 299 shows the scan stopped early but kept the folders it had
                // already found.
                Assert.InRange(found, 1, 299);
                // The cancel flag is clear again after the stopped load.
                Assert.False(wizard.Field<bool>("loadCancelled"));
            }
        }

        [Fact]
        public void TickingAFolderTicksAllBelowItAndStepFourTakesTheTickedFiles()
        {
            using (var wizard = new Wizard())
            {
                string input = Path.Combine(wizard.Dir, "in");
                string a = Touch(Path.Combine(input, "a.pdf"));
                string b = Touch(Path.Combine(input, "sub", "b.pdf"));
                string c = Touch(Path.Combine(input, "sub", "deeper", "c.pdf"));
                Touch(Path.Combine(input, "other", "d.pdf"));
                wizard.ChooseFolder(input);
                wizard.Press("buttonNext");
                TreeNodeCollection tree = wizard.LoadedTree();
                TreeNode folder = wizard.Call(() => Node(Node(tree, Environment.MachineName).Nodes, input));
                // The node references are fetched once and reused in later Call blocks.
                TreeNode sub = wizard.Call(() => Node(folder.Nodes, "sub"));

                wizard.Press("buttonNext");
                // With nothing ticked, Next on step three is refused and the step stays.
                Assert.Equal("Please select at least one file to proceed.", Wizard.Answer("OK"));
                Assert.Equal("Step 3 of 4: Edit Bookmarks", wizard.Step);

                // Ticking sub ticks every node beneath it, down to c.pdf two levels in; unticking
                // clears them again.
                wizard.Call(() => sub.Checked = true);
                Assert.True(wizard.Call(() => Node(sub.Nodes, "b.pdf").Checked && Node(Node(sub.Nodes, "deeper").Nodes, "c.pdf").Checked));
                wizard.Call(() => sub.Checked = false);
                Assert.False(wizard.Call(() => Node(Node(sub.Nodes, "deeper").Nodes, "c.pdf").Checked));

                // The folder other stays unticked, so d.pdf must be left out.
                wizard.Call(() => { sub.Checked = true; Node(folder.Nodes, "a.pdf").Checked = true; wizard.Field<TreeView>("treeViewFiles").Refresh(); });
                // No message box may be open before moving on.
                Assert.DoesNotContain(Wizard.OpenForms(), f => f != wizard.Window);
                wizard.Press("buttonNext");
                Wizard.Wait(() => wizard.Step == "Results" ? "" : null);
                // srcPdfFiles lists the ticked files in tree order: a.pdf, then b.pdf and c.pdf
                // from sub.
                Assert.Equal(new[] { a, b, c }, wizard.Field<System.Collections.ArrayList>("srcPdfFiles").Cast<string>());
            }
        }

        [Fact]
        public void RefreshRunsTheHelperProgramThenReloadsTheTree()
        {
            using (var wizard = new Wizard())
            {
                string input = Path.Combine(wizard.Dir, "in");
                Touch(Path.Combine(input, "a.pdf"));
                // The helper program's path comes from the ConversionResultTextFile string, and no
                // file exists there yet.
                string helper = Wizard.Strings("ConversionResultTextFile");
                wizard.ChooseFolder(input);
                wizard.Press("buttonNext");
                TreeNodeCollection tree = wizard.LoadedTree();
                TreeNode folder = wizard.Call(() => tree[0].Nodes[0]);

                wizard.Press("buttonRefresh");
                // An empty Call lets the press be handled before the tree is compared.
                wizard.Call(() => { });
                // Without the helper, the tree is not rebuilt: the same folder node remains and
                // the output box stays empty.
                Assert.Same(folder, wizard.Call(() => tree[0].Nodes[0]));
                Assert.Equal("", wizard.Text("textBoxOutputFile"));

                // The helper is a shell script that creates new.pdf in the input folder, so the
                // reload that follows must list that file.
                File.WriteAllText(helper, "#!/bin/sh\ntouch '" + Path.Combine(input, "new.pdf") + "'\n");
                try
                {
                    // The script must be executable before it can be started as a program.
                    Process("chmod", "+x " + helper);
                    wizard.Press("buttonRefresh");
                    Wizard.Wait(() => wizard.Text("textBoxOutputFile") != "" ? "" : null);
                    tree = wizard.LoadedTree();
                    Assert.Equal(new[] { "a.pdf", "new.pdf" }, wizard.Call(() => tree[0].Nodes[0].Nodes.Cast<TreeNode>().Select(n => n.Text).ToArray()));
                    // After the helper runs, the output box holds a path under the desktop folder.
                    Assert.StartsWith(Environment.GetFolderPath(Environment.SpecialFolder.Desktop), wizard.Text("textBoxOutputFile"));
                }
                finally
                {
                    // The helper is deleted even when an assertion fails, so it cannot affect
                    // later runs.
                    File.Delete(helper);
                }
            }
        }

        static void Process(string file, string args)
        {
            System.Diagnostics.Process.Start(file, args).WaitForExit();
        }
    }
}
