/*
 * Maps the license state to edition limits: one lazily created instance wraps an ILicenseManager,
 * and every query asks it whether the license is a trial. A trial gets a suffixed title, no calls,
 * no date or time changes, and caps of 10 and 5; otherwise the caps are int.MaxValue.
 */
namespace Zentevo.Taxometer.Shared.Licensing
{
	public class EditionManager : IEditionManager
	{
		#region Private Fields

		private static EditionManager _editionManager;
		private ILicenseManager _licenseManager;

		#endregion

		#region Private Constructors

		private EditionManager()
		{
		}
		#endregion

		#region Public Properties

		public static IEditionManager Current
		{
			get
			{
				if (_editionManager == null) _editionManager = new EditionManager();
				return _editionManager;
			}
		}

		#endregion

		#region Public Methods

		/// <summary>
		/// Must run before any Get method, since each one dereferences the stored license manager.
		/// </summary>
		public void Initialize(ILicenseManager licenseManager)
		{
			_licenseManager = licenseManager;
		}

		public string GetApplicationAndEditionName()
		{
			string applicationNameAndEdition = Resources.Text.Strings.LongApplicationName;

			if (_licenseManager.IsTrial())
			{
				applicationNameAndEdition = applicationNameAndEdition + " (" + Resources.Text.Strings.TrialSuffix + ")";
			}

			return applicationNameAndEdition;
		}

		public bool GetCanCall()
		{
			return !_licenseManager.IsTrial();
		}

		public int GetMaxDistance()
		{
			return (_licenseManager.IsTrial() ? 10 : int.MaxValue);
		}

		public int GetMaxIdleTime()
		{
			return (_licenseManager.IsTrial() ? 5 : int.MaxValue);
		}

		public bool GetCanChangeDateTime()
		{
			return !_licenseManager.IsTrial();
		}

		#endregion
	}
}
