/*
 * Shows an XPS file in a document viewer and passes the viewer's print command to a delegate
 * supplied by the caller. WindPrintPreview opens the file read-only, places a MyDocumentViewer in
 * myGrid and fits the view to the page height. The XpsDocument stays open while the viewer shows
 * it and is closed only by Dispose, so the caller should dispose the window once it is closed.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.IO;
using System.Printing;
using System.Printing.Interop;
using System.Windows.Xps.Packaging;
using System.Windows.Xps.Serialization;
using System.Windows.Documents.Serialization;
using System.Windows.Controls.Primitives;

namespace WelviMex.ColymPrinterApp
{
    public class MyDocumentViewer : System.Windows.Controls.DocumentViewer
    {

        public delegate void delgDoPrint();
        delgDoPrint myDoPrint;

        public MyDocumentViewer(delgDoPrint doPrint)
        {
            myDoPrint = doPrint;
        }

        /// <summary>
        /// The base print logic is not called, so pressing print in the viewer runs only the
        /// delegate.
        /// </summary>
        protected override void OnPrintCommand()
        {

            myDoPrint();
        }

    }
    /// <summary>
    /// Interaction logic for WindPrintPreview.xaml
    /// </summary>
    public partial class WindPrintPreview : Window, IDisposable
    {
        MyDocumentViewer dv;
        XpsDocument doc;
        public WindPrintPreview(string fileNameXPS, MyDocumentViewer.delgDoPrint doPrint)
        {
            doc = new XpsDocument(fileNameXPS, FileAccess.Read);
            InitializeComponent();
            dv = new MyDocumentViewer(doPrint);
            dv.Document = doc.GetFixedDocumentSequence() as IDocumentPaginatorSource;

            myGrid.Children.Add(dv);
            dv.FitToHeight();
        }
        protected virtual void Dispose(bool bDisposing)
        {
            if (bDisposing)
            {
                if (doc != null)
                    doc.Close();
                // Clearing the field makes a second Dispose call do nothing.
                doc = null;
            }
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
    }
}
