/*
 * Tests the Vienna taxi-fare program end to end and through its pricing classes. UI tests start
 * MainForm with its start-up boxes answered, reach its private controls by field name through
 * Ui.Get, and enter inputs. They open the menu through Ui.Popup so its handler updates the
 * Calculate item, click items, and compare the "caption: text" of every box that appears. Each UI
 * test closes the form in a finally block through the Done item. The pricing tests call
 * TariffFactory and ViennaTaxi directly and pin the tariff-type boundaries, distance stages, idle
 * time and supplements to exact prices.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Windows.Forms;
using Xunit;
using Zentevo.Taxometer.Pricing.Configuration;
using Zentevo.Taxometer.Pricing.Locations;
using Zentevo.Taxometer.Shared.Text;
using Zentevo.Taxometer.UI;
using Zentevo.WindowsMobile.Controls;

public class TaxometerTests
{
    /// <summary>
    /// Runs before every test, because xUnit creates a new instance for each test, so each one
    /// starts from the default device.
    /// </summary>
    public TaxometerTests() { Device.Use(); }

    /// <summary>Starts the main window as Program.Main does, answering the start-up boxes.</summary>
    static MainForm Start(out List<string> boxes)
    {
        MainForm form = null;
        // DoEvents processes pending messages while Answer's timer is still running, so boxes
        // raised just after Show are answered and recorded as well.
        boxes = Ui.Answer(DialogResult.OK, () => { form = new MainForm(); form.Show(); Application.DoEvents(); });
        return form;
    }

    static MainForm Start()
    {
        List<string> boxes;
        return Start(out boxes);
    }

    /// <summary>
    /// Clicking Done closes the form without the confirmation box that form.Close raises, as T7
    /// checks.
    /// </summary>
    static void Close(MainForm form)
    {
        Ui.Get<MenuItem>(form, "DoneMenuItem").PerformClick();
    }

    /// <summary>
    /// Fills every input through the form's private fields, then opens the menu so its Popup
    /// handler can set the Calculate item's state before the click, and returns the boxes the
    /// calculation shows.
    /// </summary>
    static List<string> Calculate(MainForm form, string date, string time, string distance, string idleTime,
        OrderMode orderMode = OrderMode.None, bool redLetterDay = false, bool moreThanFourPersons = false)
    {
        Ui.Get<DateTextBox>(form, "TourDateTextBox").SetDate(DateTime.ParseExact(date, "yyyy-MM-dd", CultureInfo.InvariantCulture));
        Ui.Get<TimeTextBox>(form, "TourTimeTextBox").SetTime(DateTime.ParseExact(time, "HH:mm", CultureInfo.InvariantCulture));
        Ui.Get<DoubleTextBox>(form, "DistanceTextBox").Text = distance;
        Ui.Get<DoubleTextBox>(form, "IdleTimeTextBox").Text = idleTime;
        // The enum's numeric value is used as the combo-box index, so OrderMode members must stay
        // in the same order as the combo's items.
        Ui.Get<ComboBox>(form, "OrderModeComboBox").SelectedIndex = (int)orderMode;
        Ui.Get<YesNoCheckBox>(form, "RedLetterDayCheckBox").Checked = redLetterDay;
        Ui.Get<YesNoCheckBox>(form, "MoreThanFourPersonsCheckBox").Checked = moreThanFourPersons;
        Ui.Popup(Ui.Get<MenuItem>(form, "MenuMenuItem"));
        return Ui.Answer(DialogResult.OK, () => Ui.Get<MenuItem>(form, "CalculatePriceMenuItem").PerformClick());
    }

    [Fact]
    public void T1_StartShowsLocalizedWindow()
    {
        DateTime before = DateTime.Now;
        MainForm form = Start();
        try
        {
            var formatInfo = DateTimeFormatInfo.CurrentInfo;
            Assert.Equal("Taxometer Vienna (Trial)", form.Text);
            Assert.Equal("Date [" + formatInfo.ShortDatePattern + "]", Ui.Get<Label>(form, "TourDateLabel").Text);
            Assert.Equal("Time [" + formatInfo.ShortTimePattern + "]", Ui.Get<Label>(form, "TourTimeLabel").Text);
            Assert.Equal("Distance [km]", Ui.Get<Label>(form, "DistanceLabel").Text);
            Assert.Equal("Calculate", Ui.Get<MenuItem>(form, "CalculatePriceMenuItem").Text);
            Assert.Equal("No", Ui.Get<YesNoCheckBox>(form, "RedLetterDayCheckBox").Text);
            Assert.Equal("None", Ui.Get<ComboBox>(form, "OrderModeComboBox").Text);
            Assert.Equal(before.Date, Ui.Get<DateTextBox>(form, "TourDateTextBox").Value);
            Assert.Equal(before.ToString(formatInfo.ShortDatePattern), Ui.Get<DateTextBox>(form, "TourDateTextBox").Text);
            // The start time must lie between one minute before the test started and the current
            // time.
            Assert.InRange(Ui.Get<TimeTextBox>(form, "TourTimeTextBox").Value.TimeOfDay,
                before.TimeOfDay - TimeSpan.FromMinutes(1), DateTime.Now.TimeOfDay);
        }
        finally { Close(form); }
    }

    [Fact]
    public void T2_CalculateShowsPriceAndTariffType()
    {
        MainForm form = Start();
        try
        {
            Assert.Equal(new[] { "Taxometer: Price: 9.60 EUR\nTariff: Working day" }, Calculate(form, "2012-12-03", "10:00", "5", "0"));
            Assert.Equal(new[] { "Taxometer: Price: 16.10 EUR\nTariff: Night" },
                Calculate(form, "2012-12-03", "23:30", "5", "1", OrderMode.Radio, false, true));
            // 2012-12-04 is a Tuesday, but the checked red-letter box selects that tariff; the
            // empty distance and idle boxes count as zero, so the price is the 4.30 red-letter
            // base plus the 1.25 stand-phone supplement, 5.55.
            Assert.Equal(new[] { "Taxometer: Price: 5.55 EUR\nTariff: Sunday or red-letter day" },
                Calculate(form, "2012-12-04", "12:00", "", "", OrderMode.StandPhone, true));
        }
        finally { Close(form); }
    }

    [Fact]
    public void T3_InvalidInputsDisableCalculate()
    {
        MainForm form = Start();
        try
        {
            // The Calculate item's Enabled state is checked only after Popup, which re-evaluates
            // it, so each change of text is followed by a Popup.
            MenuItem menu = Ui.Get<MenuItem>(form, "MenuMenuItem"), calculate = Ui.Get<MenuItem>(form, "CalculatePriceMenuItem");
            Ui.Popup(menu);
            Assert.True(calculate.Enabled);
            foreach (string box in new[] { "TourDateTextBox", "TourTimeTextBox", "DistanceTextBox", "IdleTimeTextBox" })
            {
                TextBox textBox = Ui.Get<TextBox>(form, box);
                string valid = textBox.Text;
                // "99:99.x" is invalid for the date, time and both number boxes; putting the
                // earlier text back must enable Calculate again.
                textBox.Text = "99:99.x";
                Ui.Popup(menu);
                Assert.False(calculate.Enabled, box);
                textBox.Text = valid;
                Ui.Popup(menu);
                Assert.True(calculate.Enabled, box);
            }
        }
        finally { Close(form); }
    }

    [Fact]
    public void T4_TrialEditionRules()
    {
        MainForm form = Start();
        try
        {
            // The trial edition disables the date and time boxes and all three call items.
            Assert.False(Ui.Get<DateTextBox>(form, "TourDateTextBox").Enabled);
            Assert.False(Ui.Get<TimeTextBox>(form, "TourTimeTextBox").Enabled);
            Ui.Popup(Ui.Get<MenuItem>(form, "MenuMenuItem"));
            Assert.False(Ui.Get<MenuItem>(form, "Call60160MenuItem").Enabled);
            Assert.False(Ui.Get<MenuItem>(form, "Call40100MenuItem").Enabled);
            Assert.False(Ui.Get<MenuItem>(form, "Call31300MenuItem").Enabled);

            // Over the 10 km or 5 min limit, the result is the trial message instead of a price;
            // breaking both limits gives two boxes, and exactly 10 km and 5 min still give the
            // single price box.
            Assert.Equal(new[] { "Taxometer: The trial edition calculates distances up to 10 km." }, Calculate(form, "2012-12-03", "10:00", "10.01", "0"));
            Assert.Equal(new[] { "Taxometer: The trial edition calculates idle times up to 5 min." }, Calculate(form, "2012-12-03", "10:00", "1", "5.5"));
            Assert.Equal(2, Calculate(form, "2012-12-03", "10:00", "11", "6").Count);
            Assert.Single(Calculate(form, "2012-12-03", "10:00", "10", "5"));
        }
        finally { Close(form); }
    }

    [Fact]
    public void T5_CallTaxiCompanies()
    {
        MainForm form = Start();
        try
        {
            string log = Device.Capture(() =>
            {
                // The items are clicked without opening the menu, and the log shows each call with
                // its number and name after a prompt.
                foreach (string number in new[] { "60160", "40100", "31300" })
                    Ui.Get<MenuItem>(form, "Call" + number + "MenuItem").PerformClick();
            });
            Assert.Contains("[device] call 60160 (Taxi 60160) after prompt", log);
            Assert.Contains("[device] call 40100 (Taxi 40100) after prompt", log);
            Assert.Contains("[device] call 31300 (Taxi 31300) after prompt", log);
        }
        finally { Close(form); }
    }

    [Fact]
    public void T6_AboutBox()
    {
        MainForm form = Start();
        try
        {
            // The About text is taken from the first box answered while the About item runs.
            string about = Ui.Answer(DialogResult.OK, () => Ui.Get<MenuItem>(form, "AboutMenuItem").PerformClick())[0];
            Assert.StartsWith("About Taxometer: Taxometer 1.0 Trial Edition", about);
            Assert.Contains("ZentevoSmpTools " + new Zentevo.LibraryInfo().ProductVersion, about);
        }
        finally { Close(form); }
    }

    [Fact]
    public void T7_ExitAsksUnlessDone()
    {
        MainForm form = Start();
        // Answering No to the close question keeps the form open and visible, answering Yes
        // disposes it, and closing through Done asks nothing.
        List<string> asked = Ui.Answer(DialogResult.No, () => form.Close());
        Assert.Equal(new[] { "Taxometer: Do you want to close Taxometer?" }, asked);
        Assert.False(form.IsDisposed);
        Assert.True(form.Visible);
        Assert.Single(Ui.Answer(DialogResult.Yes, () => form.Close()));
        Assert.True(form.IsDisposed);

        form = Start();
        Assert.Empty(Ui.Answer(DialogResult.No, () => Close(form)));
        Assert.True(form.IsDisposed);
    }

    /// <summary>
    /// Prices a trip without the UI: the tariff comes from the start date and time plus the
    /// red-letter flag, and minutes is the idle time.
    /// </summary>
    static double Price(string start, double km, double minutes = 0, bool redLetterDay = false, OrderMode orderMode = OrderMode.None, bool moreThanFour = false)
    {
        Tariff tariff = TariffFactory.GetViennaTariff(DateTime.Parse(start, CultureInfo.InvariantCulture), redLetterDay);
        return new ViennaTaxi(tariff, km, minutes, orderMode, moreThanFour).GetPrice();
    }

    static TariffType TypeAt(string start, bool redLetterDay = false)
    {
        return TariffFactory.GetViennaTariff(DateTime.Parse(start, CultureInfo.InvariantCulture), redLetterDay).TariffType;
    }

    [Fact]
    public void T2_TariffTypeByDateAndTime()
    {
        // The boundaries are 05:59 night, 06:00 to 22:59 working day and 23:00 night; Sunday
        // 2012-12-02 is red-letter, and the flag turns both a day and a night time on a Monday
        // into red-letter.
        Assert.Equal(TariffType.Night, TypeAt("2012-12-03 05:59"));
        Assert.Equal(TariffType.WorkingDay, TypeAt("2012-12-03 06:00"));
        Assert.Equal(TariffType.WorkingDay, TypeAt("2012-12-03 22:59"));
        Assert.Equal(TariffType.Night, TypeAt("2012-12-03 23:00"));
        Assert.Equal(TariffType.RedLetterDay, TypeAt("2012-12-02 12:00"));
        Assert.Equal(TariffType.RedLetterDay, TypeAt("2012-12-03 12:00", true));
        Assert.Equal(TariffType.RedLetterDay, TypeAt("2012-12-03 23:30", true));
        // For 7 km, the night tariff at 23:30 costs the same as the Sunday tariff.
        Assert.Equal(Price("2012-12-03 23:30", 7), Price("2012-12-02 12:00", 7));
        Assert.Equal("Working day", TariffTypeText.Get(TariffType.WorkingDay));
        Assert.Equal("Night", TariffTypeText.Get(TariffType.Night));
        // A TariffType value without a text maps to "Unknown".
        Assert.Equal("Unknown", TariffTypeText.Get((TariffType)7));
    }

    [Fact]
    public void T2_DistanceStagesAndBoundaries()
    {
        const string Day = "2012-12-03 10:00", Night = "2012-12-03 02:00";
        // The 3.80 base covers 0.8592 km, and each further 0.1407 km adds 0.20; from 4.001 km and
        // from 9.001 km a new 0.20 step starts at once, and beyond 9 km a step covers 0.1906 km,
        // so 9.1906 still costs 14.20 and 9.1907 costs 14.40.
        Assert.Equal(3.80, Price(Day, 0));
        Assert.Equal(3.80, Price(Day, 0.8592));
        Assert.Equal(4.00, Price(Day, 0.8593));
        Assert.Equal(4.00, Price(Day, 0.8592 + 0.1407));
        Assert.Equal(4.20, Price(Day, 0.8592 + 0.1408));
        Assert.Equal(8.40, Price(Day, 4));
        Assert.Equal(8.60, Price(Day, 4.001));
        Assert.Equal(9.60, Price(Day, 5));
        Assert.Equal(14.00, Price(Day, 9));
        Assert.Equal(14.20, Price(Day, 9.001));
        Assert.Equal(14.20, Price(Day, 9.1906));
        Assert.Equal(14.40, Price(Day, 9.1907));
        // The night tariff follows the same pattern with its own prices: 4.30 for 1 km, and a step
        // beyond 9 km covers 0.1695 km.
        Assert.Equal(4.30, Price(Night, 1));
        Assert.Equal(4.50, Price(Night, 1.001));
        Assert.Equal(9.30, Price(Night, 4));
        Assert.Equal(15.70, Price(Night, 9));
        Assert.Equal(15.90, Price(Night, 9.1695));
        Assert.Equal(16.10, Price(Night, 9.1696));
    }

    [Fact]
    public void T2_IdleTimeAndSupplements()
    {
        const string Day = "2012-12-03 10:00";
        // Idle time is passed in minutes: 25.9 seconds adds one 0.20 step to the 3.80 base and 26
        // seconds adds two, while 10 minutes adds 4.80, that is 24 steps.
        Assert.Equal(4.00, Price(Day, 0, 25.9 / 60));
        Assert.Equal(4.20, Price(Day, 0, 26.0 / 60));
        Assert.Equal(8.60, Price(Day, 0, 10));
        // On the working-day base of 3.80, a radio order adds 2.80, a stand-phone order adds 1.25
        // and more than four persons add 2.00.
        Assert.Equal(6.60, Price(Day, 0, 0, false, OrderMode.Radio));
        Assert.Equal(5.05, Price(Day, 0, 0, false, OrderMode.StandPhone));
        Assert.Equal(5.80, Price(Day, 0, 0, false, OrderMode.None, true));
        // The supplements add to the red-letter base: 4.30 + 2.80 + 2.00 = 9.10, compared to 2
        // decimal places.
        Assert.Equal(4.30 + 2.80 + 2.00, Price(Day, 0, 0, true, OrderMode.Radio, true), 2);
    }
}
