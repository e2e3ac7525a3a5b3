/*
 * COM Server based printing
 * 
 */

using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using System.Reflection;

using WelviMex.Common;
using WelviMex.Basic;

namespace WelviMex.ComServer
{

    /// <summary>
    /// ClassInterfaceType.None exposes only ICOMPrintConfig to COM clients, so new public methods
    /// must also be declared there to be reachable.
    /// </summary>
    [ComVisible(true)]
    [Guid("99931CA8-AB01-4f30-90D7-EB4CD384906E")]
    [ClassInterface(ClassInterfaceType.None)]
    [ProgId("WelviMex.ComServer.COMPrintConfig")]

    // COM Server based printing
    public class COMPrintConfig : ICOMPrintConfig
    {

        /// <summary>
        /// Serves only as the holder of the MRU list and the file dialog defaults. Configuration
        /// data is always read from a freshly loaded PrintConfig.
        /// </summary>
        private PrintConfig myPrintConfig;

        /// <summary>
        /// Constructor
        /// </summary>
        public COMPrintConfig()
        {
            // The MRU list is loaded once per COM object. Changes stay in memory until SaveMRUList
            // is called.
            myPrintConfig = new PrintConfig();
            myPrintConfig.DocMruList = PrintConfig.LoadMruList();

        }

        ~COMPrintConfig()
        {

        }


        /// <summary>
        /// Open .pcf printer configuration file via file dialog
        /// </summary>
        /// <param name="nNewIndex">new index of added file in MRU list</param>
        /// <returns>If a configuration file (.pcf) is opened succesfully, return true, returns false in case of error or cancel</returns>
        public bool FileOpenDlg(ref int nNewIndex)
        {
            bool bResult = false;

            OpenFileDialog openFileDialog1 = new OpenFileDialog();
            myPrintConfig.SetFileDlgDefaults(openFileDialog1);

            DialogResult dr = openFileDialog1.ShowDialog();
            string fileToOpen = openFileDialog1.FileName;
            if (dr == DialogResult.OK)
            {

                try
                {
                    PrintConfig newPrintConfig = PrintConfig.Load(fileToOpen);
                    if (newPrintConfig.MyPrinterSettings.IsValid)
                    {
                        string description = newPrintConfig.Description; 
                        // nNewIndex is written only on this path. On cancel, an invalid printer or
                        // an exception, the caller's value stays as it was.
                        nNewIndex = myPrintConfig.DocMruList.AddOrUpdateMruItem(fileToOpen, description, false, true);
                        bResult = true;
                    }
                    else
                    {
                        MessageBox.Show(PrintConfig.SWarnPrinterOfPCNotFound);
                    }
                }
                catch (Exception ex)
                {
                    ExceptMsgBoxPrintConfigOpen(ex);
                }
            }

            return bResult;
        }

        /// <summary>
        /// Convert structure from WelviMex.Common to com conform structure
        /// </summary>
        /// <param name="other"></param>
        /// <returns></returns>
        private structSizeCom StructSizeToStructSizeCom(structSize other)
        {
            // Field-by-field copy into the COM-visible struct, so every field of the result is
            // assigned before it is returned.
            structSizeCom result;
            result.width = other.width;
            result.height = other.height;
            return result;
        }


        /// <summary>
        /// Convert structure from WelviMex.Common to com conform structure
        /// </summary>
        /// <param name="other"></param>
        /// <returns></returns>
        private structRectCom StructRectToStructRectCom(structRect other)
        {
            structRectCom result;
            result.left = other.left;
            result.right = other.right;
            result.top = other.top;
            result.bottom = other.bottom;
            return result;
        }


        /// <summary>
        /// Check if MRU index is valid
        /// </summary>
        /// <param name="nIndexMRU"></param>
        /// <returns></returns>
        private bool IsMRUIndexValid(int nIndexMRU)
        {
            // Valid indices run from 0 to Count - 1. An empty list rejects every index.
            if (nIndexMRU >= 0 && nIndexMRU < myPrintConfig.DocMruList.Elements.Count)
                return true;

            return false;
        }


        /// <summary>
        /// Get printer configuration data by MRU index
        /// </summary>
        /// <param name="nIndexMRU">index in MRU list</param>
        /// <param name="fullPathName">full path name in MRU list</param>
        /// <param name="description">string set by user</param>
        /// <param name="iccFileName">icc file name, not set if contains empty string</param>
        /// <param name="printableArea">printable area in 1/10 mm</param>
        /// <param name="paperSize">the paper size in 1/10 mm</param>
        /// <param name="dpi">printer's dpi in horizontal and vertical directions</param>
        /// <param name="orientation">orientation of paper, 0: portait, 1: landscape</param>
        /// <returns></returns>
        public bool GetData(int nIndexMRU, out string fullPathName,
                            out string description, out string iccFileName,
                            ref structRectCom printableArea,
                            ref structSizeCom paperSize,
                            ref structSizeCom dpi,
                            ref int orientation)
        {
            // The out strings are set before any return so that COM callers always receive defined
            // strings. The ref structs and orientation keep the caller's values whenever this
            // method returns false.
            fullPathName = "";
            description = "";
            iccFileName = "";

            //Check array boundaries
            if (!IsMRUIndexValid (nIndexMRU))
            {
                return false;
            }


            try
            {
                // Each call reloads the file from disk, so edits made by the profiler or by
                // SetOrientation show up without refreshing the list.
                PrintConfig pc = PrintConfig.Load(myPrintConfig.DocMruList.Elements[nIndexMRU].FullPathName);
                if (pc == null)
                {
                    return false;
                }

                if (pc.MyPrinterSettings.IsValid)
                {
                    fullPathName = myPrintConfig.DocMruList.Elements[nIndexMRU].FullPathName;
                    description = pc.Description;
                    iccFileName = pc.IccFileNameInCache;
                    printableArea = StructRectToStructRectCom ( pc.EdlPrinterPaperInfo.Margin);
                    paperSize = StructSizeToStructSizeCom ( pc.EdlPrinterPaperInfo.Paper);
                    dpi = StructSizeToStructSizeCom ( pc.EdlPrinterPaperInfo.Dpi);
                    // 1 means landscape and 0 means portrait, matching the orientation parameter
                    // of SetOrientation.
                    orientation = (pc.MyPrinterSettings.DefaultPageSettings.Landscape == true) ? 1 : 0;
                    return true;
                }
                else
                {
                    MessageBox.Show(PrintConfig.SWarnPrinterOfPCNotFound);
                }

                return false;
            }
            catch (Exception ex)
            {
                ExceptMsgBoxPrintConfigOpen(ex);
                return false;
            }
        }


        private static void ExceptMsgBoxPrintConfigOpen(Exception ex)
        {
            WelviMex.Basic.HeMe.ExceptionMessageBox(ex,
                               "Fehler beim öffnen der Druckerkonfiguration. Datei kann nicht geöffnet werden.", "colymp Fehler");
        }

        /// <summary>
        /// Gets the current MRU list
        /// </summary>
        /// <returns>MRU list as array containing valid (file exists) file names </returns>
        public string[] GetMRUList()
        {
            try
            {
                MruList mruList = myPrintConfig.DocMruList;
                string[] result = new string [mruList.Elements.Count];
                for (int i = 0; i < mruList.Elements.Count; i++)
                    result[i] = mruList.Elements[i].ToString();

                return result;
            }
            catch (Exception ex)
            {
                WelviMex.Basic.HeMe.ExceptionMessageBox(ex, "Fehler beim Zugriff auf MRU Liste", "colymp Fehler");
                // COM callers must handle a null result. An empty list instead gives a zero-length
                // array.
                return null;
            }
        }


        /// <summary>
        /// Gets the index in the Mru list for the file name
        /// </summary>
        /// <param name="fileName"></param>
        /// <returns>Index in MRU list or -1 if file name is not contained in the MRU list.</returns>
        public int GetMRUIndexOfFileName(string fileName)
        {
            int nIndex = myPrintConfig.DocMruList.GetIndexOfItem(fileName);

            // If not found and file exists, add it.
            if (nIndex < 0)
            {
                if (File.Exists(fileName))
                {
                    try
                    {
                        PrintConfig pc = PrintConfig.Load(fileName);
                        string description = pc.Description;
                        // Finding a file through this method also adds it to the in-memory MRU
                        // list. The list is persisted only by SaveMRUList.
                        nIndex = myPrintConfig.DocMruList.AddOrUpdateMruItem(fileName, description, false, false);
                    }
                    catch (Exception)
                    {
                        // A file that exists but cannot be loaded gives -1, the same as an unknown
                        // name, and is not added.
                        nIndex = -1;
                    }
                }
            }
            
            return nIndex;
        }


        /// <summary>
        /// Saves current MRU list 
        /// </summary>
        public void SaveMRUList()
        {
            myPrintConfig.DocMruList.Save();
        }


        /// <summary>
        /// Runs profiler
        /// </summary>
        /// <param name="nIndexMRU"></param>
        /// <param name="nNewIndexMRU"></param>
        public void RunProfiler(int nIndexMRU, ref int nNewIndexMRU)
        {
#region Run external profiler
            try
            {
                // Profiler is in the same directory as this exe
                string myAssemblyLocation = System.Reflection.Assembly.GetExecutingAssembly().Location;

                using System.Diagnostics.Process p = new System.Diagnostics.Process();
                p.StartInfo.FileName = Path.Combine (Path.GetDirectoryName(myAssemblyLocation), "colymProfiler.exe");

                // Append pcf file name if valid index was given
                string fileName = null;
                if (IsMRUIndexValid(nIndexMRU))
                {
                    fileName = myPrintConfig.DocMruList.Elements[nIndexMRU].FullPathName;
                    // The path is quoted so that a path containing spaces reaches the profiler as
                    // a single argument.
                    p.StartInfo.Arguments = "\"" + fileName + "\"";
                }
                else
                {
                    p.StartInfo.Arguments = "";
                }

                p.StartInfo.CreateNoWindow = false;
                p.Start();
                // Blocks the calling COM client until the profiler window is closed, so the MRU
                // reload below sees whatever the profiler wrote.
                p.WaitForExit();

                // Reload mru list
                myPrintConfig.DocMruList = PrintConfig.LoadMruList();
                if (fileName != null)
                {
                    // The reloaded list can order entries differently, so the index is looked up
                    // again by file name instead of reusing nIndexMRU. If the file is missing from
                    // the list, it is added here as a side effect.
                    nNewIndexMRU = GetMRUIndexOfFileName(fileName);
                }
                else
                {
                    nNewIndexMRU = nIndexMRU;
                }
            }
            catch (Exception ex)
            {
                // If the start fails, nNewIndexMRU keeps the caller's value.
                HeMe.ExceptionMessageBox(ex, "Konnte colymProfiler nicht starten:", "colymp Fehler");
            }
#endregion
        }


        /// <summary>
        /// Set orientation in printer configuration file.
        /// True if success, false if an error occured.
        /// </summary>
        /// <param name="nIndexMRU">index of file name in MRU list</param>
        /// <param name="orientation">0: portrait, 1: landscape</param>
        /// <returns></returns>
        public bool SetOrientation(int nIndexMRU, int orientation)
        {
            bool result = false;

            try
            {
                if (IsMRUIndexValid(nIndexMRU))
                {
                    PrintConfig pc = PrintConfig.Load (myPrintConfig.DocMruList.Elements[nIndexMRU].FullPathName);
                    if (pc == null)
                    {
                        return false;
                    }

                    // With invalid printer settings this returns false without a message box,
                    // unlike GetData and FileOpenDlg.
                    if (pc.MyPrinterSettings.IsValid)
                    {
                        // Any value other than 1, including out-of-range values, is stored as
                        // portrait.
                        pc.MyPrinterSettings.DefaultPageSettings.Landscape = (orientation == 1);
                        pc.Save(false);
                        result = true;
                    }
                    
                }
            }
            catch (Exception ex)
            {
                HeMe.ExceptionMessageBox(ex, "Konnte den neuen Wert für die Ausrichtung nicht in .pcf schreiben", "colymp Fehler");
            }
            return result;
        }


        /// <summary>
        /// Get show print preview, value from colymp registry
        /// </summary>
        /// <returns></returns>
        public bool GetShowPrintPreview()
        {
            return CommonMethods.UserSettingsGetShowPrintPreview();
        }


        /// <summary>
        /// Set show print preview, value from colymp registry
        /// </summary>
        /// <param name="showPrintPreview"></param>
        public void SetShowPrintPreview(bool showPrintPreview)
        {
            CommonMethods.UserSettingsSetShowPrintPreview(showPrintPreview);
        }

    }
}
