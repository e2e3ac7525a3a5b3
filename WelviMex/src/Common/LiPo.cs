/*
 * Decides whether the program runs in demo mode (IsDV) or with an activated license. Init2 loads a
 * saved license file, while ActivateOnlineAsync and ProcessOfflineResponse take a new license from
 * the server or from pasted JSON and save it through FirstLicFileRecieved. Both paths end in
 * RefreshLicInfoFromLic, which checks the signature and the hardware binding, reads the feature
 * JSON and language list, and only then clears IsDV and publishes a LicInfo to
 * EdlDocument.CurrentLicInfo. part_of_trafo records how far that check got.
 */
using System;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Threading.Tasks;
using ActivationServer.DataTypes;
using WelviMex.ZenmeLia.Codebook.Application;
using WelviMex.Basic;
using WelviMex.Basic.Properties;
using Microsoft.Win32;
using Newtonsoft.Json.Linq;
using Standard.Licensing;

namespace WelviMex.Common
{
    public class LiPo
    {
		private License license;

		private string errorMessages;

		/// <summary>
		/// Null means no beta period; IsBetaTestVersion and IsBetaTestExpired read only this value.
		/// </summary>
		public static DateTime? BetaTestPeriod = null;

		private bool isDV = true; // Vor Erstinitialisierung isDV = true

        /// <summary>
        /// Set to 0 when loading starts, 10 before the signature check, 20 once the signature
        /// passes and 100 when every check passed.
        /// </summary>
        private double part_of_trafo = 0;

        private string featuresJson = "";

        private string languages = "";


		/// <summary>
		/// Hashes the Windows ProductId with SHA-256 and shortens the uppercase hex string with
		/// Left(8); the registry view follows the OS bitness, and any failure while reading, such
		/// as a missing key, is swallowed and leaves the value empty.
		/// </summary>
		private static string GetHardwareID()
        {
            string registryKeyValue = "";
            try
            {
                registryKeyValue = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, Environment.Is64BitOperatingSystem ? RegistryView.Registry64 : RegistryView.Registry32).OpenSubKey(@"SOFTWARE\Microsoft\Windows NT\CurrentVersion").GetValue("ProductId").ToString();
            }
            catch (Exception)
            { }
            // An empty or unreadable ProductId falls back to a fixed constant, so such machines
            // all get the same ID.
            if (registryKeyValue.Length == 0)
            {
                registryKeyValue = "colymp";
            }
            using (var sha256 = SHA256.Create())
            {
                return (BitConverter.ToString(sha256.ComputeHash(Encoding.UTF8.GetBytes(registryKeyValue))).Replace("-", string.Empty)).Left(8);
            }
        }
        
    
        public string LicProtSerialNumberFromRegistry
        {
            get { return RegistryUtils.ReadValue(RegistryRootKeys.HKEY_CURRENT_USER, @"Software\Northwind Soft\Colymp", "LicProtSerial", "") as string; }
        }

        private void RefreshLicInfoFromLic()
        {
			// Demo mode is set before any check, so every early return leaves the program in demo
			// mode.
			IsDV = true;
            part_of_trafo = 10;
            if (!License.VerifySignature("PUBLIC_KEY_PLACEHOLDER"))
			{
				// Returns with part_of_trafo at 10 and EdlDocument.CurrentLicInfo unchanged.
				return; // Abbruchbedingung 
            }
            part_of_trafo = 20;

            string hwid = License.AdditionalAttributes.Get("colymp:HWID");
            // The license stores the ID of the machine it was issued for; on another machine this
            // returns with part_of_trafo at 20.
            if (GetHardwareID() != hwid)
			{
				return; // Abbruchbedingung 
			}

            FeaturesJson = License.ProductFeatures.Get("colymp");
            try
            {
                // An empty string fails to parse, and a missing "colymp.langs" token makes
                // ToString throw; both leave Languages empty.
                var jsonObject = JObject.Parse(FeaturesJson ?? "");
                Languages = jsonObject.SelectToken("colymp.langs").ToString();
            }
            catch (Exception)
            {
                Languages = "";
            }


            part_of_trafo = 100;
            // Because IsDV is already false here, ActivationTime below reads the stored activation
            // time rather than the "not yet" text.
            IsDV = false;
            EdlDocument.CurrentLicInfo = new LicInfo(IsDV ? LicInfo.enmLicType.Demo : LicInfo.enmLicType.Activated, License, ActivationTime, FeaturesJson);
        }

        public void Init2()
        {
            string licFilePath = GlobalCnsts.ColympProtFilePathLB;
			// If the file is missing or fails to load, the method returns before the refresh and
			// IsDV keeps its previous value.
			part_of_trafo = 0;

            try
            {
                if (!File.Exists(licFilePath))
                {
                    return; // Abbruchaktion !
                }
                using (StreamReader streamReader = File.OpenText(licFilePath))
                {
                    License = Standard.Licensing.License.Load(streamReader);
                }
            }
            catch (Exception ex)
            {
                // A load error is shown to the user and not rethrown.
                ex.ExceptionMessageBox();
                return; // Abbruchaktion !
            }
            RefreshLicInfoFromLic();
		}

        public string SerialNumberFromRegistry
        {
            get { return CommonMethods.UserSettingsRead("SerialNr", "") as string; }
            set { CommonMethods.UserSettingsWrite("SerialNr", value); }
        }


		public License License
        {
            get => license;
            private set => license = value;
        }


        public string ActivationTime
        {
            get
            {
                // The stored time is reported only once activated; in demo mode the resource text
                // is returned instead.
                if (!isDV)
                {
                    return CommonMethods.UserSettingsRead("ActTime", "") as string;
                }
                else
                {
                    return Resources.Activation_notYet;
                }
            }
            private set => CommonMethods.UserSettingsWrite("ActTime", value);
        }

        public int OfflineActivationRequestDone
        {
            get
            {
                // Returns 0 when the value is missing or is not an int.
                return (CommonMethods.UserSettingsRead("OfflineActRqDone", (int?)0) as int?).GetValueOrDefault();
            }
            set
            {
                CommonMethods.UserSettingsWrite("OfflineActRqDone", value);
            }
        }

		

        public string ErrorMessages
        {
            get => errorMessages;
            private set => errorMessages = value;
        }

		/// <summary>
		/// Sends product 1 with this machine's hardware ID; on success the license is saved and
		/// checked and ErrorMessages is cleared, otherwise ErrorMessages takes the client's errors.
		/// </summary>
		public async Task<LicenseResponseCl> ActivateOnlineAsync(string serialNumber)
		{
			LicenseHttpClient lHcl = new LicenseHttpClient();
			LicenseResponseCl LicResponseCl = await lHcl.GetLicFromServersAsync(1, GetHardwareID(), serialNumber, 180);
            if (LicResponseCl.IsResultSuccess)
            {
                FirstLicFileRecieved(LicResponseCl);
				ErrorMessages = "";
            }
            else
            {
                ErrorMessages = lHcl.ErrorMsgs;
            }
			return LicResponseCl;
		}

		/// <summary>
		/// Stores the license and then runs the full check; if the check leaves demo mode on, the
		/// response is changed to eInvalidLicense, so callers see a failure even when the server
		/// reported success.
		/// </summary>
		private void FirstLicFileRecieved(LicenseResponseCl LicResp)
		{
            IsDV = false;
            // Written with the current culture's date format before any check has run.
            ActivationTime = DateTime.Now.ToString();

            License = Standard.Licensing.License.Load(LicResp.License);

            string licFilePath = GlobalCnsts.ColympProtFilePathLB;
            licFilePath.EnsureFolderInFileNamePath();
            
			try
            {
                {
                    // A failed write is only shown to the user; the check below still runs on the
                    // license held in memory.
                    using (StreamWriter streamWriter = File.CreateText(licFilePath))
                    {
                        License.Save(streamWriter);
                    }
                }
            }
            catch (Exception ex)
            {
                ex.ExceptionMessageBox();
            }

            RefreshLicInfoFromLic();
            if (IsDV)
            {
                LicResp.LicResult = LicenseResponseCl.eLicServerResponse.eInvalidLicense;
            }
        }

        /// <summary>
        /// Builds the same request as the online path (product 1, this machine's hardware ID) as
        /// JSON for offline transfer.
        /// </summary>
        public string GenerateOfflineRequest(string serialNumber)
        {
            string hardwareid = GetHardwareID();
            return LicenseHttpClient.GenLicenseRequestJson(1, hardwareid, serialNumber);
        }

        /// <summary>
        /// The response goes through FirstLicFileRecieved exactly as an online one does, so the
        /// caller must read LicResult afterwards.
        /// </summary>
        public LicenseResponseCl ProcessOfflineResponse(string responseJson)
        {
            LicenseResponseCl model = LicenseHttpClient.ConvertResponseFromJson(responseJson);
            if (model.IsResultSuccess)
            {
                FirstLicFileRecieved(model);
            }
            else
            {
                ErrorMessages = model.ErrorMsg;
            }
            return model;
        }

        public static bool IsBetaTestVersion
        {
            get
            {
                DateTime? betaTestPeriod = BetaTestPeriod;
                return betaTestPeriod.HasValue;
            }
        }

        public static bool IsBetaTestExpired
        {
            get
            {
                DateTime? betaTestPeriod = BetaTestPeriod;
                // When BetaTestPeriod is null, DateTime.MinValue is compared with now, so a
                // non-beta build also reports expired.
                return (betaTestPeriod.HasValue ? betaTestPeriod.GetValueOrDefault() : DateTime.MinValue) < DateTime.Now;
            }
        }

        public bool IsDV { get => isDV; private set => isDV = value; }
        public double PartOfTrafo { get => part_of_trafo; set => part_of_trafo = value; }
        private string FeaturesJson { get => featuresJson; set => featuresJson = value; }

        /// <summary>
        /// Splits the list at commas and matches exactly and case-sensitively: with "de,en", "en"
        /// is allowed and "fr" is not; "all" allows any language; an empty list allows only "".
        /// </summary>
        public bool IsLanguageAllowed(string lang)
        {
            string[] allArray = Languages.Split(',');
            if (allArray.Contains(lang) || allArray.Contains("all"))
            {
                return true;
            }
            return false;
        }

        private string Languages { get => languages; set => languages = value; }
    }
}
