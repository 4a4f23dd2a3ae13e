/*
 * Starts the application by running MainForm's message loop until that form closes.
 */
using Zentevo.Taxometer.UI;
using System.Windows.Forms;

namespace Zentevo.Taxometer
{
	public class Program
	{
		static void Main()
		{
			Application.Run(new MainForm());
		}
	}
}
