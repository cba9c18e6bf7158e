/*
 * Supplies HTML, CSS and script text stored as resources. Tokens of the form {{NAME}} in the HTML
 * are filled with localized strings from EmailTemplates by plain string replacement. The
 * parameterized attachment chip method also inserts per-attachment values, and the expiration
 * timer is rendered through Nustache from an anonymous view object. Every method is static and
 * builds its string on each call.
 */
using System;
using System.Net;
using Nustache.Core;
using Torletra.Content.html;
using Torletra.Properties;
using Torletra.Util;

namespace Torletra
{
    public static class TorletraApisResources
    {
        public static string AutoLinkerJS()
        {
            return Torletra.Properties.ResourcesApis.autolinker_min;
        }

        /// <summary>
        /// The tdoId, file type image and file name are HTML-encoded before insertion, while
        /// contentPath, fileSize and srPreviewUrl are inserted unchanged. useTdfHtml picks the
        /// ".tdf.html" or ".tdf" chip extension. Comments are stripped from the template before any
        /// token is replaced.
        /// </summary>
        public static string GetAttachmentChipHtml(string tdoId, string contentPath, string fileTypeImgName,
            string fileName, string fileSize, bool useTdfHtml, string srPreviewUrl)
        {
            var htmlStripped = Utils.StripCommentsFromHtml(Torletra.Properties.ResourcesApis.emailHeaderAttachmentChip);
            return htmlStripped.Replace("{{TDOID}}", WebUtility.HtmlEncode(tdoId)).Replace("{{CONTENTPATH}}", contentPath)
                .Replace("{{FILETYPEIMAGE}}", WebUtility.HtmlEncode(fileTypeImgName))
                .Replace("{{FILENAME}}", WebUtility.HtmlEncode(fileName))
                .Replace("{{FILESIZE}}", fileSize)
                .Replace("{{CHIPEXT}}", useTdfHtml ? ".tdf.html" : ".tdf")
                .Replace("{{PREVIEWURL}}", srPreviewUrl)
                 // It is used to get rid of \r\n for mail clients
                 .Trim(new[] { '\r', '\n', ' ' });
        }

        public static string GetAttachmentChipHtml()
        {
            return Torletra.Properties.ResourcesApis.attachmentChip;
        }

        public static string GetPfpAttachmentHtml()
        {
            return Torletra.Properties.ResourcesApis.pfp_attachment_download_mustache;
        }

        public static string GetCksComprimisedErrorHtml()
        {
            return Torletra.Properties.ResourcesApis.CKS_comprimised_error
                .Replace("{{HEADER}}", EmailTemplates.cksError_CannotDecrypt)
                .Replace("{{MESSAGE}}", EmailTemplates.cksComprimisedError_Message);
        }

        /// <summary>
        /// Each token is replaced literally in turn; a token absent from the resource is simply
        /// left out of the result's changes.
        /// </summary>
        public static string GetCksErrorHtml()
        {
            return Torletra.Properties.ResourcesApis.CKS_error.Replace("{{HIDE_DETAILS}}", EmailTemplates.cksError_HideErrorDetails)
                .Replace("{{SHOW_DETAILS}}", EmailTemplates.cksError_ShowErrorDetails)
                .Replace("{{HEADER}}", EmailTemplates.cksError_CannotDecrypt)
                .Replace("{{MSG_FRAGMENT1}}", EmailTemplates.cksError_ForHelpFragment1)
                .Replace("{{MSG_FRAGMENT2}}", EmailTemplates.cksError_ForHelpFragment2)
                .Replace("{{FOR_HELP_MSG}}", EmailTemplates.cksError_ForHelpMsg)
                .Replace("{{RESEND_FRAGMENT1}}", EmailTemplates.cksError_ResendFragment1)
                .Replace("{{RESEND_FRAGMENT2}}", EmailTemplates.cksError_ResendFragment2)
                .Replace("{{ERROR_MESSAGE}}", EmailTemplates.cksError_ErrorMessage)
                .Replace("{{ERROR_LABEL}}", EmailTemplates.cksError_ErrorLabel);
        }

        /// <summary>
        /// Only the three localized tokens are filled here; other tags in the resource pass through
        /// unchanged.
        /// </summary>
        public static string GetMustacheTemplate()
        {
            return Torletra.Properties.ResourcesApis.email_template_mustache
                .Replace("{{WELCOME_MESSAGE}}", EmailTemplates.emailTemplateMustache_WelcomeMsg)
                .Replace("{{UNLOCK_MESSAGE}}", EmailTemplates.emailTemplateMustache_Unlock)
                .Replace("{{LEARN_MORE}}", EmailTemplates.emailTemplateMustache_LearnMore);
        }

        public static string GetTorletraCSS()
        {
            return Torletra.Properties.ResourcesApis.torletraCSS;
        }

        public static string GetSecureMessageDiv()
        {
            return Torletra.Properties.ResourcesApis.secureMessageDiv.Replace("{{EXPIRES}}", EmailTemplates.secureMsgDiv_Expires)
                .Replace("{{FORWARDING_DISABLED}}", EmailTemplates.secureMsgDiv_ForwardingDisabled)
                .Replace("{{SECURE_MESSAGE}}", EmailTemplates.secureMsgDiv_alt)
                .Replace("{{ACCESS_REVOKED}}", EmailTemplates.secureMsgDiv_AccessRevoked);
        }

        /// <summary>
        /// Each unit label is singular only for exactly 1, so 0 days and 2 days both use the
        /// plural. lessThanClosedInSecond ignores seconds: (0, 0, 0, 42) sets it true, while (0, 1,
        /// 0, 0) does not. notFuture carries the negation of isFuture so the template can test
        /// either branch.
        /// </summary>
        public static string RenderExpirationTimerTemplate(int days, int hours, int mins, int seconds, bool isFuture)
        {
            // Line breaks in the template are removed before rendering.
            var dynamicContent = EmailTemplates.expirationTimer_Mustache_Template.Replace("\r\n", "");
            var view = new
            {
                days = days,
                hours = hours,
                mins = mins,
                seconds = seconds,
                expiresIn = EmailTemplates.expirationTimer_expiresIn,
                expiredOnFragment1 = EmailTemplates.expirationTimer_expired_Fragment1,
                day = days == 1 ? EmailTemplates.expirationTimer_day_Singular : EmailTemplates.expirationTimer_day_Plural,
                hour = hours == 1 ? EmailTemplates.expirationTimer_hour_Singular : EmailTemplates.expirationTimer_hour_Plural,
                minute = mins == 1 ? EmailTemplates.expirationTimer_minute_Singular : EmailTemplates.expirationTimer_minute_Plural,
                second = seconds == 1 ? EmailTemplates.expirationTimer_second_singular : EmailTemplates.expirationTimer_second_Plural,
                expiredOnFragment2 = EmailTemplates.expirationTimer_expired_Fragment2,
                isFuture = isFuture,
                notFuture = !isFuture,
                lessThanClosedInSecond = days == 0 && hours == 0 && mins == 0,
            };
            return Render.StringToString(dynamicContent, view);
        }
    }
}
