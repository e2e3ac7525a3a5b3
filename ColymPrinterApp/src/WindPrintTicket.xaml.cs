/*
 * Window whose behavior comes entirely from its XAML; the code only loads the markup through
 * InitializeComponent.
 */
using System.Windows;
using System.Windows.Controls;
using System.Printing;
using System.Printing.Interop;
using System.Windows.Xps.Packaging;
using System.Windows.Xps.Serialization;
using System.Windows.Documents.Serialization;


namespace WelviMex.ColymPrinterApp
{
    /// <summary>
    /// Interaction logic for WindPrintTicket.xaml
    /// </summary>
    public partial class WindPrintTicket : Window
    {
        public WindPrintTicket()
        {
            InitializeComponent();
        }
    }
}
