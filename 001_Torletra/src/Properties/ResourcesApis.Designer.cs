namespace Torletra.Properties {
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "16.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class ResourcesApis {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal ResourcesApis() {
        }
        
        /// <summary>
        ///   Returns the cached ResourceManager instance used by this class.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("Torletra.Properties.ResourcesApis", typeof(ResourcesApis).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        /// <summary>
        ///   Overrides the current thread's CurrentUICulture property for all
        ///   resource lookups using this strongly typed resource class.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to attachments
        ///  {{#shouldShowDisclaimer}}
        ///  &lt;ul style=&quot;list-style-type:none;padding: 0px;text-align: left;&quot;&gt;
        ///    &lt;li style=&quot;font-family:arial,Arial,helvetica,sans-serif !important;padding-top:4px;padding-bottom:4px;padding-left:4px;padding-right:7px;border-radius:0px !important;color: #ffffff!important;background-color:#0067B9!important;margin: 3px!important;width:fit-content!important;font-size: 13px!important;display:inline-block !important;line-height:1.4 !important;padding-top:4px!important;margin-top: 2px !important; margin-bottom: 2px !important;min-height:19px!important;&quot;&gt;{{disclaimerText}}&lt;/li&gt;
        ///  &lt;/ul&gt;
        ///  {{/shouldShowDisclaimer}}.
        /// </summary>
        internal static string attachmentChip {
            get {
                return ResourceManager.GetString("attachmentChip", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to the minified Autolinker script.
        /// </summary>
        internal static string autolinker_min {
            get {
                return ResourceManager.GetString("autolinker_min", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to This environment has been flagged as a potential security risk and can only send messages in plain text.&lt;br&gt;If you believe this is an error, please work with your IT Administrator to verify your current configuration..
        /// </summary>
        internal static string CKS_comprimised_error {
            get {
                return ResourceManager.GetString("CKS_comprimised_error", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to An error occurred, please try again later. Secure features cannot be used at this time..
        /// </summary>
        internal static string CKS_error {
            get {
                return ResourceManager.GetString("CKS_error", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to This message was encrypted with Torletra.
        ///
        ///==========
        ///SecureMessagesTitle
        ///Secure Messages
        ///
        ///contentAttachmentsTitle
        ///Attachments
        ///
        ///externalRedirectMessageTemplate
        ///Sender limited access to this email to @{vc}.  Click here to sign in using the @{vc} account.
        ///==========.
        /// </summary>
        internal static string email_template_mustache {
            get {
                return ResourceManager.GetString("email_template_mustache", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to html_header_template_mustache
        ///
        ///emailHeader
        ///  &lt;header class=&quot;email-header clearfix&quot;
        ///    style=&quot;padding: 0 0 30px 0; font-family: Arial, Helvetica, sans-serif; margin-bottom: 20px;&quot;&gt;
        ///        &lt;div style=&quot;margin: 0; float: none; padding: 0; border: 0; height: 28px;&quot;&gt;
        ///            &lt;a href=&quot;{{SecureReaderLoaderUrl}}&quot;
        ///             style=&quot;color: #2675a2 !important; float: right; margin: 0; font-size: 14px; padding-left: 20px; text-decoration: none;&quot;
        ///            &gt;View Newer Version&lt;/a&gt;
        ///        &lt;/div&gt;
        ///        &lt;div style=&quot;display: inline-block;vertical-align: tex [rest of string was truncated]&quot;;.
        /// </summary>
        internal static string emailHeader {
            get {
                return ResourceManager.GetString("emailHeader", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to attachments
        ///  {{#isGoogleSync}}
        ///  &lt;ul style=&quot;list-style-type:none;padding: 0px;text-align: left;&quot;&gt;
        ///    &lt;li style=&quot;font-family:arial,Arial,helvetica,sans-serif !important;padding-top:4px;padding-bottom:4px;padding-left:4px;padding-right:7px;border-radius:0px !important;color: #ffffff!important;background-color:#0067B9!important;margin: 3px!important;width:fit-content!important;font-size: 13px!important;display:inline-block !important;line-height:1.4 !important;padding-top:4px!important;margin-top: 2px !important; margin-bottom: 2px !important;min-height:19px!important;&quot;&gt;Secured with Torletra&lt;/li&gt;
        ///  &lt;/ul&gt;
        ///  {{/isGoogleSync}.
        /// </summary>
        internal static string emailHeaderAttachmentChip {
            get {
                return ResourceManager.GetString("emailHeaderAttachmentChip", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to &lt;ul style=&quot;padding: 0cm; text-align: left; list-style-type: none;&quot;&gt;
        ///    &lt;li style=&quot;height: 19px ; padding-top: 6px ; margin: 3px ; line-height: 1.4 ; font-size: 13px ; width: 109.297px ; display: inline-block ; right: 11px ; top: 1px ; padding-top: 6px ; border-radius: 0px ; position: relative ; background-color: rgb(136, 147, 160) ; color: rgb(255, 255, 255) ; margin-top: 2px ; margin-bottom: 2px ; min-height: 19px ; z-index: 101 ; height: fit-content ; width: fit-content !important; padding-bottom: 4px !important; padding-left: 4px !important; padding-right: 7px !important; font-family: arial,Arial,helvetica,sans-serif !important;&quot;&gt; 
        ///        &lt;p style=&quot;width: max-content ; margin-top: 0px ; font-weight: 200 ; padding-top: 0px ; margin-bottom: 0px ; padding-bottom [rest of string was truncated]&quot;;.
        /// </summary>
        internal static string expirationTimer {
            get {
                return ResourceManager.GetString("expirationTimer", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to This email and any attachments are for the sole use of the intended
        ///recipient(s) and may contain confidential and privileged information.  Any
        ///unauthorized use, disclosure or distribution is prohibited. Unless protected
        ///by Torletra encryption, please do not forward.
        ///
        ///If you are not the intended recipient, please contact the sender and delete
        ///all copies.
        ///
        ///==========.
        /// </summary>
        internal static string pfp_attachment_download_mustache {
            get {
                return ResourceManager.GetString("pfp_attachment_download_mustache", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to secureMessage
        ///  {{#shouldShowDisclaimer}}
        ///  &lt;ul style=&quot;padding: 0cm; text-align: left; list-style-type: none;&quot;&gt;
        ///    &lt;li style=&quot;font-family:arial,Arial,helvetica,sans-serif !important;padding-top:4px;padding-bottom:4px;padding-left:4px;padding-right:7px;border-radius:0px !important;color: #ffffff!important;background-color:#0067B9!important;margin: 3px!important;width:fit-content!important;font-size: 13px!important;display:inline-block !important;line-height:1.4 !important;padding-top:4px!important;margin-top: 2px !important; margin-bottom: 2px !important;min-height:19px!important;&quot;&gt;{{disclaimerText}}&lt;/li&gt;
        ///  &lt;/ul&gt;
        ///  {{/shouldShowDisclaimer}}
        ///  .
        /// </summary>
        internal static string secureMessage {
            get {
                return ResourceManager.GetString("secureMessage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to desktopsecurebanner
        ///  &lt;div style=&quot;padding-bottom: 5px;&quot;&gt;{{#shouldShowDisclaimer}}&lt;span style=&quot;font-family: Arial, Helvetica, sans-serif; color: #2675A2; background-color: #C8D9E5; padding: 8px; border-radius: 5px;&quot;&gt;{{disclaimerText}}&lt;style type=&quot;text/css&quot;&gt;a{color:rgb(0,115,191) !important;}&lt;/style&gt;&lt;/span&gt;{{/shouldShowDisclaimer}}&lt;/div&gt;
        ///  .
        /// </summary>
        internal static string secureMessageDiv {
            get {
                return ResourceManager.GetString("secureMessageDiv", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to desktopsecurebanner
        ///  &lt;div style=&quot;padding-bottom: 5px;&quot;&gt;{{#shouldShowDisclaimer}}&lt;span style=&quot;font-family: Arial, Helvetica, sans-serif; color: #2675A2; background-color: #C8D9E5; padding: 8px; border-radius: 5px;&quot;&gt;{{disclaimerText}}&lt;style type=&quot;text/css&quot;&gt;a{color:rgb(0,115,191) !important;}&lt;/style&gt;&lt;/span&gt;{{/shouldShowDisclaimer}}&lt;/div&gt;.
        /// </summary>
        internal static string torletraCSS {
            get {
                return ResourceManager.GetString("torletraCSS", resourceCulture);
            }
        }
    }
}
