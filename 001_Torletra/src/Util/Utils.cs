/*
 * Static helpers for content keys, registry settings, temporary file paths and text length limits,
 * plus an XML deserializer. GeneratePolicyKeysProperty packages a plain content key either
 * RSA-wrapped under an organisation public key or as hex text, and GetKeyFromContract turns a
 * contract's key description back into bytes through GetBytesFromEncodedString, which calls
 * StringToByteArray for hex. The registry helpers all work under SOFTWARE\TORLETRA, reading CONFIG
 * first from the current user and then from the machine hive, while proxy settings are looked up
 * in the opposite order. The only shared state is a set of static readonly values, so the methods
 * need no particular call order.
 */
using HtmlAgilityPack;
using Microsoft.Win32;
using Newtonsoft.Json;
using Torletra.Crypto;
using Torletra.Exceptions;
using Torletra.Json.Outlook;
using MiteRen.v2.Data;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Text.RegularExpressions;

namespace Torletra.Util {
   /// <summary>
   /// Helper methods for content keys, registry settings, temporary files and strings.
   /// </summary>
   public static class Utils {

      #region Constants

      /// <summary>
      /// Json Settings to IGNORE null properties, in the hope to shrink the Json we upload and make it easier to read.
      /// </summary>
      static readonly JsonSerializerSettings JsonIgnoreNullSerializerSetting = new JsonSerializerSettings { NullValueHandling = NullValueHandling.Ignore };

      /// <summary>
      /// The characters that are not valid in a file name.
      /// </summary>
      static readonly char[] InvalidFileNameChars = Path.GetInvalidFileNameChars();

      public static readonly string[] TorletraFileExtensions = { ".tdf", ".tdf.html" };
      #endregion

      #region Extension methods
      /// <summary>
      /// Gets the value using a key from the dictionary.
      /// </summary>
      /// <typeparam name="T">any type</typeparam>
      /// <param name="d">The dictionary.</param>
      /// <param name="key">The key.</param>
      /// <returns>The that is associated with the key. If the key does not exist default T</returns>
      public static T GetValueOrDefault<T>(this Dictionary<string, T> d, string key) {
         // TryGetValue already writes default(T) to t on a miss, so a missing key returns default
         // instead of throwing; a null key still throws from the dictionary.
         T t;
         t = default;
         d.TryGetValue(key, out t);
         return t;
      }
      #endregion

      /// <summary>
      /// Convert from a byte count to a string that is easy to read.
      /// </summary>
      /// <param name="byteCount">the byte count to convert.</param>
      /// <returns>string with units.</returns>
      public static string BytesCountToHumanReadableString(this long byteCount) {
         // Index into the suffix table is the power of 1024, so "place" must stay within 0 to 6.
         string[] Suffix = { "B", "KB", "MB", "GB", "TB", "PB", "EB" };
         // Zero is handled first because Math.Log(0, 1024) is negative infinity and cannot be
         // converted to an index.
         if (byteCount == 0) {
            return $"0{Suffix[0]}";
         }

         // The magnitude is scaled and the sign is put back at the end, e.g. -2048 gives place 1,
         // num 2 and "-2KB".
         long bytes = Math.Abs(byteCount);
         // Floor of log base 1024 picks the largest unit not exceeding the value: 1536 gives log
         // about 1.06, so place 1 and "KB".
         int place = Convert.ToInt32(Math.Floor(Math.Log(bytes, 1024)));
         // Rounded to two decimals, so 1536 becomes 1.5 and the result is "1.5KB".
         double num = Math.Round(bytes / Math.Pow(1024, place), 2);
         return $"{(Math.Sign(byteCount) * num)}{Suffix[place]}";
      }

      /// <summary>
      /// Convert a byte array into a hexadecimal string representation.
      /// </summary>
      /// <param name="bytes">the unencoded byte array to encode.</param>
      /// <returns>the encoded string.</returns>
      /// https://stackoverflow.com/a/18736097
      /// https://stackoverflow.com/a/554921
      public static string ByteToHexString(byte[] bytes) {
         // Two output characters per byte, high nibble first.
         char[] c = new char[bytes.Length * 2];
         for (int j = 0; j < bytes.Length; j++) {
            int b = bytes[j] >> 4;
            // Branch-free nibble to uppercase hex: for b >= 10 the shifted term is 0, so 55 + 10 =
            // 65 is 'A'; for b < 10 it is -1, masked to -7, so 55 + 3 - 7 = 51 is '3'.
            c[j * 2] = (char)(55 + b + (((b - 10) >> 31) & -7));
            b = bytes[j] & 0xF;
            c[j * 2 + 1] = (char)(55 + b + (((b - 10) >> 31) & -7));
         }

         return new string(c);
      }

      /// <summary>
      /// Deep copy made by a JSON round trip; null members are left out of the JSON, so the copy
      /// gets whatever the type's constructor or initialisers set for them, and members the
      /// serializer skips are not copied.
      /// </summary>
      public static T CloneJson<T>(this T source) {
         if (source == null)
            return default;

         var deserializeObject = source;
         var serializeObject = JsonConvert.SerializeObject(deserializeObject, JsonIgnoreNullSerializerSetting);
         return JsonConvert.DeserializeObject<T>(serializeObject, JsonIgnoreNullSerializerSetting);
      }
      public static RegistryKey CreateOrOpenAppIdsRegistryKey() {
         return CreateOrOpenTorletraSubKey("APPIDS");
      }

      public static RegistryKey CreateOrOpenConfigRegistryKey() {
         return CreateOrOpenTorletraSubKey("CONFIG");
      }

      /// <summary>
      /// Creates the registry key HKEY_CURRENT_USER\SOFTWARE\TORLETRA\[subKeyName] if it does not exist. Then returns a handle to the opened 'subKey'.
      /// </summary>
      /// <param name="subKeyName">Name of the sub key.</param>
      /// <returns>Opened Registry key.</returns>
      /// <exception cref="ApplicationException">Throws exception if the subKey could not be opened.</exception>
      public static RegistryKey CreateOrOpenTorletraSubKey(string subKeyName) {
         // Opens HKCU with the process's default view, then builds the path one level at a time
         // only when the full subkey is missing.
         var curUser = RegistryKey.OpenBaseKey(RegistryHive.CurrentUser, RegistryView.Default);
         try {
            var subKey = curUser.OpenSubKey($@"SOFTWARE\TORLETRA\{subKeyName}", true);
            if (subKey == null) {
               // Each level is opened writable or created with read-write permission, so the
               // returned subkey can be written by callers such as DeleteAppIdKeys.
               var swKey = curUser.OpenSubKey("SOFTWARE", true) ?? curUser.CreateSubKey("SOFTWARE", RegistryKeyPermissionCheck.ReadWriteSubTree);
               var torletraKey = swKey.OpenSubKey("TORLETRA", true) ?? swKey.CreateSubKey("TORLETRA", RegistryKeyPermissionCheck.ReadWriteSubTree);
               subKey = torletraKey.OpenSubKey(subKeyName, true) ?? torletraKey.CreateSubKey(subKeyName, RegistryKeyPermissionCheck.ReadWriteSubTree);
            }
            return subKey;
         } catch (Exception e) {
            // Any registry failure, including access denied, is rethrown as ApplicationException
            // with the original as inner exception.
            throw new ApplicationException($@"The registry key HKCU\SOFTWARE\TORLETRA\{subKeyName} could not be opened.", e);
         }
      }

      /// <summary>
      /// Returns the raw registry value object, or null when neither hive has it; each hive is
      /// tried in the default view and then the 32-bit view.
      /// </summary>
      public static object GetConfigRegistryKeyValue(string keyName) {
         // try to get registry at user level first
         object v = Utils.OpenTorletraConfigSubKey(RegistryHive.CurrentUser, RegistryKeyPermissionCheck.ReadSubTree)?.GetValue(keyName);
         if (v == null) {
            // fallback to get registry at system level when user level not exist
            v = Utils.OpenTorletraConfigSubKey(RegistryHive.LocalMachine, RegistryKeyPermissionCheck.ReadSubTree)?.GetValue(keyName);
         }
         return v;
      }

      /// <summary>
      /// Try to open the registry subkey with the default view, but fallbacks to opening with the 32 bit view if that fails
      /// </summary>
      /// <param name="hive">RegistryHive</param>
      /// <param name="permissions">Permissions</param>
      /// <returns>Opened RegistryKey. Null otherwise.</returns>
      public static RegistryKey OpenTorletraConfigSubKey(RegistryHive hive, RegistryKeyPermissionCheck permissions) =>
         Utils.OpenTorletraConfigSubKeyByView(hive, permissions, RegistryView.Default)
         ?? Utils.OpenTorletraConfigSubKeyByView(hive, permissions, RegistryView.Registry32);

      /// <summary>
      /// Attempts to open the registry subkey for the given hive and view
      /// </summary>
      /// <param name="hive">RegistryHive</param>
      /// <param name="permissions">Permissions</param>
      /// <param name="view">RegistryView</param>
      /// <returns>Opened RegistryKey. Null otherwise.</returns>
      public static RegistryKey OpenTorletraConfigSubKeyByView(RegistryHive hive, RegistryKeyPermissionCheck permissions, RegistryView view) {
         // Any failure opening the hive or subkey turns into null so callers can fall through to
         // the next view or hive.
         try {
            var userHive = RegistryKey.OpenBaseKey(hive, view);
            return userHive.OpenSubKey(@"SOFTWARE\TORLETRA\CONFIG", permissions);
         } catch {
            return null;
         }
      }

      /// <summary>
      /// Deletes the application id registry values under HKCU\Software\Torletra\APPIDS.
      /// There should only be one entry, but if there are more they will all be deleted.
      /// </summary>
      /// <remarks>
      /// https://stackoverflow.com/questions/4319363/delete-registry-key-folder-full-of-sub-folders-and-entries
      /// </remarks>
      public static bool DeleteAppIdKeys() {
         // A failure part way through leaves earlier deletions in place while still returning
         // false.
         bool success = true;

         try {
            RegistryKey appIds = Utils.CreateOrOpenTorletraSubKey("APPIDS");
            if (appIds != null) {
               // Only values under APPIDS are removed; subkeys beneath it are left alone.
               string[] entries = appIds.GetValueNames();

               foreach (string entry in entries) {
                  appIds.DeleteValue(entry);
                  ApplicationContext.Logger.Info("Deleted AppId RegistryKey : {0}", entry);
               }
            }
         } catch {
            success = false;
         }
         return success;
      }

      /// <summary>
      /// Deletes every value under APPIDS whose name matches case-insensitively and returns false
      /// only if a registry call throws; no match still returns true.
      /// </summary>
      public static bool DeleteAppIdKey(string appIdRegistryKeyName) {
         bool success = true;

         try {
            RegistryKey appIds = Utils.CreateOrOpenTorletraSubKey("APPIDS");
            if (appIds != null) {
               string[] registryValues = appIds.GetValueNames();

               foreach (string registryValue in registryValues) {
                  if (String.Compare(appIdRegistryKeyName, registryValue, StringComparison.OrdinalIgnoreCase) == 0) {
                     appIds.DeleteValue(registryValue);
                     ApplicationContext.Logger.Info("Deleted AppId RegistryKey : {0}", registryValue);
                  }
               }
            }
         } catch {
            success = false;
         }
         return success;
      }

      /// <summary>
      /// Machine-wide settings win over the user's, the reverse of GetConfigRegistryKeyValue; an
      /// exception from the machine hive propagates and the user hive is not tried.
      /// </summary>
      public static ProxySettings GetDefaultProxySettingsFromRegistry() =>
         Utils.GetDefaultProxySettingsFromHive(RegistryHive.LocalMachine)
         ?? Utils.GetDefaultProxySettingsFromHive(RegistryHive.CurrentUser);

      private static ProxySettings GetDefaultProxySettingsFromHive(RegistryHive hive) {
         ProxySettings proxySettings = null;
         try {
            var userHive = RegistryKey.OpenBaseKey(hive, RegistryView.Default);
            // Opened read-only and only in the default view, unlike OpenTorletraConfigSubKey.
            var configKey = userHive.OpenSubKey(@"SOFTWARE\TORLETRA\CONFIG", false);

            if (configKey != null) {
               proxySettings = Utils.GetProxySettingsFromConfigKey(configKey);
               if (proxySettings != null)
                  return proxySettings;
            }
         } catch (Exception e) {
            throw new ApplicationException($"Hive: {hive:G} The registry key SOFTWARE\\TORLETRA\\CONFIG could not be opened to get ProxySettings", e);
         }

         return null;
      }

      private static ProxySettings GetProxySettingsFromConfigKey(RegistryKey configKey) {
         if (configKey == null)
            return null;

         // Without a non-empty address there are no proxy settings at all, so the other proxy
         // values are ignored.
         if (!(configKey.GetValue("ProxyDefaultAddress") is string proxyDefaultAddress)
            || string.IsNullOrEmpty(proxyDefaultAddress))
            return null;

         var proxy = new ProxySettings {
            Host = proxyDefaultAddress,
            Port = 80
         };

         // Only a port stored as text is parsed; a missing value, a numeric registry value or
         // unparsable text leaves port 80.
         if (int.TryParse(configKey.GetValue("ProxyDefaultPort") as string, out int port)) {
            proxy.Port = port;
         }

         // A non-empty user name switches on authentication; the password may still be null if its
         // value is missing or not text.
         if (configKey.GetValue("ProxyDefaultUser") is string proxyDefaultUser
            && !string.IsNullOrEmpty(proxyDefaultUser)) {
            proxy.Username = proxyDefaultUser;
            proxy.UseAuthentication = true;
            proxy.Password = configKey.GetValue("ProxyDefaultPassword") as string;
         }
         return proxy;
      }

      /// <summary>
      /// Uses the organisation public key only when its payload is non-empty; otherwise empty
      /// strings make the overload below produce the unwrapped hex form.
      /// </summary>
      public static IList<Key> GeneratePolicyKeysProperty(byte[] plainKeyBytes, UserSettingsOutlook userSettings) {
         string publicKey = string.Empty;
         string publicKeyFingerPrint = string.Empty;

         if (userSettings?.OrgPublicKey != null && !string.IsNullOrEmpty(userSettings.OrgPublicKey.Payload)) {
            publicKey = userSettings.OrgPublicKey.Payload;
            publicKeyFingerPrint = userSettings.OrgPublicKey.Fingerprint;
         }

         return Utils.GeneratePolicyKeysProperty(plainKeyBytes, publicKey, publicKeyFingerPrint);
      }

      public static IList<Key> GeneratePolicyKeysProperty(byte[] plainKeyBytes, string publicKey, string publicKeyFingerPrint) {
         // An empty key is rejected before anything is built, so the result always holds exactly
         // one Key.
         plainKeyBytes.ThrowIfNullOrEmpty(nameof(plainKeyBytes));
         var result = new List<Key>(1);
         var item = new Key();
         if (!string.IsNullOrEmpty(publicKey)) {
            using (var crypto = new RsaCryptoProvider(publicKey)) {
               // When the settings carry no fingerprint, it is derived from the public key itself.
               if (string.IsNullOrEmpty(publicKeyFingerPrint))
                  publicKeyFingerPrint = crypto.GetPublicKeyFingerprint();
               // Wrapped form: the key is RSA-encrypted with the public key and stored as base64
               // together with the key's fingerprint.
               item.Type = "customer_managed";
               item.Details = new KeyDetails {
                  Encoding = "base64",
                  IsDefault = true,
                  PublicKeyFingerprint = publicKeyFingerPrint,
                  Payload = Convert.ToBase64String(crypto.Encrypt(plainKeyBytes))
               };
            }
         } else {
            // Unwrapped form: the raw key bytes as uppercase hex, which the "string" branch of
            // GetKeyFromContract reads back with encoding "hex".
            item.Type = "string";
            item.Details = new KeyDetails {
               Encoding = "hex",
               IsDefault = true,
               Payload = ByteToHexString(plainKeyBytes)
            };
         }
         result.Add(item);

         return result;
      }

      /// <summary>
      /// GetCallingAssembly makes this report the version of whichever assembly calls it, not
      /// necessarily the one containing Utils.
      /// </summary>
      public static string GetAssemblyFileVersion() {
         return
             FileVersionInfo
                 .GetVersionInfo(Assembly.GetCallingAssembly().Location)
                 .FileVersion;
      }

      /// <summary>
      /// Reads the informational version attribute of the assembly that contains Utils, taking the
      /// first one found.
      /// </summary>
      public static string GetAssemblySha1Commit() {
         var informationalVersion = (AssemblyInformationalVersionAttribute)
                    Assembly.GetAssembly(typeof(Utils))
                        .GetCustomAttributes(typeof(AssemblyInformationalVersionAttribute), false)[0];

         return informationalVersion.InformationalVersion;
      }

      public static string GetAssemblyVersion() {
         return Assembly.GetCallingAssembly().GetName().Version.ToString();
      }

      public static DateTime GetBuildDateTime() {
         try {
            var version = Assembly.GetCallingAssembly().GetName().Version;
            // Treats Build as days and Revision as two-second units after a fixed base date, so
            // Build 3 and Revision 1800 give three days and one hour after it; any failure yields
            // DateTime.MinValue.
            return new DateTime(2000, 1, 1).AddDays(version.Build).AddSeconds(version.Revision * 2);
         } catch {
            return DateTime.MinValue;
         }
      }

      /// <summary>
      /// Three key sources are handled: a "wrapped" RSA key decrypted with the authorised user's
      /// private key, a "string" key decoded from its stated encoding, and, when KeyAccess is
      /// absent, contract.Key read as hex.
      /// </summary>
      public static byte[] GetKeyFromContract(Contract contract, IList<UserSettingsOutlook> userSettings) {
         byte[] result = null;

         contract.ThrowIfNull(nameof(contract));
         userSettings.ThrowIfNull(nameof(userSettings));

         if (contract != null)
            if (contract.KeyAccess != null) {
               contract.KeyAccess.Type.ThrowIfNullOrEmpty("contract.KeyAccess.Type");
               // The access type is matched in lower case, so "Wrapped" and "WRAPPED" take the
               // same branch.
               string accessType = contract.KeyAccess.Type.ToLower();
               string encodingType;
               string encodedBytes;
               switch (accessType) {
                  case "wrapped":
                     var algorithm = contract.KeyAccess.Details.EncryptionInformation.EncryptionMethod.Algorithm;
                     var type = contract.KeyAccess.Details.EncryptionInformation.KeyAccess.Type;
                     encodingType = contract.KeyAccess.Details.Payload.Encoding;
                     encodedBytes = contract.KeyAccess.Details.Payload.Body;
                     // Only RSA with client_pki is supported for wrapped keys; every other
                     // combination throws ArgumentException.
                     if (String.Compare(algorithm, "rsa", StringComparison.OrdinalIgnoreCase) == 0
                        && String.Compare(type, "client_pki", StringComparison.OrdinalIgnoreCase) == 0) {
                        // The authorised user is matched to a settings entry by user id, ignoring
                        // case; the first match wins.
                        var userSetting = userSettings.FirstOrDefault(u => String.Compare(u.UserId, contract.AuthorizedUser, StringComparison.OrdinalIgnoreCase) == 0);
                        if (userSetting == null)
                           throw new ArgumentException("Could not find userSetting in collection with UserId " + contract.AuthorizedUser);
                        var privateKey = userSetting.PemEncodedPrivateKey;
                        if (!string.IsNullOrEmpty(privateKey)) {
                           using (var crypto = new RsaCryptoProvider(privateKey)) {
                              // The fingerprint of the user's key must equal the one recorded in
                              // the contract before decrypting, so a key for another public key
                              // fails with a clear exception rather than a decryption error.
                              var fingerPrint = crypto.GetPublicKeyFingerprint();
                              var contractFingerPrint = contract.KeyAccess.Details.EncryptionInformation.KeyAccess.Details.PublicKeyFingerprint;
                              if (String.Compare(fingerPrint, contractFingerPrint, StringComparison.OrdinalIgnoreCase) != 0)
                                 throw new TorletraInvalidPublicKeyException("The public key finger prints do not match. Contract publicKeyFingerprint: '" + contractFingerPrint + "' UserSettings publicKeyFingerprint: '" + fingerPrint + "' UserId: '" + userSetting.UserId + "'", true);

                              // The wrapped payload is decoded from base64 or hex as the payload
                              // states, then decrypted with the private key to give the content
                              // key.
                              var wrappedKey = GetBytesFromEncodedString(encodedBytes, encodingType);
                              result = crypto.Decrypt(wrappedKey);
                           }
                        } else {
                           throw new TorletraInvalidPublicKeyException("The userSettings for UserId: '" + userSetting.UserId + "' does not have a private Key set to decrypt RSA/client_pki contract key.", true);
                        }
                     } else {
                        throw new ArgumentException("The KeyAccess.Type='wrapped' and algorithm '" + algorithm + "' and type '" + type + "' is not supported.");
                     }
                     break;
                  case "string":
                     // For "string" keys the encoding and body sit directly on Details, not under
                     // a Payload as in the wrapped case.
                     encodingType = contract.KeyAccess.Details.Encoding;
                     encodedBytes = contract.KeyAccess.Details.Body;
                     result = GetBytesFromEncodedString(encodedBytes, encodingType);
                     break;
                  default:
                     throw new ArgumentException("The KeyAccess.Type '" + accessType + "' is not supported.");
               }
            } else {
               // Contracts without KeyAccess carry the key directly in contract.Key as hex.
               contract.Key.ThrowIfNullOrEmpty("contract.Key");
               result = GetBytesFromEncodedString(contract.Key, "hex");
            }
         return result;
      }

      /// <summary>
      /// Only the path is produced; the TorletraTmp folder is created but the file itself is not.
      /// </summary>
      public static string GetTempFileFullPathUnique() {
         var tempDir = Path.Combine(Path.GetTempPath(), "TorletraTmp");
         if (!Directory.Exists(tempDir))
            Directory.CreateDirectory(tempDir);

         // GetRandomFileName gives a random short name, so names here are not derived from any
         // input.
         return Path.Combine(tempDir, Path.GetRandomFileName());
      }

      /// <summary>
      /// Finds a free name in the temp directory by adding or bumping a number in parentheses, e.g.
      /// "report.pdf" becomes "report(1).pdf" and then "report(2).pdf"; the file is not created.
      /// </summary>
      public static string GetTempFileFullPathUnique(this string originalFileName) {
         var filePath = string.Empty;
         try {
            var numIncrements = 0;
            var numDuplicates = 0;
            var fileName = Path.Combine(Path.GetTempPath(), originalFileName);

            var name = Path.GetFileNameWithoutExtension(fileName);
            var extension = Path.GetExtension(fileName);
            var directory = Path.GetDirectoryName(fileName);

            filePath = fileName;
            while (File.Exists(filePath)) {
               numDuplicates++;
               // After more than 100 collisions the loop stops and the last candidate is returned
               // as is.
               if (numDuplicates > 100) {
                  break;
               }
               if (directory == null) {
                  break;
               }

               // The greedy leading ".*" makes the match land on the last parenthesised number, so
               // "a(1)b(2)" bumps the 2, and "( 3 )" becomes "(4)".
               var parenthesisMatch = Regex.Match(name, @".*(\(\s*(\d+)\s*\)).*", RegexOptions.IgnoreCase);
               if (parenthesisMatch.Success) {
                  string indexAsText = parenthesisMatch.Groups[2].Value;
                  var indexGroup = parenthesisMatch.Groups[1];
                  int index;
                  if (Int32.TryParse(indexAsText, out index)) {
                     string head = name.Substring(0, indexGroup.Index);
                     string tail = name.Substring(indexGroup.Index + indexGroup.Length);
                     name = String.Format("{0}({1}){2}", head, ++index, tail);
                  } else {
                     // Reached when the digits do not fit in an Int32; a new counter suffix is
                     // appended instead of bumping the existing one.
                     name = String.Format("{0}({1})", name, ++numIncrements);
                  }
               } else {
                  name = String.Format("{0}({1})", name, ++numIncrements);
               }
               filePath = Path.Combine(directory, name + extension);
            }
         } catch (Exception e) {
            // Errors are logged and whatever path was last computed is returned, which is empty if
            // the failure came before the first candidate.
            ApplicationContext.Logger.Error(nameof(GetTempFileFullPathUnique), e);
         }
         return filePath;
      }

      /// <summary>
      /// Returns the plain temp path when the name is free, otherwise the same name inside a fresh
      /// random folder; no file is created either way.
      /// </summary>
      public static string GetTempFileWithName(string fileName) {
         var tempPath = Path.GetTempPath();
         var fullPath = Path.Combine(tempPath, fileName);
         if (!File.Exists(fullPath))
            return fullPath;

         // If the name is already taken, a new random folder under TorletraTmp keeps the requested
         // file name unchanged.
         var randomFolder = Path.GetRandomFileName();
         var tempFullPath = Path.Combine(tempPath, "TorletraTmp", randomFolder);
         // CreateDirectory also creates TorletraTmp when it does not exist yet.
         Directory.CreateDirectory(tempFullPath);
         return Path.Combine(tempFullPath, fileName);
      }

      /// <summary>
      /// Encodes the longest prefix of text whose UTF-8 form fits in maxArraySize bytes without
      /// splitting a surrogate pair; tail returns how many UTF-16 chars were taken, and null or
      /// empty text gives null with tail 0.
      /// </summary>
      public static byte[] GetUTF8Bytes(string text, int maxArraySize, out int tail) {
         tail = 0;
         if (String.IsNullOrEmpty(text))
            return null;

         // Every char needs at least one UTF-8 byte, so more than maxArraySize chars can never
         // fit; this caps the starting prefix.
         tail = Math.Min(text.Length, maxArraySize);
         // If the last kept char starts a surrogate pair, the cut would split it, so it is dropped
         // too.
         if (tail > 0 && Char.IsSurrogatePair(text, tail - 1))
            tail--;
         var byteCount = Encoding.UTF8.GetByteCount(text.Substring(0, tail));

         // Removes chars from the end until the byte count fits, two at a time for a surrogate
         // pair; e.g. "héllo" with limit 5 is 6 bytes, dropping "o" gives 5 bytes and tail 4.
         while (tail >= 0 && byteCount > maxArraySize) {
            var size = (tail > 1 && Char.IsSurrogatePair(text, tail - 2)) ? 2 : 1;
            byteCount -= Encoding.UTF8.GetByteCount(text.Substring(tail - size, size));
            tail -= size;
         }

         return Encoding.UTF8.GetBytes(text.Substring(0, tail));
      }

      /// <summary>
      /// Remove Illegal File Name Characters.
      /// </summary>
      /// <param name="fileName">The file name to sanitize.</param>
      /// <returns>Returns the file name sanitized of invalid Characters.</returns>
      public static string SanitizeFileName(this string fileName) {
         // Null and empty both come back as empty, never null.
         if (string.IsNullOrEmpty(fileName)) return string.Empty;

         // Known Torletra extensions are stripped first. Both are checked in order, so "x.tdf.html"
         // loses ".tdf.html" and "x.tdf.tdf" loses one ".tdf".
         foreach (string extension in TorletraFileExtensions) {
            if (fileName.EndsWith(extension, StringComparison.OrdinalIgnoreCase)) {
               fileName = fileName.Substring(0, fileName.Length - extension.Length);
            }
         }

         // Splitting on every invalid character and joining with nothing removes them, e.g.
         // "a:b?.txt" becomes "ab.txt" on Windows.
         return String.Join("", fileName.Split(InvalidFileNameChars));
      }

      /// <summary>
      /// Parses two hex digits per byte in either case, e.g. "0aFF" gives 0x0A and 0xFF; null or
      /// empty gives null.
      /// </summary>
      public static byte[] StringToByteArray(string hex) {
         if (String.IsNullOrEmpty(hex))
            return null;

         int NumberChars = hex.Length;
         byte[] bytes = new byte[NumberChars / 2];
         for (int i = 0; i < NumberChars; i += 2)
            bytes[i / 2] = Convert.ToByte(hex.Substring(i, 2), 16);
         return bytes;
      }

      /// <summary>
      /// Takes an array of binary data, converts it to Base64, then lops off the padding '=' characters.
      /// This is safe for inclusion in URLs/filenames.
      /// </summary>
      /// <param name="input">Array of data</param>
      /// <returns>Base64-encoded string.</returns>
      public static string ToBase64ForUrlString(byte[] input) {
         // Padding is dropped and the two URL-unsafe characters swapped, e.g. bytes FB FF encode
         // to "+/8=" and come out as "-_8".
         var s = new StringBuilder(Convert.ToBase64String(input).TrimEnd('='));
         s.Replace('+', '-');  // no '+' and '-' is safe.
         s.Replace('/', '_');  // no '/' and '_' is safe.
         return s.ToString();
      }

      /// <summary>
      /// Cuts s to at most maxLength UTF-8 bytes, keeping surrogate pairs whole; null or empty
      /// gives empty.
      /// </summary>
      public static string Truncate(string s, int maxLength) {
         if (string.IsNullOrEmpty(s))
            return string.Empty;

         if (Encoding.UTF8.GetByteCount(s) <= maxLength)
            return s;

         var chars = s.ToCharArray();
         var totalSize = 0;
         var i = 0;
         while (i < chars.Length) {
            var size = 1;
            // A surrogate is measured together with the next char, since a lone half would not
            // give the pair's true UTF-8 size.
            if (i < chars.Length - 1 && Char.IsSurrogate(chars[i]))
               size = 2;
            var charSize = Encoding.UTF8.GetByteCount(chars, i, size);
            // Stops at the first char that would overflow, e.g. "aé" with limit 2: "a" takes 1
            // byte, "é" would make 3, so the result is "a".
            if (charSize + totalSize <= maxLength) {
               i += size;
               totalSize += charSize;
            } else {
               break;
            }
         }
         return s.Substring(0, i);
      }

      private static byte[] GetBytesFromEncodedString(string encodedBytes, string encodingType) {
         byte[] result;
         // The encoding name is compared ignoring case; anything other than base64 or hex throws
         // ArgumentException.
         if (String.Compare("base64", encodingType, StringComparison.OrdinalIgnoreCase) == 0)
            result = Convert.FromBase64String(encodedBytes);
         else if (String.Compare("hex", encodingType, StringComparison.OrdinalIgnoreCase) == 0)
            result = StringToByteArray(encodedBytes); // will return a byte[]
         else
            throw new ArgumentException("The encodingType '" + encodingType + "' is not supported to get a byte array.");

         return result;
      }

      private static string GetTypeName(object target) {
         if (target == null)
            return string.Empty;
         var type = target.GetType();
         // A nested type reports its enclosing type's name, so delegates to methods of nested
         // helper types are named after the outer class.
         return (type.DeclaringType ?? type).Name;
      }
      /// <summary>
      /// Builds "Type.Method" for logging; a delegate to a static method has a null target and
      /// gives ".Method", and any exception yields empty.
      /// </summary>
      public static string GetIdentifier(this Delegate del) {
         try {
            return Utils.GetTypeName(del.Target) + "." + del.Method.Name;
         } catch {
            return string.Empty;
         }
      }

      public static string StripCommentsFromHtml(string html) {
         var hap = new HtmlDocument();
         hap.LoadHtml(html);

         // The comment nodes are copied into a list before removal so the tree is not changed
         // while it is being enumerated.
         hap.DocumentNode.Descendants()
             .Where(n => n.NodeType == HtmlNodeType.Comment)
             .ToList()
             .ForEach(n => n.Remove());
         return hap.DocumentNode.OuterHtml;
      }
   }

   /// <summary>
   /// Xml helper class
   /// </summary>
   public static class Xml {
      /// <summary>
      /// Deserialize the XML to T
      /// </summary>
      /// <typeparam name="T">The type to deserialize to.</typeparam>
      /// <param name="xmlString">The XML to deserialize.</param>
      /// <param name="encoding">The encoding used.</param>
      /// <returns>The object serialized into the given type.</returns>
      /// https://stackoverflow.com/a/5154948
      public static T Deserialize<T>(this string xmlString, Encoding encoding = null) {
         // The string is turned into bytes with this encoding before parsing, UTF-8 when none is
         // given.
         if (encoding == null)
            encoding = Encoding.UTF8;

         // Builds a serializer for T and reads the whole string from an in-memory stream that is
         // disposed after use.
         var serializer = new System.Xml.Serialization.XmlSerializer(typeof(T));
         using (var ms = new MemoryStream(encoding.GetBytes(xmlString))) {
            return (T)serializer.Deserialize(ms);
         }
      }
   }
}
