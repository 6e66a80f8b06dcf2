using System;
using System.IO;
using System.Windows.Forms;

using iTextSharp.text;
using iTextSharp.text.pdf;

namespace EMLConverterWizard
{
	public partial class MainWindow : Form
	{
        #region Extract Attachments from PDF
        /// <summary>
        /// Writes each stream in fileSpec's EF dictionary; any exception ends the method quietly and
        /// leaves files already written.
        /// </summary>
        private void ExtractEmbeddedFiles(PdfReader reader, PdfString pdfString, PdfDictionary fileSpec, string pdfDirectory)
		{
			try
			{
				PdfDictionary efDict = fileSpec.GetAsDict(PdfName.EF);

				string dir="";
                string entryName = pdfString.ToUnicodeString();
                // A name like "<12>" gives key "12", matched in folderIds to take the folder
                // at the same index in folderPaths. A non-numeric key throws.
                if (entryName.StartsWith("<"))
                {
                    int iEnd=entryName.IndexOf('>');
                    if (iEnd > 0)
                    {
                        string key = entryName.Substring(1, iEnd - 1);
                        int iKey = Convert.ToInt32(key);
                        for (int i = 0; i < folderIds.Count; i++)
                        {
                            if (iKey == folderIds[i])
                            {
                                dir = folderPaths[i];
                                break;
                            }
                        }
                    }
                }
                //If dir not updated, use PDF FILE location
                if (dir.Length > 0) dir += Path.DirectorySeparatorChar;
                else dir = pdfDirectory + Path.DirectorySeparatorChar;
                string baseDir = Path.GetFullPath(dir);

				foreach (PdfName key in efDict.Keys)
				{
					PdfObject streamObject = efDict.GetAsIndirectObject(key);
					PrStream stream = (PrStream)PdfReader.GetPdfObject(streamObject);
					// Both paths are resolved with GetFullPath, so names that resolve outside the
					// folder are skipped.
					string target = Path.GetFullPath(dir + fileSpec.GetAsString(key).ToString());
					if (!target.StartsWith(baseDir, StringComparison.OrdinalIgnoreCase))
						continue;
					FileStream fos = new FileStream(target, FileMode.Create);
					try
					{
						byte[] b = PdfReader.GetStreamBytes(stream);
						fos.Write(b, 0, b.Length);
					}
					finally
					{
						if (fos != null)
							fos.Dispose();
					}
				}
			}
			catch
			{
			}
		}
        #endregion
	}
}
