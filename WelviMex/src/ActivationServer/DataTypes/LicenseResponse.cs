/*
 * Carries one activation outcome as an eLicResult value plus the license text.
 */
namespace ActivationServer.DataTypes
{
	public class LicenseResponse
	{
		public enum eLicResult
		{
			eDummy,
			eNewLic,
			eRenewLic,
			eCodeInvalid,
			eCodeExhausted,
			eWrongProduct
		}

		/// <summary>
		/// Until it is set, this field holds eDummy, the first enum member and so its zero value.
		/// </summary>
		private eLicResult licResult;

		private string license;

		public eLicResult LicResult
		{
			get
			{
				return licResult;
			}
			set
			{
				licResult = value;
			}
		}

		public string License
		{
			get
			{
				return license;
			}
			set
			{
				license = value;
			}
		}
    }
}
