/*
 * Shows the add-in's settings dialog over six tabs and writes most changes straight to
 * OptionsManager or the per-account user settings as soon as a control changes, with no separate
 * apply step for them. The constructor builds the controls, loads stored values into them, and
 * only then sets _initialized; many change handlers test that flag so the loading does not save
 * anything. Callers pass the mailbox list through SetEmailAddressContexts, which rebuilds the
 * account rows. The activation handlers read that list, set DialogResult to OK and queue the
 * activation wizard. Proxy settings are stored only after a test request through the proxy
 * succeeds. Custom server hosts are stored only after all four pass a host-name check.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Globalization;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Threading.Tasks;
using System.Windows.Forms;
using Torletra.Analytics;
using Torletra.Analytics.Model;
using Torletra.Forms.Controls;
using Torletra.Json.Outlook;
using Torletra.Pipelines;
using Torletra.Pipelines.Messages;
using Torletra.Util;
using GoogleCustom.Apis.Logging;
using Torletra.DataLossPrevention;

namespace Torletra.Forms.Settings
{
    public class SettingsForm : Form
	{
	    /// <summary>
	    /// Stays false until the constructor's last step, so handlers that test it ignore the
	    /// change events raised while stored values are loaded into the controls. Being readonly,
	    /// it can only be set in the constructor.
	    /// </summary>
	    private readonly bool _initialized;
		/// <summary>
		/// The form has one instance, filled by buttonCustomSaveClick and handed to
		/// OptionsManager.CustomServerSettings, so a second save from the same form rewrites the
		/// object already stored there.
		/// </summary>
		private readonly CustomServerSettings _customServerSettings = new CustomServerSettings();
		/// <summary>
		/// Null until SetEmailAddressContexts runs. The checkbox and activation handlers read it
		/// without a null check, so that call has to come before the account tab's controls are
		/// used.
		/// </summary>
		private List<EmailAddressContext> _emailAddressContexts;
		/// <summary>
		/// Records exceptions thrown by the wizard call that displayWizard queues.
		/// </summary>
		private ILogger _log = ApplicationContext.Logger.ForType<SettingsForm>();

		/// <summary>
		/// Owns imageList1 and toolTips and is disposed in Dispose.
		/// </summary>
		private IContainer components = null;
		private TabControl uiSettingsTab;
		private TabPage General;
		private TabPage AccountActivation;
		private TabPage DeveloperOptions;
		private TableLayoutPanel tableLayoutGeneral;
		private PictureBox pictureTorletraLogo;
		private ClearTypeLabel labelVersion;
		private ClearTypeLinkLabel linkLabelUpdate;
		private ClearTypeLabel labelFrequency;
		private ClearTypeComboBox comboBoxFrequency;
		private ClearTypeLabel label1;
		private ClearTypeLabel label2;
		private ClearTypeLabel labelLineAcross;
		private ClearTypeLabel labelHelpTorletra;
		private ClearTypeCheckBox checkBoxUsageData;
		private ClearTypeLabel labelHelpTorletraDesc1;
		private TableLayoutPanel tableLayoutAccountActivation;
		private ClearTypeLabel label5;
		private Panel panel1;
		private TableLayoutPanel tableLayoutPanelEmailOuter;
		private ClearTypeLabel label6;
		private ClearTypeLabel label7;
		private ClearTypeLabel labelHeaderSplitter;
		private ClearTypeLabel labelHeaderBottomBorder;
		/// <summary>
		/// Image index 0 is the picture createActiveLabel shows beside each activated account.
		/// </summary>
		private ImageList imageList1;
		private TableLayoutPanel tableLayoutPanelEmailInner;
		private TableLayoutPanel tableLayoutDeveloperOptions;
		private ClearTypeCheckBox checkBoxDevMode;
		private ClearTypeLabel labelDevMode;
		private ClearTypeLabel labelDevModeLine;
		private ClearTypeLabel labelProdLine;
		private ClearTypeRadioButton radioButtonProd;
		private ClearTypeLabel labelProdDesc;
		private ClearTypeLabel labelStagingLine;
		private ClearTypeRadioButton radioButtonStaging;
		private ClearTypeLabel labelStagingDesc;
		private ClearTypeLabel labelDevLine;
		private ClearTypeRadioButton radioButtonDev;
		private ClearTypeLabel labelDevDesc;
		private ClearTypeButton buttonActivateSelected;
		private ClearTypeLinkLabel linkLabelActivateAll;
		private ClearTypeLabel labelDlpTitle;
		private ClearTypeLabel labelDlpDesc1;
		private ClearTypeButton buttonDlpRefresh;
		private ClearTypeLabel labelDlpLastUpdate;
		private ClearTypeLabel labelDlpLastUpdateValue;
		private ClearTypeLabel labelCustomDesc;
		private ClearTypeRadioButton radioButtonCustom;
		private ClearTypeTextEdit textBoxCustomWww;
		private ClearTypeTextEdit textBoxCustomAcm;
		private ClearTypeTextEdit textBoxCustomAccounts;
		private ClearTypeLabel labelCustomWww;
		private ClearTypeLabel labelCustomAcm;
		private ClearTypeLabel labelCustomAccounts;
		private ClearTypeTextEdit textBoxCustomEvents;
		private ClearTypeLabel labelCustomEvents;
		private ClearTypeLabel labelCustomError;
		private ClearTypeButton buttonCustomSave;
		private ClearTypeCheckBox cbScanAllStores;
		private ToolTip toolTips;
		private ClearTypeCheckBox cbScanSubFolders;
		/// <summary>
		/// Its range is 5000 to 30000, set in InitializeComponent. setActivationFrequencyValue
		/// keeps values on 250 steps inside it.
		/// </summary>
		private TrackBar activationFrequencyTrackBar;
		private ClearTypeLabel lblSearchFrequencyValue;
		private ClearTypeLabel lblSearchFrequencyHeader;
		private TabPage Performance;
		private TableLayoutPanel tableLayoutPerformance;
		private ClearTypeLabel explorerSelectionChangedDelayHeader;
		/// <summary>
		/// Minimum stays at the TrackBar default of 0 and Maximum is 10000, so delays run from 0 to
		/// 10000 in steps of 250.
		/// </summary>
		private TrackBar explorerSelectionChangedDelayBar;
		private ClearTypeCheckBox emailAddressCaching;
		private TorletraCA.ClearTypeLabel emailAddressCachingDesc;
		private TorletraCA.ClearTypeLabel explorerSelectionChangedDesc;
		private TabPage Proxy;
		private TableLayoutPanel tableLayoutProxy;
		private ClearTypeLabel proxySettingsHeader;
		private ClearTypeRadioButton noProxy;
		private ClearTypeRadioButton manualProxy;
		private ClearTypeLabel proxyServerHeader;
		private ClearTypeTextEdit proxyAddress;
		private ClearTypeLabel serverSeparator;
		private ClearTypeTextEdit proxyPort;
		private ClearTypeCheckBox proxyUseAuthentication;
		private ClearTypeLabel proxyUsernameHeader;
		private ClearTypeLabel proxyPasswordHeader;
		private ClearTypeTextEdit proxyUsername;
		private ClearTypeTextEdit proxyPassword;
		private ClearTypeButton proxyApplyButton;
		private ClearTypeLabel proxyMessageLabel;
		private TabPage Display;
		private ClearTypeLabel displayAttachInlineLabel;
		private ClearTypeCheckBox displayAttachInlineCheckbox;
		private TableLayoutPanel tableLayoutDisplay;
		private ClearTypeCheckBox fixBlankMessagesCheckbox;
		private ClearTypeLabel fixBlankMessagesLabel;
		/// <summary>
		/// Its range is 2000 to 30000, and setActivationTimeoutValue snaps and clamps values to it.
		/// </summary>
		private TrackBar activationTimeoutTrackbar;
		private ClearTypeLabel clearTypeLabel2;
		private ClearTypeLabel lblActivationTimeoutValue;
		private ClearTypeCheckBox hideEncryptedSearchCheckbox;
		private ClearTypeLabel hideEncryptedSearchLabel;

		public SettingsForm()
		{
			// This has to run first, because every initialize step below writes into controls it
			// creates.
			InitializeComponent();
			initializeVersionLabel();
			initializeFrequencyDropdownList();
			initializeUsageDataCheckbox();
			initializeOtherSettings();
			// Shows the time the add-in last recorded a DLP rules refresh, formatted in the
			// current culture.
			initializeDlpDateTimeLabel(AddinModule.CurrentInstance.DlpRulesRefreshedAt);
			initializeEnvironmentRadioButtons();
			initializeProxyControls();
			initializeDisplayControls();
			// Runs after InitializeComponent has applied the resource texts, so these assignments
			// replace them.
			localizeControls();
		    // AddRows lets SetEmailAddressContexts place controls on rows beyond the table's
		    // designed row count.
		    tableLayoutPanelEmailInner.GrowStyle = TableLayoutPanelGrowStyle.AddRows;

		    // Set last: every value loaded above has already raised its change events, and the
		    // guarded handlers skipped them.
		    _initialized = true;
        }

	    /// <summary>
	    /// The Display tab's texts come from SettingsCodeBehind rather than from the form
	    /// resources.
	    /// </summary>
	    private void localizeControls()
	    {
	        displayAttachInlineCheckbox.Text = SettingsCodeBehind.DisplayAttachmentsInlineLabel;
	        displayAttachInlineLabel.Text = SettingsCodeBehind.DisplayAttachmentsInlineDesc;
	        fixBlankMessagesCheckbox.Text = SettingsCodeBehind.FixBlankMessagesLabel;
	        fixBlankMessagesLabel.Text = SettingsCodeBehind.FixBlankMessagesDesc;
	        hideEncryptedSearchCheckbox.Text = SettingsCodeBehind.HideTorletraSearchBoxLabel;
	        hideEncryptedSearchLabel.Text = SettingsCodeBehind.HideTorletraSearchBoxDesc;
	    }

        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        {
            // Escape closes the form from any control. Returning true marks the key as handled, so
            // the focused control does not also process it.
            if (keyData == Keys.Escape)
            {
                Close();
                return true;
            }
            return base.ProcessCmdKey(ref msg, keyData);
        }

        private void initializeOtherSettings()
	    {
	        // Checkbox states mirror UIOptions flags. Loading them raises CheckedChanged: the two
	        // scan handlers ignore it through _initialized, while the FixBlankMessages handler has
	        // no guard and sets the flag it just read.
	        cbScanAllStores.Checked = OptionsManager.HasFlag(UIOptions.ScanAllStoresDuringActivation);
	        cbScanSubFolders.Checked = OptionsManager.HasFlag(UIOptions.ScanSubFoldersDuringActivation);
	        fixBlankMessagesCheckbox.Checked = OptionsManager.HasFlag(UIOptions.FixBlankMessages);
	        // With ?. the comparison is false whenever CustomUISettings is null. The call below
	        // snaps, clamps, displays and also saves the value.
	        if (OptionsManager.CustomUISettings?.ActivationSearchFrequency != null)
	        {
	            setActivationFrequencyValue(OptionsManager.CustomUISettings.ActivationSearchFrequency);
	        }
            if (OptionsManager.CustomUISettings?.ActivationTimeOut != null)
            {
                setActivationTimeoutValue(OptionsManager.CustomUISettings.ActivationTimeOut);
            }
	        // Without CustomUISettings, the delay bar, the caching box and the hide-search box
	        // keep their InitializeComponent defaults.
	        if (OptionsManager.CustomUISettings != null)
	        {
	            // The caching and hide-search handlers have no _initialized guard, so if loading
	            // changes these boxes, they write the same values back and save.
	            setExplorerSelectionDelayValue(OptionsManager.CustomUISettings.ExplorerSelectionChangedEventDelay);
                emailAddressCaching.Checked = OptionsManager.CustomUISettings.ExplorerSelectionChangedCacheAddress;
                hideEncryptedSearchCheckbox.Checked = OptionsManager.CustomUISettings.ExplorerHideSearch;
            }
        }

        private void initializeProxyControls()
	    {
			// Takes the proxy of the first account that has one. saveProxySettingsInUserSettings
			// gives every account the same value.
			var proxySettings = AddinModule.UserSettingsCollection?.FirstOrDefault(u => u.Proxy != null)?.Proxy;
            if (proxySettings == null)
            {
				// Falls back to the default read from the registry. If that is also null, the No
				// proxy option checked by InitializeComponent stays selected.
				proxySettings = Utils.GetDefaultProxySettingsFromRegistry();
            }

			if (proxySettings != null)
			{
				// Checking manualProxy raises manualProxyCheckedChanged, which enables the server
				// fields. The username and password fields are then enabled through
				// proxyUseAuthenticationCheckedChanged when the authentication box is set below.
				manualProxy.Checked = true;
				proxyAddress.Text = proxySettings.Host ?? string.Empty;
				proxyPort.Text = proxySettings.Port.ToString();
				proxyUseAuthentication.Checked = proxySettings?.UseAuthentication ?? false;
				proxyUsername.Text = proxySettings.Username ?? string.Empty;
				proxyPassword.Text = proxySettings.Password ?? string.Empty;
			}
		}

        private void initializeDisplayControls()
        {
            // Checked when any account shows attachments inline, so toggling the box writes one
            // value to all accounts. Null entries and a null collection count as off.
            displayAttachInlineCheckbox.Checked = AddinModule.UserSettingsCollection?.Any(u => u?.DisplayAttachmentsInline ?? false) ?? false;
        }

        /// <summary>
        /// Rebuilds the account rows from scratch on each call. Each context gets one row: column
        /// 0, spanning two columns, holds a checkbox for an account not yet activated or a plain
        /// address label for an activated one, and column 2 holds a status label.
        /// </summary>
        public void SetEmailAddressContexts(List<EmailAddressContext> emailAddressContexts)
		{
			// Layout is suspended while rows are added, so the table lays out once. The finally
			// block resumes it even if a context throws.
			SuspendLayout();
			try
			{
				_emailAddressContexts = emailAddressContexts;
				tableLayoutPanelEmailInner.Controls.Clear();
				tableLayoutPanelEmailInner.RowStyles.Clear();
				var rowIndex = 0;
				foreach (var emailAddressContext in _emailAddressContexts)
				    {
				        // Activated accounts get the green status label and no checkbox, so they
				        // never count toward the selected total or the exclusion list.
				        if (emailAddressContext.IsActivated)
				        {
				            emailAddressContext.ActivationLabel = createActiveLabel();
				        }
				        else
				        {
				            emailAddressContext.CheckBox = new ClearTypeCheckBox
				            {
								AutoSize = true,
				                AutoCheck = true,
				                UseVisualStyleBackColor = true,
				                Margin = new Padding(0, 0, 0, 0),
								Dock = DockStyle.Fill,
				                Text = emailAddressContext.EmailAddress,
				                TextAlign = ContentAlignment.TopLeft
				            };
				            // Each tick recomputes the Activate Selected count through
				            // checkBoxCheckedChanged.
				            emailAddressContext.CheckBox.CheckedChanged += checkBoxCheckedChanged;
				            emailAddressContext.ActivationLabel = new ClearTypeLabel
				            {
				                Text = SettingsCodeBehind.NotActive,
				                Margin = new Padding(0, 0, 10, 0),
				                Dock = DockStyle.Fill,
				                AutoSize = true,
				                TextAlign = ContentAlignment.TopLeft
				            };
				        }
				        // The address label is built for every context, but it is placed in the
				        // table only when the context has no checkbox.
				        emailAddressContext.EmailAddressLabel = new ClearTypeLabel
				        {
				            Text = emailAddressContext.EmailAddress,
				            Margin = new Padding(15, 0, 0, 0),
				            Dock = DockStyle.Fill,
				            AutoSize = true,
				            TextAlign = ContentAlignment.TopLeft
				        };

				        if (emailAddressContext.CheckBox != null) 
				        {
				            tableLayoutPanelEmailInner.Controls.Add(emailAddressContext.CheckBox, 0, rowIndex);
				            tableLayoutPanelEmailInner.SetColumnSpan(emailAddressContext.CheckBox, 2);
				        } 
				        else 
				        {
                            tableLayoutPanelEmailInner.Controls.Add(emailAddressContext.EmailAddressLabel, 0, rowIndex);
                            tableLayoutPanelEmailInner.SetColumnSpan(emailAddressContext.EmailAddressLabel, 2);
				        }

				        tableLayoutPanelEmailInner.Controls.Add(emailAddressContext.ActivationLabel, 2, rowIndex);
                        tableLayoutPanelEmailInner.RowStyles.Add(new RowStyle(SizeType.AutoSize));
				        rowIndex++;
				    }
                // The row count is one beyond the filled rows: with three contexts, RowCount
                // becomes 4.
                tableLayoutPanelEmailInner.RowCount = rowIndex + 1;
                var notActivatedEmailAddressCount = _emailAddressContexts.Count(i => !i.IsActivated);
                // With no unactivated accounts, Activate All is disabled. Nothing in this method
                // enables it again on a later call.
                if (notActivatedEmailAddressCount == 0) linkLabelActivateAll.Enabled = false;
			}
            finally
			{
				ResumeLayout();
			}
		}

		private void initializeUsageDataCheckbox()
		{
		    // When UpdateSettings is null, the box keeps the checked state set in
		    // InitializeComponent.
		    if (OptionsManager.UpdateSettings != null)
		    {
                checkBoxUsageData.Checked = OptionsManager.UpdateSettings.SendUsageData;
            }
		}

		private void initializeFrequencyDropdownList()
		{
            // Maps stored hours onto the four choices: -1 is Never, up to 24 is Daily, 25 to 167
            // is FrequencyBiWeekly, and 168 or more is Weekly. For example, 84 selects
            // FrequencyBiWeekly, 200 selects Weekly, and values below -1 fall into Daily.
            int hourTimeSpan = OptionsManager.UpdateSettings.MinimumUpdateFrequencyHours;
		    if (hourTimeSpan == -1)
                comboBoxFrequency.SelectedItem = SettingsCodeBehind.FrequencyNever;
            else if (hourTimeSpan <= 24)
                comboBoxFrequency.SelectedItem = SettingsCodeBehind.FrequencyDaily;
            else if (hourTimeSpan < 168)
                comboBoxFrequency.SelectedItem = SettingsCodeBehind.FrequencyBiWeekly;
            else
                comboBoxFrequency.SelectedItem = SettingsCodeBehind.FrequencyWeekly;
		}

		private void initializeVersionLabel()
		{
			// Host major versions 12, 14, 15 and 16 map to year labels, so 15 yields 2013. Any
			// other version leaves the year empty, which puts two spaces in the label text.
			string strOutlookYear = string.Empty;
			if (AddinModule.CurrentInstance.HostMajorVersion == 12)
			{
				strOutlookYear = "2007";
			}
			else if (AddinModule.CurrentInstance.HostMajorVersion == 14)
			{
				strOutlookYear = "2010";
			}
			else if (AddinModule.CurrentInstance.HostMajorVersion == 15)
			{
				strOutlookYear = "2013";
			}
			else if (AddinModule.CurrentInstance.HostMajorVersion == 16)
			{
				strOutlookYear = "2016";
			}

		    string pluginVersion = Utils.GetAssemblyFileVersion();

            labelVersion.Text = $@"Torletra Outlook {strOutlookYear} {SettingsCodeBehind.PluginVersionPart} {pluginVersion}";
		}

        private void initializeEnvironmentRadioButtons()
        {
            // Only Production leaves developer mode off. The other three locations tick
            // checkBoxDevMode, and Custom also unlocks the four host fields. Because _initialized
            // is still false, the radio and checkbox handlers ignore these changes.
            switch (OptionsManager.ServerLocation)
            {
                case TorletraServerLocation.Production:
                    radioButtonProd.Checked = true;
                    break;
                case TorletraServerLocation.Staging:
                    radioButtonStaging.Checked = true;
                    checkBoxDevMode.Checked = true;
                    break;
                case TorletraServerLocation.Development:
                    radioButtonDev.Checked = true;
                    checkBoxDevMode.Checked = true;
                    break;
                case TorletraServerLocation.Custom:
                    radioButtonCustom.Checked = true;
                    checkBoxDevMode.Checked = true;
                    textBoxCustomAccounts.Enabled = true;
                    textBoxCustomAcm.Enabled = true;
                    textBoxCustomEvents.Enabled = true;
                    textBoxCustomWww.Enabled = true;
                    break;
            }

			// The host fields are filled whenever custom settings exist, even for other locations,
			// so earlier custom hosts stay visible. Their TextChanged events are ignored during
			// construction.
			if (OptionsManager.CustomServerSettings != null)
			{
				textBoxCustomAccounts.Text = OptionsManager.CustomServerSettings.Accounts;
				textBoxCustomAcm.Text = OptionsManager.CustomServerSettings.Acm;
				textBoxCustomEvents.Text = OptionsManager.CustomServerSettings.Events;
				textBoxCustomWww.Text = OptionsManager.CustomServerSettings.Www;
			}

            // The environment radios can only be changed while developer mode is ticked.
            radioButtonProd.Enabled = checkBoxDevMode.Checked;
            radioButtonStaging.Enabled = checkBoxDevMode.Checked;
            radioButtonDev.Enabled = checkBoxDevMode.Checked;
            radioButtonCustom.Enabled = checkBoxDevMode.Checked;
        }

        private void initializeDlpDateTimeLabel(DateTime updatedAt)
		{
			labelDlpLastUpdateValue.Text = updatedAt.ToString(CultureInfo.CurrentCulture);
		}

		/// <summary>
		/// Builds the status label for an activated account: image 0 of imageList1 sits at the top
		/// left, and the leading spaces in the text keep the words to the right of it.
		/// </summary>
		private ClearTypeLabel createActiveLabel()
		{
			var label = new ClearTypeLabel
			{
				AutoSize = true,
				ForeColor = Color.Green,
				ImageAlign = ContentAlignment.TopLeft,
				ImageIndex = 0,
				ImageList = imageList1,
				Margin = new Padding(0, 0, 10, 0),
				Size = new Size(49, 13),
				Location = new Point(209, 5),
				Text = @"    " + SettingsCodeBehind.Active,
				TextAlign = ContentAlignment.TopLeft,
				Dock = DockStyle.Top
			};

			return label;
		}

		private void comboBoxFrequencySelectedValueChanged(object sender, EventArgs e)
		{
		    // Ignores the selection that initializeFrequencyDropdownList makes during
		    // construction.
		    if (!_initialized) return;

		    // The selected item is matched against the same texts the form selects it by. An item
		    // that matches none of them leaves the hours unchanged, but the options are still saved.
		    var value = (string) comboBoxFrequency.SelectedItem;
		    // The stored hours round-trip: FrequencyBiWeekly saves 84, which falls in the 25 to
		    // 167 band when the form reopens and selects FrequencyBiWeekly again.
		    if (value == SettingsCodeBehind.FrequencyDaily)
		        OptionsManager.UpdateSettings.MinimumUpdateFrequencyHours = 24;
		    else if (value == SettingsCodeBehind.FrequencyBiWeekly)
		        OptionsManager.UpdateSettings.MinimumUpdateFrequencyHours = 84;
		    else if (value == SettingsCodeBehind.FrequencyWeekly)
		        OptionsManager.UpdateSettings.MinimumUpdateFrequencyHours = 168;
		    else if (value == SettingsCodeBehind.FrequencyNever)
		        OptionsManager.UpdateSettings.MinimumUpdateFrequencyHours = -1;
		    OptionsManager.SaveOptionsToRegistry();
		}

		private void checkBoxUsageDataCheckedChanged(object sender, EventArgs e)
		{
		    if (!_initialized) return;

		    // Nothing is saved when UpdateSettings is null.
		    if (OptionsManager.UpdateSettings != null)
		    {
                OptionsManager.UpdateSettings.SendUsageData = checkBoxUsageData.Checked;
                OptionsManager.SaveOptionsToRegistry();
            }
		}

        private void checkBoxDevModeCheckedChanged(object sender, EventArgs e)
        {
            if (!_initialized) return;

            if (!checkBoxDevMode.Checked) //recheck prod button
            {
                radioButtonProd.Checked = true;
                // When Production was already checked, setting Checked raises no CheckedChanged.
                // In that case this direct call is what applies the production URIs and saves.
                radioButtonProdCheckedChanged(null, null); //checking this will not trigger the radioButton_Click event
            }

            radioButtonProd.Enabled = checkBoxDevMode.Checked;
            radioButtonStaging.Enabled = checkBoxDevMode.Checked;
            radioButtonDev.Enabled = checkBoxDevMode.Checked;
            radioButtonCustom.Enabled = checkBoxDevMode.Checked;
        }

        private void radioButtonProdCheckedChanged(object sender, EventArgs e)
        {
            if (!_initialized) return;

            // CheckedChanged fires on the radio being checked and on the one being unchecked.
            // Acting only when this radio is checked stops the unchecked one from saving its
            // location.
            if (radioButtonProd.Checked)
            {
                // The service URIs switch before the location is stored and written to the
                // registry.
                TorletraServiceUris.SetProduction();
                OptionsManager.ServerLocation = TorletraServerLocation.Production;
                OptionsManager.SaveOptionsToRegistry();
            }
        }

        private void radioButtonStagingCheckedChanged(object sender, EventArgs e)
        {
            if (!_initialized) return;

            // Same pattern as Production: only the newly checked radio switches the URIs and
            // saves.
            if (radioButtonStaging.Checked)
            {
                TorletraServiceUris.SetStaging();
                OptionsManager.ServerLocation = TorletraServerLocation.Staging;
                OptionsManager.SaveOptionsToRegistry();
            }
        }

        private void radioButtonDevCheckedChanged(object sender, EventArgs e)
        {
            if (!_initialized) return;

            if (radioButtonDev.Checked)
            {
                TorletraServiceUris.SetDevelopment();
                OptionsManager.ServerLocation = TorletraServerLocation.Development;
                OptionsManager.SaveOptionsToRegistry();
            }
        }

        /// <summary>
        /// Choosing Custom only unlocks the host fields. ServerLocation becomes Custom only when
        /// buttonCustomSaveClick accepts all four hosts, so until then the previous location stays
        /// saved.
        /// </summary>
        private void radioButtonCustomCheckedChanged(object sender, EventArgs e)
        {
            if (!_initialized) return;

            textBoxCustomWww.Enabled = radioButtonCustom.Checked;
            textBoxCustomAcm.Enabled = radioButtonCustom.Checked;
            textBoxCustomAccounts.Enabled = radioButtonCustom.Checked;
            textBoxCustomEvents.Enabled = radioButtonCustom.Checked;
        }

		private void checkBoxCheckedChanged(object sender, EventArgs e)
		{
			// Only unactivated accounts have checkboxes. With two of five ticked, the button shows
			// the ActivateSelected text followed by (2) and is enabled; at zero it is disabled.
			var activateAddressCount = _emailAddressContexts.Count(i => i.CheckBox != null && i.CheckBox.Checked);
			buttonActivateSelected.Text = $@"{SettingsCodeBehind.ActivateSelected} ({activateAddressCount})";
			buttonActivateSelected.Enabled = activateAddressCount > 0;
		}

		private void linkLabelUpdateLinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
		{
            // Only sets AddinModule.ForceAutoUpdate; this form does nothing else for the update.
            AddinModule.ForceAutoUpdate.Set();
		}

		private void linkLabelActivateAllLinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
		{
			// A disabled LinkLabel raises no LinkClicked, so further clicks do nothing once the
			// wizard is queued.
			linkLabelActivateAll.Enabled = false;

			// An empty exclusion list means no address is held back from activation. A null list
			// is left null.
			if (OptionsManager.UpdateSettings.EmailAddressesExcludedFromAuthorization != null) OptionsManager.UpdateSettings.EmailAddressesExcludedFromAuthorization.Clear();

			// Setting DialogResult closes the form when it is shown modally and reports OK to the
			// caller.
			DialogResult = DialogResult.OK;

			var addressesToActivate = _emailAddressContexts.Where(x => !x.IsActivated).Select(u => u.EmailAddress).ToList();
			foreach (var address in addressesToActivate)
			{
                // A minimal settings object that carries only the address as UserId, built for the
                // analytics call.
                var userSettings = new UserSettingsOutlook()
				{
					UserSettingsBundle =
					{
						AppIdBundle =
						{
							UserId = address
						}
					}
				};
			    AnalyticsManager.TrackActivationWizardEvent(userSettings, ActivationEventName.activationStarted, null, ActivationSource.accountSelectAll, null);
			}

		    displayWizard(addressesToActivate);
		}

		private void buttonActivateSelectedClick(object sender, EventArgs e)
		{
			buttonActivateSelected.Enabled = false;
			// The exclusion list is rebuilt: it is created if null, otherwise emptied.
			if (OptionsManager.UpdateSettings.EmailAddressesExcludedFromAuthorization == null)
			{
				OptionsManager.UpdateSettings.EmailAddressesExcludedFromAuthorization = new List<string>();
			}
			else
			{
				OptionsManager.UpdateSettings.EmailAddressesExcludedFromAuthorization.Clear();
			}
			// Unticked boxes become exclusions, and activated accounts have no box, so they are
			// never excluded. With A ticked and B unticked, B is excluded and only A is passed to
			// the wizard.
			var addressesNotSelected = _emailAddressContexts.Where(i => i.CheckBox != null && !i.CheckBox.Checked).Select(r => r.EmailAddress).ToList();
			OptionsManager.UpdateSettings.EmailAddressesExcludedFromAuthorization.AddRange(addressesNotSelected);

			DialogResult = DialogResult.OK;

			var addressesToActivate = _emailAddressContexts.Where(x => !x.IsActivated && x.CheckBox != null && x.CheckBox.Checked).Select(u => u.EmailAddress).ToList();
			foreach (var address in addressesToActivate)
			{
			    var userSettings = new UserSettingsOutlook()
			    {
			        UserSettingsBundle =
			        {
			            AppIdBundle =
			            {
			                UserId = address
			            }
			        }
			    };
                AnalyticsManager.TrackActivationWizardEvent(userSettings, ActivationEventName.activationStarted, null, ActivationSource.accountSelectActivatedSelected, null);
			}

		    displayWizard(addressesToActivate);
		}

		private void displayWizard(List<string> addressesToActivate)
		{
            // The wizard call is queued through UiContext's Post. If UiContext is null, no wizard
            // is shown. Exceptions from the wizard are logged and not rethrown.
            AddinModule.CurrentInstance.UiContext?.Post((a) =>
            {
                try
                {
                    AddinModule.CurrentInstance.DisplayActivationWizard(true, addressesToActivate);
                }
                catch (Exception e)
                {
                    _log.Error("SettingsForm", e);
                }
            }, null);                
		}

		private void buttonDlpRefreshClick(object sender, EventArgs e)
		{
            // This will update the DLP rules, but is not synchronous
            AddinModule.CurrentInstance.SendMessage((int)AddinModuleMessages.RefreshDlpRules);

			// We'll just assume the update definitely happened now to avoid a threading issue
			initializeDlpDateTimeLabel(DateTime.Now);
		}

		private void textBoxCustomTextChanged(object sender, EventArgs e)
		{
		    if (!_initialized) return;

		    // Any edit re-enables Save and hides the last validation message. Edits are ignored
		    // while the constructor fills the fields.
		    buttonCustomSave.Enabled = true;
			labelCustomError.Visible = false;
		}

		private void textBoxCustomValidating(object sender, CancelEventArgs e)
		{
			// Cancelling keeps focus in the field until its text passes IsValidUri.
			if (!IsValidUri(sender as Control))
			{
				e.Cancel = true;
			}
		}

		private static bool IsValidUri(Control textBox)
		{
			bool isValid = false;
			if (textBox != null)
			{
				Uri uri;
				// TryCreate leaves uri null on failure, which keeps isValid false.
				isValid = Uri.TryCreate("https://" + textBox.Text + "/", UriKind.Absolute, out uri);

				if (uri != null)
				{
					// Replaces the TryCreate result, so a parsable text with extra port or path
					// parts is rejected.
					isValid = string.Compare(uri.Host, textBox.Text, StringComparison.OrdinalIgnoreCase) == 0;
				}

				// This won't have any affect if validation is aborted by the click event,
				// but it does flag the field when you use tab navigation.
				if (isValid)
				{
					textBox.ResetForeColor();
				}
				else
				{
					textBox.ForeColor = Color.Red;
				}
			}

			return isValid;
		}

		private void buttonCustomSaveClick(object sender, EventArgs e)
		{
			// && stops at the first failing box, so later boxes are neither checked nor recoloured
			// on that click.
			if (IsValidUri(textBoxCustomWww) && IsValidUri(textBoxCustomAcm) && IsValidUri(textBoxCustomAccounts) && IsValidUri(textBoxCustomEvents))
			{
				labelCustomError.Text = SettingsCodeBehind.ValidHostnames;
				labelCustomError.ForeColor = Color.Green;
				labelCustomError.Visible = true;
				// Save stays disabled until the next edit through textBoxCustomTextChanged.
				buttonCustomSave.Enabled = false;

				_customServerSettings.Www = textBoxCustomWww.Text;
				_customServerSettings.Acm = textBoxCustomAcm.Text;
				_customServerSettings.Accounts = textBoxCustomAccounts.Text;
				_customServerSettings.Events = textBoxCustomEvents.Text;

				// Switching to Custom happens here, not when the radio is picked. The location,
				// the host set, the service URIs and the registry are updated together.
				OptionsManager.ServerLocation = TorletraServerLocation.Custom;
				OptionsManager.CustomServerSettings = _customServerSettings;
				TorletraServiceUris.SetCustom(_customServerSettings);
				OptionsManager.SaveOptionsToRegistry();
			}
			else
			{
				labelCustomError.Text = SettingsCodeBehind.InvalidHostnames;
				labelCustomError.ForeColor = Color.Red;
			}
		}

		private void cbScanAllStoresCheckedChanged(object sender, EventArgs e)
		{
		    if (!_initialized) return;

		    // Each box maps to one UIOptions flag: checked sets it, unchecked clears it.
		    if (cbScanAllStores.Checked)
		    {
		        OptionsManager.SetFlag(UIOptions.ScanAllStoresDuringActivation);
            }
		    else
            {
                OptionsManager.UnsetFlag(UIOptions.ScanAllStoresDuringActivation);
            }
		}

		private void cbScanSubFoldersCheckedChanged(object sender, EventArgs e)
		{
		    if (!_initialized) return;

		    if (cbScanSubFolders.Checked)
		    {
		        OptionsManager.SetFlag(UIOptions.ScanSubFoldersDuringActivation);
		    }
		    else
		    {
		        OptionsManager.UnsetFlag(UIOptions.ScanSubFoldersDuringActivation);
		    }
		}

	    private void activationFrequencyTrackBarScroll(object sender, EventArgs e)
	    {
            // Scroll passes the bar's own value, which setActivationFrequencyValue then snaps to
            // 250 steps.
            setActivationFrequencyValue(activationFrequencyTrackBar.Value);
	    }

	    private void activationFrequencyTrackBarMouseDown(object sender, MouseEventArgs e)
	    {
	        // Turns the click's x position, plus 30 pixels, into a share of Maximum. On a
	        // 300-pixel bar, a click at x=120 gives (150/300)×30000 = 15000. Minimum plays no part
	        // here, but the setter clamps the result.
	        var newValue = (int)((((double)e.X + 30) / activationFrequencyTrackBar.Width) * activationFrequencyTrackBar.Maximum);
	        setActivationFrequencyValue(newValue);
        }

	    private void setActivationFrequencyValue(int value)
	    {
	        // Rounds to the nearest multiple of 250, with Math.Round sending halves to even: 7130
	        // becomes 7250 (28.52 → 29), and 7125 becomes 7000 (28.5 → 28). The clamp then lifts
	        // 1000 to the 5000 minimum.
	        value = (int) (Math.Round(value/250d)*250);

	        if (value < activationFrequencyTrackBar.Minimum)
	            value = activationFrequencyTrackBar.Minimum;
	        else if (value > activationFrequencyTrackBar.Maximum)
	            value = activationFrequencyTrackBar.Maximum;

	        activationFrequencyTrackBar.Value = value;
	        lblSearchFrequencyValue.Text = $@"{value}ms";
	        // CustomUISettings must be non-null here. The value is saved on every call, including
	        // each Scroll tick.
	        OptionsManager.CustomUISettings.ActivationSearchFrequency = value;
            OptionsManager.SaveOptionsToRegistry();
        }

	    private void explorerSelectionChangedDelayBarScroll(object sender, EventArgs e)
	    {
	        setExplorerSelectionDelayValue(explorerSelectionChangedDelayBar.Value);
	    }

	    private void explorerSelectionChangedDelayBarMouseDown(object sender, MouseEventArgs e)
	    {
	        // Here the click position maps to a share of Maximum with no offset: x=100 on a
	        // 400-pixel bar gives 2500.
	        var newValue = (double)e.X / explorerSelectionChangedDelayBar.Width * explorerSelectionChangedDelayBar.Maximum;
	        setExplorerSelectionDelayValue((int)newValue);
	    }

	    private void setExplorerSelectionDelayValue(int value)
	    {
	        // Uses the same 250 rounding, then clamps to 0..10000.
	        value = (int)(Math.Round(value / 250d) * 250);

	        if (value < explorerSelectionChangedDelayBar.Minimum)
	            value = explorerSelectionChangedDelayBar.Minimum;
	        else if (value > explorerSelectionChangedDelayBar.Maximum)
	            value = explorerSelectionChangedDelayBar.Maximum;

	        explorerSelectionChangedDelayBar.Value = value;
	        explorerSelectionChangedDelayHeader.Text = $@"{SettingsCodeBehind.DecryptionDelay} - {value}ms";
	        OptionsManager.CustomUISettings.ExplorerSelectionChangedEventDelay = value;
	        OptionsManager.SaveOptionsToRegistry();
	    }

	    private void emailAddressCachingCheckedChanged(object sender, EventArgs e)
	    {
	        // There is no _initialized guard, so loading a true value in the constructor also runs
	        // this and saves the same value back.
	        OptionsManager.CustomUISettings.ExplorerSelectionChangedCacheAddress = emailAddressCaching.Checked;
	        OptionsManager.SaveOptionsToRegistry();
	    }

	    private void proxyUseAuthenticationCheckedChanged(object sender, EventArgs e)
	    {
	        // Only the two text fields follow the box. Their header labels change only in
	        // setAuthenticationControlsEnabledPropertyTo.
	        proxyUsername.Enabled = proxyUseAuthentication.Checked;
	        proxyPassword.Enabled = proxyUseAuthentication.Checked;
	    }

        private void noProxyCheckedChanged(object sender, EventArgs e)
        {
            // Clears manualProxy if both radios end up checked. Together with
            // manualProxyCheckedChanged, this keeps at most one of the two selected.
            if (noProxy.Checked && manualProxy.Checked)
            {
                manualProxy.Checked = false;
            }
        }

        private void manualProxyCheckedChanged(object sender, EventArgs e)
        {
            if (manualProxy.Checked && noProxy.Checked)
            {
                noProxy.Checked = false;
            }

            // Order matters. This call sets proxyUseAuthentication.Enabled, and the next line
            // reads it, so turning manual off disables the credential fields even when the box
            // stays ticked.
            setProxyServerControlsEnabledPropertyTo(manualProxy.Checked);
            setAuthenticationControlsEnabledPropertyTo(proxyUseAuthentication.Checked && proxyUseAuthentication.Enabled);
        }

        private void setProxyServerControlsEnabledPropertyTo(bool value)
        {
            proxyServerHeader.Enabled = value;
            proxyAddress.Enabled = value;
            serverSeparator.Enabled = value;
            proxyPort.Enabled = value;
            proxyUseAuthentication.Enabled = value;
        }

        private void setAuthenticationControlsEnabledPropertyTo(bool value)
        {
            proxyUsernameHeader.Enabled = value;
            proxyUsername.Enabled = value;
            proxyPasswordHeader.Enabled = value;
            proxyPassword.Enabled = value;
        }

		private void proxyPortKeyPress(object sender, KeyPressEventArgs e)
		{
            // Allows digits and control keys such as backspace. Other typed characters are
            // dropped.
            if (!char.IsControl(e.KeyChar) && !char.IsDigit(e.KeyChar))
            {
                e.Handled = true;
            }
        }

        private void proxyPortValidating(object sender, CancelEventArgs e)
		{
			// An empty port passes here. getProxySettings later fails to convert it, and
			// proxyApplyButtonClick shows that error.
			if (!string.IsNullOrEmpty(proxyPort.Text))
			{
				int port;
				// Values beyond int range fail TryParse and are rejected.
				if (!int.TryParse(proxyPort.Text, out port) || port < 0)
				{
					setErrorText(SettingsCodeBehind.InvalidPort);
					e.Cancel = true;
				}
				else
				{
					setErrorText(string.Empty);
				}
			}
		}

		private void proxyAddressValidating(object sender, CancelEventArgs e)
		{
			var address = proxyAddress.Text;
			if (!string.IsNullOrEmpty(address))
			{
				try
				{
					if (address.IndexOf("://", StringComparison.Ordinal) == -1)
					{
						address = "http://" + address;
					}

					new Uri(address);
					setErrorText(string.Empty);
				}
				catch (Exception ex)
				{
					while (ex.InnerException != null) ex = ex.InnerException;
					setErrorText($"{SettingsCodeBehind.InvalidServerAddress} {ex.Message}");
					e.Cancel = true;
				}
			}
		}

		/// <summary>
		/// Both message helpers write to the one proxyMessageLabel, so each call replaces the
		/// previous message.
		/// </summary>
		private void setErrorText(string text)
		{
			proxyMessageLabel.Text = text;
			proxyMessageLabel.ForeColor = Color.Red;
			proxyMessageLabel.Visible = true;
		}

		private void setSuccessText(string text)
		{
			proxyMessageLabel.Text = text;
			proxyMessageLabel.ForeColor = Color.Green;
			proxyMessageLabel.Visible = true;
		}

		private void proxyApplyButtonClick(object sender, EventArgs e)
		{
			try
			{
				// Clears the label before the attempt, so a later failure leaves only the error
				// text.
				setSuccessText(string.Empty);
				if (manualProxy.Checked)
				{
					var proxySettings = getProxySettings();
					validateProxySettings(proxySettings);
				}
				else
				{
					// No proxy removes the proxy from every account, without any test request.
					clearProxySettingsInUserSettings();
					setSuccessText(SettingsCodeBehind.ProxySettingsCleared);
				}
			}
			catch (Exception ex)
			{
				while (ex.InnerException != null) ex = ex.InnerException;
				// The loop above unwraps to the innermost exception, since Task.Wait wraps
				// failures in AggregateException. A TaskCanceledException at that level is
				// reported with the timeout text.
				string message = ex.Message;

				if (ex is TaskCanceledException)
				{
					message = SettingsCodeBehind.ConnectionTimedOut;
				}
				setErrorText(SettingsCodeBehind.UnableValidateProxy + "\n\n" + message);
			}
		}

		private ProxySettings getProxySettings()
		{
			// Convert.ToInt32 throws on empty or non-numeric port text, and the exception reaches
			// proxyApplyButtonClick. Credentials are copied only when authentication is ticked.
			var proxySettings = new ProxySettings
			{
				Host = proxyAddress.Text,
				Port = Convert.ToInt32(proxyPort.Text),
				UseAuthentication = proxyUseAuthentication.Checked
			};
			if (proxySettings.UseAuthentication)
			{
				proxySettings.Username = proxyUsername.Text;
				proxySettings.Password = proxyPassword.Text;
			}
			return proxySettings;
		}

		/// <summary>
		/// Builds a proxy from the settings and sends one GET through it to the ACM service's api
		/// path. The settings are stored for every account only when the response is a success.
		/// Each failure is thrown for proxyApplyButtonClick to display.
		/// </summary>
		private void validateProxySettings(ProxySettings proxySettings)
		{
			if (string.IsNullOrEmpty(proxySettings.Host)) throw new Exception($"The proxy address may not be null or empty.");

			var address = $"{proxySettings.Host}:{proxySettings.Port}";
			if (address.IndexOf("://", StringComparison.Ordinal) == -1)
			{
				address = "http://" + address;
			}

			// check address is valid
			if(!isUriValid(address ?? ""))
            {
				throw new Exception($"The proxy address {address} is not valid.");
			}

			var proxy = new WebProxy(address);
			NetworkCredential networkCredential = null;
			if (proxySettings.UseAuthentication)
			{
				if (string.IsNullOrEmpty(proxySettings.Username)) { throw new Exception("The Username may not be null or empty if Authentication is enabled."); }
				if (string.IsNullOrEmpty(proxySettings.Password)) { throw new Exception("The Password may not be null or empty if Authentication is enabled."); }
				proxy.UseDefaultCredentials = false;
				networkCredential = new NetworkCredential(proxySettings.Username, proxySettings.Password);
				proxy.Credentials = networkCredential;
			}

			// The client goes only through the given proxy and does not send the default Windows
			// credentials.
			HttpClientHandler httpClientHandler = new HttpClientHandler
			{
				UseProxy = true,
				Proxy = proxy,
				PreAuthenticate = true,
				UseDefaultCredentials = false,
			};
			using (var client = new HttpClient(httpClientHandler))
			{
				// Ten-second limit. On expiry the wait fails with a TaskCanceledException, which
				// the caller turns into the timeout message.
				client.Timeout = TimeSpan.FromSeconds(10);
				string url = TorletraServiceUris.AcmUri + "api";
				var stopWatch = new Stopwatch();
				stopWatch.Start();
				var task = client.GetAsync(url);
				// Wait blocks the calling UI thread until the response arrives or the timeout
				// expires.
				task.Wait();
				stopWatch.Stop();
				var response = task.Result;
				// A null response or any non-success status counts as a failure.
				if (response?.IsSuccessStatusCode != true)
				{
					throw new Exception($"Could not connect to {url}.\n\nStatus code: {response?.StatusCode.ToString() ?? "<null>"}");
				}

				saveProxySettingsInUserSettings(proxySettings);
				// The success text includes the tested URL and the elapsed milliseconds.
				setSuccessText(string.Format(SettingsCodeBehind.ProxySettingsSaved, url, stopWatch.ElapsedMilliseconds));
			}
		}

		private void clearProxySettingsInUserSettings()
		{
			saveProxySettingsInUserSettings(null);
		}

		/// <summary>
		/// Writes the same proxy, or null, into every account. It then persists all accounts
		/// through the UpdateUserSettingsMany pipeline and reloads the DLP objects from the updated
		/// collection.
		/// </summary>
		private void saveProxySettingsInUserSettings(ProxySettings proxySettings)
		{
			var userSettingsCollection = AddinModule.UserSettingsCollection;
			foreach (UserSettingsOutlook userSettings in userSettingsCollection)
			{
				userSettings.Proxy = proxySettings;
			}
			var pipeline = new UpdateUserSettingsMany() { Msg = { UserSettingsCollection = userSettingsCollection } };
		    pipeline.Execute();
		    DlpManager.Instance.LoadDlpObjectsFromUserSettings(AddinModule.UserSettingsCollection);
		}

		/// <summary>
		/// Valid means the Uri constructor accepts the string; any exception maps to false.
		/// </summary>
		private bool isUriValid(string uri)
		{
			var valid = false;

			try
			{
				var uriTest = new Uri(uri);
				valid = true; 
			}
			catch
			{
				valid = false;
			}

			return valid;
		}

        private void displayAttachInlineCheckboxCheckedChanged(object sender, EventArgs e)
	    {
            // Applies the one box value to every account, persists them all, then reloads the DLP
            // objects, the same sequence used for the proxy.
            var userSettingsCollection = AddinModule.UserSettingsCollection;
            foreach (UserSettingsOutlook userSettings in userSettingsCollection)
            {
                userSettings.DisplayAttachmentsInline = displayAttachInlineCheckbox.Checked;
            }
            var pipeline = new UpdateUserSettingsMany() { Msg = { UserSettingsCollection = userSettingsCollection } };
            pipeline.Execute();
		    DlpManager.Instance.LoadDlpObjectsFromUserSettings(AddinModule.UserSettingsCollection);
        }

        private void fixBlankMessagesCheckboxCheckedChanged(object sender, EventArgs e)
	    {
	        // There is no _initialized guard, so loading a set flag in the constructor sets it
	        // again.
	        if (fixBlankMessagesCheckbox.Checked)
	        {
	            OptionsManager.SetFlag(UIOptions.FixBlankMessages);
	        }
	        else
	        {
	            OptionsManager.UnsetFlag(UIOptions.FixBlankMessages);
	        }
	    }

	    private void activationTimeoutTrackbar_MouseDown(object sender, MouseEventArgs e)
        {
            // Uses the same 30-pixel offset formula as the frequency bar: on a 300-pixel bar,
            // x=120 gives 15000.
            var newValue = (int)((((double)e.X + 30) / activationTimeoutTrackbar.Width) * activationTimeoutTrackbar.Maximum);
            setActivationTimeoutValue(newValue);
        }

	    private void activationTimeoutTrackbar_Scroll(object sender, EventArgs e)
        {
            setActivationTimeoutValue(activationTimeoutTrackbar.Value);
        }

        private void setActivationTimeoutValue(int value)
        {
            // Rounds and then clamps to 2000..30000: 1880 becomes 2000 (7.52 → 8), and 31000
            // clamps to 30000.
            value = (int)(Math.Round(value / 250d) * 250);

            if (value < activationTimeoutTrackbar.Minimum)
                value = activationTimeoutTrackbar.Minimum;
            else if (value > activationTimeoutTrackbar.Maximum)
                value = activationTimeoutTrackbar.Maximum;

            activationTimeoutTrackbar.Value = value;
            lblActivationTimeoutValue.Text = $@"{value}ms";
            OptionsManager.CustomUISettings.ActivationTimeOut = value;
            OptionsManager.SaveOptionsToRegistry();
        }

        private void hideEncryptedSearchCheckbox_CheckedChanged(object sender, EventArgs e)
        {
            // Saves each change immediately. There is no _initialized guard, so loading a true
            // value also saves it back.
            OptionsManager.CustomUISettings.ExplorerHideSearch = hideEncryptedSearchCheckbox.Checked;
            OptionsManager.SaveOptionsToRegistry();
        }

        protected override void Dispose(bool disposing)
        {
            // Disposing the container releases imageList1 and toolTips before the base form
            // disposes its controls.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Creates the six tab pages and their controls, applies sizes and texts from the form's
        /// resources, places each control in its table cell and wires their event handlers. It also
        /// sets the track bar ranges and starting values (5000, 5000 and 1000), which stored
        /// settings later replace. By default it ticks the usage-data box and No proxy and masks
        /// the proxy password. It turns CausesValidation off on the General, AccountActivation and
        /// DeveloperOptions tabs.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new Container();
            ComponentResourceManager resources = new ComponentResourceManager(typeof(SettingsForm));
            this.uiSettingsTab = new TabControl();
            this.General = new TabPage();
            this.tableLayoutGeneral = new TableLayoutPanel();
            this.labelDlpTitle = new ClearTypeLabel();
            this.pictureTorletraLogo = new PictureBox();
            this.labelVersion = new ClearTypeLabel();
            this.linkLabelUpdate = new ClearTypeLinkLabel();
            this.comboBoxFrequency = new ClearTypeComboBox();
            this.labelFrequency = new ClearTypeLabel();
            this.label1 = new ClearTypeLabel();
            this.label2 = new ClearTypeLabel();
            this.labelLineAcross = new ClearTypeLabel();
            this.labelHelpTorletra = new ClearTypeLabel();
            this.checkBoxUsageData = new ClearTypeCheckBox();
            this.labelHelpTorletraDesc1 = new ClearTypeLabel();
            this.labelDlpDesc1 = new ClearTypeLabel();
            this.labelDlpLastUpdate = new ClearTypeLabel();
            this.buttonDlpRefresh = new ClearTypeButton();
            this.labelDlpLastUpdateValue = new ClearTypeLabel();
            this.AccountActivation = new TabPage();
            this.tableLayoutAccountActivation = new TableLayoutPanel();
            this.lblActivationTimeoutValue = new ClearTypeLabel();
            this.activationTimeoutTrackbar = new TrackBar();
            this.cbScanSubFolders = new ClearTypeCheckBox();
            this.label5 = new ClearTypeLabel();
            this.panel1 = new Panel();
            this.tableLayoutPanelEmailOuter = new TableLayoutPanel();
            this.label7 = new ClearTypeLabel();
            this.label6 = new ClearTypeLabel();
            this.labelHeaderSplitter = new ClearTypeLabel();
            this.labelHeaderBottomBorder = new ClearTypeLabel();
            this.tableLayoutPanelEmailInner = new TableLayoutPanel();
            this.buttonActivateSelected = new ClearTypeButton();
            this.linkLabelActivateAll = new ClearTypeLinkLabel();
            this.cbScanAllStores = new ClearTypeCheckBox();
            this.activationFrequencyTrackBar = new TrackBar();
            this.lblSearchFrequencyValue = new ClearTypeLabel();
            this.lblSearchFrequencyHeader = new ClearTypeLabel();
            this.clearTypeLabel2 = new ClearTypeLabel();
            this.Performance = new TabPage();
            this.tableLayoutPerformance = new TableLayoutPanel();
            this.explorerSelectionChangedDelayBar = new TrackBar();
            this.explorerSelectionChangedDelayHeader = new ClearTypeLabel();
            this.emailAddressCaching = new ClearTypeCheckBox();
            this.emailAddressCachingDesc = new TorletraCA.ClearTypeLabel();
            this.explorerSelectionChangedDesc = new TorletraCA.ClearTypeLabel();
            this.Display = new TabPage();
            this.tableLayoutDisplay = new TableLayoutPanel();
            this.hideEncryptedSearchCheckbox = new ClearTypeCheckBox();
            this.hideEncryptedSearchLabel = new ClearTypeLabel();
            this.fixBlankMessagesLabel = new ClearTypeLabel();
            this.displayAttachInlineCheckbox = new ClearTypeCheckBox();
            this.displayAttachInlineLabel = new ClearTypeLabel();
            this.fixBlankMessagesCheckbox = new ClearTypeCheckBox();
            this.Proxy = new TabPage();
            this.tableLayoutProxy = new TableLayoutPanel();
            this.proxySettingsHeader = new ClearTypeLabel();
            this.noProxy = new ClearTypeRadioButton();
            this.manualProxy = new ClearTypeRadioButton();
            this.proxyServerHeader = new ClearTypeLabel();
            this.proxyAddress = new ClearTypeTextEdit();
            this.serverSeparator = new ClearTypeLabel();
            this.proxyPort = new ClearTypeTextEdit();
            this.proxyUseAuthentication = new ClearTypeCheckBox();
            this.proxyUsernameHeader = new ClearTypeLabel();
            this.proxyPasswordHeader = new ClearTypeLabel();
            this.proxyUsername = new ClearTypeTextEdit();
            this.proxyPassword = new ClearTypeTextEdit();
            this.proxyApplyButton = new ClearTypeButton();
            this.proxyMessageLabel = new ClearTypeLabel();
            this.DeveloperOptions = new TabPage();
            this.tableLayoutDeveloperOptions = new TableLayoutPanel();
            this.labelCustomDesc = new ClearTypeLabel();
            this.radioButtonCustom = new ClearTypeRadioButton();
            this.labelDevLine = new ClearTypeLabel();
            this.labelStagingLine = new ClearTypeLabel();
            this.labelProdLine = new ClearTypeLabel();
            this.labelDevMode = new ClearTypeLabel();
            this.checkBoxDevMode = new ClearTypeCheckBox();
            this.labelDevModeLine = new ClearTypeLabel();
            this.radioButtonProd = new ClearTypeRadioButton();
            this.labelProdDesc = new ClearTypeLabel();
            this.radioButtonStaging = new ClearTypeRadioButton();
            this.labelStagingDesc = new ClearTypeLabel();
            this.radioButtonDev = new ClearTypeRadioButton();
            this.labelDevDesc = new ClearTypeLabel();
            this.textBoxCustomWww = new ClearTypeTextEdit();
            this.textBoxCustomAcm = new ClearTypeTextEdit();
            this.textBoxCustomAccounts = new ClearTypeTextEdit();
            this.textBoxCustomEvents = new ClearTypeTextEdit();
            this.labelCustomWww = new ClearTypeLabel();
            this.labelCustomAcm = new ClearTypeLabel();
            this.labelCustomAccounts = new ClearTypeLabel();
            this.labelCustomEvents = new ClearTypeLabel();
            this.labelCustomError = new ClearTypeLabel();
            this.buttonCustomSave = new ClearTypeButton();
            this.imageList1 = new ImageList(this.components);
            this.toolTips = new ToolTip(this.components);
            this.uiSettingsTab.SuspendLayout();
            this.General.SuspendLayout();
            this.tableLayoutGeneral.SuspendLayout();
            ((ISupportInitialize)(this.pictureTorletraLogo)).BeginInit();
            this.AccountActivation.SuspendLayout();
            this.tableLayoutAccountActivation.SuspendLayout();
            ((ISupportInitialize)(this.activationTimeoutTrackbar)).BeginInit();
            this.panel1.SuspendLayout();
            this.tableLayoutPanelEmailOuter.SuspendLayout();
            ((ISupportInitialize)(this.activationFrequencyTrackBar)).BeginInit();
            this.Performance.SuspendLayout();
            this.tableLayoutPerformance.SuspendLayout();
            ((ISupportInitialize)(this.explorerSelectionChangedDelayBar)).BeginInit();
            this.Display.SuspendLayout();
            this.tableLayoutDisplay.SuspendLayout();
            this.Proxy.SuspendLayout();
            this.tableLayoutProxy.SuspendLayout();
            this.DeveloperOptions.SuspendLayout();
            this.tableLayoutDeveloperOptions.SuspendLayout();
            this.SuspendLayout();
            //
            // uiSettingsTab
            //
            this.uiSettingsTab.Controls.Add(this.General);
            this.uiSettingsTab.Controls.Add(this.AccountActivation);
            this.uiSettingsTab.Controls.Add(this.Performance);
            this.uiSettingsTab.Controls.Add(this.Display);
            this.uiSettingsTab.Controls.Add(this.Proxy);
            this.uiSettingsTab.Controls.Add(this.DeveloperOptions);
            resources.ApplyResources(this.uiSettingsTab, "uiSettingsTab");
            this.uiSettingsTab.Name = "uiSettingsTab";
            this.uiSettingsTab.SelectedIndex = 0;
            //
            // General
            //
            this.General.CausesValidation = false;
            this.General.Controls.Add(this.tableLayoutGeneral);
            resources.ApplyResources(this.General, "General");
            this.General.Name = "General";
            this.General.UseVisualStyleBackColor = true;
            //
            // tableLayoutGeneral
            //
            resources.ApplyResources(this.tableLayoutGeneral, "tableLayoutGeneral");
            this.tableLayoutGeneral.Controls.Add(this.labelDlpTitle, 0, 5);
            this.tableLayoutGeneral.Controls.Add(this.pictureTorletraLogo, 0, 0);
            this.tableLayoutGeneral.Controls.Add(this.labelVersion, 1, 0);
            this.tableLayoutGeneral.Controls.Add(this.linkLabelUpdate, 1, 1);
            this.tableLayoutGeneral.Controls.Add(this.comboBoxFrequency, 2, 2);
            this.tableLayoutGeneral.Controls.Add(this.labelFrequency, 0, 2);
            this.tableLayoutGeneral.Controls.Add(this.label1, 0, 3);
            this.tableLayoutGeneral.Controls.Add(this.label2, 0, 4);
            this.tableLayoutGeneral.Controls.Add(this.labelLineAcross, 0, 9);
            this.tableLayoutGeneral.Controls.Add(this.labelHelpTorletra, 0, 10);
            this.tableLayoutGeneral.Controls.Add(this.checkBoxUsageData, 0, 11);
            this.tableLayoutGeneral.Controls.Add(this.labelHelpTorletraDesc1, 1, 12);
            this.tableLayoutGeneral.Controls.Add(this.labelDlpDesc1, 0, 6);
            this.tableLayoutGeneral.Controls.Add(this.labelDlpLastUpdate, 0, 7);
            this.tableLayoutGeneral.Controls.Add(this.buttonDlpRefresh, 2, 8);
            this.tableLayoutGeneral.Controls.Add(this.labelDlpLastUpdateValue, 2, 7);
            this.tableLayoutGeneral.Name = "tableLayoutGeneral";
            //
            // labelDlpTitle
            //
            resources.ApplyResources(this.labelDlpTitle, "labelDlpTitle");
            this.tableLayoutGeneral.SetColumnSpan(this.labelDlpTitle, 3);
            this.labelDlpTitle.Name = "labelDlpTitle";
            this.labelDlpTitle.TextRenderingHint = System.Drawing.Text.TextRenderingHint.ClearTypeGridFit;
            //
            // pictureTorletraLogo
            //
            resources.ApplyResources(this.pictureTorletraLogo, "pictureTorletraLogo");
            this.pictureTorletraLogo.Image = ResourceOutlookShared.torletra_logo_settings;
            this.pictureTorletraLogo.Name = "pictureTorletraLogo";
            this.pictureTorletraLogo.TabStop = false;
            //
            // labelVersion
            //
            resources.ApplyResources(this.labelVersion, "labelVersion");
            this.tableLayoutGeneral.SetColumnSpan(this.labelVersion, 2);
            this.labelVersion.Name = "labelVersion";
            this.labelVersion.TextRenderingHint = System.Drawing.Text.TextRenderingHint.ClearTypeGridFit;
            //
            // linkLabelUpdate
            //
            resources.ApplyResources(this.linkLabelUpdate, "linkLabelUpdate");
            this.linkLabelUpdate.LinkColor = Color.RoyalBlue;
            this.linkLabelUpdate.Name = "linkLabelUpdate";
            this.linkLabelUpdate.TabStop = true;
            this.linkLabelUpdate.TextRenderingHint = System.Drawing.Text.TextRenderingHint.ClearTypeGridFit;
            this.linkLabelUpdate.LinkClicked += new LinkLabelLinkClickedEventHandler(this.linkLabelUpdateLinkClicked);
            //
            // comboBoxFrequency
            //
            this.comboBoxFrequency.DropDownStyle = ComboBoxStyle.DropDownList;
            this.comboBoxFrequency.FormattingEnabled = true;
            this.comboBoxFrequency.Items.AddRange(new object[] {
            resources.GetString("comboBoxFrequency.Items"),
            resources.GetString("comboBoxFrequency.Items1"),
            resources.GetString("comboBoxFrequency.Items2"),
            resources.GetString("comboBoxFrequency.Items3")});
            resources.ApplyResources(this.comboBoxFrequency, "comboBoxFrequency");
            this.comboBoxFrequency.Name = "comboBoxFrequency";
            this.comboBoxFrequency.TextRenderingHint = System.Drawing.Text.TextRenderingHint.ClearTypeGridFit;
            this.comboBoxFrequency.SelectedValueChanged += new EventHandler(this.comboBoxFrequencySelectedValueChanged);
            //
            // labelFrequency
            //
            resources.ApplyResources(this.labelFrequency, "labelFrequency");
            this.tableLayoutGeneral.SetColumnSpan(this.labelFrequency, 2);
            this.labelFrequency.Name = "labelFrequency";
            this.labelFrequency.TextRenderingHint = System.Drawing.Text.TextRenderingHint.ClearTypeGridFit;
            //
            // label1
            //
            resources.ApplyResources(this.label1, "label1");
            this.tableLayoutGeneral.SetColumnSpan(this.label1, 3);
            this.label1.Name = "label1";
            this.label1.TextRenderingHint = System.Drawing.Text.TextRenderingHint.ClearTypeGridFit;
            //
            // label2
            //
            resources.ApplyResources(this.label2, "label2");
            this.tableLayoutGeneral.SetColumnSpan(this.label2, 3);
            this.label2.Name = "label2";
            this.label2.TextRenderingHint = System.Drawing.Text.TextRenderingHint.ClearTypeGridFit;
            //
            // labelLineAcross
            //
            this.labelLineAcross.BackColor = SystemColors.ControlDark;
            this.tableLayoutGeneral.SetColumnSpan(this.labelLineAcross, 3);
            resources.ApplyResources(this.labelLineAcross, "labelLineAcross");
            this.labelLineAcross.Name = "labelLineAcross";
            this.labelLineAcross.TextRenderingHint = System.Drawing.Text.TextRenderingHint.ClearTypeGridFit;
            //
            // labelHelpTorletra
            //
            resources.ApplyResources(this.labelHelpTorletra, "labelHelpTorletra");
            this.tableLayoutGeneral.SetColumnSpan(this.labelHelpTorletra, 3);
            this.labelHelpTorletra.Name = "labelHelpTorletra";
            this.labelHelpTorletra.TextRenderingHint = System.Drawing.Text.TextRenderingHint.ClearTypeGridFit;
            //
            // checkBoxUsageData
            //
            resources.ApplyResources(this.checkBoxUsageData, "checkBoxUsageData");
            this.checkBoxUsageData.Checked = true;
            this.checkBoxUsageData.CheckState = CheckState.Checked;
            this.tableLayoutGeneral.SetColumnSpan(this.checkBoxUsageData, 3);
            this.checkBoxUsageData.Name = "checkBoxUsageData";
            this.checkBoxUsageData.TextRenderingHint = System.Drawing.Text.TextRenderingHint.ClearTypeGridFit;
            this.checkBoxUsageData.UseVisualStyleBackColor = true;
            this.checkBoxUsageData.CheckedChanged += new EventHandler(this.checkBoxUsageDataCheckedChanged);
            //
            // labelHelpTorletraDesc1
            //
            resources.ApplyResources(this.labelHelpTorletraDesc1, "labelHelpTorletraDesc1");
            this.tableLayoutGeneral.SetColumnSpan(this.labelHelpTorletraDesc1, 2);
            this.labelHelpTorletraDesc1.Name = "labelHelpTorletraDesc1";
            this.labelHelpTorletraDesc1.TextRenderingHint = System.Drawing.Text.TextRenderingHint.ClearTypeGridFit;
            //
            // labelDlpDesc1
            //
            resources.ApplyResources(this.labelDlpDesc1, "labelDlpDesc1");
            this.tableLayoutGeneral.SetColumnSpan(this.labelDlpDesc1, 3);
            this.labelDlpDesc1.Name = "labelDlpDesc1";
            this.labelDlpDesc1.TextRenderingHint = System.Drawing.Text.TextRenderingHint.ClearTypeGridFit;
            //
            // labelDlpLastUpdate
            //
            resources.ApplyResources(this.labelDlpLastUpdate, "labelDlpLastUpdate");
            this.tableLayoutGeneral.SetColumnSpan(this.labelDlpLastUpdate, 2);
            this.labelDlpLastUpdate.Name = "labelDlpLastUpdate";
            this.labelDlpLastUpdate.TextRenderingHint = System.Drawing.Text.TextRenderingHint.ClearTypeGridFit;
            //
            // buttonDlpRefresh
            //
            resources.ApplyResources(this.buttonDlpRefresh, "buttonDlpRefresh");
            this.buttonDlpRefresh.Name = "buttonDlpRefresh";
            this.buttonDlpRefresh.TextRenderingHint = System.Drawing.Text.TextRenderingHint.ClearTypeGridFit;
            this.buttonDlpRefresh.UseVisualStyleBackColor = true;
            this.buttonDlpRefresh.Click += new EventHandler(this.buttonDlpRefreshClick);
            //
            // labelDlpLastUpdateValue
            //
            resources.ApplyResources(this.labelDlpLastUpdateValue, "labelDlpLastUpdateValue");
            this.labelDlpLastUpdateValue.Name = "labelDlpLastUpdateValue";
            this.labelDlpLastUpdateValue.TextRenderingHint = System.Drawing.Text.TextRenderingHint.ClearTypeGridFit;
            //
            // AccountActivation
            //
            this.AccountActivation.CausesValidation = false;
            this.AccountActivation.Controls.Add(this.tableLayoutAccountActivation);
            resources.ApplyResources(this.AccountActivation, "AccountActivation");
            this.AccountActivation.Name = "AccountActivation";
            this.AccountActivation.UseVisualStyleBackColor = true;
            //
            // tableLayoutAccountActivation
            //
            resources.ApplyResources(this.tableLayoutAccountActivation, "tableLayoutAccountActivation");
            this.tableLayoutAccountActivation.Controls.Add(this.lblActivationTimeoutValue, 1, 7);
            this.tableLayoutAccountActivation.Controls.Add(this.activationTimeoutTrackbar, 0, 8);
            this.tableLayoutAccountActivation.Controls.Add(this.cbScanSubFolders, 0, 4);
            this.tableLayoutAccountActivation.Controls.Add(this.label5, 0, 0);
            this.tableLayoutAccountActivation.Controls.Add(this.panel1, 0, 1);
            this.tableLayoutAccountActivation.Controls.Add(this.buttonActivateSelected, 0, 2);
            this.tableLayoutAccountActivation.Controls.Add(this.linkLabelActivateAll, 1, 2);
            this.tableLayoutAccountActivation.Controls.Add(this.cbScanAllStores, 0, 3);
            this.tableLayoutAccountActivation.Controls.Add(this.activationFrequencyTrackBar, 0, 6);
            this.tableLayoutAccountActivation.Controls.Add(this.lblSearchFrequencyValue, 1, 5);
            this.tableLayoutAccountActivation.Controls.Add(this.lblSearchFrequencyHeader, 0, 5);
            this.tableLayoutAccountActivation.Controls.Add(this.clearTypeLabel2, 0, 7);
            this.tableLayoutAccountActivation.Name = "tableLayoutAccountActivation";
            //
            // lblActivationTimeoutValue
            //
            resources.ApplyResources(this.lblActivationTimeoutValue, "lblActivationTimeoutValue");
            this.lblActivationTimeoutValue.Name = "lblActivationTimeoutValue";
            this.lblActivationTimeoutValue.TextRenderingHint = System.Drawing.Text.TextRenderingHint.ClearTypeGridFit;
            this.toolTips.SetToolTip(this.lblActivationTimeoutValue, resources.GetString("lblActivationTimeoutValue.ToolTip"));
            //
            // activationTimeoutTrackbar
            //
            this.tableLayoutAccountActivation.SetColumnSpan(this.activationTimeoutTrackbar, 2);
            resources.ApplyResources(this.activationTimeoutTrackbar, "activationTimeoutTrackbar");
            this.activationTimeoutTrackbar.Maximum = 30000;
            this.activationTimeoutTrackbar.Minimum = 2000;
            this.activationTimeoutTrackbar.Name = "activationTimeoutTrackbar";
            this.activationTimeoutTrackbar.SmallChange = 500;
            this.activationTimeoutTrackbar.TickFrequency = 500;
            this.activationTimeoutTrackbar.TickStyle = TickStyle.Both;
            this.toolTips.SetToolTip(this.activationTimeoutTrackbar, resources.GetString("activationTimeoutTrackbar.ToolTip"));
            this.activationTimeoutTrackbar.Value = 5000;
            this.activationTimeoutTrackbar.Scroll += new EventHandler(this.activationTimeoutTrackbar_Scroll);
            this.activationTimeoutTrackbar.MouseDown += new MouseEventHandler(this.activationTimeoutTrackbar_MouseDown);
            //
            // cbScanSubFolders
            //
            resources.ApplyResources(this.cbScanSubFolders, "cbScanSubFolders");
            this.tableLayoutAccountActivation.SetColumnSpan(this.cbScanSubFolders, 2);
            this.cbScanSubFolders.Name = "cbScanSubFolders";
            this.cbScanSubFolders.TextRenderingHint = System.Drawing.Text.TextRenderingHint.ClearTypeGridFit;
            this.toolTips.SetToolTip(this.cbScanSubFolders, resources.GetString("cbScanSubFolders.ToolTip"));
            this.cbScanSubFolders.UseVisualStyleBackColor = true;
            this.cbScanSubFolders.CheckedChanged += new EventHandler(this.cbScanSubFoldersCheckedChanged);
            //
            // label5
            //
            resources.ApplyResources(this.label5, "label5");
            this.tableLayoutAccountActivation.SetColumnSpan(this.label5, 2);
            this.label5.Name = "label5";
            this.label5.TextRenderingHint = System.Drawing.Text.TextRenderingHint.ClearTypeGridFit;
            //
            // panel1
            //
            this.panel1.BorderStyle = BorderStyle.FixedSingle;
            this.tableLayoutAccountActivation.SetColumnSpan(this.panel1, 2);
            this.panel1.Controls.Add(this.tableLayoutPanelEmailOuter);
            resources.ApplyResources(this.panel1, "panel1");
            this.panel1.ForeColor = SystemColors.ControlDarkDark;
            this.panel1.Name = "panel1";
            //
            // tableLayoutPanelEmailOuter
            //
            resources.ApplyResources(this.tableLayoutPanelEmailOuter, "tableLayoutPanelEmailOuter");
            this.tableLayoutPanelEmailOuter.Controls.Add(this.label7, 2, 0);
            this.tableLayoutPanelEmailOuter.Controls.Add(this.label6, 0, 0);
            this.tableLayoutPanelEmailOuter.Controls.Add(this.labelHeaderSplitter, 1, 0);
            this.tableLayoutPanelEmailOuter.Controls.Add(this.labelHeaderBottomBorder, 0, 1);
            this.tableLayoutPanelEmailOuter.Controls.Add(this.tableLayoutPanelEmailInner, 0, 2);
            this.tableLayoutPanelEmailOuter.Name = "tableLayoutPanelEmailOuter";
            this.tableLayoutPanelEmailOuter.TabStop = true;
            //
            // label7
            //
            resources.ApplyResources(this.label7, "label7");
            this.label7.BackColor = Color.FromArgb(240, 240, 240);
            this.label7.ForeColor = SystemColors.ControlText;
            this.label7.Name = "label7";
            this.label7.TextRenderingHint = System.Drawing.Text.TextRenderingHint.ClearTypeGridFit;
            //
            // label6
            //
            resources.ApplyResources(this.label6, "label6");
            this.label6.BackColor = Color.FromArgb(240, 240, 240);
            this.label6.ForeColor = SystemColors.ControlText;
            this.label6.Name = "label6";
            this.label6.TextRenderingHint = System.Drawing.Text.TextRenderingHint.ClearTypeGridFit;
            //
            // labelHeaderSplitter
            //
            this.labelHeaderSplitter.BackColor = Color.FromArgb(200, 200, 200);
            resources.ApplyResources(this.labelHeaderSplitter, "labelHeaderSplitter");
            this.labelHeaderSplitter.ForeColor = SystemColors.ControlText;
            this.labelHeaderSplitter.Name = "labelHeaderSplitter";
            this.labelHeaderSplitter.TextRenderingHint = System.Drawing.Text.TextRenderingHint.ClearTypeGridFit;
            //
            // labelHeaderBottomBorder
            //
            this.labelHeaderBottomBorder.BackColor = Color.FromArgb(200, 200, 200);
            this.tableLayoutPanelEmailOuter.SetColumnSpan(this.labelHeaderBottomBorder, 3);
            resources.ApplyResources(this.labelHeaderBottomBorder, "labelHeaderBottomBorder");
            this.labelHeaderBottomBorder.ForeColor = SystemColors.ControlText;
            this.labelHeaderBottomBorder.Name = "labelHeaderBottomBorder";
            this.labelHeaderBottomBorder.TextRenderingHint = System.Drawing.Text.TextRenderingHint.ClearTypeGridFit;
            //
            // tableLayoutPanelEmailInner
            //
            resources.ApplyResources(this.tableLayoutPanelEmailInner, "tableLayoutPanelEmailInner");
            this.tableLayoutPanelEmailOuter.SetColumnSpan(this.tableLayoutPanelEmailInner, 3);
            this.tableLayoutPanelEmailInner.ForeColor = SystemColors.ControlText;
            this.tableLayoutPanelEmailInner.Name = "tableLayoutPanelEmailInner";
            this.tableLayoutPanelEmailInner.TabStop = true;
            //
            // buttonActivateSelected
            //
            resources.ApplyResources(this.buttonActivateSelected, "buttonActivateSelected");
            this.buttonActivateSelected.Name = "buttonActivateSelected";
            this.buttonActivateSelected.TextRenderingHint = System.Drawing.Text.TextRenderingHint.ClearTypeGridFit;
            this.buttonActivateSelected.UseVisualStyleBackColor = true;
            this.buttonActivateSelected.Click += new EventHandler(this.buttonActivateSelectedClick);
            //
            // linkLabelActivateAll
            //
            resources.ApplyResources(this.linkLabelActivateAll, "linkLabelActivateAll");
            this.linkLabelActivateAll.LinkColor = Color.RoyalBlue;
            this.linkLabelActivateAll.Name = "linkLabelActivateAll";
            this.linkLabelActivateAll.TabStop = true;
            this.linkLabelActivateAll.TextRenderingHint = System.Drawing.Text.TextRenderingHint.ClearTypeGridFit;
            this.linkLabelActivateAll.LinkClicked += new LinkLabelLinkClickedEventHandler(this.linkLabelActivateAllLinkClicked);
            //
            // cbScanAllStores
            //
            resources.ApplyResources(this.cbScanAllStores, "cbScanAllStores");
            this.tableLayoutAccountActivation.SetColumnSpan(this.cbScanAllStores, 2);
            this.cbScanAllStores.Name = "cbScanAllStores";
            this.cbScanAllStores.TextRenderingHint = System.Drawing.Text.TextRenderingHint.ClearTypeGridFit;
            this.toolTips.SetToolTip(this.cbScanAllStores, resources.GetString("cbScanAllStores.ToolTip"));
            this.cbScanAllStores.UseVisualStyleBackColor = true;
            this.cbScanAllStores.CheckedChanged += new EventHandler(this.cbScanAllStoresCheckedChanged);
            //
            // activationFrequencyTrackBar
            //
            this.tableLayoutAccountActivation.SetColumnSpan(this.activationFrequencyTrackBar, 2);
            resources.ApplyResources(this.activationFrequencyTrackBar, "activationFrequencyTrackBar");
            this.activationFrequencyTrackBar.Maximum = 30000;
            this.activationFrequencyTrackBar.Minimum = 5000;
            this.activationFrequencyTrackBar.Name = "activationFrequencyTrackBar";
            this.activationFrequencyTrackBar.SmallChange = 500;
            this.activationFrequencyTrackBar.TickFrequency = 500;
            this.activationFrequencyTrackBar.TickStyle = TickStyle.Both;
            this.toolTips.SetToolTip(this.activationFrequencyTrackBar, resources.GetString("activationFrequencyTrackBar.ToolTip"));
            this.activationFrequencyTrackBar.Value = 5000;
            this.activationFrequencyTrackBar.Scroll += new EventHandler(this.activationFrequencyTrackBarScroll);
            this.activationFrequencyTrackBar.MouseDown += new MouseEventHandler(this.activationFrequencyTrackBarMouseDown);
            //
            // lblSearchFrequencyValue
            //
            resources.ApplyResources(this.lblSearchFrequencyValue, "lblSearchFrequencyValue");
            this.lblSearchFrequencyValue.Name = "lblSearchFrequencyValue";
            this.lblSearchFrequencyValue.TextRenderingHint = System.Drawing.Text.TextRenderingHint.ClearTypeGridFit;
            this.toolTips.SetToolTip(this.lblSearchFrequencyValue, resources.GetString("lblSearchFrequencyValue.ToolTip"));
            //
            // lblSearchFrequencyHeader
            //
            resources.ApplyResources(this.lblSearchFrequencyHeader, "lblSearchFrequencyHeader");
            this.lblSearchFrequencyHeader.Name = "lblSearchFrequencyHeader";
            this.lblSearchFrequencyHeader.TextRenderingHint = System.Drawing.Text.TextRenderingHint.ClearTypeGridFit;
            this.toolTips.SetToolTip(this.lblSearchFrequencyHeader, resources.GetString("lblSearchFrequencyHeader.ToolTip"));
            //
            // clearTypeLabel2
            //
            resources.ApplyResources(this.clearTypeLabel2, "clearTypeLabel2");
            this.clearTypeLabel2.Name = "clearTypeLabel2";
            this.clearTypeLabel2.TextRenderingHint = System.Drawing.Text.TextRenderingHint.ClearTypeGridFit;
            //
            // Performance
            //
            this.Performance.Controls.Add(this.tableLayoutPerformance);
            resources.ApplyResources(this.Performance, "Performance");
            this.Performance.Name = "Performance";
            this.Performance.UseVisualStyleBackColor = true;
            //
            // tableLayoutPerformance
            //
            resources.ApplyResources(this.tableLayoutPerformance, "tableLayoutPerformance");
            this.tableLayoutPerformance.Controls.Add(this.explorerSelectionChangedDelayBar, 0, 2);
            this.tableLayoutPerformance.Controls.Add(this.explorerSelectionChangedDelayHeader, 0, 0);
            this.tableLayoutPerformance.Controls.Add(this.emailAddressCaching, 0, 3);
            this.tableLayoutPerformance.Controls.Add(this.emailAddressCachingDesc, 0, 4);
            this.tableLayoutPerformance.Controls.Add(this.explorerSelectionChangedDesc, 0, 1);
            this.tableLayoutPerformance.Name = "tableLayoutPerformance";
            //
            // explorerSelectionChangedDelayBar
            //
            resources.ApplyResources(this.explorerSelectionChangedDelayBar, "explorerSelectionChangedDelayBar");
            this.explorerSelectionChangedDelayBar.Maximum = 10000;
            this.explorerSelectionChangedDelayBar.Name = "explorerSelectionChangedDelayBar";
            this.explorerSelectionChangedDelayBar.SmallChange = 500;
            this.explorerSelectionChangedDelayBar.TickFrequency = 500;
            this.explorerSelectionChangedDelayBar.TickStyle = TickStyle.None;
            this.toolTips.SetToolTip(this.explorerSelectionChangedDelayBar, resources.GetString("explorerSelectionChangedDelayBar.ToolTip"));
            this.explorerSelectionChangedDelayBar.Value = 1000;
            this.explorerSelectionChangedDelayBar.Scroll += new EventHandler(this.explorerSelectionChangedDelayBarScroll);
            this.explorerSelectionChangedDelayBar.MouseDown += new MouseEventHandler(this.explorerSelectionChangedDelayBarMouseDown);
            //
            // explorerSelectionChangedDelayHeader
            //
            resources.ApplyResources(this.explorerSelectionChangedDelayHeader, "explorerSelectionChangedDelayHeader");
            this.explorerSelectionChangedDelayHeader.Name = "explorerSelectionChangedDelayHeader";
            this.explorerSelectionChangedDelayHeader.TextRenderingHint = System.Drawing.Text.TextRenderingHint.ClearTypeGridFit;
            this.toolTips.SetToolTip(this.explorerSelectionChangedDelayHeader, resources.GetString("explorerSelectionChangedDelayHeader.ToolTip"));
            //
            // emailAddressCaching
            //
            resources.ApplyResources(this.emailAddressCaching, "emailAddressCaching");
            this.emailAddressCaching.Name = "emailAddressCaching";
            this.emailAddressCaching.TextRenderingHint = System.Drawing.Text.TextRenderingHint.ClearTypeGridFit;
            this.toolTips.SetToolTip(this.emailAddressCaching, resources.GetString("emailAddressCaching.ToolTip"));
            this.emailAddressCaching.UseVisualStyleBackColor = true;
            this.emailAddressCaching.CheckedChanged += new EventHandler(this.emailAddressCachingCheckedChanged);
            //
            // emailAddressCachingDesc
            //
            resources.ApplyResources(this.emailAddressCachingDesc, "emailAddressCachingDesc");
            ((Control)this.emailAddressCachingDesc).Name = "emailAddressCachingDesc";
            this.emailAddressCachingDesc.TextRenderingHint = System.Drawing.Text.TextRenderingHint.ClearTypeGridFit;
            //
            // explorerSelectionChangedDesc
            //
            resources.ApplyResources(this.explorerSelectionChangedDesc, "explorerSelectionChangedDesc");
            ((Control)this.explorerSelectionChangedDesc).Name = "explorerSelectionChangedDesc";
            this.explorerSelectionChangedDesc.TextRenderingHint = System.Drawing.Text.TextRenderingHint.ClearTypeGridFit;
            //
            // Display
            //
            this.Display.Controls.Add(this.tableLayoutDisplay);
            resources.ApplyResources(this.Display, "Display");
            this.Display.Name = "Display";
            this.Display.UseVisualStyleBackColor = true;
            //
            // tableLayoutDisplay
            //
            resources.ApplyResources(this.tableLayoutDisplay, "tableLayoutDisplay");
            this.tableLayoutDisplay.Controls.Add(this.hideEncryptedSearchCheckbox, 0, 6);
            this.tableLayoutDisplay.Controls.Add(this.hideEncryptedSearchLabel, 0, 6);
            this.tableLayoutDisplay.Controls.Add(this.fixBlankMessagesLabel, 0, 3);
            this.tableLayoutDisplay.Controls.Add(this.displayAttachInlineCheckbox, 0, 0);
            this.tableLayoutDisplay.Controls.Add(this.displayAttachInlineLabel, 0, 1);
            this.tableLayoutDisplay.Controls.Add(this.fixBlankMessagesCheckbox, 0, 2);
            this.tableLayoutDisplay.Name = "tableLayoutDisplay";
            //
            // hideEncryptedSearchCheckbox
            //
            resources.ApplyResources(this.hideEncryptedSearchCheckbox, "hideEncryptedSearchCheckbox");
            this.hideEncryptedSearchCheckbox.Name = "hideEncryptedSearchCheckbox";
            this.hideEncryptedSearchCheckbox.TextRenderingHint = System.Drawing.Text.TextRenderingHint.ClearTypeGridFit;
            this.hideEncryptedSearchCheckbox.UseVisualStyleBackColor = true;
            this.hideEncryptedSearchCheckbox.CheckedChanged += new EventHandler(this.hideEncryptedSearchCheckbox_CheckedChanged);
            //
            // hideEncryptedSearchLabel
            //
            resources.ApplyResources(this.hideEncryptedSearchLabel, "hideEncryptedSearchLabel");
            this.hideEncryptedSearchLabel.Name = "hideEncryptedSearchLabel";
            this.hideEncryptedSearchLabel.TextRenderingHint = System.Drawing.Text.TextRenderingHint.ClearTypeGridFit;
            //
            // fixBlankMessagesLabel
            //
            resources.ApplyResources(this.fixBlankMessagesLabel, "fixBlankMessagesLabel");
            this.fixBlankMessagesLabel.Name = "fixBlankMessagesLabel";
            this.fixBlankMessagesLabel.TextRenderingHint = System.Drawing.Text.TextRenderingHint.ClearTypeGridFit;
            //
            // displayAttachInlineCheckbox
            //
            resources.ApplyResources(this.displayAttachInlineCheckbox, "displayAttachInlineCheckbox");
            this.displayAttachInlineCheckbox.Name = "displayAttachInlineCheckbox";
            this.displayAttachInlineCheckbox.TextRenderingHint = System.Drawing.Text.TextRenderingHint.ClearTypeGridFit;
            this.displayAttachInlineCheckbox.UseVisualStyleBackColor = true;
            this.displayAttachInlineCheckbox.CheckedChanged += new EventHandler(this.displayAttachInlineCheckboxCheckedChanged);
            //
            // displayAttachInlineLabel
            //
            resources.ApplyResources(this.displayAttachInlineLabel, "displayAttachInlineLabel");
            this.displayAttachInlineLabel.Name = "displayAttachInlineLabel";
            this.displayAttachInlineLabel.TextRenderingHint = System.Drawing.Text.TextRenderingHint.ClearTypeGridFit;
            //
            // fixBlankMessagesCheckbox
            //
            resources.ApplyResources(this.fixBlankMessagesCheckbox, "fixBlankMessagesCheckbox");
            this.fixBlankMessagesCheckbox.Name = "fixBlankMessagesCheckbox";
            this.fixBlankMessagesCheckbox.TextRenderingHint = System.Drawing.Text.TextRenderingHint.ClearTypeGridFit;
            this.fixBlankMessagesCheckbox.UseVisualStyleBackColor = true;
            this.fixBlankMessagesCheckbox.CheckedChanged += new EventHandler(this.fixBlankMessagesCheckboxCheckedChanged);
            //
            // Proxy
            //
            this.Proxy.Controls.Add(this.tableLayoutProxy);
            resources.ApplyResources(this.Proxy, "Proxy");
            this.Proxy.Name = "Proxy";
            this.Proxy.UseVisualStyleBackColor = true;
            //
            // tableLayoutProxy
            //
            resources.ApplyResources(this.tableLayoutProxy, "tableLayoutProxy");
            this.tableLayoutProxy.Controls.Add(this.proxySettingsHeader, 0, 0);
            this.tableLayoutProxy.Controls.Add(this.noProxy, 1, 0);
            this.tableLayoutProxy.Controls.Add(this.manualProxy, 1, 1);
            this.tableLayoutProxy.Controls.Add(this.proxyServerHeader, 0, 2);
            this.tableLayoutProxy.Controls.Add(this.proxyAddress, 1, 2);
            this.tableLayoutProxy.Controls.Add(this.serverSeparator, 2, 2);
            this.tableLayoutProxy.Controls.Add(this.proxyPort, 3, 2);
            this.tableLayoutProxy.Controls.Add(this.proxyUseAuthentication, 1, 3);
            this.tableLayoutProxy.Controls.Add(this.proxyUsernameHeader, 0, 4);
            this.tableLayoutProxy.Controls.Add(this.proxyPasswordHeader, 0, 5);
            this.tableLayoutProxy.Controls.Add(this.proxyUsername, 1, 4);
            this.tableLayoutProxy.Controls.Add(this.proxyPassword, 1, 5);
            this.tableLayoutProxy.Controls.Add(this.proxyApplyButton, 1, 8);
            this.tableLayoutProxy.Controls.Add(this.proxyMessageLabel, 0, 6);
            this.tableLayoutProxy.Name = "tableLayoutProxy";
            //
            // proxySettingsHeader
            //
            resources.ApplyResources(this.proxySettingsHeader, "proxySettingsHeader");
            this.proxySettingsHeader.Name = "proxySettingsHeader";
            this.proxySettingsHeader.TextRenderingHint = System.Drawing.Text.TextRenderingHint.ClearTypeGridFit;
            //
            // noProxy
            //
            resources.ApplyResources(this.noProxy, "noProxy");
            this.noProxy.Checked = true;
            this.noProxy.Name = "noProxy";
            this.noProxy.TabStop = true;
            this.noProxy.TextRenderingHint = System.Drawing.Text.TextRenderingHint.ClearTypeGridFit;
            this.noProxy.UseVisualStyleBackColor = true;
            this.noProxy.CheckedChanged += new EventHandler(this.noProxyCheckedChanged);
            //
            // manualProxy
            //
            resources.ApplyResources(this.manualProxy, "manualProxy");
            this.manualProxy.Name = "manualProxy";
            this.manualProxy.TabStop = true;
            this.manualProxy.TextRenderingHint = System.Drawing.Text.TextRenderingHint.ClearTypeGridFit;
            this.manualProxy.UseVisualStyleBackColor = true;
            this.manualProxy.CheckedChanged += new EventHandler(this.manualProxyCheckedChanged);
            //
            // proxyServerHeader
            //
            resources.ApplyResources(this.proxyServerHeader, "proxyServerHeader");
            this.proxyServerHeader.Name = "proxyServerHeader";
            this.proxyServerHeader.TextRenderingHint = System.Drawing.Text.TextRenderingHint.ClearTypeGridFit;
            //
            // proxyAddress
            //
            resources.ApplyResources(this.proxyAddress, "proxyAddress");
            this.proxyAddress.Name = "proxyAddress";
            this.proxyAddress.TextRenderingHint = System.Drawing.Text.TextRenderingHint.ClearTypeGridFit;
            this.proxyAddress.Validating += new CancelEventHandler(this.proxyAddressValidating);
            //
            // serverSeparator
            //
            resources.ApplyResources(this.serverSeparator, "serverSeparator");
            this.serverSeparator.Name = "serverSeparator";
            this.serverSeparator.TextRenderingHint = System.Drawing.Text.TextRenderingHint.ClearTypeGridFit;
            //
            // proxyPort
            //
            resources.ApplyResources(this.proxyPort, "proxyPort");
            this.proxyPort.Name = "proxyPort";
            this.proxyPort.TextRenderingHint = System.Drawing.Text.TextRenderingHint.ClearTypeGridFit;
            this.proxyPort.KeyPress += new KeyPressEventHandler(this.proxyPortKeyPress);
            this.proxyPort.Validating += new CancelEventHandler(this.proxyPortValidating);
            //
            // proxyUseAuthentication
            //
            resources.ApplyResources(this.proxyUseAuthentication, "proxyUseAuthentication");
            this.tableLayoutProxy.SetColumnSpan(this.proxyUseAuthentication, 3);
            this.proxyUseAuthentication.Name = "proxyUseAuthentication";
            this.proxyUseAuthentication.TextRenderingHint = System.Drawing.Text.TextRenderingHint.ClearTypeGridFit;
            this.proxyUseAuthentication.UseVisualStyleBackColor = true;
            this.proxyUseAuthentication.CheckedChanged += new EventHandler(this.proxyUseAuthenticationCheckedChanged);
            //
            // proxyUsernameHeader
            //
            resources.ApplyResources(this.proxyUsernameHeader, "proxyUsernameHeader");
            this.proxyUsernameHeader.Name = "proxyUsernameHeader";
            this.proxyUsernameHeader.TextRenderingHint = System.Drawing.Text.TextRenderingHint.ClearTypeGridFit;
            //
            // proxyPasswordHeader
            //
            resources.ApplyResources(this.proxyPasswordHeader, "proxyPasswordHeader");
            this.proxyPasswordHeader.Name = "proxyPasswordHeader";
            this.proxyPasswordHeader.TextRenderingHint = System.Drawing.Text.TextRenderingHint.ClearTypeGridFit;
            //
            // proxyUsername
            //
            resources.ApplyResources(this.proxyUsername, "proxyUsername");
            this.proxyUsername.Name = "proxyUsername";
            this.proxyUsername.TextRenderingHint = System.Drawing.Text.TextRenderingHint.ClearTypeGridFit;
            //
            // proxyPassword
            //
            resources.ApplyResources(this.proxyPassword, "proxyPassword");
            this.proxyPassword.Name = "proxyPassword";
            this.proxyPassword.TextRenderingHint = System.Drawing.Text.TextRenderingHint.ClearTypeGridFit;
            this.proxyPassword.UseSystemPasswordChar = true;
            //
            // proxyApplyButton
            //
            resources.ApplyResources(this.proxyApplyButton, "proxyApplyButton");
            this.tableLayoutProxy.SetColumnSpan(this.proxyApplyButton, 3);
            this.proxyApplyButton.Name = "proxyApplyButton";
            this.proxyApplyButton.TextRenderingHint = System.Drawing.Text.TextRenderingHint.ClearTypeGridFit;
            this.proxyApplyButton.UseVisualStyleBackColor = true;
            this.proxyApplyButton.Click += new EventHandler(this.proxyApplyButtonClick);
            //
            // proxyMessageLabel
            //
            resources.ApplyResources(this.proxyMessageLabel, "proxyMessageLabel");
            this.tableLayoutProxy.SetColumnSpan(this.proxyMessageLabel, 4);
            this.proxyMessageLabel.ForeColor = Color.Red;
            this.proxyMessageLabel.Name = "proxyMessageLabel";
            this.proxyMessageLabel.TextRenderingHint = System.Drawing.Text.TextRenderingHint.ClearTypeGridFit;
            //
            // DeveloperOptions
            //
            this.DeveloperOptions.CausesValidation = false;
            this.DeveloperOptions.Controls.Add(this.tableLayoutDeveloperOptions);
            resources.ApplyResources(this.DeveloperOptions, "DeveloperOptions");
            this.DeveloperOptions.Name = "DeveloperOptions";
            this.DeveloperOptions.UseVisualStyleBackColor = true;
            //
            // tableLayoutDeveloperOptions
            //
            resources.ApplyResources(this.tableLayoutDeveloperOptions, "tableLayoutDeveloperOptions");
            this.tableLayoutDeveloperOptions.Controls.Add(this.labelCustomDesc, 2, 13);
            this.tableLayoutDeveloperOptions.Controls.Add(this.radioButtonCustom, 1, 12);
            this.tableLayoutDeveloperOptions.Controls.Add(this.labelDevLine, 1, 11);
            this.tableLayoutDeveloperOptions.Controls.Add(this.labelStagingLine, 1, 8);
            this.tableLayoutDeveloperOptions.Controls.Add(this.labelProdLine, 1, 5);
            this.tableLayoutDeveloperOptions.Controls.Add(this.labelDevMode, 1, 1);
            this.tableLayoutDeveloperOptions.Controls.Add(this.checkBoxDevMode, 0, 0);
            this.tableLayoutDeveloperOptions.Controls.Add(this.labelDevModeLine, 1, 2);
            this.tableLayoutDeveloperOptions.Controls.Add(this.radioButtonProd, 1, 3);
            this.tableLayoutDeveloperOptions.Controls.Add(this.labelProdDesc, 2, 4);
            this.tableLayoutDeveloperOptions.Controls.Add(this.radioButtonStaging, 1, 6);
            this.tableLayoutDeveloperOptions.Controls.Add(this.labelStagingDesc, 2, 7);
            this.tableLayoutDeveloperOptions.Controls.Add(this.radioButtonDev, 1, 9);
            this.tableLayoutDeveloperOptions.Controls.Add(this.labelDevDesc, 2, 10);
            this.tableLayoutDeveloperOptions.Controls.Add(this.textBoxCustomWww, 3, 14);
            this.tableLayoutDeveloperOptions.Controls.Add(this.textBoxCustomAcm, 3, 15);
            this.tableLayoutDeveloperOptions.Controls.Add(this.textBoxCustomAccounts, 3, 16);
            this.tableLayoutDeveloperOptions.Controls.Add(this.textBoxCustomEvents, 3, 17);
            this.tableLayoutDeveloperOptions.Controls.Add(this.labelCustomWww, 1, 14);
            this.tableLayoutDeveloperOptions.Controls.Add(this.labelCustomAcm, 1, 15);
            this.tableLayoutDeveloperOptions.Controls.Add(this.labelCustomAccounts, 1, 16);
            this.tableLayoutDeveloperOptions.Controls.Add(this.labelCustomEvents, 1, 17);
            this.tableLayoutDeveloperOptions.Controls.Add(this.labelCustomError, 3, 18);
            this.tableLayoutDeveloperOptions.Controls.Add(this.buttonCustomSave, 2, 18);
            this.tableLayoutDeveloperOptions.Name = "tableLayoutDeveloperOptions";
            //
            // labelCustomDesc
            //
            resources.ApplyResources(this.labelCustomDesc, "labelCustomDesc");
            this.tableLayoutDeveloperOptions.SetColumnSpan(this.labelCustomDesc, 2);
            this.labelCustomDesc.Name = "labelCustomDesc";
            this.labelCustomDesc.TextRenderingHint = System.Drawing.Text.TextRenderingHint.ClearTypeGridFit;
            //
            // radioButtonCustom
            //
            resources.ApplyResources(this.radioButtonCustom, "radioButtonCustom");
            this.tableLayoutDeveloperOptions.SetColumnSpan(this.radioButtonCustom, 3);
            this.radioButtonCustom.Name = "radioButtonCustom";
            this.radioButtonCustom.TabStop = true;
            this.radioButtonCustom.TextRenderingHint = System.Drawing.Text.TextRenderingHint.ClearTypeGridFit;
            this.radioButtonCustom.UseVisualStyleBackColor = true;
            this.radioButtonCustom.CheckedChanged += new EventHandler(this.radioButtonCustomCheckedChanged);
            //
            // labelDevLine
            //
            resources.ApplyResources(this.labelDevLine, "labelDevLine");
            this.labelDevLine.BackColor = SystemColors.ControlDark;
            this.tableLayoutDeveloperOptions.SetColumnSpan(this.labelDevLine, 3);
            this.labelDevLine.Name = "labelDevLine";
            this.labelDevLine.TextRenderingHint = System.Drawing.Text.TextRenderingHint.ClearTypeGridFit;
            //
            // labelStagingLine
            //
            resources.ApplyResources(this.labelStagingLine, "labelStagingLine");
            this.labelStagingLine.BackColor = SystemColors.ControlDark;
            this.tableLayoutDeveloperOptions.SetColumnSpan(this.labelStagingLine, 3);
            this.labelStagingLine.Name = "labelStagingLine";
            this.labelStagingLine.TextRenderingHint = System.Drawing.Text.TextRenderingHint.ClearTypeGridFit;
            //
            // labelProdLine
            //
            resources.ApplyResources(this.labelProdLine, "labelProdLine");
            this.labelProdLine.BackColor = SystemColors.ControlDark;
            this.tableLayoutDeveloperOptions.SetColumnSpan(this.labelProdLine, 3);
            this.labelProdLine.Name = "labelProdLine";
            this.labelProdLine.TextRenderingHint = System.Drawing.Text.TextRenderingHint.ClearTypeGridFit;
            //
            // labelDevMode
            //
            resources.ApplyResources(this.labelDevMode, "labelDevMode");
            this.tableLayoutDeveloperOptions.SetColumnSpan(this.labelDevMode, 3);
            this.labelDevMode.Name = "labelDevMode";
            this.labelDevMode.TextRenderingHint = System.Drawing.Text.TextRenderingHint.ClearTypeGridFit;
            //
            // checkBoxDevMode
            //
            resources.ApplyResources(this.checkBoxDevMode, "checkBoxDevMode");
            this.tableLayoutDeveloperOptions.SetColumnSpan(this.checkBoxDevMode, 4);
            this.checkBoxDevMode.Name = "checkBoxDevMode";
            this.checkBoxDevMode.TextRenderingHint = System.Drawing.Text.TextRenderingHint.ClearTypeGridFit;
            this.checkBoxDevMode.UseVisualStyleBackColor = true;
            this.checkBoxDevMode.CheckedChanged += new EventHandler(this.checkBoxDevModeCheckedChanged);
            //
            // labelDevModeLine
            //
            resources.ApplyResources(this.labelDevModeLine, "labelDevModeLine");
            this.labelDevModeLine.BackColor = SystemColors.ControlDark;
            this.tableLayoutDeveloperOptions.SetColumnSpan(this.labelDevModeLine, 3);
            this.labelDevModeLine.Name = "labelDevModeLine";
            this.labelDevModeLine.TextRenderingHint = System.Drawing.Text.TextRenderingHint.ClearTypeGridFit;
            //
            // radioButtonProd
            //
            resources.ApplyResources(this.radioButtonProd, "radioButtonProd");
            this.tableLayoutDeveloperOptions.SetColumnSpan(this.radioButtonProd, 3);
            this.radioButtonProd.Name = "radioButtonProd";
            this.radioButtonProd.TabStop = true;
            this.radioButtonProd.TextRenderingHint = System.Drawing.Text.TextRenderingHint.ClearTypeGridFit;
            this.radioButtonProd.UseVisualStyleBackColor = true;
            this.radioButtonProd.CheckedChanged += new EventHandler(this.radioButtonProdCheckedChanged);
            //
            // labelProdDesc
            //
            resources.ApplyResources(this.labelProdDesc, "labelProdDesc");
            this.tableLayoutDeveloperOptions.SetColumnSpan(this.labelProdDesc, 2);
            this.labelProdDesc.Name = "labelProdDesc";
            this.labelProdDesc.TextRenderingHint = System.Drawing.Text.TextRenderingHint.ClearTypeGridFit;
            //
            // radioButtonStaging
            //
            resources.ApplyResources(this.radioButtonStaging, "radioButtonStaging");
            this.tableLayoutDeveloperOptions.SetColumnSpan(this.radioButtonStaging, 3);
            this.radioButtonStaging.Name = "radioButtonStaging";
            this.radioButtonStaging.TabStop = true;
            this.radioButtonStaging.TextRenderingHint = System.Drawing.Text.TextRenderingHint.ClearTypeGridFit;
            this.radioButtonStaging.UseVisualStyleBackColor = true;
            this.radioButtonStaging.CheckedChanged += new EventHandler(this.radioButtonStagingCheckedChanged);
            //
            // labelStagingDesc
            //
            resources.ApplyResources(this.labelStagingDesc, "labelStagingDesc");
            this.tableLayoutDeveloperOptions.SetColumnSpan(this.labelStagingDesc, 2);
            this.labelStagingDesc.Name = "labelStagingDesc";
            this.labelStagingDesc.TextRenderingHint = System.Drawing.Text.TextRenderingHint.ClearTypeGridFit;
            //
            // radioButtonDev
            //
            resources.ApplyResources(this.radioButtonDev, "radioButtonDev");
            this.tableLayoutDeveloperOptions.SetColumnSpan(this.radioButtonDev, 3);
            this.radioButtonDev.Name = "radioButtonDev";
            this.radioButtonDev.TabStop = true;
            this.radioButtonDev.TextRenderingHint = System.Drawing.Text.TextRenderingHint.ClearTypeGridFit;
            this.radioButtonDev.UseVisualStyleBackColor = true;
            this.radioButtonDev.CheckedChanged += new EventHandler(this.radioButtonDevCheckedChanged);
            //
            // labelDevDesc
            //
            resources.ApplyResources(this.labelDevDesc, "labelDevDesc");
            this.tableLayoutDeveloperOptions.SetColumnSpan(this.labelDevDesc, 2);
            this.labelDevDesc.Name = "labelDevDesc";
            this.labelDevDesc.TextRenderingHint = System.Drawing.Text.TextRenderingHint.ClearTypeGridFit;
            //
            // textBoxCustomWww
            //
            this.textBoxCustomWww.BorderStyle = BorderStyle.FixedSingle;
            resources.ApplyResources(this.textBoxCustomWww, "textBoxCustomWww");
            this.textBoxCustomWww.Name = "textBoxCustomWww";
            this.textBoxCustomWww.Tag = "WWW";
            this.textBoxCustomWww.TextRenderingHint = System.Drawing.Text.TextRenderingHint.ClearTypeGridFit;
            this.textBoxCustomWww.TextChanged += new EventHandler(this.textBoxCustomTextChanged);
            this.textBoxCustomWww.Validating += new CancelEventHandler(this.textBoxCustomValidating);
            //
            // textBoxCustomAcm
            //
            this.textBoxCustomAcm.BorderStyle = BorderStyle.FixedSingle;
            resources.ApplyResources(this.textBoxCustomAcm, "textBoxCustomAcm");
            this.textBoxCustomAcm.Name = "textBoxCustomAcm";
            this.textBoxCustomAcm.Tag = "ACM";
            this.textBoxCustomAcm.TextRenderingHint = System.Drawing.Text.TextRenderingHint.ClearTypeGridFit;
            this.textBoxCustomAcm.TextChanged += new EventHandler(this.textBoxCustomTextChanged);
            this.textBoxCustomAcm.Validating += new CancelEventHandler(this.textBoxCustomValidating);
            //
            // textBoxCustomAccounts
            //
            this.textBoxCustomAccounts.BorderStyle = BorderStyle.FixedSingle;
            resources.ApplyResources(this.textBoxCustomAccounts, "textBoxCustomAccounts");
            this.textBoxCustomAccounts.Name = "textBoxCustomAccounts";
            this.textBoxCustomAccounts.Tag = "ACCOUNTS";
            this.textBoxCustomAccounts.TextRenderingHint = System.Drawing.Text.TextRenderingHint.ClearTypeGridFit;
            this.textBoxCustomAccounts.TextChanged += new EventHandler(this.textBoxCustomTextChanged);
            this.textBoxCustomAccounts.Validating += new CancelEventHandler(this.textBoxCustomValidating);
            //
            // textBoxCustomEvents
            //
            this.textBoxCustomEvents.BorderStyle = BorderStyle.FixedSingle;
            resources.ApplyResources(this.textBoxCustomEvents, "textBoxCustomEvents");
            this.textBoxCustomEvents.Name = "textBoxCustomEvents";
            this.textBoxCustomEvents.Tag = "EVENTS";
            this.textBoxCustomEvents.TextRenderingHint = System.Drawing.Text.TextRenderingHint.ClearTypeGridFit;
            this.textBoxCustomEvents.TextChanged += new EventHandler(this.textBoxCustomTextChanged);
            this.textBoxCustomEvents.Validating += new CancelEventHandler(this.textBoxCustomValidating);
            //
            // labelCustomWww
            //
            resources.ApplyResources(this.labelCustomWww, "labelCustomWww");
            this.tableLayoutDeveloperOptions.SetColumnSpan(this.labelCustomWww, 2);
            this.labelCustomWww.Name = "labelCustomWww";
            this.labelCustomWww.TextRenderingHint = System.Drawing.Text.TextRenderingHint.ClearTypeGridFit;
            //
            // labelCustomAcm
            //
            resources.ApplyResources(this.labelCustomAcm, "labelCustomAcm");
            this.tableLayoutDeveloperOptions.SetColumnSpan(this.labelCustomAcm, 2);
            this.labelCustomAcm.Name = "labelCustomAcm";
            this.labelCustomAcm.TextRenderingHint = System.Drawing.Text.TextRenderingHint.ClearTypeGridFit;
            //
            // labelCustomAccounts
            //
            resources.ApplyResources(this.labelCustomAccounts, "labelCustomAccounts");
            this.tableLayoutDeveloperOptions.SetColumnSpan(this.labelCustomAccounts, 2);
            this.labelCustomAccounts.Name = "labelCustomAccounts";
            this.labelCustomAccounts.TextRenderingHint = System.Drawing.Text.TextRenderingHint.ClearTypeGridFit;
            //
            // labelCustomEvents
            //
            resources.ApplyResources(this.labelCustomEvents, "labelCustomEvents");
            this.tableLayoutDeveloperOptions.SetColumnSpan(this.labelCustomEvents, 2);
            this.labelCustomEvents.Name = "labelCustomEvents";
            this.labelCustomEvents.TextRenderingHint = System.Drawing.Text.TextRenderingHint.ClearTypeGridFit;
            //
            // labelCustomError
            //
            resources.ApplyResources(this.labelCustomError, "labelCustomError");
            this.labelCustomError.ForeColor = Color.Red;
            this.labelCustomError.Name = "labelCustomError";
            this.labelCustomError.TextRenderingHint = System.Drawing.Text.TextRenderingHint.ClearTypeGridFit;
            //
            // buttonCustomSave
            //
            resources.ApplyResources(this.buttonCustomSave, "buttonCustomSave");
            this.buttonCustomSave.Name = "buttonCustomSave";
            this.buttonCustomSave.TextRenderingHint = System.Drawing.Text.TextRenderingHint.ClearTypeGridFit;
            this.buttonCustomSave.UseVisualStyleBackColor = true;
            this.buttonCustomSave.Click += new EventHandler(this.buttonCustomSaveClick);
            //
            // imageList1
            //
            this.imageList1.ImageStream = ((ImageListStreamer)(resources.GetObject("imageList1.ImageStream")));
            this.imageList1.TransparentColor = Color.Transparent;
            this.imageList1.Images.SetKeyName(0, "checkmark_activeaccount_1x.png");
            //
            // toolTips
            //
            this.toolTips.AutoPopDelay = 10000;
            this.toolTips.InitialDelay = 500;
            this.toolTips.ReshowDelay = 100;
            //
            // SettingsForm
            //
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Controls.Add(this.uiSettingsTab);
            this.DoubleBuffered = true;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "SettingsForm";
            this.ShowIcon = false;
            this.SizeGripStyle = SizeGripStyle.Hide;
            this.uiSettingsTab.ResumeLayout(false);
            this.General.ResumeLayout(false);
            this.tableLayoutGeneral.ResumeLayout(false);
            this.tableLayoutGeneral.PerformLayout();
            ((ISupportInitialize)(this.pictureTorletraLogo)).EndInit();
            this.AccountActivation.ResumeLayout(false);
            this.tableLayoutAccountActivation.ResumeLayout(false);
            this.tableLayoutAccountActivation.PerformLayout();
            ((ISupportInitialize)(this.activationTimeoutTrackbar)).EndInit();
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            this.tableLayoutPanelEmailOuter.ResumeLayout(false);
            this.tableLayoutPanelEmailOuter.PerformLayout();
            ((ISupportInitialize)(this.activationFrequencyTrackBar)).EndInit();
            this.Performance.ResumeLayout(false);
            this.tableLayoutPerformance.ResumeLayout(false);
            this.tableLayoutPerformance.PerformLayout();
            ((ISupportInitialize)(this.explorerSelectionChangedDelayBar)).EndInit();
            this.Display.ResumeLayout(false);
            this.tableLayoutDisplay.ResumeLayout(false);
            this.tableLayoutDisplay.PerformLayout();
            this.Proxy.ResumeLayout(false);
            this.tableLayoutProxy.ResumeLayout(false);
            this.tableLayoutProxy.PerformLayout();
            this.DeveloperOptions.ResumeLayout(false);
            this.tableLayoutDeveloperOptions.ResumeLayout(false);
            this.tableLayoutDeveloperOptions.PerformLayout();
            this.ResumeLayout(false);
        }
    }
}
