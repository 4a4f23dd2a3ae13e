/*
 * Fills the order-mode combo box with one Item per OrderMode value, shown by its localized name.
 */
using Zentevo.Windows.Forms;
using System.Windows.Forms;

namespace Zentevo.Taxometer.UI
{
	public class ControlUtility
	{
		public static void InitializeOrderModeComboBox(ComboBox orderModeComboBox)
		{
			// Each Id is the enum value cast to int, which MainForm casts back from the selected
			// Item.
			Item[] items = new Item[]
			{
				new Item((int)Pricing.Configuration.OrderMode.None, Resources.Text.Strings.OrderModeNone),
				new Item((int)Pricing.Configuration.OrderMode.Radio, Resources.Text.Strings.OrderModeRadio),
				new Item((int)Pricing.Configuration.OrderMode.StandPhone, Resources.Text.Strings.OrderModeStandPhone)
			};

			orderModeComboBox.DataSource = items;
			orderModeComboBox.DisplayMember = "Name";
			orderModeComboBox.ValueMember = "Id";
		}
	}
}
