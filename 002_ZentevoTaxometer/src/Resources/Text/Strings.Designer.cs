namespace Zentevo.Taxometer.Resources.Text {
    internal class Strings {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        internal Strings() {
        }
        
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if ((object.ReferenceEquals(resourceMan, null))) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("Zentevo.Taxometer.Resources.Text.Strings", typeof(Strings).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        internal static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }
        
        internal static string AboutMenuItem {
            get {
                return ResourceManager.GetString("AboutMenuItem", resourceCulture);
            }
        }
        
        internal static string ApplicationName {
            get {
                return ResourceManager.GetString("ApplicationName", resourceCulture);
            }
        }
        
        internal static string AskCloseApplication {
            get {
                return ResourceManager.GetString("AskCloseApplication", resourceCulture);
            }
        }
        
        internal static string CalculateMenuItem {
            get {
                return ResourceManager.GetString("CalculateMenuItem", resourceCulture);
            }
        }
        
        internal static string Call31300 {
            get {
                return ResourceManager.GetString("Call31300", resourceCulture);
            }
        }
        
        internal static string Call40100 {
            get {
                return ResourceManager.GetString("Call40100", resourceCulture);
            }
        }
        
        internal static string Call60160 {
            get {
                return ResourceManager.GetString("Call60160", resourceCulture);
            }
        }
        
        internal static string Company31300 {
            get {
                return ResourceManager.GetString("Company31300", resourceCulture);
            }
        }
        
        internal static string Company40100 {
            get {
                return ResourceManager.GetString("Company40100", resourceCulture);
            }
        }
        
        internal static string Company60160 {
            get {
                return ResourceManager.GetString("Company60160", resourceCulture);
            }
        }
        
        internal static string DistanceLabel {
            get {
                return ResourceManager.GetString("DistanceLabel", resourceCulture);
            }
        }
        
        internal static string DistanceValueExceeded {
            get {
                return ResourceManager.GetString("DistanceValueExceeded", resourceCulture);
            }
        }
        
        internal static string DoneMenuItem {
            get {
                return ResourceManager.GetString("DoneMenuItem", resourceCulture);
            }
        }
        
        internal static string FreeEdition {
            get {
                return ResourceManager.GetString("FreeEdition", resourceCulture);
            }
        }
        
        internal static string IdleTimeLabel {
            get {
                return ResourceManager.GetString("IdleTimeLabel", resourceCulture);
            }
        }
        
        internal static string IdleTimeValueExceeded {
            get {
                return ResourceManager.GetString("IdleTimeValueExceeded", resourceCulture);
            }
        }
        
        internal static string LongApplicationName {
            get {
                return ResourceManager.GetString("LongApplicationName", resourceCulture);
            }
        }
        
        internal static string MenuMenuItem {
            get {
                return ResourceManager.GetString("MenuMenuItem", resourceCulture);
            }
        }
        
        internal static string MoreThanFourPersonsLabel {
            get {
                return ResourceManager.GetString("MoreThanFourPersonsLabel", resourceCulture);
            }
        }
        
        internal static string No {
            get {
                return ResourceManager.GetString("No", resourceCulture);
            }
        }
        
        internal static string NoLicenseFound {
            get {
                return ResourceManager.GetString("NoLicenseFound", resourceCulture);
            }
        }
        
        internal static string OrderModeLabel {
            get {
                return ResourceManager.GetString("OrderModeLabel", resourceCulture);
            }
        }
        
        internal static string OrderModeNone {
            get {
                return ResourceManager.GetString("OrderModeNone", resourceCulture);
            }
        }
        
        internal static string OrderModeRadio {
            get {
                return ResourceManager.GetString("OrderModeRadio", resourceCulture);
            }
        }
        
        internal static string OrderModeStandPhone {
            get {
                return ResourceManager.GetString("OrderModeStandPhone", resourceCulture);
            }
        }
        
        internal static string Price {
            get {
                return ResourceManager.GetString("Price", resourceCulture);
            }
        }
        
        internal static string PriceFormatted {
            get {
                return ResourceManager.GetString("PriceFormatted", resourceCulture);
            }
        }
        
        internal static string RedLetterDayLabel {
            get {
                return ResourceManager.GetString("RedLetterDayLabel", resourceCulture);
            }
        }
        
        internal static string TariffTypeNight {
            get {
                return ResourceManager.GetString("TariffTypeNight", resourceCulture);
            }
        }
        
        internal static string TariffTypeRedLetterDay {
            get {
                return ResourceManager.GetString("TariffTypeRedLetterDay", resourceCulture);
            }
        }
        
        internal static string TariffTypeWorkingDay {
            get {
                return ResourceManager.GetString("TariffTypeWorkingDay", resourceCulture);
            }
        }
        
        internal static string TourDateLabel {
            get {
                return ResourceManager.GetString("TourDateLabel", resourceCulture);
            }
        }
        
        internal static string TourTimeLabel {
            get {
                return ResourceManager.GetString("TourTimeLabel", resourceCulture);
            }
        }
        
        internal static string TrialEdition {
            get {
                return ResourceManager.GetString("TrialEdition", resourceCulture);
            }
        }
        
        internal static string TrialSuffix {
            get {
                return ResourceManager.GetString("TrialSuffix", resourceCulture);
            }
        }
        
        internal static string Unknown {
            get {
                return ResourceManager.GetString("Unknown", resourceCulture);
            }
        }
        
        internal static string Yes {
            get {
                return ResourceManager.GetString("Yes", resourceCulture);
            }
        }
    }
}
