namespace Zentevo.Taxometer.Shared.Licensing
{
	/// <summary>
	/// What the edition allows; Initialize must come before every Get method.
	/// </summary>
	public interface IEditionManager
	{
		void Initialize(ILicenseManager licenseManager);

		string GetApplicationAndEditionName();

		bool GetCanCall();

		int GetMaxDistance();

		int GetMaxIdleTime();

		bool GetCanChangeDateTime();
	}
}
