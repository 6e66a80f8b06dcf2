/*
 * Wires up the main window's events: browsing the source and output folders, filling the folder
 * tree lazily, and passing check state down the tree. It also reports progress and status from any
 * thread by re-invoking itself on the UI thread, and restores the controls to their idle state.
 * Output folder paths are built from a chosen or Desktop base plus a formatted timestamp.
 * CreatePortfolioFolders rebuilds a PDF portfolio's folder hierarchy under a base path, using
 * IsWithinFolder to refuse any name that resolves outside its parent. It fills the parallel
 * folderPaths and folderIds lists as it goes.
 */
using System;
using System.Windows.Forms;
using System.IO;
using System.Drawing;
using System.Diagnostics;

using iTextSharp.text.pdf;

using FolderSelect;
using EmbeddedResources;

namespace EMLConverterWizard
{
    public partial class MainWindow : Form
    {
        private void OnLinkLabelOneClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
        }

        private void OnLinkLabelTwoClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
        }

        private void OnLinkLabelThreeClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
        }


        /// <summary>
        /// The chosen folder is stored in both the text box and strSourceDirectory, and
        /// isDefaultSource is cleared. A cancelled dialog changes nothing.
        /// </summary>
        private void OnBrowseSourceClick(object sender, EventArgs e)
        {
            try
            {
                FolderSelectDialog folderSelectDialog = new FolderSelectDialog();
                if (folderSelectDialog.ShowDialog(this.Handle))
                {
                    textBoxInputFile.Text = folderSelectDialog.FileName;
                    isDefaultSource = false;
                    strSourceDirectory = folderSelectDialog.FileName;
                }
            }
            catch
            {
                // If the dialog or any assignment throws, the loading group box is hidden and the
                // error is discarded.
                groupBoxLoading.Visible = false;
            }
        }

        private void OnFormShown(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Expands the node's whole subtree, then copies the node's check state to its direct
        /// children. Setting a child's Checked raises AfterCheck again for that child, so the state
        /// cascades to every level below. Leaf nodes skip the copy.
        /// </summary>
        private void OnTreeNodeAfterCheck(object sender, TreeViewEventArgs e)
        {
            e.Node.ExpandAll();
            if (e.Node.Nodes.Count > 0)
            {
                if (e.Node.Checked)
                    CheckChildNodes(e.Node);
                else
                    SetChildNodesChecked(e.Node);
            }
        }

        /// <summary>
        /// Gives every direct child the parent's current Checked value. Deeper levels are reached
        /// through the AfterCheck event that each assignment raises.
        /// </summary>
        private void CheckChildNodes(TreeNode node)
        {
            foreach (TreeNode childnode in node.Nodes)
                childnode.Checked = node.Checked;
        }

        /// <summary>
        /// Same copy as CheckChildNodes; reached when the node has just been unchecked.
        /// </summary>
        private void SetChildNodesChecked(TreeNode nodeCurrent)
        {
            foreach (TreeNode childnode in nodeCurrent.Nodes)
                childnode.Checked = nodeCurrent.Checked;
        }


        /// <summary>
        /// Loads a folder node's subfolders on first expansion, then widens the tree so the new
        /// rows fit.
        /// </summary>
        private void OnTreeNodeBeforeExpand(object sender, TreeViewCancelEventArgs e)
        {
            DirectoryInfo dirCurrent;
            try
            {
                // The node whose text matches this lookup string stands for the Desktop. Every
                // other node must carry its full path in Tag; a null Tag throws, and the outer
                // catch leaves the node as it was.
                if (e.Node.Text == Lookup.GetString(5172))
                {
                    dirCurrent = new DirectoryInfo(Environment.GetFolderPath(Environment.SpecialFolder.Desktop));
                }
                else
                {
                    dirCurrent = new DirectoryInfo(e.Node.Tag.ToString());
                }
                if (e.Node.Nodes.Count > 0)
                {
                    // A node counts as unloaded when its first child is the "..." placeholder with
                    // no Tag. Real folder nodes always get a Tag, so once a node is filled, later
                    // expansions skip the reload.
                    if (e.Node.Nodes[0].Text == "..." && e.Node.Nodes[0].Tag == null)
                    {
                        // The placeholder is cleared before listing. If GetDirectories then
                        // throws, the outer catch leaves this node with no children.
                        e.Node.Nodes.Clear();
                        string[] folders = Directory.GetDirectories(dirCurrent.FullName);
                        foreach (string folder in folders)
                        {
                            DirectoryInfo dirCurrent2 = new DirectoryInfo(folder);
                            TreeNode node = new TreeNode(dirCurrent2.Name, 2, 2);
                            try
                            {
                                node.Tag = folder;
                                // The listing acts as an access probe. A readable folder gets a
                                // "..." placeholder so it shows an expand mark, even when it has
                                // no subfolders. A denied folder throws before the placeholder is
                                // added.
                                if (dirCurrent2.GetDirectories() != null)
                                {
                                    node.Nodes.Add(null, "...", 2, 2);
                                }

                            }
                            catch (UnauthorizedAccessException)
                            {
                                // Denied folders keep no placeholder, so they cannot be expanded,
                                // and they use image 1 when selected.
                                node.ImageIndex = 2;
                                node.SelectedImageIndex = 1;
                            }
                            catch (Exception)
                            {

                            }
                            finally
                            {
                                // Runs whatever the probe did, so every subfolder is listed even
                                // when it cannot be read.
                                e.Node.Nodes.Add(node);
                            }
                        }
                    }
                }
            }
            catch (Exception)
            {

            }

            try
            {
                // The width only grows. Example: client width 200 and a child whose Bounds.Right
                // is 260 gives a new width of 260; children narrower than 200 leave it at 200.
                int intWidth = treeViewFiles.ClientSize.Width;

                if (e.Node.Nodes != null)
                {
                    foreach (TreeNode node in e.Node.Nodes)
                        intWidth = Math.Max(intWidth, node.Bounds.Right);
                }

                treeViewFiles.ClientSize = new Size(intWidth, treeViewFiles.ClientSize.Height);
            }
            catch
            {
            }
        }

        private void OnTreeNodeBeforeSelect(object sender, TreeViewEventArgs e)
        {

        }

        private void OnTreeDrawNode(object sender, DrawTreeNodeEventArgs e)
        {
            if (e.Node.Level == 0) //hide checkbox
            {
                e.Node.HideCheckBox();
            }

            // Only root nodes (Level 0) are changed before drawing; the control still paints every
            // node itself.
            e.DrawDefault = true;
        }

        private void OnSourceTextChanged(object sender, EventArgs e)
        {

        }

        private void OnOutputTextChanged(object sender, EventArgs e)
        {

        }

        private void OnStartButtonClick(object sender, EventArgs e)
        {

        }

        private void OnCancelButtonClick(object sender, EventArgs e)
        {

        }

        private void OnSettingsButtonClick(object sender, EventArgs e)
        {

        }

        private void OnFormLoad(object sender, EventArgs e)
        {

        }

        private void OnTreePanelPaint(object sender, PaintEventArgs e)
        {

        }

        private void OnTreeViewResize(object sender, EventArgs e)
        {

        }

        private void OnStatusLabelResize(object sender, EventArgs e)
        {

        }

        private void OnProgressBarPaint(object sender, PaintEventArgs e)
        {

        }

        private void OnGroupBoxEnter(object sender, EventArgs e)
        {

        }

        private void OnGroupBoxPaint(object sender, PaintEventArgs e)
        {

        }

        private void OnSourcePanelPaint(object sender, PaintEventArgs e)
        {

        }

        private void OnOutputPanelPaint(object sender, PaintEventArgs e)
        {

        }

        private void OnMainPanelEnter(object sender, EventArgs e)
        {

        }

        private void OnLabelPaint(object sender, PaintEventArgs e)
        {

        }

        private void OnFormClosing(object sender, System.ComponentModel.CancelEventArgs e)
        {
        }

        private void OnHelpButtonClick(object sender, EventArgs e)
        {

        }

        private void OnAboutButtonClick(object sender, EventArgs e)
        {

        }

        private void OnOptionsChanged(object sender, EventArgs e)
        {

        }

        private void OnCheckBoxChanged(object sender, EventArgs e)
        {

        }

        private void OnTextBoxEnter(object sender, EventArgs e)
        {

        }

        private void OnSplitterPaint(object sender, PaintEventArgs e)
        {

        }

        private void OnTabIndexChanged(object sender, EventArgs e)
        {

        }

        private void OnPanelLayout(object sender, EventArgs e)
        {

        }

        private void OnSourceTextBoxLeave(object sender, EventArgs e)
        {

        }

        private void OnOutputTextBoxLeave(object sender, EventArgs e)
        {

        }

        private void OnSourceTreeLoad(object sender, EventArgs e)
        {

        }

        private void OnDialogHelpClick(object sender, EventArgs e)
        {

        }

        private void OnWindowActivated(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// Hands a fixed web address to the shell, which opens it with the default handler. The
        /// next two handlers do the same, the third with a page fragment.
        /// </summary>
        private void OpenHomepageLink(object sender, LinkLabelLinkClickedEventArgs e)
        {
            System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo("http://www.vendor.example/"));
        }

        private void OpenSecondLink(object sender, LinkLabelLinkClickedEventArgs e)
        {
            Process.Start(new ProcessStartInfo("http://www.vendor.example/"));
        }

        private void OpenThirdLink(object sender, LinkLabelLinkClickedEventArgs e)
        {
            Process.Start(new ProcessStartInfo("http://www.vendor.example/#donate"));
        }

        private void OnWindowDeactivated(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// Value codes: -1 done, 0 preparing, 1 and higher a count, -2 changes no text. When called
        /// off the UI thread, each block re-invokes the whole method through Invoke on the window's
        /// thread.
        /// </summary>
        private void UpdateProgress(int value)
        {
            try
            {
                if (!this.panelProgress.InvokeRequired)
                {
                    progressBarFiles.Visible = true;
                    labelProgressStatus.Visible = true;
                    // Zero and negative values leave the bar where it is. A value outside the
                    // bar's Minimum to Maximum range throws; the catch discards it, and the label
                    // block below still runs.
                    if (value > 0)
                    {
                        progressBarFiles.Value = value;
                    }
                }
                else
                {
                    this.Invoke(new ProgressCallback(UpdateProgress), new object[] { value });
                }
            }
            catch
            {
            }

            try
            {
                if (this.labelProgressStatus.InvokeRequired)
                {
                    this.Invoke(new ProgressCallback(UpdateProgress), new object[] { value });
                }
                else
                {
                    if (value == -1)
                    {
                        labelProgressStatus.Visible = true;
                        labelProgressStatus.Text = "Done!";
                    }
                    else if (value == 0)
                    {
                        labelProgressStatus.Visible = true;
                        labelProgressStatus.Text = "Preparing to Convert...";
                    }
                    else if (value == 1)
                    {
                        labelProgressStatus.Visible = true;
                        // A count of exactly 1 uses the 5361 suffix. Example: messagePrefix, then
                        // string 5354, then "1", then string 5361.
                        labelProgressStatus.Text = string.Empty + messagePrefix + Lookup.GetString(5354) + value.ToString() + Lookup.GetString(5361);
                    }
                    else if (value != -2)
                    {
                        labelProgressStatus.Visible = true;
                        // Every other value except -2, counts of 2 and more but also negatives
                        // below -2, uses the 5392 suffix. Example: 5 gives messagePrefix + string
                        // 5354 + "5" + string 5392.
                        labelProgressStatus.Text = string.Empty + messagePrefix + Lookup.GetString(5354) + value.ToString() + Lookup.GetString(5392);
                    }
                }
            }
            catch
            {
            }
        }


        /// <summary>
        /// Like UpdateProgress, but -1 and -2 also hide the bar, and counts above 1 report
        /// unsupported files instead of progress.
        /// </summary>
        private void UpdateStatus(int value)
        {
            try
            {
                if (!this.panelProgress.InvokeRequired)
                {
                    if (value == -1)
                    {
                        labelProgressStatus.Visible = true;
                        labelProgressStatus.Text = "Done";
                        progressBarFiles.Visible = false;
                    }
                    else if (value == (-2))
                    {
                        labelProgressStatus.Visible = true;
                        labelProgressStatus.Text = "Cancelled";
                        progressBarFiles.Visible = false;
                    }
                    else
                    {
                        // Any value other than -1 or -2 shows the bar. Positive values also become
                        // its Value, so a count of 3 moves the bar to 3.
                        progressBarFiles.Visible = true;
                        labelProgressStatus.Visible = true;
                        if (value > 0)
                        {
                            progressBarFiles.Value = value;
                        }
                    }
                }
                else
                {
                    this.Invoke(new StatusCallback(UpdateStatus), new object[] { value });
                }
            }
            catch
            {
            }

            try
            {
                if (this.labelProgressStatus.InvokeRequired)
                {
                    this.Invoke(new StatusCallback(UpdateStatus), new object[] { value });
                }
                else
                {
                    if (value == -1)
                    {
                        labelProgressStatus.Visible = true;
                        labelProgressStatus.Text = "Done";
                        progressBarFiles.Visible = false;
                    }
                    else if (value == (-2))
                    {
                        labelProgressStatus.Visible = true;
                        labelProgressStatus.Text = "Cancelled";
                        progressBarFiles.Visible = false;
                    }
                    else if (value == 0)
                    {
                        labelProgressStatus.Visible = true;
                        labelProgressStatus.Text = "Preparing to Convert...";
                    }
                    else if (value == 1)
                    {
                        labelProgressStatus.Visible = true;
                        // A count of 1 shows two lookup strings joined, with no number.
                        labelProgressStatus.Text = string.Empty + Lookup.GetString(5579) + Lookup.GetString(5626);
                    }
                    else if (value > 1)
                    {
                        labelProgressStatus.Visible = true;
                        // Example: 3 gives "Source repository contains 3 unsupported files".
                        // Negative values other than -1 and -2 leave the text unchanged.
                        labelProgressStatus.Text = string.Empty + "Source repository contains " + value.ToString() + " unsupported files";
                    }
                }
            }
            catch
            {
            }
        }


        /// <summary>
        /// Puts the controls back to their idle state: Next enabled with its lookup caption,
        /// progress hidden, userCanceled cleared, and the output field enabled and emptied.
        /// </summary>
        private void ResetUi()
        {
            try
            {
                if (!this.panelProgress.InvokeRequired)
                {
                    buttonNext.Enabled = true;
                    this.progressBarFiles.Visible = false;
                    this.labelProgressStatus.Visible = false;
                    buttonNext.Text = Lookup.GetString(547);
                    userCanceled = false;
                    this.textBoxOutputFile.Enabled = true;
                    this.buttonBrowseOutput.Enabled = true;
                    this.textBoxOutputFile.Text = "";
                }
                else
                {
                    // ResetCallback takes no arguments, hence the empty array when marshalling to
                    // the UI thread.
                    this.Invoke(new ResetCallback(ResetUi), new object[0]);
                }
            }
            catch
            {
            }
        }

        private void OnBrowseOutputClick(object sender, EventArgs e)
        {
            if (folderBrowserDialog.ShowDialog() == DialogResult.OK)
            {
                // The format comes from lookup string 5703, so the timestamp's precision decides
                // whether two browses produce different names.
                string timeStamp = DateTime.Now.ToString(Lookup.GetString(5703));
                string outputPath = folderBrowserDialog.SelectedPath;
                // The separator string and timestamp are appended straight onto the selected path;
                // no separator character is inserted here.
                outputPath += string.Concat(Lookup.GetString(5736), timeStamp);
                // The folder is created as soon as it is chosen. If it already exists,
                // CreateDirectory leaves it alone. Errors are not caught in this handler.
                Directory.CreateDirectory(outputPath);
                textBoxOutputFile.Text = outputPath;
                outputFolderName = Lookup.GetString(5761);
            }
        }

        /// <summary>
        /// Builds the same timestamped name on the Desktop but does not create the folder, and it
        /// always returns true.
        /// </summary>
        private bool SetDefaultOutputFolder()
        {
            string timeStamp = DateTime.Now.ToString(Lookup.GetString(5703));
            string outputPath = Environment.GetFolderPath(Environment.SpecialFolder.Desktop);
            outputPath += string.Concat(Lookup.GetString(5736), timeStamp);
            textBoxOutputFile.Text = outputPath;
            outputFolderName = Lookup.GetString(5761);
            return true;
        }


        /// <summary>
        /// Walks the portfolio's folder tree depth first and creates one folder per portfolio folder,
        /// nested the same way.
        /// Any exception ends the walk from this node on, so siblings and children not yet reached
        /// are skipped.
        /// </summary>
        void CreatePortfolioFolders(PdfDictionary root, string parentLocation)
        {
            try
            {
                // A folder dictionary with no Name entry leaves title null, and reading Length
                // throws into the catch.
                PdfString title = root.GetAsString(PdfName.Name);
                String folderPath = parentLocation;
                // An empty name maps the folder onto its parent, so the parent path is recorded
                // again with this folder's id. IsWithinFolder accepts a path equal to its base.
                if (title.Length > 0)
                {
                    // Example: parent "C:\out" and name "Invoices" give "C:\out\Invoices".
                    folderPath = parentLocation + Path.DirectorySeparatorChar + title;
                }
                // A folder name that leads outside the parent, such as "..", skips that
                // folder and all its children. Its later siblings are still processed under the
                // same parent.
                if (!IsWithinFolder(parentLocation, folderPath))
                {
                    PdfDictionary sibling = root.GetAsDict(PdfName.Next);
                    if (sibling != null)
                        CreatePortfolioFolders(sibling, parentLocation);
                    return;
                }
                if (!Directory.Exists(folderPath))
                    Directory.CreateDirectory(folderPath);
                PdfNumber folderId = root.GetAsNumber(PdfName.Id);
                // Each folder id is added right after the path of the same folder, so matching
                // indexes pair a path with its id.
                folderPaths.Add(folderPath);
                folderIds.Add(folderId.IntValue);

                // The whole chain of later siblings, with their subtrees, is recorded before this
                // folder's children. A failure inside the sibling call is caught there, so this
                // folder's children are still visited.
                PdfDictionary next = root.GetAsDict(PdfName.Next);
                if (next != null)
                    CreatePortfolioFolders(next, parentLocation);
                PdfDictionary child = root.GetAsDict(firstChildName);
                // Children are created under this folder's path, so the nesting on disk follows
                // the portfolio's nesting.
                if (child != null)
                    CreatePortfolioFolders(child, folderPath);
            }
            catch
            {
                return;
            }
        }

        /// <summary>
        /// Both paths go through GetFullPath, which resolves "." and ".." and bases relative paths
        /// on the current directory. An empty base means the current directory.
        /// </summary>
        private static bool IsWithinFolder(string baseFolder, string path)
        {
            // Trimming trailing separators and appending exactly one makes "C:\out" end in a
            // separator. Then "C:\outside" cannot pass as being inside it.
            string basePath = Path.GetFullPath(string.IsNullOrEmpty(baseFolder) ? "." : baseFolder)
                .TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) + Path.DirectorySeparatorChar;
            string fullPath = Path.GetFullPath(path)
                .TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) + Path.DirectorySeparatorChar;
            // Example: base "C:\out" and path "C:\out\..\x" resolve to "C:\x\", which does not
            // start with "C:\out\", so the result is false. Letter case is ignored.
            return fullPath.StartsWith(basePath, StringComparison.OrdinalIgnoreCase);
        }
    }
}
