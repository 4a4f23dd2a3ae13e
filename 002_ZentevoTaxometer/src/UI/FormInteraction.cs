/*
 * Shows modal OK message boxes captioned with the application name, as information or as an error;
 * ErrorBox reports MainForm's exceeded input limits.
 */
using System.Windows.Forms;
using Zentevo.Taxometer.Resources.Text;

namespace Zentevo.Taxometer.UI
{
	public class FormInteraction
	{
		public static void InfoBox(string text)
		{
			MessageBox.Show(text, Strings.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Information, MessageBoxDefaultButton.Button1);
		}

		public static void ErrorBox(string text)
		{
			MessageBox.Show(text, Strings.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1);
		}
	}
}
