/*
 * Runs the whole fare calculator screen. The constructor builds and localizes the controls and
 * seeds date and time with the current moment. OnLoad then initializes licensing and the edition,
 * which sets the title and may lock date and time. Opening the menu re-checks input validation and
 * edition rights to enable its items. Calculating combines date and time into a tour start, gets a
 * tariff, and passes distance, idle time, order mode and persons into ViennaTaxi. The price is
 * shown only when the edition's limits hold, and closing asks for confirmation unless Done set the
 * exit flag.
 */
using Zentevo.Taxometer.Pricing.Configuration;
using Zentevo.Taxometer.Pricing.Locations;
using Zentevo.Taxometer.Resources.Text;
using Zentevo.Taxometer.Shared.Licensing;
using Zentevo.Taxometer.Shared.Text;
using Zentevo.Taxometer.Shared.WindowsMobile.Licensing;
using Zentevo.Text;
using Zentevo.WindowsCE.Forms;
using Zentevo.WindowsCE.Telephony;
using Zentevo.WindowsMobile.Controls;
using Zentevo.WindowsMobile.Cryptography;
using Zentevo.WindowsMobile.Forms;
using Zentevo.Windows.Forms;
using System;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;
using LicenseManager = Zentevo.Taxometer.Shared.WindowsMobile.Licensing.LicenseManager;

namespace Zentevo.Taxometer.UI
{
	public class MainForm : Form
	{
		#region Private Fields

		/// <summary>
		/// Set only by ExitApplication, so OnClosing closes without asking; every other close path
		/// prompts.
		/// </summary>
		private Boolean _forceExitApplication = false;

		#endregion Private Fields

		#region Public Constructors

		public MainForm()
		{
			// Controls must exist before Localization assigns their texts, and Localization must
			// run before the '#' replacements below, which work on the label texts it sets.
			InitializeComponent();
			Localization();
			DateTimeFormatInfo dateTimeFormatInfo = DateTimeFormatInfo.CurrentInfo;
			DateTime dateTimeNow = DateTime.Now;
			ControlUtility.InitializeOrderModeComboBox(OrderModeComboBox);
			RedLetterDayCheckBox.SetTrueOrFalseText();
			MoreThanFourPersonsCheckBox.SetTrueOrFalseText();
			Zentevo.WindowsCE.Forms.ControlUtility.SetCursorToEnd(DistanceTextBox);
			Zentevo.WindowsCE.Forms.ControlUtility.SetCursorToEnd(IdleTimeTextBox);
			// The label text holds a '#' placeholder that becomes the current culture's short date
			// pattern, so the user sees the expected input format.
			this.TourDateLabel.Text = this.TourDateLabel.Text.Replace("#", dateTimeFormatInfo.ShortDatePattern);
			this.TourDateTextBox.Initialize();
			this.TourDateTextBox.SetDate(dateTimeNow);
			this.TourTimeLabel.Text = this.TourTimeLabel.Text.Replace("#", dateTimeFormatInfo.ShortTimePattern);
			this.TourTimeTextBox.Initialize();
			this.TourTimeTextBox.SetTime(dateTimeNow);
			this.DistanceTextBox.Initialize();
			this.DistanceTextBox.SetEmptyValue("0.00");
			this.IdleTimeTextBox.Initialize();
			this.IdleTimeTextBox.SetEmptyValue("0");
			this.DistanceTextBox.Focus();
		}

		#endregion Public Constructors

		#region Form Constructor

		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);
			// Order matters: the license layer is initialized before EditionManager receives it,
			// and both precede the title and control setup that query the edition.
			LicenseCe.Initialize("Txmeter1x", this);
			LicenseManager.Current.Initialize();
			EditionManager.Current.Initialize(LicenseManager.Current);
			this.Text = EditionManager.Current.GetApplicationAndEditionName();
			// Runs after the constructor seeded date and time with the current moment, so a locked
			// edition keeps that moment.
			InitializeControlsAccordingToUsedEdition();
			Int32 deltaSize = SystemInformation.MenuHeight;
			ScrollableFormHelper scrollableFormHelper = new ScrollableFormHelper(this, this.MainPanel, this.MainVerticalScrollBar, deltaSize, -1);
		}

		protected override void OnClosing(CancelEventArgs e)
		{
			if (!_forceExitApplication)
			{
				// No is the default button, and answering No cancels the close.
				DialogResult dialogResult = MessageBox.Show(String.Format(Strings.AskCloseApplication, Strings.ApplicationName), Strings.ApplicationName, MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2);
				if (dialogResult == DialogResult.No) e.Cancel = true;
			}
			base.OnClosing(e);
		}

		#endregion Form Constructor

		#region Private Methods

		/// <summary>
		/// Takes the calendar day from date and the hour and minute from time, dropping seconds:
		/// day D with 14:37:52 yields 14:37:00 on day D.
		/// </summary>
		private static DateTime Combine(DateTime date, DateTime time)
		{
			return new DateTime(date.Year, date.Month, date.Day, time.Hour, time.Minute, 0);
		}

		private void Localization()
		{
			this.DoneMenuItem.Text = Strings.DoneMenuItem;
			this.MenuMenuItem.Text = Strings.MenuMenuItem;
			this.CalculatePriceMenuItem.Text = Strings.CalculateMenuItem;
			this.Call60160MenuItem.Text = Strings.Call60160;
			this.Call40100MenuItem.Text = Strings.Call40100;
			this.Call31300MenuItem.Text = Strings.Call31300;
			this.AboutMenuItem.Text = Strings.AboutMenuItem;
			this.RedLetterDayCheckBox.SetTrueAndFalseText(Strings.Yes, Strings.No);
			this.MoreThanFourPersonsCheckBox.SetTrueAndFalseText(Strings.Yes, Strings.No);
			this.TourDateLabel.Text = Strings.TourDateLabel;
			this.TourTimeLabel.Text = Strings.TourTimeLabel;
			this.RedLetterDayLabel.Text = Strings.RedLetterDayLabel;
			this.DistanceLabel.Text = Strings.DistanceLabel;
			this.IdleTimeLabel.Text = Strings.IdleTimeLabel;
			this.OrderModeLabel.Text = Strings.OrderModeLabel;
			this.MoreThanFourPersonsLabel.Text = Strings.MoreThanFourPersonsLabel;
		}

		private void InitializeControlsAccordingToUsedEdition()
		{
			// Editions that may not change date and time get both boxes disabled, keeping the
			// constructor's current values.
			if (!EditionManager.Current.GetCanChangeDateTime())
			{
				this.TourDateTextBox.Enabled = false;
				this.TourTimeTextBox.Enabled = false;
			}
		}

		private void ExitApplication()
		{
			_forceExitApplication = true;
			this.Close();
		}

		#endregion Private Methods

		private void InitializeComponent()
		{
			this.MainMenu = new System.Windows.Forms.MainMenu();
			this.DoneMenuItem = new System.Windows.Forms.MenuItem();
			this.MenuMenuItem = new System.Windows.Forms.MenuItem();
			this.CalculatePriceMenuItem = new System.Windows.Forms.MenuItem();
			this.Call60160MenuItem = new System.Windows.Forms.MenuItem();
			this.Call40100MenuItem = new System.Windows.Forms.MenuItem();
			this.Call31300MenuItem = new System.Windows.Forms.MenuItem();
			this.AboutMenuItem = new System.Windows.Forms.MenuItem();
			this.MainPanel = new System.Windows.Forms.Panel();
			this.IdleTimeLabel = new System.Windows.Forms.Label();
			this.DistanceLabel = new System.Windows.Forms.Label();
			this.RedLetterDayLabel = new System.Windows.Forms.Label();
			this.TourTimeLabel = new System.Windows.Forms.Label();
			this.TourDateLabel = new System.Windows.Forms.Label();
			this.OrderModeLabel = new System.Windows.Forms.Label();
			this.OrderModeComboBox = new System.Windows.Forms.ComboBox();
			this.MoreThanFourPersonsLabel = new System.Windows.Forms.Label();
			this.MainVerticalScrollBar = new System.Windows.Forms.VScrollBar();
			this.MoreThanFourPersonsCheckBox = new Zentevo.WindowsMobile.Controls.YesNoCheckBox();
			this.TourDateTextBox = new Zentevo.WindowsMobile.Controls.DateTextBox();
			this.TourTimeTextBox = new Zentevo.WindowsMobile.Controls.TimeTextBox();
			this.RedLetterDayCheckBox = new Zentevo.WindowsMobile.Controls.YesNoCheckBox();
			this.DistanceTextBox = new Zentevo.WindowsMobile.Controls.DoubleTextBox();
			this.IdleTimeTextBox = new Zentevo.WindowsMobile.Controls.DoubleTextBox();
			// 
			// MainMenu
			// 
			this.MainMenu.MenuItems.Add(this.DoneMenuItem);
			this.MainMenu.MenuItems.Add(this.MenuMenuItem);
			// 
			// DoneMenuItem
			// 
			this.DoneMenuItem.Text = "@Done";
			this.DoneMenuItem.Click += new System.EventHandler(this.DoneMenuItem_Click);
			// 
			// MenuMenuItem
			// 
			this.MenuMenuItem.MenuItems.Add(this.CalculatePriceMenuItem);
			this.MenuMenuItem.MenuItems.Add(this.Call60160MenuItem);
			this.MenuMenuItem.MenuItems.Add(this.Call40100MenuItem);
			this.MenuMenuItem.MenuItems.Add(this.Call31300MenuItem);
			this.MenuMenuItem.MenuItems.Add(this.AboutMenuItem);
			this.MenuMenuItem.Text = "@Menu";
			this.MenuMenuItem.Popup += new System.EventHandler(this.MenuMenuItem_Popup);
			// 
			// CalculatePriceMenuItem
			// 
			this.CalculatePriceMenuItem.Text = "@Calc";
			this.CalculatePriceMenuItem.Click += new System.EventHandler(this.CalculatePriceMenuItem_Click);
			// 
			// Call60160MenuItem
			// 
			this.Call60160MenuItem.Text = "@Call60160";
			this.Call60160MenuItem.Click += new System.EventHandler(this.Call60160MenuItem_Click);
			// 
			// Call40100MenuItem
			// 
			this.Call40100MenuItem.Text = "@Call40100";
			this.Call40100MenuItem.Click += new System.EventHandler(this.Call40100MenuItem_Click);
			// 
			// Call31300MenuItem
			// 
			this.Call31300MenuItem.Text = "@Call31300";
			this.Call31300MenuItem.Click += new System.EventHandler(this.Call31300MenuItem_Click);
			// 
			// AboutMenuItem
			// 
			this.AboutMenuItem.Text = "@About";
			this.AboutMenuItem.Click += new System.EventHandler(this.AboutMenuItem_Click);
			// 
			// MainPanel
			// 
			this.MainPanel.Controls.Add(this.TourDateLabel);
			this.MainPanel.Controls.Add(this.TourDateTextBox);
			this.MainPanel.Controls.Add(this.TourTimeLabel);
			this.MainPanel.Controls.Add(this.TourTimeTextBox);
			this.MainPanel.Controls.Add(this.RedLetterDayLabel);
			this.MainPanel.Controls.Add(this.RedLetterDayCheckBox);
			this.MainPanel.Controls.Add(this.DistanceLabel);
			this.MainPanel.Controls.Add(this.DistanceTextBox);
			this.MainPanel.Controls.Add(this.IdleTimeLabel);
			this.MainPanel.Controls.Add(this.IdleTimeTextBox);
			this.MainPanel.Controls.Add(this.OrderModeLabel);
			this.MainPanel.Controls.Add(this.OrderModeComboBox);
			this.MainPanel.Controls.Add(this.MoreThanFourPersonsLabel);
			this.MainPanel.Controls.Add(this.MoreThanFourPersonsCheckBox);
			this.MainPanel.Location = new System.Drawing.Point(4, 4);
			this.MainPanel.Size = new System.Drawing.Size(157, 372);
			// 
			// IdleTimeLabel
			// 
			this.IdleTimeLabel.Location = new System.Drawing.Point(4, 207);
			this.IdleTimeLabel.Size = new System.Drawing.Size(152, 22);
			this.IdleTimeLabel.Text = "@Idle Time [min]";
			// 
			// DistanceLabel
			// 
			this.DistanceLabel.Location = new System.Drawing.Point(4, 154);
			this.DistanceLabel.Size = new System.Drawing.Size(152, 22);
			this.DistanceLabel.Text = "@Distance [km]";
			// 
			// RedLetterDayLabel
			// 
			this.RedLetterDayLabel.Location = new System.Drawing.Point(4, 104);
			this.RedLetterDayLabel.Size = new System.Drawing.Size(152, 22);
			this.RedLetterDayLabel.Text = "@Red Letter Day";
			// 
			// TourTimeLabel
			// 
			this.TourTimeLabel.Location = new System.Drawing.Point(4, 52);
			this.TourTimeLabel.Size = new System.Drawing.Size(152, 22);
			this.TourTimeLabel.Text = "@Time [#]";
			// 
			// TourDateLabel
			// 
			this.TourDateLabel.Location = new System.Drawing.Point(4, 0);
			this.TourDateLabel.Size = new System.Drawing.Size(152, 22);
			this.TourDateLabel.Text = "@Date [#]";
			// 
			// OrderModeLabel
			// 
			this.OrderModeLabel.Location = new System.Drawing.Point(4, 262);
			this.OrderModeLabel.Size = new System.Drawing.Size(152, 22);
			this.OrderModeLabel.Text = "@Order Mode";
			// 
			// OrderModeComboBox
			// 
			this.OrderModeComboBox.Location = new System.Drawing.Point(4, 288);
			// 
			// MoreThanFourPersonsLabel
			// 
			this.MoreThanFourPersonsLabel.Location = new System.Drawing.Point(4, 317);
			this.MoreThanFourPersonsLabel.Size = new System.Drawing.Size(152, 22);
			this.MoreThanFourPersonsLabel.Text = "@More than 4 persons";
			// 
			// MainVerticalScrollBar
			// 
			this.MainVerticalScrollBar.Location = new System.Drawing.Point(169, 0);
			this.MainVerticalScrollBar.Size = new System.Drawing.Size(6, 376);
			// 
			// MoreThanFourPersonsCheckBox
			// 
			this.MoreThanFourPersonsCheckBox.Location = new System.Drawing.Point(4, 343);
			this.MoreThanFourPersonsCheckBox.Size = new System.Drawing.Size(152, 22);
			this.MoreThanFourPersonsCheckBox.Text = "Yes/No";
			// 
			// TourDateTextBox
			// 
			this.TourDateTextBox.Location = new System.Drawing.Point(4, 25);
			this.TourDateTextBox.Size = new System.Drawing.Size(152, 22);
			this.TourDateTextBox.Text = "00.00.0000";
			// 
			// TourTimeTextBox
			// 
			this.TourTimeTextBox.Location = new System.Drawing.Point(4, 77);
			this.TourTimeTextBox.Size = new System.Drawing.Size(152, 22);
			this.TourTimeTextBox.Text = "00:00";
			// 
			// RedLetterDayCheckBox
			// 
			this.RedLetterDayCheckBox.Location = new System.Drawing.Point(4, 129);
			this.RedLetterDayCheckBox.Size = new System.Drawing.Size(152, 22);
			this.RedLetterDayCheckBox.Text = "Yes/No";
			// 
			// DistanceTextBox
			// 
			this.DistanceTextBox.Location = new System.Drawing.Point(2, 180);
			this.DistanceTextBox.Size = new System.Drawing.Size(152, 22);
			this.DistanceTextBox.Text = "0.00";
			// 
			// IdleTimeTextBox
			// 
			this.IdleTimeTextBox.Location = new System.Drawing.Point(4, 233);
			this.IdleTimeTextBox.Size = new System.Drawing.Size(152, 22);
			this.IdleTimeTextBox.Text = "0";
			// 
			// MainForm
			// 
			this.ClientSize = new System.Drawing.Size(176, 400);
			this.Controls.Add(this.MainPanel);
			this.Controls.Add(this.MainVerticalScrollBar);
			this.Menu = this.MainMenu;
			this.Text = "Taxometer";
		}

		private void DoneMenuItem_Click(Object sender, EventArgs e)
		{
			ExitApplication();
		}

		/// <summary>
		/// Returns true only when distance and idle time are within the edition's caps, showing one
		/// error box per exceeded value. With a trial cap of 10, a distance of 12.5 shows one error
		/// and returns false; a full edition's int.MaxValue cap is in practice never exceeded.
		/// </summary>
		private bool ShowCalculationResult()
		{
			Int32 notValidValuesCounter = 0;

			if (DistanceTextBox.Value > EditionManager.Current.GetMaxDistance())
			{
				notValidValuesCounter++;
				FormInteraction.ErrorBox(String.Format(Strings.DistanceValueExceeded, EditionManager.Current.GetMaxDistance()));
			}
			if (IdleTimeTextBox.Value > EditionManager.Current.GetMaxIdleTime())
			{
				notValidValuesCounter++;
				FormInteraction.ErrorBox(String.Format(Strings.IdleTimeValueExceeded, EditionManager.Current.GetMaxIdleTime()));
			}

			return (notValidValuesCounter == 0);
		}

		private void CalculatePriceMenuItem_Click(Object sender, EventArgs e)
		{
			DateTime tourStart = Combine(this.TourDateTextBox.Value, this.TourTimeTextBox.Value);
			Tariff tariff = TariffFactory.GetViennaTariff(tourStart, this.RedLetterDayCheckBox.Checked);
			// The selected Item's Id holds the OrderMode value as an int, as set by
			// ControlUtility.InitializeOrderModeComboBox.
			Pricing.Configuration.OrderMode orderMode = (Pricing.Configuration.OrderMode)((Item)this.OrderModeComboBox.SelectedItem).Id;
			ViennaTaxi viennaTaxi = new ViennaTaxi(tariff, this.DistanceTextBox.Value, this.IdleTimeTextBox.Value, orderMode, this.MoreThanFourPersonsCheckBox.Checked);
			Double price = viennaTaxi.GetPrice();

			String tariffType = TariffTypeText.Get(tariff.TariffType);
			// The resource template is passed through BackslashUndoEscape before formatting, with
			// the price as argument 0 and the tariff type text as argument 1.
			String msgTemplate = StringUtility.BackslashUndoEscape(Strings.PriceFormatted);

			// The price is already computed at this point; the limit check decides only whether it
			// is shown or error boxes appear instead.
			if (ShowCalculationResult())
				MessageBox.Show(String.Format(msgTemplate, price, tariffType), Strings.ApplicationName);
		}

		private void AboutMenuItem_Click(Object sender, EventArgs e)
		{
			// Combines the license's edition name with the shared library's product version into
			// the about text.
			String aboutText =
				"Taxometer 1.0 " + LicenseManager.Current.GetEditionName() + "\n\n" +
				"    Copyright 2011-2012\n" +
				"    Jane Example\n\n" +
				"http://www.vendor.example\n" +
				"mailto:info@vendor.example\n\n" +
				"ZentevoSmpTools " + new LibraryInfo().ProductVersion;

			MessageBox.Show(aboutText, "About Taxometer");
		}

		private void Call60160MenuItem_Click(Object sender, EventArgs e)
		{
			// Each call item dials its fixed number with a localized display name;
			// MenuMenuItem_Popup disables all three when the edition forbids calling.
			Phone.SimpleCall("60160", true, Strings.Company60160);
		}

		private void Call40100MenuItem_Click(Object sender, EventArgs e)
		{
			Phone.SimpleCall("40100", true, Strings.Company40100);
		}

		private void Call31300MenuItem_Click(Object sender, EventArgs e)
		{
			Phone.SimpleCall("31300", true, Strings.Company31300);
		}

		private void MenuMenuItem_Popup(Object sender, EventArgs e)
		{
			// Evaluated each time the menu opens, so Calculate is enabled only while all four
			// inputs pass their validation, and the call items follow the edition.
			this.CalculatePriceMenuItem.Enabled = IsValid();
			Boolean enabled = EditionManager.Current.GetCanCall();
			this.Call60160MenuItem.Enabled = enabled;
			this.Call40100MenuItem.Enabled = enabled;
			this.Call31300MenuItem.Enabled = enabled;
		}

		private Boolean IsValid()
		{
			// Each box reports its own ValidationError flag; one failing input makes the whole
			// form invalid.
			Boolean isValidTourDate = (this.TourDateTextBox.ValidationError == false);
			Boolean isValidTourTime = (this.TourTimeTextBox.ValidationError == false);
			Boolean isValidDistance = (this.DistanceTextBox.ValidationError == false);
			Boolean isValidIdleTime = (this.IdleTimeTextBox.ValidationError == false);
			Boolean isValid = (isValidTourDate && isValidTourTime && isValidDistance && isValidIdleTime);
			return isValid;
		}

		#region Private Member Variables

		private System.Windows.Forms.MenuItem DoneMenuItem;
		private System.Windows.Forms.MenuItem CalculatePriceMenuItem;
		private System.Windows.Forms.MenuItem Call60160MenuItem;
		private System.Windows.Forms.MenuItem Call40100MenuItem;
		private System.Windows.Forms.MenuItem Call31300MenuItem;
		private System.Windows.Forms.MenuItem AboutMenuItem;
		private System.Windows.Forms.Panel MainPanel;
		private System.Windows.Forms.VScrollBar MainVerticalScrollBar;
		private System.Windows.Forms.Label DistanceLabel;
		private Zentevo.WindowsMobile.Controls.DoubleTextBox DistanceTextBox;
		private System.Windows.Forms.Label IdleTimeLabel;
		private Zentevo.WindowsMobile.Controls.DoubleTextBox IdleTimeTextBox;
		private System.Windows.Forms.Label RedLetterDayLabel;
		private Zentevo.WindowsMobile.Controls.YesNoCheckBox RedLetterDayCheckBox;
		private System.Windows.Forms.MenuItem MenuMenuItem;
		private System.Windows.Forms.Label TourDateLabel;
		private Zentevo.WindowsMobile.Controls.DateTextBox TourDateTextBox;
		private System.Windows.Forms.Label TourTimeLabel;
		private Zentevo.WindowsMobile.Controls.TimeTextBox TourTimeTextBox;
		private System.Windows.Forms.Label OrderModeLabel;
		private System.Windows.Forms.ComboBox OrderModeComboBox;
		private System.Windows.Forms.Label MoreThanFourPersonsLabel;
		private Zentevo.WindowsMobile.Controls.YesNoCheckBox MoreThanFourPersonsCheckBox;
		private System.Windows.Forms.MainMenu MainMenu;

		#endregion Private Member Variables
	}
}
