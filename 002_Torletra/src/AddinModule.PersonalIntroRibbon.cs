/*
 * Handles the compose-window ribbon button for a personal introduction in Outlook. It finds the
 * wrapper for the clicked inspector and records an analytics event keyed to how the message was
 * composed. It then opens a modal form seeded with the current intro text. Confirming may store
 * the text on the message's own state and set the IsTorletraOn flag, while cancelling clears any
 * per-message intro. The button is then invalidated so the ribbon re-reads its state.
 */
using System;
using System.Net.Http;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Interop;
using AddinExpress.MSO;
using Microsoft.Win32;
using Microsoft.Office.Interop.Outlook;
using IAttachments = Microsoft.Office.Interop.Outlook.Attachments;
using _Attachments = Microsoft.Office.Interop.Outlook._Attachments;
using ContentTypeOutlook = Microsoft.Office.Interop.Outlook.ContentType;
using Microsoft.Win32.SafeHandles;
using Timer = System.Timers.Timer;
using WindowsFormsIntegration = System.Windows.Forms.Integration;
using Exception = System.Exception;
using Stream = System.IO.Stream;
using AddinExpress;
using System.IO;
using Torletra.Analytics;
using Torletra.Analytics.Model;
using Torletra.Extensions;
using Torletra.Forms;

namespace Torletra
{
    public sealed partial class AddinModule : AddinExpress.MSO.ADXAddinModule
    {
        #region Ribbon event handlers

        #region adxAddinRibbonControl

        #endregion

        #region adxInspectorComposePersonalIntro

        /// <summary>
        /// Every step sits inside the try block because an async void handler has no caller to
        /// receive an exception.
        /// </summary>
        async void adxInspectorComposePersonalIntro_OnClick(object sender, AddinExpress.MSO.IRibbonControl control, bool pressed)
        {
            try
            {
                var inspectorWrapper = GetInspectorWrapper(control?.Context, true, false);
                // A missing wrapper, or missing settings below, ends the click after a log entry
                // and no form is shown.
                if (inspectorWrapper == null)
                {
                    _log?.Info("adxInspectorComposePersonalIntro_OnClick - No wrapper found for current inspector, cannot set personal introduction.");
                    return;
                }

                var userSettings = inspectorWrapper.UserSettings;
                if (userSettings == null)
                {
                    _log?.Info($"adxInspectorComposePersonalIntro_OnClick - No UserSettings found for current wrapper id: {inspectorWrapper.Id}");
                    return;
                }

                // Starts as New, so any compose type that falls to the default case is tracked as
                // New; Reply and ReplyAll both map to Reply.
                var composeEventType = PersonalIntroEventType.New;
                switch (inspectorWrapper.State.ComposeType)
                {
                    case ComposeType.New:
                        composeEventType = PersonalIntroEventType.New;
                        break;
                    case ComposeType.Reply:
                    case ComposeType.Replyall:
                        composeEventType = PersonalIntroEventType.Reply;
                        break;
                    case ComposeType.Forward:
                        composeEventType = PersonalIntroEventType.Forward;
                        break;
                    default:
                        break;
                }
                AnalyticsManager.TrackPersonalIntroEvent(userSettings, composeEventType);

                using (var form = new PersonalIntroductionForm())
                {
                    // The per-message intro takes priority; only when it is null does the form
                    // open with the user's saved welcome message.
                    form.SetWelcomeMessage(inspectorWrapper.State.PersonalIntro ?? userSettings.WelcomeMessage);
                    var result = form.ShowDialog(COMHelper.GetActiveWindowWrapper());
                    if (result == System.Windows.Forms.DialogResult.OK)
                    {
                        // keep the intro in this email's state when it applies to this email only
                        if (form.ApplyToCurrentEmailOnly)
                        {
                            inspectorWrapper.State.PersonalIntro = form.GetWelcomeMessage();
                        }

                        // The flag is only ever switched on here, never off, and only for users
                        // whose settings allow creating policies; the tab is invalidated so its
                        // controls redraw with the new flag.
                        if (!inspectorWrapper.State.IsTorletraOn && userSettings?.CanCreatePolicies == true)
                        {
                            inspectorWrapper.State.IsTorletraOn = true;
                            inspectorWrapper.RibbonTab.Invalidate();
                        }
                    }
                    else // reset personal intro in the state
                    {
                        // Any result other than OK, such as Cancel, discards the per-message
                        // intro, so the next open falls back to the saved welcome message.
                        inspectorWrapper.State.PersonalIntro = null;
                    }

                    // Runs on both branches so the button refreshes whether or not the dialog was
                    // confirmed.
                    adxInspectorComposePersonalIntro.Invalidate();
                }
            }
            catch (Exception exception)
            {
                // Errors are logged at Info level and not rethrown.
                _log?.Info("adxInspectorComposePersonalIntro_OnClick", exception, string.Empty);
            }
        }

        #endregion

        #endregion

    }
}
