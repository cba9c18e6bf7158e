/*
 * Holds the add-in's process-wide settings in static fields and persists them under a
 * configuration registry key. The static constructor loads from the registry once and silently
 * keeps the field defaults if that load throws. LoadOptionsFromRegistry overlays stored values,
 * some as DWORDs and some as JSON strings, switches the service URIs to match the server location
 * and publishes UpdateSettings to ApplicationContext. SaveOptionsToRegistry writes the same value
 * names back, and SetFlag and UnsetFlag change a UIOptions bit and save at once. The fields are
 * public and mutable, so a caller that edits them must call SaveOptionsToRegistry for the change
 * to persist.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Win32;
using Newtonsoft.Json;
using Torletra.AutoUpdates.Models;
using Torletra.Json.Outlook;
using Torletra.Util;

namespace Torletra
{
    public static class OptionsManager
    {
        /// <summary>
        /// Default until a stored "UIOptions" DWORD replaces it wholesale; the stored value is not
        /// OR-ed in.
        /// </summary>
        public static UIOptions Options = UIOptions.AutoActivation;
        public static TorletraServerLocation ServerLocation = TorletraServerLocation.Production;

        /// <summary>
        /// Kept when no "UpdateSettings" JSON is stored or the stored JSON fails to parse.
        /// </summary>
        public static UpdateSettings UpdateSettings = new UpdateSettings
                                                      {
                                                          LastInstalledUpdate = DateTime.MinValue,
                                                          MinimumUpdateFrequencyHours = 4,
                                                          EmailAddressesExcludedFromAuthorization = new List<string>(),
                                                          SendUsageData = true
                                                      };

        /// <summary>
        /// Stays null until valid JSON is loaded; the Custom server location and the save path both
        /// check for null.
        /// </summary>
        public static CustomServerSettings CustomServerSettings;
        public static CustomUISettings CustomUISettings = new CustomUISettings();
        public static MessageSettings MessageSettings = new MessageSettings();

        /// <summary>
        /// An exception from the load is swallowed so type initialization cannot fail; any fields
        /// assigned before the throw keep their new values.
        /// </summary>
        static OptionsManager()
        {
            try
            {
                LoadOptionsFromRegistry();
            }
            catch { }
        }

        public static void LoadOptionsFromRegistry()
        {
            // When the key cannot be opened, nothing is changed, including
            // ApplicationContext.UpdateSettings.
            var registryKey = Utils.CreateOrOpenConfigRegistryKey();
            if (registryKey != null)
            {
                var options = registryKey.GetValue("UIOptions");
                if (options != null)
                {
                    // Convert.ToUInt32 throws on a negative or non-numeric value, and that
                    // exception is not caught inside this method.
                    var optionValue = Convert.ToUInt32(options);
                    Options = (UIOptions)optionValue;
                }

                var updateSettings = registryKey.GetValue("UpdateSettings");
                if (updateSettings != null)
                {
                    var value = Convert.ToString(updateSettings);

                    if (!string.IsNullOrEmpty(value))
                    {
                        // Malformed JSON is ignored and the previous value kept; the JSON text
                        // "null" deserializes to null and also keeps it.
                        try
                        {
                            var settings = JsonConvert.DeserializeObject<UpdateSettings>(value);
                            if (settings != null)
                            {
                                UpdateSettings = settings;
                            }
                        }
                        catch { }
                    }
                }


                // Read before "ServerLocation" so that the Custom case below can use the loaded
                // settings.
                var customServerSettings = registryKey.GetValue("CustomServerSettings");
                if (customServerSettings != null)
                {
                    var value = Convert.ToString(customServerSettings);

                    if (!string.IsNullOrEmpty(value))
                    {
                        try
                        {
                            var settings = JsonConvert.DeserializeObject<CustomServerSettings>(value);
                            if (settings != null)
                            {
                                CustomServerSettings = settings;
                            }
                        }
                        catch { }
                    }
                }

                var customUISettings = registryKey.GetValue("CustomUISettings");
                if (customUISettings != null)
                {
                    var value = Convert.ToString(customUISettings);

                    if (!string.IsNullOrEmpty(value))
                    {
                        try
                        {
                            var settings = JsonConvert.DeserializeObject<CustomUISettings>(value);
                            if (settings != null)
                            {
                                CustomUISettings = settings;
                            }
                        }
                        catch { }
                    }
                }

                var serverLocation = registryKey.GetValue("ServerLocation");
                if (serverLocation != null)
                {
                    var locationValue = Convert.ToUInt32(serverLocation);
                    // A number that matches none of the cases is still stored in ServerLocation
                    // but leaves the URIs unchanged.
                    ServerLocation = (TorletraServerLocation)(Int32)locationValue;
                    switch (ServerLocation)
                    {
                        case TorletraServerLocation.Production:
                            TorletraServiceUris.SetProduction();
                            break;
                        case TorletraServerLocation.Staging:
                            TorletraServiceUris.SetStaging();
                            break;
                        case TorletraServerLocation.Development:
                            TorletraServiceUris.SetDevelopment();
                            break;
                        case TorletraServerLocation.Custom:
                            // Custom with no loaded custom settings leaves the URIs as they were.
                            if (CustomServerSettings != null)
                            {
                                TorletraServiceUris.SetCustom(CustomServerSettings);
                            }
                            break;
                    }
                }

                // Published after the JSON load, so ApplicationContext sees either the stored
                // settings or the defaults.
                ApplicationContext.UpdateSettings = UpdateSettings;

                // These separate registry values are applied after the CustomUISettings JSON and
                // so override it. The delay is accepted only from 0 to 10000 inclusive; for
                // example, 15000 is ignored.
                var explorerDelay = registryKey.GetValue("ExplorerSelectionChangedEventDelay");
                if (explorerDelay != null)
                {
                    int explorerDelayValue = Convert.ToInt32(explorerDelay);
                    if (CustomUISettings != null
                        && explorerDelayValue >= 0
                        && explorerDelayValue <= 10000)
                    {
                        CustomUISettings.ExplorerSelectionChangedEventDelay = explorerDelayValue;
                    }
                }

                var explorerCacheAddress = registryKey.GetValue("ExplorerSelectionChangedCacheAddress");
                if (explorerCacheAddress != null)
                {
                    int explorerCacheAddressValue = Convert.ToInt32(explorerCacheAddress);
                    if (CustomUISettings != null)
                    {
                        // Any value above 0 means true; 0 or a negative value means false.
                        CustomUISettings.ExplorerSelectionChangedCacheAddress = explorerCacheAddressValue > 0;
                    }
                }


                var hideSearch = registryKey.GetValue("ExplorerHideSearch");
                if (hideSearch != null)
                {
                    int value = Convert.ToInt32(hideSearch);
                    if (CustomUISettings != null)
                    {
                        CustomUISettings.ExplorerHideSearch = value > 0;
                    }
                }

                var forceDisk = registryKey.GetValue("ForceAttachToDisk");
                if (forceDisk != null)
                {
                    int value = Convert.ToInt32(forceDisk);
                    if (CustomUISettings != null)
                    {
                        CustomUISettings.ForceAttachmentsToDisk = value > 0;
                    }
                }

                // Unlike the other JSON values, this parse has no try, so malformed JSON throws
                // out of the method; the text "null" sets MessageSettings to null, which the save
                // path checks. With no stored value, the in-memory settings are replaced by a
                // fresh instance.
                var messageSettings = registryKey.GetValue("MessageSettings");
                if (messageSettings != null)
                {
                    var settings = JsonConvert.DeserializeObject<MessageSettings>(messageSettings.ToString());
                    MessageSettings = settings;
                }
                else
                {
                    MessageSettings = new MessageSettings();
                }
            }
        }

        public static void SaveOptionsToRegistry()
        {
            var registryKey = Utils.CreateOrOpenConfigRegistryKey();
            if (registryKey != null)
            {
                registryKey.SetValue("UIOptions", Convert.ToUInt32(Options), RegistryValueKind.DWord);
                registryKey.SetValue("ServerLocation", Convert.ToUInt32(ServerLocation), RegistryValueKind.DWord);
                registryKey.SetValue("UpdateSettings", JsonConvert.SerializeObject(UpdateSettings), RegistryValueKind.String);

                if (CustomServerSettings != null)
                {
                    registryKey.SetValue("CustomServerSettings", JsonConvert.SerializeObject(CustomServerSettings), RegistryValueKind.String);
                }

                if (CustomUISettings != null)
                {
                    registryKey.SetValue("CustomUISettings", JsonConvert.SerializeObject(CustomUISettings), RegistryValueKind.String);
                    // With no kind given, SetValue stores the int as a DWORD, the same type the
                    // load reads back.
                    registryKey.SetValue("ExplorerSelectionChangedEventDelay", CustomUISettings.ExplorerSelectionChangedEventDelay);
                    // The booleans are written as 1 or 0, which the load's "> 0" checks turn back
                    // into true or false.
                    registryKey.SetValue("ExplorerSelectionChangedCacheAddress", CustomUISettings.ExplorerSelectionChangedCacheAddress ? 1 : 0, RegistryValueKind.DWord);
                    registryKey.SetValue("ExplorerHideSearch", CustomUISettings.ExplorerHideSearch ? 1 : 0, RegistryValueKind.DWord);
                    registryKey.SetValue("ForceAttachToDisk", CustomUISettings.ForceAttachmentsToDisk ? 1 : 0, RegistryValueKind.DWord);
                }

                if (MessageSettings != null)
                {
                    // Draft-state entries last saved more than 30 days ago are dropped, and the
                    // pruned dictionary replaces the in-memory one as well; an entry saved 31 days
                    // ago disappears.
                    MessageSettings.TorletraONDraftState = MessageSettings.TorletraONDraftState
                        .Where(x => x.Value.LastSaveDate > DateTime.UtcNow.AddDays(-30))
                        .ToDictionary(pair => pair.Key, pair => pair.Value);
                    registryKey.SetValue("MessageSettings", JsonConvert.SerializeObject(MessageSettings), RegistryValueKind.String);
                }
            }
        }

        /// <summary>
        /// Each call rewrites every stored setting, not only the flag.
        /// </summary>
        public static void SetFlag(UIOptions flag)
        {
            Options |= flag;
            SaveOptionsToRegistry();
        }

        public static void UnsetFlag(UIOptions flag)
        {
            Options &= ~flag;
            SaveOptionsToRegistry();
        }

        /// <summary>
        /// True if any bit of flag is set: for a combined flag A|B, having only A returns true, and
        /// a zero flag always returns false.
        /// </summary>
        public static bool HasFlag(UIOptions flag)
        {
            return (Options & flag) != 0;
        }
    }
}
