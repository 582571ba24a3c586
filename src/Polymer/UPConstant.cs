/*
 * Holds integer SDK zone codes and an enum of privacy-information access states.
 */
namespace Polymer{
	public class UPConstant
	{
		/// <summary>
		/// Zone codes are plain ints from 0 to 2.
		/// </summary>
		public const int SDKZONE_FOREIGN = 0;
		public const int SDKZONE_CHINA = 1;
		public const int SDKZONE_AUTO = 2;


		public enum UPAccessPrivacyInfoStatusEnum
		{
			UPAccessPrivacyInfoStatusUnkown = 0,
			UPAccessPrivacyInfoStatusAccepted = 1,
			UPAccessPrivacyInfoStatusDefined = 2,
			UPAccessPrivacyInfoStatusFailed = 3

		}


	}
}
