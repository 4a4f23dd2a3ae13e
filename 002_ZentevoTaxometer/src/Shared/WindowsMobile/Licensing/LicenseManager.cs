using Zentevo.Taxometer.Resources.Text;
using Zentevo.Taxometer.Shared.Licensing;
using Zentevo.Taxometer.UI;
using Zentevo.WindowsMobile.Cryptography;

namespace Zentevo.Taxometer.Shared.WindowsMobile.Licensing
{
	/// <summary>
	/// Takes the verdict of LicenseCe, which must have been initialized for the product first.
	/// Without a licence the program runs as the trial edition.
	/// </summary>
	public class LicenseManager : ILicenseManager
	{
		#region Private Fields

		private static LicenseManager _licenseManager;
		private bool _initialized;
		private bool _licensed;
		private bool _noLicenseReported;

		#endregion

		#region Private Constructors

		private LicenseManager()
		{
		}

		#endregion

		#region Public Properties

		/// <summary>
		/// Lazily created singleton; not thread safe.
		/// </summary>
		public static ILicenseManager Current
		{
			get
			{
				if (_licenseManager == null) _licenseManager = new LicenseManager();
				return _licenseManager;
			}
		}

		#endregion

		#region Public Methods

		/// <summary>
		/// Says once that no licence was found.
		/// </summary>
		public void Initialize()
		{
			_licensed = LicenseCe.IsLicensed;
			_initialized = true;
			if (!_licensed && !_noLicenseReported)
			{
				_noLicenseReported = true;
				FormInteraction.InfoBox(Strings.NoLicenseFound);
			}
		}

		public bool IsTrial()
		{
			return !_licensed;
		}

		public string GetEditionName()
		{
			if (!_initialized) return Strings.Unknown;
			return (_licensed ? Strings.FreeEdition : Strings.TrialEdition);
		}

		#endregion
	}
}
