namespace EMLConverterWizard
{
    partial class MainWindow
    {
        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support.
        /// </summary>
        private void InitializeComponent()
        {
            this.tabControlWizard = new System.Windows.Forms.TabControl();
            this.tabPageSteps = new System.Windows.Forms.TabPage();
            this.richTextBoxIntro = new System.Windows.Forms.RichTextBox();
            this.panelInput = new System.Windows.Forms.Panel();
            this.labelInputFile = new System.Windows.Forms.Label();
            this.textBoxInputFile = new System.Windows.Forms.TextBox();
            this.buttonBrowseInput = new System.Windows.Forms.Button();
            this.buttonBrowseFolder = new System.Windows.Forms.Button();
            this.buttonClearInput = new System.Windows.Forms.Button();
            this.labelInputHint = new System.Windows.Forms.Label();
            this.chkSplitPages = new System.Windows.Forms.CheckBox();
            this.chkExtractParts = new System.Windows.Forms.CheckBox();
            this.buttonRefresh = new System.Windows.Forms.Button();
            this.treeViewFiles = new System.Windows.Forms.TreeView();
            this.groupBoxLoading = new System.Windows.Forms.GroupBox();
            this.labelLoading = new System.Windows.Forms.Label();
            this.buttonCancelLoading = new System.Windows.Forms.Button();
            this.panelResults = new System.Windows.Forms.Panel();
            this.labelOutputCaption = new System.Windows.Forms.Label();
            this.textBoxOutputFile = new System.Windows.Forms.TextBox();
            this.buttonBrowseOutput = new System.Windows.Forms.Button();
            this.labelResultCaption = new System.Windows.Forms.Label();
            this.txtWatermark = new System.Windows.Forms.TextBox();
            this.panelProgress = new System.Windows.Forms.Panel();
            this.progressBarFiles = new System.Windows.Forms.ProgressBar();
            this.labelProgressStatus = new System.Windows.Forms.Label();
            this.tabPageAbout = new System.Windows.Forms.TabPage();
            this.labelAboutTitle = new System.Windows.Forms.Label();
            this.linkLabelHomePage = new System.Windows.Forms.LinkLabel();
            this.labelAboutSupport = new System.Windows.Forms.Label();
            this.linkLabelSupport = new System.Windows.Forms.LinkLabel();
            this.linkLabelProduct = new System.Windows.Forms.LinkLabel();
            this.linkLabelDonate = new System.Windows.Forms.LinkLabel();
            this.panelButtons = new System.Windows.Forms.Panel();
            this.buttonHelp = new System.Windows.Forms.Button();
            this.buttonBuyNow = new System.Windows.Forms.Button();
            this.buttonRegister = new System.Windows.Forms.Button();
            this.buttonBack = new System.Windows.Forms.Button();
            this.buttonNext = new System.Windows.Forms.Button();
            this.openFileDialogInput = new System.Windows.Forms.OpenFileDialog();
            this.folderBrowserDialog = new System.Windows.Forms.FolderBrowserDialog();
            this.backgroundWorkerLoad = new System.ComponentModel.BackgroundWorker();
            this.tabControlWizard.SuspendLayout();
            this.tabPageSteps.SuspendLayout();
            this.panelInput.SuspendLayout();
            this.groupBoxLoading.SuspendLayout();
            this.panelResults.SuspendLayout();
            this.panelProgress.SuspendLayout();
            this.tabPageAbout.SuspendLayout();
            this.panelButtons.SuspendLayout();
            this.SuspendLayout();
            //
            // tabControlWizard
            //
            this.tabControlWizard.Controls.Add(this.tabPageSteps);
            this.tabControlWizard.Controls.Add(this.tabPageAbout);
            this.tabControlWizard.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tabControlWizard.Name = "tabControlWizard";
            //
            // tabPageSteps
            //
            this.tabPageSteps.Controls.Add(this.groupBoxLoading);
            this.tabPageSteps.Controls.Add(this.treeViewFiles);
            this.tabPageSteps.Controls.Add(this.panelResults);
            this.tabPageSteps.Controls.Add(this.richTextBoxIntro);
            this.tabPageSteps.Controls.Add(this.panelInput);
            this.tabPageSteps.Name = "tabPageSteps";
            this.tabPageSteps.Padding = new System.Windows.Forms.Padding(3);
            this.tabPageSteps.Text = "Step 1 of 4: Select Input File";
            //
            // richTextBoxIntro
            //
            this.richTextBoxIntro.Dock = System.Windows.Forms.DockStyle.Fill;
            this.richTextBoxIntro.Name = "richTextBoxIntro";
            this.richTextBoxIntro.ReadOnly = true;
            //
            // panelInput
            //
            this.panelInput.Controls.Add(this.labelInputFile);
            this.panelInput.Controls.Add(this.textBoxInputFile);
            this.panelInput.Controls.Add(this.buttonBrowseInput);
            this.panelInput.Controls.Add(this.buttonBrowseFolder);
            this.panelInput.Controls.Add(this.buttonClearInput);
            this.panelInput.Controls.Add(this.labelInputHint);
            this.panelInput.Controls.Add(this.chkSplitPages);
            this.panelInput.Controls.Add(this.chkExtractParts);
            this.panelInput.Controls.Add(this.buttonRefresh);
            this.panelInput.Dock = System.Windows.Forms.DockStyle.Top;
            this.panelInput.Name = "panelInput";
            this.panelInput.Size = new System.Drawing.Size(618, 112);
            //
            // labelInputFile
            //
            this.labelInputFile.AutoSize = true;
            this.labelInputFile.Location = new System.Drawing.Point(8, 8);
            this.labelInputFile.Name = "labelInputFile";
            this.labelInputFile.Text = "Input PDF files or folder:";
            //
            // textBoxInputFile
            //
            this.textBoxInputFile.Location = new System.Drawing.Point(8, 28);
            this.textBoxInputFile.Name = "textBoxInputFile";
            this.textBoxInputFile.Size = new System.Drawing.Size(350, 20);
            //
            // buttonBrowseInput
            //
            this.buttonBrowseInput.Location = new System.Drawing.Point(366, 26);
            this.buttonBrowseInput.Name = "buttonBrowseInput";
            this.buttonBrowseInput.Size = new System.Drawing.Size(80, 24);
            this.buttonBrowseInput.Text = "&Files...";
            this.buttonBrowseInput.Click += new System.EventHandler(this.BrowseForPdfFiles);
            //
            // buttonBrowseFolder
            //
            this.buttonBrowseFolder.Location = new System.Drawing.Point(450, 26);
            this.buttonBrowseFolder.Name = "buttonBrowseFolder";
            this.buttonBrowseFolder.Size = new System.Drawing.Size(80, 24);
            this.buttonBrowseFolder.Text = "F&older...";
            this.buttonBrowseFolder.Click += new System.EventHandler(this.OnBrowseSourceClick);
            this.buttonBrowseInput.VisibleChanged += delegate { this.buttonBrowseFolder.Visible = this.buttonBrowseInput.Visible; };
            //
            // buttonClearInput
            //
            this.buttonClearInput.Location = new System.Drawing.Point(534, 26);
            this.buttonClearInput.Name = "buttonClearInput";
            this.buttonClearInput.Size = new System.Drawing.Size(70, 24);
            this.buttonClearInput.Text = "&Clear";
            this.buttonClearInput.Click += delegate { this.textBoxInputFile.Clear(); };
            //
            // labelInputHint
            //
            this.labelInputHint.AutoSize = true;
            this.labelInputHint.Location = new System.Drawing.Point(8, 54);
            this.labelInputHint.Name = "labelInputHint";
            this.labelInputHint.Text = "Pick one or more PDF files, or a folder that holds PDF files.";
            //
            // chkSplitPages
            //
            this.chkSplitPages.AutoSize = true;
            this.chkSplitPages.Location = new System.Drawing.Point(8, 80);
            this.chkSplitPages.Name = "chkSplitPages";
            this.chkSplitPages.Text = "Split into pages, with a CSV index";
            //
            // chkExtractParts
            //
            this.chkExtractParts.AutoSize = true;
            this.chkExtractParts.Location = new System.Drawing.Point(260, 80);
            this.chkExtractParts.Name = "chkExtractParts";
            this.chkExtractParts.Text = "Regroup bookmarked parts";
            //
            // buttonRefresh
            //
            this.buttonRefresh.Location = new System.Drawing.Point(534, 76);
            this.buttonRefresh.Name = "buttonRefresh";
            this.buttonRefresh.Size = new System.Drawing.Size(70, 24);
            this.buttonRefresh.Text = "&Refresh";
            this.buttonRefresh.Click += new System.EventHandler(this.RunConverterAndRefresh);
            this.treeViewFiles.VisibleChanged += delegate { this.buttonRefresh.Visible = this.treeViewFiles.Visible; };
            //
            // treeViewFiles
            //
            this.treeViewFiles.CheckBoxes = true;
            this.treeViewFiles.Dock = System.Windows.Forms.DockStyle.Fill;
            this.treeViewFiles.DrawMode = System.Windows.Forms.TreeViewDrawMode.OwnerDrawText;
            this.treeViewFiles.Name = "treeViewFiles";
            this.treeViewFiles.AfterCheck += new System.Windows.Forms.TreeViewEventHandler(this.OnTreeNodeAfterCheck);
            this.treeViewFiles.BeforeExpand += new System.Windows.Forms.TreeViewCancelEventHandler(this.OnTreeNodeBeforeExpand);
            this.treeViewFiles.DrawNode += new System.Windows.Forms.DrawTreeNodeEventHandler(this.OnTreeDrawNode);
            //
            // groupBoxLoading
            //
            this.groupBoxLoading.Controls.Add(this.labelLoading);
            this.groupBoxLoading.Controls.Add(this.buttonCancelLoading);
            this.groupBoxLoading.Location = new System.Drawing.Point(110, 170);
            this.groupBoxLoading.Name = "groupBoxLoading";
            this.groupBoxLoading.Size = new System.Drawing.Size(400, 90);
            this.groupBoxLoading.Text = "Loading...";
            //
            // labelLoading
            //
            this.labelLoading.Location = new System.Drawing.Point(10, 22);
            this.labelLoading.Name = "labelLoading";
            this.labelLoading.Size = new System.Drawing.Size(380, 30);
            //
            // buttonCancelLoading
            //
            this.buttonCancelLoading.Location = new System.Drawing.Point(310, 56);
            this.buttonCancelLoading.Name = "buttonCancelLoading";
            this.buttonCancelLoading.Size = new System.Drawing.Size(80, 24);
            this.buttonCancelLoading.Text = "&Stop";
            this.buttonCancelLoading.Click += new System.EventHandler(this.ConfirmStopScanning);
            //
            // panelResults
            //
            this.panelResults.Controls.Add(this.labelOutputCaption);
            this.panelResults.Controls.Add(this.textBoxOutputFile);
            this.panelResults.Controls.Add(this.buttonBrowseOutput);
            this.panelResults.Controls.Add(this.labelResultCaption);
            this.panelResults.Controls.Add(this.txtWatermark);
            this.panelResults.Controls.Add(this.panelProgress);
            this.panelResults.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panelResults.Name = "panelResults";
            //
            // labelOutputCaption
            //
            this.labelOutputCaption.AutoSize = true;
            this.labelOutputCaption.Location = new System.Drawing.Point(8, 8);
            this.labelOutputCaption.Name = "labelOutputCaption";
            this.labelOutputCaption.Text = "Output folder:";
            //
            // textBoxOutputFile
            //
            this.textBoxOutputFile.Location = new System.Drawing.Point(8, 28);
            this.textBoxOutputFile.Name = "textBoxOutputFile";
            this.textBoxOutputFile.Size = new System.Drawing.Size(500, 20);
            //
            // buttonBrowseOutput
            //
            this.buttonBrowseOutput.Location = new System.Drawing.Point(516, 26);
            this.buttonBrowseOutput.Name = "buttonBrowseOutput";
            this.buttonBrowseOutput.Size = new System.Drawing.Size(88, 24);
            this.buttonBrowseOutput.Text = "B&rowse...";
            this.buttonBrowseOutput.Click += new System.EventHandler(this.OnBrowseOutputClick);
            //
            // labelResultCaption
            //
            this.labelResultCaption.AutoSize = true;
            this.labelResultCaption.Location = new System.Drawing.Point(8, 58);
            this.labelResultCaption.Name = "labelResultCaption";
            this.labelResultCaption.Text = "Watermark of the trial version:";
            //
            // txtWatermark
            //
            this.txtWatermark.Location = new System.Drawing.Point(8, 78);
            this.txtWatermark.Name = "txtWatermark";
            this.txtWatermark.ReadOnly = true;
            this.txtWatermark.Size = new System.Drawing.Size(300, 20);
            this.txtWatermark.Text = "TRIAL VERSION";
            //
            // panelProgress
            //
            this.panelProgress.Controls.Add(this.progressBarFiles);
            this.panelProgress.Controls.Add(this.labelProgressStatus);
            this.panelProgress.Location = new System.Drawing.Point(8, 112);
            this.panelProgress.Name = "panelProgress";
            this.panelProgress.Size = new System.Drawing.Size(596, 60);
            //
            // progressBarFiles
            //
            this.progressBarFiles.Location = new System.Drawing.Point(0, 0);
            this.progressBarFiles.Name = "progressBarFiles";
            this.progressBarFiles.Size = new System.Drawing.Size(596, 23);
            this.progressBarFiles.Visible = false;
            //
            // labelProgressStatus
            //
            this.labelProgressStatus.Location = new System.Drawing.Point(0, 30);
            this.labelProgressStatus.Name = "labelProgressStatus";
            this.labelProgressStatus.Size = new System.Drawing.Size(596, 26);
            this.labelProgressStatus.Visible = false;
            //
            // tabPageAbout
            //
            this.tabPageAbout.Controls.Add(this.labelAboutTitle);
            this.tabPageAbout.Controls.Add(this.linkLabelHomePage);
            this.tabPageAbout.Controls.Add(this.labelAboutSupport);
            this.tabPageAbout.Controls.Add(this.linkLabelSupport);
            this.tabPageAbout.Controls.Add(this.linkLabelProduct);
            this.tabPageAbout.Controls.Add(this.linkLabelDonate);
            this.tabPageAbout.Name = "tabPageAbout";
            this.tabPageAbout.Text = "About";
            //
            // labelAboutTitle
            //
            this.labelAboutTitle.AutoSize = true;
            this.labelAboutTitle.Location = new System.Drawing.Point(16, 20);
            this.labelAboutTitle.Name = "labelAboutTitle";
            this.labelAboutTitle.Text = "Home page:";
            //
            // linkLabelHomePage
            //
            this.linkLabelHomePage.AutoSize = true;
            this.linkLabelHomePage.Location = new System.Drawing.Point(120, 20);
            this.linkLabelHomePage.Name = "linkLabelHomePage";
            this.linkLabelHomePage.Text = "http://www.vendor.example/";
            this.linkLabelHomePage.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.OpenHomepageLink);
            //
            // labelAboutSupport
            //
            this.labelAboutSupport.AutoSize = true;
            this.labelAboutSupport.Location = new System.Drawing.Point(16, 48);
            this.labelAboutSupport.Name = "labelAboutSupport";
            this.labelAboutSupport.Text = "Support:";
            //
            // linkLabelSupport
            //
            this.linkLabelSupport.AutoSize = true;
            this.linkLabelSupport.Location = new System.Drawing.Point(120, 48);
            this.linkLabelSupport.Name = "linkLabelSupport";
            this.linkLabelSupport.Text = "http://www.vendor.example/";
            this.linkLabelSupport.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.OpenSecondLink);
            //
            // linkLabelProduct
            //
            this.linkLabelProduct.AutoSize = true;
            this.linkLabelProduct.Location = new System.Drawing.Point(16, 84);
            this.linkLabelProduct.Name = "linkLabelProduct";
            this.linkLabelProduct.Text = "Product page";
            this.linkLabelProduct.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.linkLabelProduct_LinkClicked);
            //
            // linkLabelDonate
            //
            this.linkLabelDonate.AutoSize = true;
            this.linkLabelDonate.Location = new System.Drawing.Point(16, 112);
            this.linkLabelDonate.Name = "linkLabelDonate";
            this.linkLabelDonate.Text = "Donate";
            this.linkLabelDonate.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.OpenThirdLink);
            //
            // panelButtons
            //
            this.panelButtons.Controls.Add(this.buttonHelp);
            this.panelButtons.Controls.Add(this.buttonBuyNow);
            this.panelButtons.Controls.Add(this.buttonRegister);
            this.panelButtons.Controls.Add(this.buttonBack);
            this.panelButtons.Controls.Add(this.buttonNext);
            this.panelButtons.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.panelButtons.Name = "panelButtons";
            this.panelButtons.Size = new System.Drawing.Size(640, 44);
            //
            // buttonHelp
            //
            this.buttonHelp.Location = new System.Drawing.Point(10, 10);
            this.buttonHelp.Name = "buttonHelp";
            this.buttonHelp.Size = new System.Drawing.Size(80, 26);
            this.buttonHelp.Text = "&Help";
            this.buttonHelp.Click += new System.EventHandler(this.OpenSupportPage);
            //
            // buttonBuyNow
            //
            this.buttonBuyNow.Location = new System.Drawing.Point(96, 10);
            this.buttonBuyNow.Name = "buttonBuyNow";
            this.buttonBuyNow.Size = new System.Drawing.Size(80, 26);
            this.buttonBuyNow.Text = "B&uy Now";
            this.buttonBuyNow.Click += new System.EventHandler(this.OpenHomepage);
            //
            // buttonRegister
            //
            this.buttonRegister.Location = new System.Drawing.Point(182, 10);
            this.buttonRegister.Name = "buttonRegister";
            this.buttonRegister.Size = new System.Drawing.Size(80, 26);
            this.buttonRegister.Text = "Re&gister";
            this.buttonRegister.Click += new System.EventHandler(this.OpenContactPage);
            //
            // buttonBack
            //
            this.buttonBack.Location = new System.Drawing.Point(444, 10);
            this.buttonBack.Name = "buttonBack";
            this.buttonBack.Size = new System.Drawing.Size(90, 26);
            this.buttonBack.Text = "< &Back";
            this.buttonBack.Click += new System.EventHandler(this.buttonBack_Click);
            //
            // buttonNext
            //
            this.buttonNext.Location = new System.Drawing.Point(540, 10);
            this.buttonNext.Name = "buttonNext";
            this.buttonNext.Size = new System.Drawing.Size(90, 26);
            this.buttonNext.Text = "&Next >";
            this.buttonNext.Click += new System.EventHandler(this.buttonNext_Click);
            //
            // openFileDialogInput
            //
            this.openFileDialogInput.Filter = "PDF files (*.pdf)|*.pdf";
            this.openFileDialogInput.Multiselect = true;
            //
            // backgroundWorkerLoad
            //
            this.backgroundWorkerLoad.DoWork += new System.ComponentModel.DoWorkEventHandler(this.HandleFillTreeWork);
            //
            // MainWindow
            //
            this.ClientSize = new System.Drawing.Size(640, 460);
            this.Controls.Add(this.tabControlWizard);
            this.Controls.Add(this.panelButtons);
            this.Name = "MainWindow";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.HandleFormClosing);
            this.Load += new System.EventHandler(this.MainWindow_Load);
            this.tabControlWizard.ResumeLayout(false);
            this.tabPageSteps.ResumeLayout(false);
            this.panelInput.ResumeLayout(false);
            this.panelInput.PerformLayout();
            this.groupBoxLoading.ResumeLayout(false);
            this.panelResults.ResumeLayout(false);
            this.panelResults.PerformLayout();
            this.panelProgress.ResumeLayout(false);
            this.tabPageAbout.ResumeLayout(false);
            this.tabPageAbout.PerformLayout();
            this.panelButtons.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        #endregion
    }
}
