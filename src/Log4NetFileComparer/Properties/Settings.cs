/*
 * Typed access to three per-user strings, each defaulting to empty, stored through
 * ApplicationSettingsBase. Changed values reach the user's config file only when Save is called on
 * Default.
 */
using System.Configuration;

namespace Meldemex.Core.Utilities.Log4NetFileComparer.Properties
{
    /// <summary>
    /// The user's settings, kept between runs in the user's config file.
    /// </summary>
    internal sealed class Settings : ApplicationSettingsBase
    {
        /// <summary>
        /// One shared instance wrapped by Synchronized, so reads and writes from different threads
        /// go through the same locked wrapper.
        /// </summary>
        public static Settings Default { get; } = (Settings)Synchronized(new Settings());

        [UserScopedSetting]
        [DefaultSettingValue("")]
        public string LastOpenFiles
        {
            // The indexer key must equal the property's name, and nameof keeps the two in step.
            get { return (string)this[nameof(LastOpenFiles)]; }
            set { this[nameof(LastOpenFiles)] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("")]
        public string LastFilterValue
        {
            get { return (string)this[nameof(LastFilterValue)]; }
            set { this[nameof(LastFilterValue)] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("")]
        public string LastSearchValue
        {
            get { return (string)this[nameof(LastSearchValue)]; }
            set { this[nameof(LastSearchValue)] = value; }
        }
    }
}
