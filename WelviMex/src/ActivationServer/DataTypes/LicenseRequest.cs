/*
 * Holds one activation request as three plain get/set properties over private fields: the
 * machine's hardware ID, the serial number entered, and a product number.
 */
namespace ActivationServer.DataTypes
{
	public class LicenseRequest
	{
		private string hardwareId;

		private string serialNumber;

		private int product;

		public string HardwareID
		{
			get
			{
				return hardwareId;
			}
			set
			{
				hardwareId = value;
			}
		}

		public string SerialNumber
		{
			get
			{
				return serialNumber;
			}
			set
			{
				serialNumber = value;
			}
		}

		public int Product
		{
			get
			{
				return product;
			}
			set
			{
				product = value;
			}
		}
    }
}
