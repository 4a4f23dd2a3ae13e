/*
 * Licence state of the program; LicenseManager implements it over LicenseCe.
 */
namespace Zentevo.Taxometer.Shared.Licensing
{
	public interface ILicenseManager
	{
		void Initialize();

		bool IsTrial();

		string GetEditionName();
	}
}
