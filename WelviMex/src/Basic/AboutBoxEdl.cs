using System;
using System.Windows.Forms;
using System.IO;

using WelviMex.Basic.Properties;
using WelviMex.Common;

namespace WelviMex.Basic
{
    public partial class AboutBoxEdl : Form
    {
        LiPo liPo;
        public AboutBoxEdl(LiPo lipo)
        {
            InitializeComponent();
            // Resources.About_0 and Version_0_1 are format strings filled with the assembly title
            // and product version.
            this.Text = String.Format(Resources.About_0, AssemblyTitle);
            labelProductName.Text = String.Format(Resources.Version_0_1, AssemblyVersion);
            labelBuildDate.Text = AssemblyDate;
            labelCopyright.Text = AssemblyCopyright;
            labelCompanyName.Text = AssemblyCompany;
            // A failure to load the embedded RTF licence is shown to the user and does not stop
            // the dialog from opening.
            try
            {
                this.richTextBoxEula.LoadFile(
                    new MemoryStream(Resources.Eula), RichTextBoxStreamType.RichText);
            }
            catch (Exception transE)
            {
                HeMe.ExceptionMessageBox(transE);
            }
            liPo = lipo;
        }

        #region Accessors

        public string AssemblyTitle
        {
            // Falls back to the executable name when no title attribute exists or it is empty.
            get
            {
                // Get all Title attributes on this assembly
                object[] attributes = System.Reflection.Assembly.GetExecutingAssembly(
                    ).GetCustomAttributes(typeof(System.Reflection.AssemblyTitleAttribute), false);
                // If at least one Title attribute exists
                if (attributes.Length > 0)
                {
                    // Select the first one
                    System.Reflection.AssemblyTitleAttribute titleAttribute =
                        (System.Reflection.AssemblyTitleAttribute)attributes[0];
                    // If it is not an empty string, return it
                    if (titleAttribute.Title != "")
                        return titleAttribute.Title;
                }
                // If there was no Title attribute, or if the Title attribute was
                // the empty string, return the .exe name
                return System.IO.Path.GetFileNameWithoutExtension(
                    System.Reflection.Assembly.GetExecutingAssembly().CodeBase);
            }
        }

        /// <summary>
        /// Reads the file's ProductVersion, which can differ from the assembly version attribute.
        /// </summary>
        public string AssemblyVersion
        {
            get
            {
                return System.Diagnostics.FileVersionInfo.GetVersionInfo(
                    System.Reflection.Assembly.GetExecutingAssembly().Location).ProductVersion;
            }
        }

        /// <summary>
        /// Uses the file creation time of the assembly on disk, which reflects install or copy time
        /// rather than build time.
        /// </summary>
        public string AssemblyDate
        {
            get
            {
                return File.GetCreationTime(
                    System.Reflection.Assembly.GetExecutingAssembly().Location).ToShortDateString();
            }
        }

        public string AssemblyDescription
        {
            get
            {
                // Get all Description attributes on this assembly
                object[] attributes = System.Reflection.Assembly.GetExecutingAssembly().GetCustomAttributes(
                    typeof(System.Reflection.AssemblyDescriptionAttribute), false);
                // If there aren't any Description attributes, return an empty string
                if (attributes.Length == 0)
                    return "";
                // If there is a Description attribute, return its value
                return ((System.Reflection.AssemblyDescriptionAttribute)attributes[0]).Description;
            }
        }

        public string AssemblyProduct
        {
            get
            {
                // Get all Product attributes on this assembly
                object[] attributes = System.Reflection.Assembly.GetExecutingAssembly().GetCustomAttributes(
                    typeof(System.Reflection.AssemblyProductAttribute), false);
                // If there aren't any Product attributes, return an empty string
                if (attributes.Length == 0)
                    return "";
                // If there is a Product attribute, return its value
                return ((System.Reflection.AssemblyProductAttribute)attributes[0]).Product;
            }
        }

        public string AssemblyCopyright
        {
            get
            {
                // Get all Copyright attributes on this assembly
                object[] attributes = System.Reflection.Assembly.GetExecutingAssembly().GetCustomAttributes(
                    typeof(System.Reflection.AssemblyCopyrightAttribute), false);
                // If there aren't any Copyright attributes, return an empty string
                if (attributes.Length == 0)
                    return "";
                // If there is a Copyright attribute, return its value
                return ((System.Reflection.AssemblyCopyrightAttribute)attributes[0]).Copyright;
            }
        }

        public string AssemblyCompany
        {
            get
            {
                // Get all Company attributes on this assembly
                object[] attributes = System.Reflection.Assembly.GetExecutingAssembly().GetCustomAttributes(
                    typeof(System.Reflection.AssemblyCompanyAttribute), false);
                // If there aren't any Company attributes, return an empty string
                if (attributes.Length == 0)
                    return "";
                // If there is a Company attribute, return its value
                return ((System.Reflection.AssemblyCompanyAttribute)attributes[0]).Company;
            }
        }

        #endregion
        private void AboutBox1_Load(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// components is created by the designer and may be null; it is disposed only on explicit
        /// disposal, before the base Form cleanup.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);

        }
    }
}
