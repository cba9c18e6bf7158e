/*
 * Chooses between the default Torletra identity and the Titus identity, and serves brand-dependent
 * text, localized resources and image paths from that one choice. Every brand-dependent member
 * reads CurrentBrand, which re-reads AddinModule.IsTitusMode on each access. All values therefore
 * follow that flag at the moment they are read. The string helpers rewrite the default names only
 * while a non-default brand is active. Image paths get a "titus_" file prefix under the Titus
 * brand, and the Image getters return bitmaps only for Titus.
 */
using System;
using System.Drawing;
using System.Resources;
using Torletra.Forms.Wpf.Activation.i18n;

namespace Torletra
{
    public static class Branding
    {
        /// <summary>
        /// Brand identities; Torletra is the default and the only value for which IsBranded is
        /// false.
        /// </summary>
        public enum Brands
        {
            Torletra,
            Titus
        }

        /// <summary>
        /// Default names that ReplaceBrandName and ReplaceProductName search for; they are also
        /// what BrandName and ProductName return for the default brand.
        /// </summary>
        private static string torletraBrandName = "Torletra";
        private static string torletraProductName = "Torletra";

        private static Brands currentBrand = Brands.Torletra;
        public static Brands CurrentBrand
        {
            // Each read overwrites currentBrand from AddinModule.IsTitusMode, so the result
            // depends only on that flag at the time of the read.
            get
            {
                if (AddinModule.IsTitusMode) currentBrand = Brands.Titus;
                else currentBrand = Brands.Torletra;

                return currentBrand;
            }
            set => currentBrand = value;
        }

        /// <summary>
        /// True for any brand other than Torletra; with the two current enum values this is true
        /// exactly when HideRibbon and HideTutorial are.
        /// </summary>
        public static bool IsBranded => CurrentBrand != Brands.Torletra;

        public static bool HideRibbon => CurrentBrand == Brands.Titus;
        public static bool HideTutorial => CurrentBrand == Brands.Titus;

        public static string BrandName
        {
            get
            {
                if (CurrentBrand == Brands.Titus) return "TITUS";
                else return torletraBrandName;
            }
        }

        public static string ProductName
        {
            get
            {
                if (CurrentBrand == Brands.Titus) return "TITUS Encryption";
                else return torletraProductName;
            }
        }

        /// <summary>
        /// File-name prefix inserted by the asset path properties below; it is empty for the
        /// default brand, so default paths point to the unprefixed files.
        /// </summary>
        private static string brandPrefix
        {
            get
            {
                if (CurrentBrand == Brands.Titus) return "titus_";
                else return "";
            }
        }

        /// <summary>
        /// Returns the input unchanged when not branded, so a null input passes through in that
        /// case, but when branded a null input throws at Contains. Example under Titus: "About
        /// Torletra" becomes "About TITUS".
        /// </summary>
        public static string ReplaceBrandName(string original)
        {
            if (IsBranded)
            {
                // Only the first matching form is replaced. If the text contains "Torletra", any
                // "TORLETRA" in the same text stays as it is.
                if (original.Contains(torletraBrandName))
                {
                    string replaced = original.Replace(torletraBrandName, BrandName);
                    return replaced;
                }

                // The uppercase form maps to the uppercase brand name, so "TORLETRA" becomes
                // "TITUS".
                if (original.Contains(torletraBrandName.ToUpper()))
                {
                    string replaced = original.Replace(torletraBrandName.ToUpper(), BrandName.ToUpper());
                    return replaced;
                }
            }

            return original;
        }

        /// <summary>
        /// Only the mixed-case product name is matched, so under Titus "Torletra Help" becomes
        /// "TITUS Encryption Help" while uppercase "TORLETRA" text is left alone.
        /// </summary>
        public static string ReplaceProductName(string original)
        {
            if (IsBranded)
            {
                if (original.Contains(torletraProductName))
                {
                    string replaced = original.Replace(torletraProductName, ProductName);
                    return replaced;
                }
            }

            return original;
        }

        /// <summary>
        /// Picks the generated resource set for the brand; any value other than Titus falls through
        /// to the default ActivationV2 resources.
        /// </summary>
        public static ResourceManager BrandedResourceManager
        {
            get
            {
                switch (CurrentBrand)
                {
                    case Brands.Titus:
                        return ActivationV2_TITUS.ResourceManager;
                    case Brands.Torletra:
                    default:
                        return ActivationV2.ResourceManager;
                }
            }
        }

        /// <summary>
        /// These are WPF pack-style component paths inside the Torletra.Outlook assembly, with the
        /// brand prefix placed before the file name.
        /// </summary>
        private static string assetsSharedPath => "/Torletra.Outlook;component/Assets/images/Shared/" + brandPrefix;
        /// <summary>
        /// Same scheme as the Shared base, but for files directly in the images folder rather than
        /// its Shared subfolder.
        /// </summary>
        private static string assetsImagesPath => "/Torletra.Outlook;component/Assets/images/" + brandPrefix;

        /// <summary>
        /// Each image path is a base plus a file name; e.g. under Titus icon_success ends in
        /// "titus_icon_success.png", and under the default brand it ends in "icon_success.png".
        /// </summary>
        public static string generic_popup_logo_1x => assetsSharedPath + "generic_popup_logo_1x.png";
        public static string onboarding_logotext_1_5x => assetsSharedPath + "onboarding_logotext_1.5x.png";
        public static string generic_popup_logo_3x => assetsSharedPath + "generic_popup_logo_3x.png";
        public static string onboarding_mini_logo => assetsImagesPath + "onboarding_mini_logo.png";
        public static string onboarding_authorizing_art_01 => assetsImagesPath + "onboarding_authorizing_art_01.png";
        public static string onboarding_authorizing_art_02 => assetsImagesPath + "onboarding_authorizing_art_02.png";
        public static string onboarding_authorizing_art_03 => assetsImagesPath + "onboarding_authorizing_art_03.png";
        public static string onboarding_authorizing_art_04 => assetsImagesPath + "onboarding_authorizing_art_04.png";
        public static string onboarding_authorizing_art_05 => assetsImagesPath + "onboarding_authorizing_art_05.png";
        public static string icon_success => assetsImagesPath + "icon_success.png";

        /// <summary>
        /// Returns a bitmap from ResourceOutlookShared only for Brands.Titus and null for the
        /// default brand, so a null result means no branded replacement exists; the two getters
        /// below follow the same rule.
        /// </summary>
        public static Image generic_popup_logo_1x_image
        {
            get
            {
                Image image = null;
                switch (CurrentBrand)
                {
                    case Brands.Titus:
                        image = ResourceOutlookShared.titus_generic_popup_logo_1x;
                        break;
                }
                return image;
            }
        }

        public static Image icon_compose_activate_image
        {
            get
            {
                Image image = null;
                switch (CurrentBrand)
                {
                    case Brands.Titus:
                        image = ResourceOutlookShared.titus_icon_compose_activate;
                        break;
                }
                return image;
            }
        }

        public static Image mso_spinninglogo_blue_2
        {
            get
            {
                Image image = null;
                switch (CurrentBrand)
                {
                    case Brands.Titus:
                        image = ResourceOutlookShared.titus_mso_spinninglogo_blue_2;
                        break;
                }
                return image;
            }
        }
    }
}
