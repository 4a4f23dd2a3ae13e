namespace Zentevo.WindowsCE.Win32
{
    using System;


    /// <summary>
    /// Offers an easy-to-use interface to read and write from/to the registry.
    /// </summary>
    public abstract class RegistryConfiguration
    {
        //------------------------------------------------------------------------------

        private readonly Registry _registry;

        /// <summary>
        /// Initializes a new instance of the <see cref="RegistryConfiguration"/> class.
        /// </summary>
        /// <param name="manufacturer">The name of the application developer.</param>
        /// <param name="applicationName">The name of the application.</param>
        /// <exception cref="ArgumentException"><paramref name="manufacturer"/> is null or empty string.</exception>
        /// <exception cref="ArgumentException"><paramref name="applicationName"/> is null or empty string.</exception>
        protected RegistryConfiguration(string manufacturer, string applicationName)
        {
            // All value access goes through this one Registry instance, so Mode set by one call
            // stays in effect until the next call changes it.
            _registry = new Registry(manufacturer, applicationName);
        }

        //------------------------------------------------------------------------------

        /// <summary>
        /// Sets the string value at the current registry location.
        /// </summary>
        /// <param name="name">The name of the value to set. The value name is appended to the current registry location.</param>
        /// <param name="theValue">The to be set value.</param>
        protected void SetString(
                                string name,
                                string theValue)
        {
            // Mode must be switched before every Transfer because the same instance serves both
            // reads and writes; a leftover Read mode would turn this set into a get.
            _registry.Mode = RegistryMode.Write;
            // In write mode the default argument is passed only to satisfy the shared Transfer
            // signature.
            _registry.Transfer(name, ref theValue, string.Empty);
        }

        //--

        /// <summary>
        /// Gets the string value of the specified value name from the current registry location.
        /// </summary>
        /// <param name="name">The name of the value to get. The value name is appended to the current registry location.</param>
        /// <returns>The value.</returns>
        protected string GetString(string name)
        {
            // A missing value therefore reads back as an empty string, indistinguishable from a
            // stored empty string.
            return GetString(name, string.Empty);
        }

        /// <summary>
        /// Gets the string value of the specified value name from the current registry location.
        /// </summary>
        /// <param name="name">The name of the value to get. The value name is appended to the current registry location.</param>
        /// <param name="defaultValue">The vallue that is returned when the value name does not exist.</param>
        /// <returns>The value.</returns>
        protected string GetString(
                                string name,
                                string defaultValue)
        {
            // The initial value is overwritten by Transfer in read mode; it exists only because a
            // ref argument must be definitely assigned.
            string value = string.Empty;

            // Reset to Read here since a preceding Set call leaves the shared instance in Write
            // mode.
            _registry.Mode = RegistryMode.Read;
            _registry.Transfer(name, ref value, defaultValue);

            return value;
        }

        //------------------------------------------------------------------------------

        /// <summary>
        /// Sets the int value at the current registry location.
        /// </summary>
        /// <param name="name">The name of the value to set. The value name is appended to the current registry location.</param>
        /// <param name="theValue">The to be set value.</param>
        protected void SetInt32(
                                string name,
                                int theValue)
        {
            // Same ordering rule as SetString: the mode is set first so Transfer writes rather
            // than reads.
            _registry.Mode = RegistryMode.Write;
            _registry.Transfer(name, ref theValue, 0);
        }

        //--

        /// <summary>
        /// Gets the int value of the specified value name from the current registry location.
        /// </summary>
        /// <param name="name">The name of the value to get. The value name is appended to the current registry location.</param>
        /// <returns>The value.</returns>
        protected int GetInt32(string name)
        {
            // A missing value reads back as 0, so callers cannot tell an absent value from a
            // stored zero without supplying their own default.
            return GetInt32(name, 0);
        }

        /// <summary>
        /// Gets the int value of the specified value name from the current registry location.
        /// </summary>
        /// <param name="name">The name of the value to get. The value name is appended to the current registry location.</param>
        /// <param name="defaultValue">The vallue that is returned when the value name does not exist.</param>
        /// <returns>The value.</returns>
        protected int GetInt32(
                                string name,
                                int defaultValue)
        {
            // Placeholder required by the ref parameter; Transfer replaces it with the stored
            // value or the default.
            int value = 0;

            _registry.Mode = RegistryMode.Read;
            _registry.Transfer(name, ref value, defaultValue);

            return value;
        }

        //------------------------------------------------------------------------------

        /// <summary>
        /// Sets the bool value at the current registry location.
        /// </summary>
        /// <param name="name">The name of the value to set. The value name is appended to the current registry location.</param>
        /// <param name="theValue">The to be set value.</param>
        protected void SetBoolean(
                                string name,
                                bool theValue)
        {
            // Mode is switched to Write on each call because reads on the same instance leave it
            // in Read mode.
            _registry.Mode = RegistryMode.Write;
            _registry.Transfer(name, ref theValue, false);
        }

        //--

        /// <summary>
        /// Gets the bool value of the specified value name from the current registry location.
        /// </summary>
        /// <param name="name">The name of the value to get. The value name is appended to the current registry location.</param>
        /// <returns>The value.</returns>
        protected bool GetBoolean(string name)
        {
            // Absent values read as false, so only a stored true is distinguishable from a missing
            // entry.
            return GetBoolean(name, false);
        }

        /// <summary>
        /// Gets the bool value of the specified value name from the current registry location.
        /// </summary>
        /// <param name="name">The name of the value to get. The value name is appended to the current registry location.</param>
        /// <param name="defaultValue">The vallue that is returned when the value name does not exist.</param>
        /// <returns>The value.</returns>
        protected bool GetBoolean(
                                string name,
                                bool defaultValue)
        {
            // Placeholder for the ref argument; the result comes from Transfer.
            bool value = false;

            _registry.Mode = RegistryMode.Read;
            // In Read mode Transfer fills value from the registry, or with defaultValue when the
            // name does not exist.
            _registry.Transfer(name, ref value, defaultValue);

            return value;
        }
    }
}
