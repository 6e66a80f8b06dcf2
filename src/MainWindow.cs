/*
 * Drives a four-step Windows Forms wizard: an intro page, an input-file page, a checked tree built
 * from that input by a background worker, and a results page that starts a processing thread. The
 * CurrentTab field holds the step. buttonNext_Click checks each move, advances the step and calls
 * SetCurrentTab, which switches control visibility and moves itself onto the UI thread when called
 * from another thread. Moving into step 4 copies the checked tree nodes into srcPdfFiles, which
 * step 4 checks before it starts a run. After a run starts, the text of buttonNext also serves as
 * state, switching a later press from "start" to "confirm start again". On load, checkRegistry
 * reads values under a current-user registry key to set the registration flags, the message
 * caption and the window title.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Diagnostics;
using System.Windows.Forms;
using System.Threading;
using System.Net.NetworkInformation;
using System.IO;
using Microsoft.Win32;
using iTextSharp.text;
using iTextSharp.text.pdf;
 
namespace EMLConverterWizard
{
    public partial class MainWindow : System.Windows.Forms.Form
    {
        #region isUnregistered

        /// <summary>
        /// Set together with isPro by checkRegistry: both start true and both become false only
        /// when the registration value is found and non-empty.
        /// </summary>
        private bool isUnregistered;

        #endregion

        #region temporaryTreeNode

        private TreeNode temporaryTreeNode;

        #endregion

        #region strTempFilePathXML

        private String strTempFilePathXML;

        #endregion

        #region strTempFilePath

        private String strTempFilePath;

        #endregion

        #region strDirectoryPath

        private String strDirectoryPath;

        #endregion

        #region ListSelectedPath

        /// <summary>
        /// The checked file paths taken when moving into step 4; it is the same list whose items
        /// are copied into srcPdfFiles.
        /// </summary>
        public List<string> ListSelectedPath;

        #endregion

        #region strSourceDirectory

        /// <summary>
        /// The input text box value taken when moving into step 4, then copied to SourcePath when a
        /// run starts.
        /// </summary>
        public String strSourceDirectory;

        #endregion

        #region userCanceled

        /// <summary>
        /// Set true when the user answers Yes to the "start again" question while a run is active,
        /// and false on No.
        /// </summary>
        private bool userCanceled;

        #endregion

        #region processingThread

        /// <summary>
        /// The run started from step 4; while it is alive, the "start again" question pauses it and
        /// then resumes it.
        /// </summary>
        private Thread processingThread;

        #endregion

        #region xmlpath

        private String xmlpath;

        #endregion

        #region loadingThread

        private System.Threading.Thread loadingThread;

        #endregion

        #region rootNode

        /// <summary>
        /// Built by DisplayFileDetails with the machine name as its text; null until that method
        /// first runs.
        /// </summary>
        private System.Windows.Forms.TreeNode rootNode;

        #endregion

        #region isPro

        private bool isPro;

        #endregion

        #region tabControlWizard

        private System.Windows.Forms.TabControl tabControlWizard;

        #endregion

        #region tabPageSteps

        private System.Windows.Forms.TabPage tabPageSteps;

        #endregion

        #region buttonBack

        private System.Windows.Forms.Button buttonBack;

        #endregion

        #region imageListTree

        private System.Windows.Forms.ImageList imageListTree;

        #endregion

        #region imageListIcons

        private System.Windows.Forms.ImageList imageListIcons;

        #endregion

        #region richTextBoxIntro

        private System.Windows.Forms.RichTextBox richTextBoxIntro;

        #endregion

        #region buttonHelp

        private System.Windows.Forms.Button buttonHelp;

        #endregion

        #region panelHeader

        private System.Windows.Forms.Panel panelHeader;

        #endregion

        #region labelHeader

        private System.Windows.Forms.Label labelHeader;

        #endregion

        #region panelBottom

        private System.Windows.Forms.Panel panelBottom;

        #endregion

        #region panelTitle

        private System.Windows.Forms.Panel panelTitle;

        #endregion

        #region labelTitle

        private System.Windows.Forms.Label labelTitle;

        #endregion

        #region panelDescription

        private System.Windows.Forms.Panel panelDescription;

        #endregion

        #region labelDescription

        private System.Windows.Forms.Label labelDescription;

        #endregion

        #region panelSteps

        private System.Windows.Forms.Panel panelSteps;

        #endregion

        #region labelSteps

        private System.Windows.Forms.Label labelSteps;

        #endregion

        #region buttonNext

        private System.Windows.Forms.Button buttonNext;

        #endregion

        #region labelSubtitle

        private System.Windows.Forms.Label labelSubtitle;

        #endregion

        #region panelButtons

        private System.Windows.Forms.Panel panelButtons;

        #endregion

        #region menuItemExpandAll

        private System.Windows.Forms.ToolStripMenuItem menuItemExpandAll;

        #endregion

        #region toolStripSeparator1

        private System.Windows.Forms.ToolStripSeparator toolStripSeparator1;

        #endregion

        #region menuItemCollapseAll

        private System.Windows.Forms.ToolStripMenuItem menuItemCollapseAll;

        #endregion

        #region toolStripSeparator2

        private System.Windows.Forms.ToolStripSeparator toolStripSeparator2;

        #endregion

        #region menuItemCheckAll

        private System.Windows.Forms.ToolStripMenuItem menuItemCheckAll;

        #endregion

        #region menuItemUncheckAll

        private System.Windows.Forms.ToolStripMenuItem menuItemUncheckAll;

        #endregion

        #region toolStripSeparator3

        private System.Windows.Forms.ToolStripSeparator toolStripSeparator3;

        #endregion

        #region menuItemRename

        private System.Windows.Forms.ToolStripMenuItem menuItemRename;

        #endregion

        #region menuItemDelete

        private System.Windows.Forms.ToolStripMenuItem menuItemDelete;

        #endregion

        #region contextMenuTree

        private System.Windows.Forms.ContextMenuStrip contextMenuTree;

        #endregion

        #region tabPageAbout

        private System.Windows.Forms.TabPage tabPageAbout;

        #endregion

        #region labelAboutTitle

        private System.Windows.Forms.Label labelAboutTitle;

        #endregion

        #region linkLabelHomePage

        private System.Windows.Forms.LinkLabel linkLabelHomePage;

        #endregion

        #region labelAboutSupport

        private System.Windows.Forms.Label labelAboutSupport;

        #endregion

        #region linkLabelSupport

        private System.Windows.Forms.LinkLabel linkLabelSupport;

        #endregion

        #region labelAboutVersion

        private System.Windows.Forms.Label labelAboutVersion;

        #endregion

        #region labelAboutCopyright

        private System.Windows.Forms.Label labelAboutCopyright;

        #endregion

        #region labelAboutInfo1

        private System.Windows.Forms.Label labelAboutInfo1;

        #endregion

        #region labelAboutInfo2

        private System.Windows.Forms.Label labelAboutInfo2;

        #endregion

        #region linkLabelProduct

        private System.Windows.Forms.LinkLabel linkLabelProduct;

        #endregion

        #region folderBrowserDialog

        private System.Windows.Forms.FolderBrowserDialog folderBrowserDialog;

        #endregion

        #region saveFileDialogOutput

        private System.Windows.Forms.SaveFileDialog saveFileDialogOutput;

        #endregion

        #region openFileDialogOutput

        private System.Windows.Forms.OpenFileDialog openFileDialogOutput;

        #endregion

        #region panelResults

        private System.Windows.Forms.Panel panelResults;

        #endregion

        #region labelResults

        private System.Windows.Forms.Label labelResults;

        #endregion

        #region labelResultCaption

        private System.Windows.Forms.Label labelResultCaption;

        #endregion

        #region textBoxResult

        private System.Windows.Forms.TextBox textBoxResult;

        #endregion

        #region labelLogCaption

        private System.Windows.Forms.Label labelLogCaption;

        #endregion

        #region textBoxLog

        private System.Windows.Forms.TextBox textBoxLog;

        #endregion

        #region buttonBrowseOutput

        private System.Windows.Forms.Button buttonBrowseOutput;

        #endregion

        #region labelProgressStatus

        private System.Windows.Forms.Label labelProgressStatus;

        #endregion

        #region labelOutputCaption

        private System.Windows.Forms.Label labelOutputCaption;

        #endregion

        #region textBoxOutputFile

        private System.Windows.Forms.TextBox textBoxOutputFile;

        #endregion

        #region labelProgressCaption

        private System.Windows.Forms.Label labelProgressCaption;

        #endregion

        #region progressBarFiles

        private System.Windows.Forms.ProgressBar progressBarFiles;

        #endregion

        #region panelProgress

        private System.Windows.Forms.Panel panelProgress;

        #endregion

        #region panelInput

        private System.Windows.Forms.Panel panelInput;

        #endregion

        #region textBoxInputFile

        private System.Windows.Forms.TextBox textBoxInputFile;

        #endregion

        #region treeViewFiles

        private System.Windows.Forms.TreeView treeViewFiles;

        #endregion

        #region labelInputFile

        private System.Windows.Forms.Label labelInputFile;

        #endregion

        #region labelVersion

        private System.Windows.Forms.Label labelVersion;

        #endregion

        #region labelCopyright

        private System.Windows.Forms.Label labelCopyright;

        #endregion

        #region pictureBoxLogo

        private System.Windows.Forms.PictureBox pictureBoxLogo;

        #endregion

        #region buttonBuyNow

        private System.Windows.Forms.Button buttonBuyNow;

        #endregion

        #region buttonRegister

        private System.Windows.Forms.Button buttonRegister;

        #endregion

        #region buttonBrowseInput

        private System.Windows.Forms.Button buttonBrowseInput;

        #endregion

        #region buttonClearInput

        private System.Windows.Forms.Button buttonClearInput;

        #endregion

        #region labelInputHint

        private System.Windows.Forms.Label labelInputHint;

        #endregion

        #region groupBoxLoading

        private System.Windows.Forms.GroupBox groupBoxLoading;

        #endregion

        #region buttonCancelLoading

        private System.Windows.Forms.Button buttonCancelLoading;

        #endregion

        #region labelLoading

        private System.Windows.Forms.Label labelLoading;

        #endregion

        #region progressBarLoading

        private System.Windows.Forms.ProgressBar progressBarLoading;

        #endregion

        #region openFileDialogInput

        private System.Windows.Forms.OpenFileDialog openFileDialogInput;

        #endregion

        #region backgroundWorkerLoad

        private System.ComponentModel.BackgroundWorker backgroundWorkerLoad;

        #endregion

        #region checkBoxExpandAll

        private System.Windows.Forms.CheckBox checkBoxExpandAll;

        #endregion

        #region checkBoxOpenBookmarks

        private System.Windows.Forms.CheckBox checkBoxOpenBookmarks;

        #endregion

        #region strTempDirectory

        /// <summary>
        /// Filled by checkRegistry from a registry value, or from strMachineGuid when that value is
        /// absent or empty.
        /// </summary>
        private string strTempDirectory = string.Empty;

        #endregion

        #region totalFiles

        private int totalFiles = 0;

        #endregion

        #region processedFiles

        private int processedFiles = 0;

        #endregion

        #region strMachineGuid

        private string strMachineGuid = string.Empty;

        #endregion

        #region isProcessing

        private bool isProcessing = false;

        #endregion

        #region strOutputFile

        private string strOutputFile = string.Empty;

        #endregion

        #region strLogText

        private string strLogText = string.Empty;

        #endregion

        #region srcPdfFiles

        /// <summary>
        /// Snapshot of the checked file paths, rebuilt each time the wizard moves into step 4; its
        /// Count sets the progress bar maximum.
        /// </summary>
        public System.Collections.ArrayList srcPdfFiles = new System.Collections.ArrayList();

        #endregion

        #region blnStartedFromCommandLine

        private bool blnStartedFromCommandLine = false;

        #endregion

        #region strCommandLineParams

        private string strCommandLineParams = string.Empty;

        #endregion

        #region strCurrentFile

        private string strCurrentFile = string.Empty;

        #endregion

        #region _PageCounts

        List<int> _PageCounts = new List<int>();

        #endregion

        #region _BookmarkPageMappings

        List<int> _BookmarkPageMappings = new List<int>();

        #endregion

        #region _BookmarkNames

        List<string> _BookmarkNames = new List<string>();

        #endregion

        #region SourcePath

        private string SourcePath = string.Empty;

        #endregion

        #region DestinationPath

        private string DestinationPath = string.Empty;

        #endregion

        #region loadCancelled

        /// <summary>
        /// Raised by ReloadSourceTree to stop a load that is still running, and lowered again
        /// before the next load starts.
        /// </summary>
        private bool loadCancelled = false;

        #endregion

        #region strApplicationTitle

        private string strApplicationTitle = string.Empty;

        #endregion

        #region strRegistryPath

        /// <summary>
        /// Built by checkRegistry as a subkey path under HKEY_CURRENT_USER.
        /// </summary>
        private string strRegistryPath = string.Empty;

        #endregion

        #region strMessageCaption

        /// <summary>
        /// Used as the caption of every warning and question box shown by this form; checkRegistry
        /// sets it.
        /// </summary>
        private string strMessageCaption = string.Empty;

        #endregion

        #region CurrentTab

        /// <summary>
        /// The wizard step, from 1 to 4. The UI never goes past 4, because buttonNext_Click handles
        /// every "next" press from step 4 without incrementing.
        /// </summary>
        private int CurrentTab = 1;

        #endregion

        #region stopwatch

        private System.Diagnostics.Stopwatch stopwatch = new System.Diagnostics.Stopwatch();

        #endregion

        #region components

        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        #endregion

        #region _BookmarkNames_tobeset

        List<string> _BookmarkNames_tobeset = new List<string>();

        #endregion

        #region _BookmarkPageMappings_tobeset

        List<int> _BookmarkPageMappings_tobeset = new List<int>();

        #endregion

        #region BookmarkOpenTrue

        PdfName BookmarkOpenTrue = new PdfName("true");

        #endregion

        #region BookmarkOpenFalse

        PdfName BookmarkOpenFalse = new PdfName("false");

        #endregion

        #region chkSplitPages

        private System.Windows.Forms.CheckBox chkSplitPages;

        #endregion

        #region chkExtractParts

        private System.Windows.Forms.CheckBox chkExtractParts;

        #endregion

        #region txtWatermark

        private System.Windows.Forms.TextBox txtWatermark;

        #endregion

        #region buttonBrowseFolder

        private System.Windows.Forms.Button buttonBrowseFolder;

        #endregion

        #region buttonRefresh

        private System.Windows.Forms.Button buttonRefresh;

        #endregion

        #region linkLabelDonate

        private System.Windows.Forms.LinkLabel linkLabelDonate;

        #endregion

        #region isDefaultSource

        private bool isDefaultSource;

        #endregion

        #region messagePrefix

        private string messagePrefix = string.Empty;

        #endregion

        #region selectedPath

        private string selectedPath = string.Empty;

        #endregion

        #region outputFolderName

        private string outputFolderName = string.Empty;

        #endregion

        #region writtenPartFiles

        List<string> writtenPartFiles = new List<string>();

        #endregion

        #region attachmentParts

        List<string> attachmentParts = new List<string>();

        #endregion

        #region pagesInParts

        List<int> pagesInParts = new List<int>();

        #endregion

        #region folderIds

        List<int> folderIds = new List<int>();

        #endregion

        #region folderPaths

        List<string> folderPaths = new List<string>();

        #endregion

        #region collectionFoldersName

        PdfName collectionFoldersName = new PdfName("Folders");

        #endregion

        #region firstChildName

        PdfName firstChildName = new PdfName("Child");

        #endregion

        #region BookmarkKeyTitle

        const string BookmarkKeyTitle = "Title";

        #endregion

        #region BookmarkKeyKids

        const string BookmarkKeyKids = "Kids";

        #endregion

        #region BookmarkKeyStartPage

        const string BookmarkKeyStartPage = "Page";

        #endregion

        /// <summary>
        /// Builds the designer controls first, because SetCurrentTab reads them to lay out the
        /// first step.
        /// </summary>
        public MainWindow()
        {
            //
            // Required for Windows Form Designer support
            //
            InitializeComponent();

            // Empties the intro box before step 1 shows it.
            richTextBoxIntro.Rtf = "";
            // With the field still at 1, this shows only the intro page and hides the Back button.
            SetCurrentTab(CurrentTab);
        }

        /// <summary>
        /// This method reads the value of productKey/registrationKey/trialKey from Registry
        /// </summary>
        private bool checkRegistry()
        {

            // Both flags start true, so a missing key, a missing or empty value, or an exception
            // leaves the unregistered state in place.
            isPro = true;
            isUnregistered = true;
           
            // The last part of the subkey name is stored as a string whose bytes are passed
            // through GetBytes with the value 10 and then read back as UTF-8 text.
            string sEncodedText = "1gq";
            byte[] szText = System.Text.Encoding.UTF8.GetBytes(sEncodedText);
            byte[] szSecretKey = GetBytes(szText, 10);
            strRegistryPath = System.Text.Encoding.UTF8.GetString(szSecretKey);
            // The decoded part is appended under the product's key in the current user's hive.
            strRegistryPath = "SOFTWARE\\EMLConverterWizard\\" + strRegistryPath;

            try
            {
                // OpenSubKey opens the key read-only and returns null when it does not exist; the
                // null case skips every read below.
                RegistryKey objRegistryKeyValue = Registry.CurrentUser.OpenSubKey(strRegistryPath);
                if (objRegistryKeyValue != null)
                {
                    Object objValue;

                    // Get the machine guid
                    try
                    {
                        // Each value is read in its own try block, so a failure on one read does
                        // not skip the others.
                        objValue = objRegistryKeyValue.GetValue("6>66294@6387654C9?689585286:8");
                        if (objValue != null && objValue.ToString() != "")
                        {
                            strMachineGuid = objValue.ToString();
                        }
                    }

                    catch
                    { }



                    // Get the temp directory for XMLs
                    try
                    {
                        // When the named folder does not exist it is created; if creation throws,
                        // the error is swallowed and strTempDirectory still holds the path.
                        objValue = objRegistryKeyValue.GetValue("7>6=>87648724>6>!3:88=");
                        if (objValue != null && objValue.ToString() != "")
                        {
                            strTempDirectory = objValue.ToString();
                            if (!System.IO.Directory.Exists(strTempDirectory))
                            {
                                System.IO.DirectoryInfo objTemp = System.IO.Directory.CreateDirectory(strTempDirectory);
                            }
                        }
                    }
                    catch
                    { }

                    // If null use temp directory of product
                    try
                    {
                        // Falls back to the machine GUID value, which is itself empty when that
                        // registry value was absent.
                        if (strTempDirectory.Length == 0)
                        {
                            strTempDirectory = strMachineGuid;
                        }
                    }
                    catch
                    { }

                    // This read is outside any inner try, so an exception here goes to the outer
                    // catch and leaves both flags true.
                    objValue = objRegistryKeyValue.GetValue("8>668728:9798>!76536A");
                    if (objValue != null && objValue.ToString() != "")
                    {
                        isPro = false;
                        isUnregistered = false;                       
                    }

                }


            }
            catch (Exception)
            {
            }

            // Both branches set the same caption and title; the only difference is that a
            // registered copy hides the buy and register buttons.
            if (isPro == true)
            {
                strMessageCaption = "http://www.ixdeto.example/pdf-mark-wizard";
                strApplicationTitle = "PDF Blender's Edit Bookmarks in a PDF Wizard";
            }
            else
            {
                strMessageCaption = "http://www.ixdeto.example/pdf-mark-wizard";
                strApplicationTitle = "PDF Blender's Edit Bookmarks in a PDF Wizard";
                buttonBuyNow.Visible = false;
                buttonRegister.Visible = false;
            }
            // The window title is set here, on load, rather than in the constructor.
            this.Text = strApplicationTitle;

            // The result is always true, and MainWindow_Load does not use it.
            return true;


        }

        /// <summary>
        /// XORs every byte of szData with iValue into a new array of the same length; for example a
        /// byte 65 with iValue 10 gives 75. Applying it again with the same value restores the
        /// input. Convert.ToByte throws OverflowException when a result falls outside 0 to 255,
        /// which can happen only when iValue is negative or above 255.
        /// </summary>
        public byte[] GetBytes(byte[] szData, int iValue)
        {
            byte[] szResult = new byte[szData.Length];
            for (int iIndex = 0; iIndex < szData.Length; iIndex++)
            {
                szResult[iIndex] = System.Convert.ToByte(szData[iIndex] ^ iValue);
            }
            return szResult;
        }

        /// <summary>
        /// The parameter hides the field of the same name, so the step it shows is whatever the
        /// caller passes. Any exception raised while switching controls is swallowed.
        /// </summary>
        private void SetCurrentTab(int CurrentTab)
        {
            try
            {
                // When called from a worker thread, the same call is re-run on the UI thread
                // through Invoke, which blocks until it finishes.
                if (tabControlWizard.InvokeRequired)
                {
                    MethodInvoker inv1 = delegate { SetCurrentTab(CurrentTab); };
                    this.Invoke(inv1);
                }
                else
                {
                    switch (CurrentTab)
                    {
                        case 1:
                            tabControlWizard.TabPages[0].Text = "Step 1 of 4: Select Input File";
                            richTextBoxIntro.Visible = true;
                            buttonBack.Visible = false;
                            labelInputFile.Visible = false;
                            textBoxInputFile.Visible = false;
                            buttonBrowseInput.Visible = false;
                            buttonClearInput.Visible = false;
                            labelInputHint.Visible = false;
                            panelInput.Visible = false;
                            treeViewFiles.Visible = false;
                            panelResults.Visible = false;
                            groupBoxLoading.Visible = false;
                            buttonCancelLoading.Visible = false;
                            break;
                        case 2:
                            tabControlWizard.TabPages[0].Text = "Step 2 of 4: Output Settings";
                            buttonBack.Visible = true;
                            panelInput.Visible = true;
                            textBoxInputFile.Visible = true;
                            buttonBrowseInput.Visible = true;
                            buttonClearInput.Visible = true;
                            labelInputHint.Visible = true;
                            labelInputFile.Visible = true;
                            richTextBoxIntro.Visible = false;
                            treeViewFiles.Visible = false;
                            panelResults.Visible = false;
                            groupBoxLoading.Visible = false;
                            buttonCancelLoading.Visible = false;
                            break;
                        case 3:
                            tabControlWizard.TabPages[0].Text = "Step 3 of 4: Edit Bookmarks";
                            treeViewFiles.Visible = true;
                            buttonBack.Visible = true;
                            panelInput.Visible = true;
                            textBoxInputFile.Visible = false;
                            buttonBrowseInput.Visible = false;
                            buttonClearInput.Visible = false;
                            labelInputHint.Visible = false;
                            richTextBoxIntro.Visible = false;
                            labelInputFile.Visible = false;
                            panelResults.Visible = false;
                            // From step 3 onward the Next button is relabelled. It keeps this
                            // text in step 4 until a run starts, which relabels it "&Start Again".
                            buttonNext.Text = "&Write Mark";
                            break;
                        case 4:
                            // Step 4 changes only the results panel and the tree, so the input
                            // panel and Back button keep the state that step 3 left them in.
                            tabControlWizard.TabPages[0].Text = "Results";
                            panelResults.Visible = true;
                            treeViewFiles.Visible = false;
                            // Step 4 also runs SetDefaultOutputFolder each time it is shown.
                            SetDefaultOutputFolder();
                            break;
                        // Any other value leaves every control as it was.
                        default:
                            break;
                    }
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Decides from CurrentTab + 1 which move is being tried: to step 3 the input box must be
        /// non-empty, to step 4 at least one checked file is needed, and from step 4 the press
        /// starts or confirms a run instead of advancing.
        /// </summary>
        private void buttonNext_Click(object sender, EventArgs e)
        {
            // Example: at step 2 with an empty input box, the warning is shown and CurrentTab
            // stays 2.
            if (CurrentTab + 1 == 3 && textBoxInputFile.Text.Length == 0)
            {
                // The page title is reset to the step 2 text, so the page still reads as step 2
                // after the warning.
                tabControlWizard.SelectedTab.Text = "Step 2 of 4: Output Settings";
                String s = "Please select destination file.";
                MessageBoxButtons buttons = MessageBoxButtons.OK;
                MessageBox.Show(s, strMessageCaption, buttons, MessageBoxIcon.Warning);
                return;
            }
            else if (CurrentTab + 1 == 4)
            {
                // Entering step 4 snapshots the checked tree nodes into srcPdfFiles and
                // ListSelectedPath. Processing later reads srcPdfFiles, so the snapshot must be
                // taken before the step changes.
                List<string> paths = new List<string>();
                try
                {
                    // getAllCheckedNodes walks the whole tree, so checked files below unchecked
                    // folders are included.
                    paths = getAllCheckedNodes(treeViewFiles.Nodes);

                    if (paths.Count == 0)
                    {
                        string message = "Please select at least one file to proceed.";
                        MessageBoxButtons buttonss = MessageBoxButtons.OK;
                        MessageBox.Show(message, strMessageCaption, buttonss, MessageBoxIcon.Warning);
                        return;
                    }

                }
                catch { }
                // Cleared before refilling, so going back and returning to step 4 does not keep
                // paths from an earlier selection.
                srcPdfFiles.Clear();
                strSourceDirectory = textBoxInputFile.Text;
                ListSelectedPath = paths;

                for (int i = 0; i < paths.Count; i++)
                {
                    srcPdfFiles.Add(paths[i]);
                }
            }
            else if (CurrentTab + 1 >= 5)
            {
                try
                {
                    // After a run starts the button reads "&Start Again", so any later press from
                    // step 4 takes this branch.
                    if (buttonNext.Text == "&Start Again")
                    {
                        // The run is paused while the question is open and resumed whichever
                        // answer is given. A Yes only sets userCanceled; this handler itself does
                        // not stop the thread or change the step.
                        if (processingThread != null && processingThread.IsAlive) processingThread.Suspend();
                        string s = "Are you sure you want to start again?";
                        MessageBoxButtons buttons = MessageBoxButtons.YesNo;
                        DialogResult confirmationResult = MessageBox.Show(s, strMessageCaption, buttons, MessageBoxIcon.Question);
                        if (confirmationResult == DialogResult.Yes) userCanceled = true;
                        else userCanceled = false;
                        if (processingThread != null && processingThread.IsAlive) processingThread.Resume();
                        return;
                    }
                    else
                    {
                        // The input captured when step 4 was entered becomes the source for this
                        // run.
                        SourcePath = strSourceDirectory;

                        // The maximum is sized to the number of selected files before the empty
                        // check, so an empty selection leaves it at 0.
                        progressBarFiles.Maximum = srcPdfFiles.Count;

                        if (srcPdfFiles.Count == 0)
                        {
                            string s = "Please select at least one document to proceed.";
                            MessageBoxButtons buttons = MessageBoxButtons.OK;
                            MessageBox.Show(s, strMessageCaption, buttons, MessageBoxIcon.Warning);
                            return;
                        }
                        // The output path is checked only for being non-blank after trimming; no
                        // other test is made here.
                        if (textBoxOutputFile.Text.Trim() != string.Empty)
                        {
                            processingThread = new Thread(new ThreadStart(CreateFolderStructure));
                            if (processingThread != null)
                            {
                                // The button is relabelled before the thread starts, so a quick
                                // second press already gets the confirmation branch and cannot
                                // start a second run.
                                buttonNext.Text = "&Start Again";
                                buttonBrowseOutput.Enabled = false;
                            }
                            processingThread.Start();
                        }
                        else
                        {
                            string s = "Please specify an HTML file to be appended.";
                            MessageBoxButtons buttons = MessageBoxButtons.OK;
                            MessageBox.Show(s, strMessageCaption, buttons, MessageBoxIcon.Warning);
                            return;
                        }

                    }
                }
                catch (Exception ex)
                {
                    // Any exception is shown as its full text, and the return keeps the wizard at
                    // step 4.
                    MessageBox.Show(ex.ToString());
                }
                return;
            }
            // Reached only for moves into steps 2, 3 and 4 that passed their checks.
            CurrentTab++;
            this.SetCurrentTab(CurrentTab);
            // Entering step 3 reloads the bookmark tree.
            if (CurrentTab == 3)
            {
                ReloadSourceTree();
            }
        }

        /// <summary>
        /// A load still running, as after going back during one, is stopped and waited for. The
        /// old nodes are then cleared and the cancel flag is reset before the background load
        /// starts.
        /// </summary>
        private void ReloadSourceTree()
        {
            loadCancelled = true;
            while (backgroundWorkerLoad.IsBusy) Application.DoEvents();
            loadCancelled = false;

            // Both are null-checked because rootNode stays null until DisplayFileDetails first
            // runs.
            if (rootNode != null) rootNode.Nodes.Clear();
            if (treeViewFiles != null) treeViewFiles.Nodes.Clear();
            // The loading box and its cancel button are shown before the worker starts, and
            // SetCurrentTab hides them again whenever it shows step 1 or 2.
            groupBoxLoading.Visible = true;
            buttonCancelLoading.Visible = true;
            // RunWorkerAsync throws if the worker is still busy, which the wait loop above rules
            // out.
            backgroundWorkerLoad.RunWorkerAsync();
        }

        /// <summary>
        /// Goes back one step only after a Yes. Back is hidden on step 1, so the step does not drop
        /// below 1 through this button. Returning to step 3 shows the existing tree without a
        /// reload, because only buttonNext_Click calls ReloadSourceTree.
        /// </summary>
        private void buttonBack_Click(object sender, EventArgs e)
        {
            String s = "Are you sure you want to cancel?";
            MessageBoxButtons buttons = MessageBoxButtons.YesNo;
            DialogResult confirmationResult = MessageBox.Show(s, strMessageCaption, buttons, MessageBoxIcon.Question);
            if (confirmationResult == DialogResult.Yes)
            {
                CurrentTab--;
                this.SetCurrentTab(CurrentTab);
            }
        }

        /// <summary>
        /// Opens the product page through the shell, so the default handler for web links opens it.
        /// </summary>
        private void linkLabelProduct_LinkClicked(object sender, EventArgs e)
        {
            System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo("http://www.ixdeto.example/convert-eml-to-pdf"));
        }

        /// <summary>
        /// Builds a new root named after the machine, then adds a child whose text and Tag are the
        /// input path. getAllCheckedNodes later reads that Tag as a file path.
        /// </summary>
        private void DisplayFileDetails()
        {
            rootNode = new TreeNode(Environment.MachineName, 0, 0);

            TreeNode treeNode = new TreeNode(textBoxInputFile.Text, 2, 2);
            treeNode.Tag = textBoxInputFile.Text;
            TreeNode fileNode = treeNode;
            fileNode.Text = textBoxInputFile.Text;
            // A placeholder child gives the file node an expand glyph before its real children
            // exist.
            TreeNode test = fileNode.Nodes.Add("Loading...");
            int index = rootNode.Nodes.Add(fileNode);
            // Invoke runs ExpandInitialNodes on the UI thread and waits for it, so this method can
            // be called from the loading worker.
            this.Invoke(new MethodInvoker(ExpandInitialNodes));
        }

        /// <summary>
        /// Depth-first, parents before children: a checked node is kept only when its Tag names an
        /// existing path that is not a directory. Children are searched whether or not their parent
        /// is checked. Example: an unchecked root holding a checked file a and a checked folder b
        /// that contains a checked file c gives [a, c]. A null Tag or a missing path throws inside
        /// the try block and the node is skipped. A path held by two nodes is returned twice.
        /// </summary>
        private List<string> getAllCheckedNodes(TreeNodeCollection nodes)
        {
            List<string> lstSelectedFiles = new List<string>();
            if (nodes != null)
            {
                foreach (TreeNode node in nodes)
                {
                    if (node.Checked)
                    {
                        try
                        {
                            string fc = node.Tag.ToString();
                            if (fc != null)
                            {
                                FileAttributes fileAttr = File.GetAttributes(fc);
                                if (!((fileAttr & FileAttributes.Directory) == FileAttributes.Directory))
                                {
                                    lstSelectedFiles.Add(fc);
                                }
                            }
                        }
                        catch
                        { }
                    }
                    lstSelectedFiles.AddRange(getAllCheckedNodes(node.Nodes));// nodes child to find the subdocument from the parent.
                }
            }

            return lstSelectedFiles;
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // Only managed teardown releases the designer components; the base class handles the
            // rest.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void MainWindow_Load(object sender, EventArgs e)
        {
            // Runs on load, after the constructor has built the controls that checkRegistry hides
            // and labels.
            checkRegistry();
        }
    }
}
