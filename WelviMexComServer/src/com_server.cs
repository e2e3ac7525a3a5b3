/*
 * Declares a dual COM interface for print configuration entries addressed by an MRU index, plus
 * two integer structs that GetData fills by reference.
 */
using System;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using System.Runtime.InteropServices.ComTypes;

namespace WelviMex.ComServer
{
    #region public interface
    /// <summary>
    /// Dual lets clients call by name through IDispatch or directly through the vtable; the fixed
    /// Guid keeps its identity stable.
    /// </summary>
    [Guid("4608B863-739A-46F1-AF38-C4EA04622DE2")]
    [InterfaceType(ComInterfaceType.InterfaceIsDual)]
    [ComVisible(true)]
    public interface ICOMPrintConfig
    {
        bool FileOpenDlg(ref int nNewIndex);

        int GetMRUIndexOfFileName(string fileName);

        /// <summary>
        /// The structs and orientation are ref, so callers must pass initialized values.
        /// </summary>
        bool GetData(int nIndexMRU, out string fullPathName, out string description, out string iccFileName, ref structRectCom printableArea, ref structSizeCom paperSize, ref structSizeCom dpi, ref int orientation);

        bool SetOrientation(int nIndexMRU, int orientation);

        string[] GetMRUList();

        void SaveMRUList();

        void RunProfiler(int nIndexMRU, ref int nNewIndexMRU);

        bool GetShowPrintPreview();

        void SetShowPrintPreview(bool showPrintPreview);

    }
    #endregion
    #region COM structs

    /// <summary>
    /// Field order sets the COM layout; reordering changes what clients read.
    /// </summary>
    [Guid("C078C4A7-B6CE-4B3E-802F-FD3983B31BA6")]
    [ComVisible(true)]
    public struct structRectCom
    {
        public int left;
        public int top;
        public int right;
        public int bottom;
    };

    [Guid("9DBA06B0-FD1D-4924-ACAA-A562EC97E7CF")]
    [ComVisible(true)]
    public struct structSizeCom
    {
        public int width;
        public int height;
    };
    #endregion

}
