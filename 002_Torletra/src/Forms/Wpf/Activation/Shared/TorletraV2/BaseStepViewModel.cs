/*
 * Supplies wizard-step view models with brand-dependent styling, text, images and flags. Each
 * style property checks Branding.CurrentBrand on every read and looks up a named resource in
 * Application.Current. The Titus brand takes its own keys, and every other brand takes the
 * TorletraV2 or Torletra keys. Text, images and flags come from Branding.BrandedResourceManager:
 * images are stored as XAML markup and parsed into elements, and flags are stored as strings and
 * read as booleans.
 */
using System;
using System.Resources;
using System.Windows;
using System.Windows.Media;
using System.Windows.Markup;

namespace Torletra.Forms.Wpf.Activation.Shared.TorletraV2
{
    /// <summary>
    /// Shared branding for wizard steps. Every brand except Titus falls back to the TorletraV2
    /// resources.
    /// </summary>
    public abstract class BaseStepViewModel
    {
        /// <summary>
        /// FindResource throws when the key is absent from the application's resources, so every
        /// key named in these getters must exist in the loaded dictionaries.
        /// </summary>
        public Style PrimaryButtonStyle
        {
            get
            {
                
                switch (Branding.CurrentBrand)
                {
                    case Branding.Brands.Titus:
                        return (Style)Application.Current.FindResource("TitusButtonControlStylePrimary");
                    default:
                        return (Style)Application.Current.FindResource("TorletraV2ButtonControlStylePrimary");
                }
            }
                
        }

        public Style SecondaryButtonStyle
        {
            get
            {
                switch (Branding.CurrentBrand)
                {
                    case Branding.Brands.Titus:
                        return (Style)Application.Current.FindResource("TitusButtonControlStyleSecondary");
                    default:
                        return (Style)Application.Current.FindResource("TorletraV2ButtonControlStyleSecondary");
                }
            }
        }

        public Style TitleStyle
        {
            get
            {
                switch (Branding.CurrentBrand)
                {
                    case Branding.Brands.Titus:
                        return (Style)Application.Current.FindResource("TitusTitleTextBlockStyle");
                    default:
                        return (Style)Application.Current.FindResource("TorletraTitleTextBlockStyle");
                }
            }
        }

        public Style DescriptionStyle
        {
            get
            {
                switch (Branding.CurrentBrand)
                {
                    case Branding.Brands.Titus:
                        return (Style)Application.Current.FindResource("TitusDescriptionTextBlockStyle");
                    default:
                        return (Style)Application.Current.FindResource("TorletraDescriptionTextBlockStyle");
                }
            }
        }

        /// <summary>
        /// Unlike the styles this property is static, and it builds a new brush from a hex string
        /// on every read: #000000 for Titus, #001E4A for every other brand.
        /// </summary>
        public static Brush TitleBarBackgroundColor
        {
            get
            {
                switch (Branding.CurrentBrand)
                {
                    case Branding.Brands.Titus:
                        return (System.Windows.Media.SolidColorBrush) new System.Windows.Media.BrushConverter().ConvertFrom("#000000");
                    default:
                        return (System.Windows.Media.SolidColorBrush)new System.Windows.Media.BrushConverter().ConvertFrom("#001E4A");
                }                
            }
        }

        public ResourceManager BrandedResourceManager => Branding.BrandedResourceManager;

        public Branding.Brands Brand => Branding.CurrentBrand;


        /// <summary>
        /// The named resource's string form is parsed as XAML, so the resource must hold markup
        /// whose root is a FrameworkElement. Each call parses again and returns a new element.
        /// </summary>
        public FrameworkElement GetMainImage(string name)
        {
            var image = BrandedResourceManager.GetObject(name).ToString();
            return (FrameworkElement)XamlReader.Parse(image);
        }
        

        public bool EnableTour => tryConvertBool(BrandedResourceManager.GetString("FLAG_EnableTour"));
        public bool ShowAutomaticActivationCheckbox => tryConvertBool(BrandedResourceManager.GetString("FLAG_ShowAutomaticActivationCheckbox"));

        /// <summary>
        /// Convert.ToBoolean accepts only "true" or "false", ignoring case. Other text such as "1"
        /// or "yes" throws and lands in the catch, so a malformed or missing flag reads as false
        /// and switches the feature off instead of failing.
        /// </summary>
        private bool tryConvertBool(string input)
        {
            try
            {
                return Convert.ToBoolean(input);
            }
            catch
            {
                return false;
            }
        }
    }
}
