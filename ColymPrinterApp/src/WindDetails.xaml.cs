/*
 * Shows a dialog that lists the given DetailItem rows with a note about undefined color spaces,
 * and closes with a true result when OK is pressed. The constructor binds the caller's list as the
 * list view's source, so the rows shown are exactly those items in their order. The note is picked
 * from two resource strings by the hasUndefinedColorSpaces flag, and only the
 * undefined-color-space text gets the default profile name inserted.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;


namespace WelviMex.ColymPrinterApp
{
    /// <summary>
    /// Interaction logic for WindDetails.xaml
    /// </summary>
    public partial class WindDetails : Window
    {
        private string defaultProfileName;

        /// <summary>
        /// The list is bound by reference, not copied; items added to it later do not appear,
        /// because List&lt;T&gt; raises no collection-change notification.
        /// </summary>
        public WindDetails(List<WindDetails.DetailItem> detailItems, string sDefaultProfileName, bool hasUndefinedColorSpaces)
        {
            DefaultProfileName = sDefaultProfileName;
            InitializeComponent();
            listView.ItemsSource = detailItems;
            // string.Format inserts the default profile name into the resource text; with the flag
            // false the other resource text is used unformatted.
            tblNote.Text = hasUndefinedColorSpaces ? string.Format(Properties.Resources.labWinDetailsUndefColorSpace, sDefaultProfileName) : Properties.Resources.labWinDetailsNoUndefColorSpace;
        }
        public string DefaultProfileName
        {
            get
            {
                return defaultProfileName;
            }
            set
            {
                defaultProfileName = value;
            }
        }

        /// <summary>
        /// Setting DialogResult closes a window shown with ShowDialog and makes that call return
        /// true.
        /// </summary>
        private void btnOk_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = true;
        }
        /// <summary>
        /// Plain data holder for one row; its properties raise no change notification, so values
        /// should be set before the list is shown.
        /// </summary>
        public class DetailItem
        {
            string colorSpace;
            string labVals;
            string rgbVals;
            string d_E94;
            ImageSource img;

            public string ColorSpace
            {
                get
                {
                    return colorSpace;
                }
                set
                {
                    colorSpace = value;
                }
            }
            public string LabVals
            {
                get
                {
                    return labVals;
                }
                set
                {
                    labVals = value;
                }
            }
            public string RgbVals
            {
                get
                {
                    return rgbVals;
                }
                set
                {
                    rgbVals = value;
                }
            }
            /// <summary>
            /// Reads and writes the d_E94 field; the value is held as a string, so any number
            /// formatting is done by whoever fills it.
            /// </summary>
            public string dE
            {
                get
                {
                    return d_E94;
                }
                set
                {
                    d_E94 = value;
                }
            }
            public ImageSource Img
            {
                get
                {
                    return img;
                }
                set
                {
                    img = value;
                }
            }
        }
    }
}
