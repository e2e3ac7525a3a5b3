/*
 * Keeps the license state that RefreshLicInfoFromLic publishes. Marked serializable; the
 * constructor sets only the type, the license as text, the activation time and the feature JSON,
 * so the other fields keep their defaults.
 */
using System;
using Standard.Licensing;

namespace WelviMex.Common
{
	[Serializable]
	public class LicInfo
	{
		public enum enmLicType
		{
			Undef,
			Demo,
			Activated
		}
		private string customer;

		private string[] hardwareIDs;

		private int copyProtection;

		private int licenceFileID;

		private string modules;

		private string serialNumber;

		private enmLicType licType;

		private string lic;

		private string activationTime;

		private string featuresJson;

		public LicInfo(enmLicType licType, License lic, string activationTime, string featuresJson)
		{
			this.licType = licType;
			// Stores the license's text form rather than the object itself.
			this.lic = lic.ToString();
			this.activationTime = activationTime; 
			this.featuresJson = featuresJson;
		}
	}
}
