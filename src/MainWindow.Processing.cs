/*
 * Mirrors a list of selected source files as a folder tree under the output folder, fills a tree
 * view from a chosen folder or from picked files, and handles the form's close, link and dialog
 * events. FillTree runs on a BackgroundWorker through HandleFillTreeWork. It adds each node by
 * calling treeViewFiles.Invoke on AddTreeNode and then reads the new node back from the shared
 * field temporaryTreeNode, so node additions have to happen one at a time. PopulateTreeFromFolder
 * recurses through subfolders, and FinishTreeLoad moves itself onto the UI thread to close the
 * load. CreateFolderStructure walks srcPdfFiles, builds a matching output subfolder for each file,
 * hands it to ReadFolderStructure with a per-folder counter, and reports the result in a topmost
 * message box. The loops stop early through the shared flags userCanceled and loadCancelled.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.IO;
using System.Diagnostics;

namespace EMLConverterWizard
{
    public partial class MainWindow : System.Windows.Forms.Form
    {        
		/// <summary>
		/// Same signature as AddTreeNode, so the background scan can marshal node creation to the
		/// UI thread with Invoke.
		/// </summary>
		public delegate void AddTreeNodeCallback(TreeNode parentNode, String strSource, int iImage, int iSelectedImage);
		public delegate void _FillTree();
        private delegate void ProgressCallback(int Total);        
        private delegate void ResetCallback();
        private delegate void ScreenCallback(int iScreenNo);
        /// <summary>
        /// Lets FinishTreeLoad wrap itself and re-enter on the UI thread when it is called from the
        /// worker.
        /// </summary>
        private delegate void TreeRefreshCallback();
        private delegate void NoArgCallback();
        private delegate void StatusCallback(int Total);

        /// <summary>
        /// Success Dialog Start 
        /// </summary>
        private void CreateFolderStructure()
        {
            // The outer catch shows any exception text in a plain message box. The per-file catch
            // below swallows errors, so one failing file skips only that file and the loop goes
            // on.
            try
            {
                processedFiles = 0;                
                // intLength is the length of the source root. It is used to cut the root and its
                // separator off each file path, and it is refreshed whenever the root is derived
                // again.
                int intLength = strSourceDirectory.Length;               
                // strTemp holds the parent folder of the previous file and stays empty until the
                // first file with a separator is seen.
                string strTemp = String.Empty;
                int intCount = 0;
                for (int i=0;i<srcPdfFiles.Count;i++)
                {
                    try
                    {
                        // userCanceled stops the loop before the next file, and the same flag later
                        // picks the not-complete message.
                        if (userCanceled == true)
                            break;

                        try
                        {
                            if (SourcePath.Length == 0)
                            {
                                // With no root prefix, the source root is derived again for each
                                // file as the path up to the first backslash found from index 3
                                // on, which skips the drive's own separator: "C:\Mail\Box\a.pdf"
                                // gives "C:\Mail". A path shorter than three characters throws
                                // here, and the empty catch keeps the previous root.
                                int nIndex = srcPdfFiles[i].ToString().IndexOf(Path.DirectorySeparatorChar, 3);
                                if (nIndex != -1)
                                {
                                    string strTempDest = srcPdfFiles[i].ToString().Substring(0, nIndex);
                                    strSourceDirectory = strTempDest;
                                    intLength = strSourceDirectory.Length;
                                }
                                else
                                {
                                    // With no backslash from index 3 onward, the root is the first
                                    // three characters, so "C:\a.pdf" gives "C:\".
                                    strSourceDirectory = srcPdfFiles[i].ToString().Substring(0, 3);
                                    intLength = strSourceDirectory.Length;
                                }
                            }
                        }
                        catch
                        {
                        }

                        string strLastFolder = String.Empty;
                        // Splits the path at its last separator into a file name with its
                        // extension removed and a parent folder used as messagePrefix.
                        int iIndex = srcPdfFiles[i].ToString().LastIndexOf(Path.DirectorySeparatorChar);
                        if (iIndex != -1)
                        {
                            strLastFolder = srcPdfFiles[i].ToString().Substring(iIndex + 1);
                            messagePrefix = srcPdfFiles[i].ToString().Substring(0, iIndex);
                            string strTempLocation = messagePrefix;
                            // Long folder paths keep only their last 40 characters behind a "
                            // ..." marker, so a 50-character folder drops its first 10 characters.
                            if (strTempLocation.Length > 40)
                            {                               
                                strTempLocation = strTempLocation.Remove(0, strTempLocation.Length - 40);
                                strTempLocation = "  ..." + strTempLocation;
                            }
                            messagePrefix = strTempLocation;
                            iIndex = strLastFolder.ToString().LastIndexOf('.');
                            if (iIndex != -1)
                                strLastFolder = strLastFolder.ToString().Substring(0, iIndex);
                        }
                        string strDirSource = string.Empty;
                        string strMainDirectory = string.Empty;
                        // The output subfolder is named after the last segment of the root, so
                        // root "C:\Mail" maps to output\Mail. It is created if absent, and a
                        // failed create is ignored while the path is still used.
                        iIndex = strSourceDirectory.ToString().LastIndexOf(Path.DirectorySeparatorChar);
                        if (iIndex != -1)
                        {
                            strMainDirectory = strSourceDirectory.ToString().Substring(iIndex + 1);
                            strDirSource = strMainDirectory;
                            try
                            {
                                strDirSource = textBoxOutputFile.Text + Path.DirectorySeparatorChar + strDirSource;

                                if (!System.IO.Directory.Exists(strDirSource))
                                {
                                    System.IO.DirectoryInfo dirInfosub = System.IO.Directory.CreateDirectory(strDirSource);
                                }
                            }
                            catch
                            {
                            }
                        }
                        else
                        {
                            // A root with no separator maps straight onto the output folder.
                            strDirSource = textBoxOutputFile.Text;
                        }
                       // The mirroring step runs only when the root differs from the file path
                       // itself.
                       if(strSourceDirectory!=srcPdfFiles[i].ToString())
                        {
                            // The part after the root and its separator drives the folder copy.
                            // With root "C:\Mail" (length 7), "C:\Mail\A\B\x.pdf" leaves
                            // "A\B\x.pdf", so "A" and then "A\B" are created under the output
                            // root.
                            string strSubDirectories = srcPdfFiles[i].ToString().Substring(intLength + 1);
                            iIndex = strSourceDirectory.ToString().LastIndexOf(Path.DirectorySeparatorChar);
                            if (iIndex != -1)
                            {
                                // Each pass takes the segment before the first separator, appends
                                // it to strDirSource, creates that folder if needed and strips the
                                // segment. The loop ends once only the file name is left, so
                                // strDirSource ends up as the output copy of the file's parent
                                // folder.
                                while (iIndex != -1)
                                {
                                    iIndex = strSubDirectories.IndexOf(Path.DirectorySeparatorChar);
                                    if (iIndex != -1)
                                    {
                                        string strSubdir = strSubDirectories.Substring(0, iIndex);
                                        // An existing folder is still appended to the path, so
                                        // deeper segments nest under it.
                                        if (!System.IO.Directory.Exists(strDirSource + Path.DirectorySeparatorChar + strSubdir))
                                        {
                                            strDirSource = strDirSource + Path.DirectorySeparatorChar + strSubdir;
                                            System.IO.DirectoryInfo dirInfosub = System.IO.Directory.CreateDirectory(strDirSource);
                                        }
                                        else
                                            strDirSource = strDirSource + Path.DirectorySeparatorChar + strSubdir;
                                        strSubDirectories = strSubDirectories.Remove(0, iIndex + 1);
                                    }
                                }
                            }
                        }


						string strCompareFileLocation = string.Empty;
                        int nLastIndex = srcPdfFiles[i].ToString().LastIndexOf(Path.DirectorySeparatorChar);
                        if (nLastIndex != -1)
                        {
                            strCompareFileLocation = srcPdfFiles[i].ToString().Substring(0, nLastIndex);

                            // intCount numbers files within a run of the same parent folder and
                            // restarts at 1 when the folder changes, so "C:\M\a", "C:\M\b",
                            // "C:\N\c" get 1, 2, 1. Files of one folder count on from each other
                            // only while they sit next to each other in srcPdfFiles.
                            if (strCompareFileLocation == strTemp || strTemp.Length == 0)
                                intCount++;
                            else
                                intCount = 1;

							strTemp = strCompareFileLocation;

                        }
                        else
                        {
                            // A path with no separator at all uses the loop index as its counter.
                            intCount = i;
                        }
                        
                        // At this point strDirSource is the mirrored output folder built above, or
                        // the output root when the file sits directly in the source root.
                        ReadFolderStructure(intCount, 6, strDirSource, srcPdfFiles[i].ToString(), string.Empty);                        
                       
                    }
                    catch (Exception)
                    {
                    }    
                }

                string processStatus = String.Empty;

                if (userCanceled == true)
                    processStatus = Strings.ResultsNotComplete;
                else
                    processStatus = Strings.ResultsComplete;      
                
				// The message is the status text, then the saved text, then the trimmed output
				// path.
				processStatus += Strings.ResultsSaved + textBoxOutputFile.Text.Trim();

                string strDestinationFolder = textBoxOutputFile.Text;

				// The UI is reset before the result dialog appears, so controls are restored while
				// the box is open.
				ResetUi();
                // The topmost box keeps the result visible even when this form is not the active
                // window.
                DialogResult drResult = TopMostMessageBox.Show(processStatus, strApplicationTitle);

                // When isPro is set, a second message follows after the first one is closed.
                if(isPro == true)
                {
                    processStatus = Strings.ExeON;
                    DialogResult drAgainResult = TopMostMessageBox.Show(processStatus, strApplicationTitle);
                }

                // The output folder is opened with the program at Strings.ExplorerExePath, but
                // only when it exists. This check uses the untrimmed text box value.
                if (System.IO.Directory.Exists(strDestinationFolder))
                    System.Diagnostics.Process.Start(Strings.ExplorerExePath, strDestinationFolder);

            }
            catch (Exception oMessage)
            {
                DialogResult oResult = System.Windows.Forms.MessageBox.Show(oMessage.Message);
            }
        }

		private string GetParentFolder(string strFilePath)
		{
			// Returns the text before the last backslash, or the whole path if there is none, so
			// "C:\Mail\a.pdf" gives "C:\Mail".
			int nIndex = strFilePath.LastIndexOf(Path.DirectorySeparatorChar);
			if(nIndex != -1)
				return strFilePath.Substring(0, nIndex);
			else 
				return strFilePath;
		}

		/// <summary>
		/// While the worker thread is alive, closing is refused. The thread is suspended while the
		/// warning is shown, then resumed, and the close is cancelled.
		/// </summary>
		private void HandleFormClosing(object sender, System.Windows.Forms.FormClosingEventArgs e)
        {
            try
            {
                try
                {
                    if (processingThread != null && processingThread.IsAlive)
                    {
                        if (processingThread != null)
                            processingThread.Suspend();
                        System.Windows.Forms.MessageBox.Show(Strings.CloseWhileRunning, strApplicationTitle, System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Exclamation);
                        if (processingThread != null)
                            processingThread.Resume();
                        e.Cancel = true;
                        return;
                    }
                }
                catch
                {
                }

                // With no worker running, Yes ends the whole process at once through Kill,
                // skipping the normal close sequence, and No cancels the close.
                DialogResult drResult = System.Windows.Forms.MessageBox.Show(Strings.ConfirmExit, strApplicationTitle, System.Windows.Forms.MessageBoxButtons.YesNo, System.Windows.Forms.MessageBoxIcon.Question);
                if (drResult == DialogResult.Yes)
                    System.Diagnostics.Process.GetCurrentProcess().Kill();
                else
                    e.Cancel = true;
            }
            catch
            {
            }
        }

        private void HandleFormLoad(object sender, System.EventArgs e)
        {           
        }

        private void HandleFormResize(object sender, System.EventArgs e)
        {          
        }

        private void HandleNoOpChanged(object sender, System.EventArgs e)
        {
        }

		private void RunConverterAndRefresh(object sender, System.EventArgs e)
        {            
            // Errors from starting or waiting on the process are swallowed, and the tree refresh
            // is skipped with them.
            try
            {
                if (System.IO.File.Exists(Strings.ConversionResultTextFile))
                {
                    // Runs the file at Strings.ConversionResultTextFile with strCommandLineParams and
                    // blocks the UI thread until it exits. The tree and default output folder are
                    // refreshed only afterwards, and nothing runs if the file is missing.
                    System.Diagnostics.Process oprocess = System.Diagnostics.Process.Start(Strings.ConversionResultTextFile, strCommandLineParams);
                    oprocess.WaitForExit();
                    ReloadSourceTree();
                    SetDefaultOutputFolder();
                }
            }
            catch
            {
            }
        }

        private void OpenHomepage(object sender, System.EventArgs e)
        {           
			// These three link handlers have no try block, so a failure to start the link
			// propagates out of the click handler.
			System.Diagnostics.Process oprocess = System.Diagnostics.Process.Start(new ProcessStartInfo(Strings.SoftwarePromotionsLink));			
        }

        private void OpenSupportPage(object sender, System.EventArgs e)
        {           
			System.Diagnostics.Process oprocess = System.Diagnostics.Process.Start(new ProcessStartInfo(Strings.SupportLink));			
        }

        private void OpenContactPage(object sender, System.EventArgs e)
        {           
			System.Diagnostics.Process oprocess = System.Diagnostics.Process.Start(new ProcessStartInfo(Strings.ContactLink));			
        }

        /// <summary>
        /// Any dialog result other than Cancel sets isDefaultSource, which makes FillTree build the
        /// tree from the picked files instead of scanning a folder.
        /// </summary>
        private void BrowseForPdfFiles(object sender, System.EventArgs e)
        {
            try
            {
                System.Windows.Forms.DialogResult oResult = openFileDialogInput.ShowDialog();

                if (oResult != DialogResult.Cancel)
                {
                    isDefaultSource = true;

                    String[] arrFileNames = openFileDialogInput.FileNames;
                    int nlength = arrFileNames.Length;

                    if (nlength > 0)
                    {
                        // The folder of the first picked file is shown as the input path, so
                        // "C:\Mail\a.mbox" shows "C:\Mail".
                        int nIndex = arrFileNames[0].ToString().LastIndexOf(Path.DirectorySeparatorChar);
                        if (nIndex != -1)
                        {
                            String strFilePath = arrFileNames[0].Substring(0, nIndex);

                            textBoxInputFile.Text = strFilePath;
                        }
                    }
                }
            }
            catch
            {
                // A failure while browsing hides the loading panel.
                groupBoxLoading.Visible = false;
            }
        }
        
		/// <summary>
		/// Runs on the UI thread through the AddTreeNodeCallback delegate. Callers on the worker read temporaryTreeNode
		/// right after Invoke returns, and because Invoke waits for this method, that field holds
		/// the node just added.
		/// </summary>
		public void AddTreeNode(TreeNode parentNode, String strSource, int iImage, int iSelectedImage)
        {
            // The loading label reports each added name as it comes in, which shows the progress
            // of a long scan.
            labelLoading.Text = strSource + " " + Strings.Added;
            if (treeViewFiles.Nodes.Count == 0)
            {
				// The first node ever added goes at the tree root and parentNode is ignored. Every
				// later node goes under parentNode, which must then be non-null.
				temporaryTreeNode = treeViewFiles.Nodes.Add(strSource, strSource, iImage, iSelectedImage);  
                treeViewFiles.SelectedNode = treeViewFiles.Nodes[0];
                treeViewFiles.Focus();
            }            
            else
            {
				temporaryTreeNode = parentNode.Nodes.Add(strSource, strSource, iImage, iSelectedImage);  
            }
            // Expanding after every addition keeps the whole tree open as it grows.
            treeViewFiles.ExpandAll();
        }
        
		/// <summary>
		/// Lists matching files in this folder first and then subfolders, adding nodes under
		/// oParentNode. File nodes use image 23 and carry the full path in Tag. Folder nodes use
		/// image 2, carry the path plus a trailing separator, and are then scanned recursively. Any
		/// error outside the per-subfolder try ends this level silently.
		/// </summary>
		private void PopulateTreeFromFolder(string StrDirectory, TreeNode oParentNode)
        {
            try
            {
                string strdir = string.Empty;
                // Only the current folder is listed here, and deeper levels are reached through
                // the recursion below.
                string[] strFiles = System.IO.Directory.GetFiles(StrDirectory, Strings.PdfExtPattern, System.IO.SearchOption.TopDirectoryOnly);
                for (int i = 0; i < strFiles.Length; i++)
                {
                    // loadCancelled is checked before each item, so a stop request ends the loops
                    // at every level of the recursion.
                    if (loadCancelled == true)
                        break;

                    strdir = strFiles[i];
             
                    // Names returned for the pattern are checked again on their lowercased ending,
                    // so only files ending with PdfFileType get nodes.
                    if (strdir.ToLower().EndsWith(Strings.PdfFileType))
                    {
                        string strPdfFileName = string.Empty;
                        int nLastIndex = strdir.ToString().LastIndexOf(Path.DirectorySeparatorChar);
                        if (nLastIndex != -1)
                        {
                            strPdfFileName = strdir.ToString().Substring(nLastIndex + 1);
                        }
                        
                        string strFolder = strPdfFileName;                        
						// Invoke blocks until AddTreeNode has run on the UI thread, so
						// temporaryTreeNode read on the next line is this file's node.
						treeViewFiles.Invoke(new AddTreeNodeCallback(AddTreeNode),new object[]{oParentNode,strFolder,23,23});
						TreeNode oFileNode = temporaryTreeNode;
						oFileNode.Tag = strdir;
                    }
                }

                strdir = string.Empty;
                string[] fDirectory = System.IO.Directory.GetDirectories(StrDirectory, Strings.DirectoryPattern, System.IO.SearchOption.TopDirectoryOnly);
                for (int i = 0; i < fDirectory.Length; i++)
                {
                    if (loadCancelled == true)
                        break;

                    strdir = fDirectory[i];

                    string strDirectory = string.Empty;
                    int nIndex = strdir.ToString().LastIndexOf(Path.DirectorySeparatorChar);
                    if (nIndex != -1)
                    {
                        strDirectory = strdir.ToString().Substring(nIndex + 1);
                    }                    

                    try
                    {
                        // A subfolder gets a node only if some file at any depth below it ends
                        // with PdfFileType. An error while listing it, such as a folder that
                        // cannot be read, skips just that subfolder.
                        string[] strfiles = System.IO.Directory.GetFiles(strdir, Strings.PdfExtPattern, System.IO.SearchOption.AllDirectories);
                        if (strfiles.Length > 0)
                        {
                            bool bValue = false;
                            // The scan stops at the first qualifying file, since a single one is
                            // enough to show the folder.
                            for (int j = 0; j < strfiles.Length; j++)
                            {
                                if (loadCancelled == true)
                                    break;

                                string strfile = strfiles[j];
                                if (strfile.ToLower().EndsWith(Strings.PdfFileType))
                                {
                                    bValue = true;
                                    break;
                                }
                                
                            }
                            if (bValue == true)
                            {
								treeViewFiles.Invoke(new AddTreeNodeCallback(AddTreeNode),new object[]{oParentNode,strDirectory,2,2});
								TreeNode oFolderNode = temporaryTreeNode;
								// The trailing separator makes a folder's Tag end in the separator
								// while a file's Tag does not.
								oFolderNode.Tag = strdir + Path.DirectorySeparatorChar;
                                PopulateTreeFromFolder(strdir, oFolderNode);
                            }
                        }                        
                    }
                    catch
                    {
                    }
                    
                }              

            }
            catch
            {
            }			
		}     

		/// <summary>
		/// Builds the tree on the worker thread in one of two ways. A folder scan puts the machine
		/// name at the root, then a source-folder node, then the recursive scan of
		/// textBoxInputFile.Text. The picked-files path puts the machine name, then the first
		/// file's folder, then one node per picked file. Both paths end in FinishTreeLoad.
		/// </summary>
		public void FillTree()
        {
            try
            {
                System.Windows.Forms.TreeNode oParentNode;
                string strDirectory;
                if (!isDefaultSource)
                {
					// AddTreeNode ignores the null parent only while the tree is empty, so the tree must
					// have no nodes when FillTree starts.
					treeViewFiles.Invoke(new AddTreeNodeCallback(AddTreeNode),new object[]{oParentNode = null, System.Environment.MachineName,0,0});
					oParentNode = temporaryTreeNode;
					strDirectory = string.Empty;                    
                    strDirectory = strSourceDirectory;
					treeViewFiles.Invoke(new AddTreeNodeCallback(AddTreeNode),new object[]{oParentNode,strDirectory,2,2});
					oParentNode = temporaryTreeNode;
					// The folder node's Tag is strSourceDirectory, while the scan itself reads the
					// path in the text box.
					oParentNode.Tag = strSourceDirectory;
                    PopulateTreeFromFolder(textBoxInputFile.Text, oParentNode);
                    FinishTreeLoad();
                }
                else
                {
                    strDirectory = string.Empty;
                    String[] arrFileNames = openFileDialogInput.FileNames;
                    int nlength = arrFileNames.Length;
                    if (nlength > 0)
                    {
                        String strFilePath = string.Empty;
                        int nIndex = arrFileNames[0].ToString().LastIndexOf(Path.DirectorySeparatorChar);
                        if (nIndex != -1)
                        {
                            strFilePath = arrFileNames[0].Substring(0, nIndex + 1);
                            // The first file's folder, without a trailing separator, becomes
                            // strSourceDirectory for the later folder mirroring.
                            strSourceDirectory = arrFileNames[0].Substring(0, nIndex);

							treeViewFiles.Invoke(new AddTreeNodeCallback(AddTreeNode),new object[]{oParentNode = null, System.Environment.MachineName,0,0});
							oParentNode = temporaryTreeNode;
							treeViewFiles.Invoke(new AddTreeNodeCallback(AddTreeNode),new object[]{oParentNode,strSourceDirectory,2,2});
							oParentNode = temporaryTreeNode;
							oParentNode.Tag = strSourceDirectory;

							// Every picked file is placed under the single folder node derived
							// from the first file.
							for (int i = 0; i < nlength; i++)
							{
								strDirectory = arrFileNames[i];

								String strFolder = string.Empty;
								int nIndex1 = strDirectory.ToString().LastIndexOf(Path.DirectorySeparatorChar);
								if (nIndex1 != -1)
								{
									strFolder = strDirectory.ToString().Substring(nIndex1 + 1);
								}
                                // Names longer than five characters lose their last five when
                                // those equal Strings.DotMbox, so a ten-character name ending in
                                // that suffix keeps its first five characters.
                                if (strFolder.Length > 5)
                                {
                                    string strMboxExtn = strFolder.Substring(strFolder.Length - 5, 5);
                                    if (strMboxExtn == Strings.DotMbox)
                                        strFolder = strFolder.Remove(strFolder.Length - 5);
                                }

								string strNodeName = strFolder;
								treeViewFiles.Invoke(new AddTreeNodeCallback(AddTreeNode),new object[]{oParentNode,strNodeName,23,23});
								TreeNode oFileNode = temporaryTreeNode;
								oFileNode.Tag = strDirectory;
							}
						}

						openFileDialogInput.FileName = arrFileNames[0];
						// When the tree has nodes, FinishTreeLoad sets selectedPath again from the
						// tree's first node.
						selectedPath = openFileDialogInput.FileName;                        
						FinishTreeLoad();
                    }
                }
                
            }
            catch (System.Exception)
            {
            }
        }
        
		/// <summary>
		/// Called from the worker at the end of FillTree. On that thread it re-invokes itself on
		/// the UI thread and waits. On the UI thread it hides the loading controls, sorts the
		/// nodes, and selects and focuses the root.
		/// </summary>
		private void FinishTreeLoad()
        {
		    try
            {
                if (treeViewFiles.InvokeRequired)
                {
                    TreeRefreshCallback treeRefresh = new TreeRefreshCallback(FinishTreeLoad);
                    this.Invoke(treeRefresh, new object[] { });
                }
                else
                {   
					buttonCancelLoading.Visible = false;
					// Clearing loadCancelled here lets the next scan start unstopped.
					loadCancelled = false;
					groupBoxLoading.Visible = false;
					// Sort orders the nodes at each level by their text, so files and folders end
					// up interleaved alphabetically rather than in scan order.
					treeViewFiles.Sort();                    
                    if (treeViewFiles.Nodes.Count > 0)
                    {
						// FullPath of the root is just its text, which is the machine name in both
						// FillTree branches.
						selectedPath = treeViewFiles.Nodes[0].FullPath;
                        treeViewFiles.ExpandAll();
						treeViewFiles.SelectedNode = treeViewFiles.Nodes[0];
                        treeViewFiles.Focus();
                    }
                    else
                    {
						// With an empty tree, such as after a failed scan, selectedPath falls back
						// to the source folder.
						selectedPath = strSourceDirectory;
						treeViewFiles.ExpandAll();
						treeViewFiles.Focus();
                    }
                }                 
            }
            catch
            {
            }
        }

        /// <summary>
        /// Runs FillTree on the BackgroundWorker thread, which is why every tree change goes
        /// through Invoke. Exceptions are swallowed, so the worker always completes normally.
        /// </summary>
        private void HandleFillTreeWork(object sender, System.ComponentModel.DoWorkEventArgs e)
        {
            try
            {                
                FillTree();                
            }
            catch
            {
            }
        }

        private void ConfirmStopScanning(object sender, EventArgs e)
        {
            // Yes sets loadCancelled, which the scan checks before each item. No clears it, so the
            // scan continues.
            DialogResult drResult = System.Windows.Forms.MessageBox.Show(Strings.SearchSubFolder, strApplicationTitle, System.Windows.Forms.MessageBoxButtons.YesNo, System.Windows.Forms.MessageBoxIcon.Question);
            if (drResult == DialogResult.Yes)
                loadCancelled = true;
            else
                loadCancelled = false;
        }

		/// <summary>
		/// Adding the root node and expanding the first levels
		/// </summary>
		private void ExpandInitialNodes()
		{			
			// rootNode must have at least one child, or indexing Nodes[0].Nodes[0] throws. The
			// tree must also be empty beforehand, so that rootNode lands at index 0.
			treeViewFiles.Nodes.Add(rootNode);         
			treeViewFiles.Nodes[0].Expand();
			treeViewFiles.Nodes[0].Nodes[0].Expand();
		}

		/// <summary>
		/// Design of Message Box which pops up always
		/// </summary>
		public static class TopMostMessageBox
	    {
	        /// <summary>
	        /// Defaults to an empty title and a single OK button.
	        /// </summary>
	        public static DialogResult Show(string message)
	        {
	            return Show(message, string.Empty, MessageBoxButtons.OK);
	        }
	        public static DialogResult Show(string message, string title)
	        {
	            return Show(message, title, MessageBoxButtons.OK);
	        }
	        /// <summary>
	        /// Uses a hidden 1x1 topmost form as the owner of the message box, so the box opens
	        /// above other windows. The host form is disposed once the modal box returns, and the
	        /// user's choice is passed back.
	        /// </summary>
	        public static DialogResult Show(string message, string title, MessageBoxButtons buttons)
	        {
	            //Create a host form that is a TopMost window which will be the 
	            //parent of the MessageBox.
	            Form topmostForm = new Form();
	            //We do not want anyone to see our host form so
	            //set it to zero size, make it transparent,
	            //and not show it in the task bar.
	            topmostForm.Size = new Size(1, 1);
	            // A Manual start position makes the Location set on the next lines take effect
	            // instead of the default placement.
	            topmostForm.StartPosition = FormStartPosition.Manual;
	            System.Drawing.Rectangle rect = SystemInformation.VirtualScreen;
	            topmostForm.Location = new Point(rect.Bottom + 10, rect.Right + 10);
	            topmostForm.Show();
	            //Make this form the active form and make it TopMost
	            topmostForm.Focus();
	            topmostForm.BringToFront();
	            topmostForm.TopMost = true;

	            // Passing the host form as owner is what ties the modal box to the topmost window.
	            DialogResult result = MessageBox.Show(topmostForm, message, title, buttons);

	            topmostForm.Dispose(); //clean up resources

	            return result;
	        }
	    }
	}
}
