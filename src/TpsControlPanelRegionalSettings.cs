/*
 * Lets the user choose a country and time zone, pick either a network time server or a manually
 * set clock, and write that choice to the controller. The constructor reads the user's rights
 * first. It then builds the controls, loads localized texts, fills the country list from tz
 * database tables, and reads the current server, zone and time through a Controller. Manual edits
 * change the _time field through hold-to-repeat +/- buttons, all driven by one shared timer and
 * the _pressedButton/_isIncrement pair. Every edit sets _isWindowDirty, and SaveAllSettingsIfOK
 * writes only when that flag is set; it runs from the action item, Uninstall or Dispose, while
 * Cancel clears the flag so nothing is written.
 */
using DRAVEVIO.Robotics.Dcl;
using DRAVEVIO.Robotics.Tps;
using DRAVEVIO.Robotics.Tps.Controls;
using DRAVEVIO.Robotics.Tps.Resources;
using DRAVEVIO.Robotics.Tps.Settings;
using DRAVEVIO.Robotics.Tps.Windows.Forms;
using DRAVEVIO.Robotics.Taf.Base;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.IO;
using System.Reflection;
using System.Resources;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Windows.Forms;
using System.Collections;

namespace DRAVEVIO.Robotics.Tps.ControlPanel
{
    /// <summary>
    /// Control panel for regional settings
    /// </summary>
    [Tac(TacContainerType.TpsCpApplication)]
    [TacControlPanelInfo("VIEWCPD_TXT_CONTROL", "VIEWCPD_TXT_COMMENT", "TpsControlPanelRegionalSettings.dll", "DRAVEVIO.Robotics.Tps.ControlPanel.TpsControlPanelRegionalSettings", ImagePath = "tpu-cpDateTime32.png")]
    public class TpsControlPanelRegionalSettings : GTPUMasterDialog, ITacSetup 
    {
        #region Constructor
        public TpsControlPanelRegionalSettings()
        {
            try
            {
                // The controller is created first because InitializeAllSettings reads the stored
                // time server, time zone and current time through it.
                _controller = new Controller();
                // GetUASInfo must run before InitializeComponent, because that method hides or
                // rewires the +/- buttons according to _grantCtrlProp and _uasViewLevel.
                GetUASInfo();
                // The layout step also decides how the ten +/- buttons behave. Without the write
                // grant in the production view level they are hidden and the action item is
                // disabled. Without the grant in any other view level, each button's MouseDown
                // only shows access denied. Only with the grant do they get the repeat handlers.
                // It also creates the menu whose first item is the server test, which the
                // Enable*Settings methods index.
                InitializeComponent();
                // InitializeTexts fills the static _listOfCountries placeholders, which
                // NetworkSettings.Countries inserts as its first entries, so it has to run before
                // InitializeAllSettings.
                InitializeTexts();
                InitializeAllSettings();
                _timer1.Interval = 1000;
                // Ticks only happen while a +/- button is held: the mouse-down handlers enable the
                // timer and the mouse-up handlers stop it.
                _timer1.Tick += Timer1OnTick;
                // Both combo box handlers are attached only after InitializeAllSettings has set
                // the starting selections, so loading current values does not fire them.
                // UpdateCountryToComboBox calls the country handler directly through
                // SetIndexToComboBox instead.
                _cbCountry.SelectedIndexChanged += _cbCountry_SelectedIndexChanged;
                _cbTimeZones.SelectedIndexChanged += _cbTimeZones_SelectedIndexChanged;
                // EnableManualSettings or EnableNetworkSettings set the dirty flag during
                // initialization. Clearing it here means a dialog closed without user changes
                // writes nothing back.
                _isWindowDirty = false;
            }
            catch (GeneralException taps)
            {
                // Every initialization and save method uses this same split: GeneralException goes
                // to ReThrowException, and any other exception goes to GenerateException.
                ExceptionHelp.ReThrowException(this, "TpsControlPanelRegionalSettings", taps);
            }
            catch (Exception genEx)
            {
                ExceptionHelp.GenerateException(this, "TpsControlPanelRegionalSettings", genEx);
            }
        }
        #endregion

        #region Implementation

        /// <summary>
        /// Inits the texts.
        /// </summary>
        private void InitializeTexts()
        {
            try
            {
                _lbHourTitle.Text = _tpsRM.GetString("COMMON_TXT_HOUR");
                _gbTime.Title = _tpsRM.GetString("COMMON_TXT_TIME");
                _lbYearTitle.Text = _tpsRM.GetString("COMMON_TXT_YEAR");
                _lbMonthTitle.Text = _tpsRM.GetString("COMMON_TXT_MONTH");
                _lbDayTitle.Text = _tpsRM.GetString("COMMON_TXT_DAY");
                _gbDate.Title = _tpsRM.GetString("COMMON_TXT_DATE");
                _lbMinuteTitle.Text = _tpsRM.GetString("COMMON_TXT_MINUTE");


        // These bracketed texts become the first two keys of the country list, with the values "@"
        // and "@@". The country handler recognizes them by key and empties the zone list instead
        // of searching. The array is static, so every instance shares these texts.
        _listOfCountries[0] = string.Format("<{0}>", _tpsRM.GetString("VIEWTIMESERVER_TXT_COUNTRY"));
        _listOfCountries[1] = string.Format("<{0}>", _tpsRM.GetString("VIEWTIMESERVER_TXT_LISTOFCOUNTRY"));

                // Placeholder shown in the server box. Code elsewhere compares against this exact
                // text to tell "no server entered" from a real entry.
                _infoTxt = string.Format("<{0}>", _tpsRM.GetString("VIEWTIMESERVER_TXT_STRING"));
                // One-element button-text array for the message boxes that offer a close button.
                _msgDialTxt[0] = _tpsRM.GetString("VIEWRCO_TXT_CMDCLOSE");
                _gbSetting.Title = _tpsRM.GetString("VIEWIO_TXT_FLTPNL_SETTINGS");
                _gbTimeZone.Title = _tpsRM.GetString("VIEWTIMESERVER_TXT_TIMEZONE");
                _rbNetworkSetting.Text = _tpsRM.GetString("VIEWTIMESERVER_TXT_NETWORKTIME");
                _rbManualSetting.Text = _tpsRM.GetString("VIEWTIMESERVER_TXT_MANUALTIME");
                _tbTimeServer.Text = _infoTxt;
                _lbTimeServer.Text = _tpsRM.GetString("VIEWTIMESERVER_TXT_NAME");

            }
            catch (GeneralException taps)
            {
                ExceptionHelp.ReThrowException(this, "InitializeTexts", taps);
            }
            catch (Exception genEx)
            {
                ExceptionHelp.GenerateException(this, "InitializeTexts", genEx);
            }
        }

        /// <summary>
        /// Releases the unmanaged resources used by this instance and optionally
        /// releases the managed resources.
        /// </summary>
        /// <param name="disposing">true to release both managed and unmanaged
        /// resources; false to release only unmanaged resources.</param>
        protected override void Dispose(
          bool disposing)
        {
            try
            {
                if (!IsDisposed)
                {
                    if (disposing)
                    {
                        
                        // Closing the dialog any way other than Cancel saves pending changes here,
                        // but only for a user holding the write grant; Cancel has already cleared
                        // _isWindowDirty.
                        if ( _grantCtrlProp != null && _isWindowDirty )
                        {
                            SaveAllSettingsIfOK();
                        }
                        if (null != _timer1)
                        {
                            // The timer is disposed after the save, and the field is nulled so
                            // later code can see it is gone.
                            _timer1.Dispose();
                            _timer1 = null;
                        }
                        if (null != _controller)
                        {
                            _controller.Dispose();
                            _controller = null;
                        }
                    }
                }
                // The base Dispose runs on every call, whether or not this instance was already
                // disposed or disposing is false.
                base.Dispose(disposing);
            }
            catch(Exception ex)
            {
                // Exceptions during cleanup, including those raised by the final save, are
                // reported here and not rethrown.
                ExceptionHelp.HandleException(this, "Dispose", ex);
            }
        }

        /// <summary>
        /// Init the component
        /// </summary>
        private void InitializeComponent()
        {
            _gbDate = new DRAVEVIO.Robotics.Tps.Windows.Forms.GroupBox();
            _btDayPlus = new DRAVEVIO.Robotics.Tps.Windows.Forms.Button();
            _btDayMinus = new DRAVEVIO.Robotics.Tps.Windows.Forms.Button();
            _lbDay = new System.Windows.Forms.Label();
            _btMonthPlus = new DRAVEVIO.Robotics.Tps.Windows.Forms.Button();
            _btMonthMinus = new DRAVEVIO.Robotics.Tps.Windows.Forms.Button();
            _lbMonth = new System.Windows.Forms.Label();
            _btYearPlus = new DRAVEVIO.Robotics.Tps.Windows.Forms.Button();
            _btYearMinus = new DRAVEVIO.Robotics.Tps.Windows.Forms.Button();
            _lbYear = new System.Windows.Forms.Label();
            _lbDayTitle = new System.Windows.Forms.Label();
            _lbMonthTitle = new System.Windows.Forms.Label();
            _lbYearTitle = new System.Windows.Forms.Label();
            _gbTime = new DRAVEVIO.Robotics.Tps.Windows.Forms.GroupBox();
            _btMinutePlus = new DRAVEVIO.Robotics.Tps.Windows.Forms.Button();
            _btMinuteMinus = new DRAVEVIO.Robotics.Tps.Windows.Forms.Button();
            _lbMinute = new System.Windows.Forms.Label();
            _lbMinuteTitle = new System.Windows.Forms.Label();
            _btHourPlus = new DRAVEVIO.Robotics.Tps.Windows.Forms.Button();
            _btHourMinus = new DRAVEVIO.Robotics.Tps.Windows.Forms.Button();
            _lbHour = new System.Windows.Forms.Label();
            _lbHourTitle = new System.Windows.Forms.Label();
            _lbTimeServer = new System.Windows.Forms.Label();
            _gbSetting = new DRAVEVIO.Robotics.Tps.Windows.Forms.GroupBox();
            _tbTimeServer = new System.Windows.Forms.TextBox();
            _btnIpAddress = new DRAVEVIO.Robotics.Tps.Windows.Forms.Button();
            _rbNetworkSetting = new DRAVEVIO.Robotics.Tps.Windows.Forms.RadioButton();
            _rbManualSetting = new DRAVEVIO.Robotics.Tps.Windows.Forms.RadioButton();
            _gbTimeZone = new DRAVEVIO.Robotics.Tps.Windows.Forms.GroupBox();
            _cbTimeZones = new System.Windows.Forms.ComboBox();
            _cbCountry = new System.Windows.Forms.ComboBox();
            _gbDate.SuspendLayout();
            _gbTime.SuspendLayout();
            _gbSetting.SuspendLayout();
            _gbTimeZone.SuspendLayout();
            this.SuspendLayout();
            // 
            // groupBoxDate
            // 
            _gbDate.Controls.Add(_btDayPlus);
            _gbDate.Controls.Add(_btDayMinus);
            _gbDate.Controls.Add(_lbDay);
            _gbDate.Controls.Add(_btMonthPlus);
            _gbDate.Controls.Add(_btMonthMinus);
            _gbDate.Controls.Add(_lbMonth);
            _gbDate.Controls.Add(_btYearPlus);
            _gbDate.Controls.Add(_btYearMinus);
            _gbDate.Controls.Add(_lbYear);
            _gbDate.Controls.Add(_lbDayTitle);
            _gbDate.Controls.Add(_lbMonthTitle);
            _gbDate.Controls.Add(_lbYearTitle);
            _gbDate.Name = "gbDate";
            _gbDate.Location = new System.Drawing.Point(6, 180);
            _gbDate.Size = new System.Drawing.Size(366, 138);

            bool isUpdate = false;
            ActionItemEnabled = true;
            if (_grantCtrlProp == null)
            {
                if (this._uasViewLevel.Equals(UASViewLevelTypes.UASEFactoryProductionView.ToString()))
                {
                    _btDayPlus.Visible = false;
                    _btDayMinus.Visible = false;
                    _btMonthPlus.Visible = false;
                    _btMonthMinus.Visible = false;
                    _btYearPlus.Visible = false;
                    _btYearMinus.Visible = false;
                    _btMinutePlus.Visible = false;
                    _btMinuteMinus.Visible = false;
                    _btHourPlus.Visible = false;
                    _btHourMinus.Visible = false;
                    this.ActionItemEnabled = false;
                }
                else
                {
                    isUpdate = true;
                }
            }
            _btDayPlus.Location = new System.Drawing.Point(302, 72);
            _btDayPlus.Size = new System.Drawing.Size(48, 48);

            _btDayMinus.Location = new System.Drawing.Point(250, 72);
            _btDayMinus.Size = new System.Drawing.Size(48, 48);

            _lbDay.Location = new System.Drawing.Point(256, 48);
            _lbDay.Size = new System.Drawing.Size(88, 20);
            _lbDay.Text = "26";
            _lbDay.TextAlign = System.Drawing.ContentAlignment.TopCenter;
            _lbDay.Font = TpsFont.Font12b;
            
            _btMonthPlus.Location = new System.Drawing.Point(177, 72);
            _btMonthPlus.Size = new System.Drawing.Size(48, 48);

            _btMonthMinus.Location = new System.Drawing.Point(125, 72);
            _btMonthMinus.Size = new System.Drawing.Size(48, 48);

            _lbMonth.Location = new System.Drawing.Point(132, 48);
            _lbMonth.Size = new System.Drawing.Size(88, 20);
            _lbMonth.Text = "February";
            _lbMonth.TextAlign = System.Drawing.ContentAlignment.TopCenter;
            _lbMonth.Font = TpsFont.Font12b;

            _btYearPlus.Location = new System.Drawing.Point(64, 72);
            _btYearPlus.Size = new System.Drawing.Size(48, 48);

            _btYearMinus.Location = new System.Drawing.Point(12, 72);
            _btYearMinus.Size = new System.Drawing.Size(48, 48);

            _lbYear.Location = new System.Drawing.Point(16, 48);
            _lbYear.Size = new System.Drawing.Size(88, 20);
            _lbYear.Text = "1952";
            _lbYear.TextAlign = System.Drawing.ContentAlignment.TopCenter;
            _lbYear.Font = TpsFont.Font12b;
            
            _lbDayTitle.Location = new System.Drawing.Point(272, 25);
            _lbDayTitle.Size = new System.Drawing.Size(63, 20);
            _lbDayTitle.TextAlign = System.Drawing.ContentAlignment.TopCenter;
            _lbDayTitle.Font = TpsFont.Font12b;
            
            _lbMonthTitle.Location = new System.Drawing.Point(148, 25);
            _lbMonthTitle.Size = new System.Drawing.Size(63, 20);
            _lbMonthTitle.TextAlign = System.Drawing.ContentAlignment.TopCenter;
            _lbMonthTitle.Font = TpsFont.Font12b;

            _lbYearTitle.Location = new System.Drawing.Point(32, 25);
            _lbYearTitle.Size = new System.Drawing.Size(63, 20);
            _lbYearTitle.TextAlign = System.Drawing.ContentAlignment.TopCenter;
            _lbYearTitle.Font = TpsFont.Font12b;
            //
            // groupBoxTime
            //
            _gbTime.Controls.Add(_btMinutePlus);
            _gbTime.Controls.Add(_btMinuteMinus);
            _gbTime.Controls.Add(_lbMinute);
            _gbTime.Controls.Add(_lbMinuteTitle);
            _gbTime.Controls.Add(_btHourPlus);
            _gbTime.Controls.Add(_btHourMinus);
            _gbTime.Controls.Add(_lbHour);
            _gbTime.Controls.Add(_lbHourTitle);
            _gbTime.Name = "groupBoxTime";
            _gbTime.Location = new System.Drawing.Point(378, 180);
            _gbTime.Size = new System.Drawing.Size(255, 138);
            
            _btMinutePlus.Location = new System.Drawing.Point(191, 72);
            _btMinutePlus.Size = new System.Drawing.Size(48, 48);

            _btMinuteMinus.Location = new System.Drawing.Point(139, 72);
            _btMinuteMinus.Size = new System.Drawing.Size(48, 48);
            
            _lbMinute.Location = new System.Drawing.Point(141, 48);
            _lbMinute.Size = new System.Drawing.Size(88, 20);
            _lbMinute.Text = "14";
            _lbMinute.TextAlign = System.Drawing.ContentAlignment.TopCenter;
            _lbMinute.Font = TpsFont.Font12b;

            _lbMinuteTitle.Location = new System.Drawing.Point(134, 25);
            _lbMinuteTitle.Size = new System.Drawing.Size(106, 20);
            _lbMinuteTitle.TextAlign = System.Drawing.ContentAlignment.TopCenter;
            _lbMinuteTitle.Font = TpsFont.Font12b;
            
            _btHourPlus.Location = new System.Drawing.Point(69, 72);
            _btHourPlus.Size = new System.Drawing.Size(48, 48);

            _btHourMinus.Location = new System.Drawing.Point(17, 72);
            _btHourMinus.Size = new System.Drawing.Size(48, 48);
            
            _lbHour.Location = new System.Drawing.Point(21, 48);
            _lbHour.Size = new System.Drawing.Size(88, 20);
            _lbHour.Text = "14";
            _lbHour.TextAlign = System.Drawing.ContentAlignment.TopCenter;
            _lbHour.Font = TpsFont.Font12b;

            if (isUpdate)
            {
                _btDayPlus.MouseDown += new System.Windows.Forms.MouseEventHandler(uas_MouseDown);
                _btDayMinus.MouseDown += new System.Windows.Forms.MouseEventHandler(uas_MouseDown);
                _btYearMinus.MouseDown += new System.Windows.Forms.MouseEventHandler(uas_MouseDown);
                _btYearPlus.MouseDown += new System.Windows.Forms.MouseEventHandler(uas_MouseDown);
                _btMonthMinus.MouseDown += new System.Windows.Forms.MouseEventHandler(uas_MouseDown);
                _btMonthPlus.MouseDown += new System.Windows.Forms.MouseEventHandler(uas_MouseDown);
                _btMinutePlus.MouseDown += new System.Windows.Forms.MouseEventHandler(uas_MouseDown);
                _btMinuteMinus.MouseDown += new System.Windows.Forms.MouseEventHandler(uas_MouseDown);
                _btHourPlus.MouseDown += new System.Windows.Forms.MouseEventHandler(uas_MouseDown);
                _btHourMinus.MouseDown += new System.Windows.Forms.MouseEventHandler(uas_MouseDown);
            }
            else
            {
                _btDayPlus.MouseDown += new System.Windows.Forms.MouseEventHandler(_btDayPlusMouseDown);
                _btDayPlus.MouseUp += new System.Windows.Forms.MouseEventHandler(_btDayPlusMouseUp);
                _btDayMinus.MouseDown += new System.Windows.Forms.MouseEventHandler(_btDayMinusMouseDown);
                _btDayMinus.MouseUp += new System.Windows.Forms.MouseEventHandler(_btDayMinusMouseUp);
                _btYearMinus.MouseDown += new System.Windows.Forms.MouseEventHandler(_btYearMinusMouseDown);
                _btYearMinus.MouseUp += new System.Windows.Forms.MouseEventHandler(_btYearMinusMouseUp);
                _btYearPlus.MouseDown += new System.Windows.Forms.MouseEventHandler(_btYearPlusMouseDown);
                _btYearPlus.MouseUp += new System.Windows.Forms.MouseEventHandler(_btYearPlusMouseUp);
                _btMonthMinus.MouseDown += new System.Windows.Forms.MouseEventHandler(_btMonthMinusMouseDown);
                _btMonthMinus.MouseUp += new System.Windows.Forms.MouseEventHandler(_btMonthMinusMouseUp);
                _btMonthPlus.MouseDown += new System.Windows.Forms.MouseEventHandler(_btMonthPlusMouseDown);
                _btMonthPlus.MouseUp += new System.Windows.Forms.MouseEventHandler(_btMonthPlusMouseUp);
                _btMinutePlus.MouseDown += new System.Windows.Forms.MouseEventHandler(_btMinutePlusMouseDown);
                _btMinutePlus.MouseUp += new System.Windows.Forms.MouseEventHandler(_btMinutePlusMouseUp);
                _btMinuteMinus.MouseDown += new System.Windows.Forms.MouseEventHandler(_btMinuteMinusMouseDown);
                _btMinuteMinus.MouseUp += new System.Windows.Forms.MouseEventHandler(_btMinuteMinusMouseUp);
                _btHourPlus.MouseDown += new System.Windows.Forms.MouseEventHandler(_btHourPlusMouseDown);
                _btHourPlus.MouseUp += new System.Windows.Forms.MouseEventHandler(_btHourPlusMouseUp);
                _btHourMinus.MouseDown += new System.Windows.Forms.MouseEventHandler(_btHourMinusMouseDown);
                _btHourMinus.MouseUp += new System.Windows.Forms.MouseEventHandler(_btHourMinusMouseUp);
            }
            _lbHourTitle.Location = new System.Drawing.Point(12, 25);
            _lbHourTitle.Size = new System.Drawing.Size(106, 20);
            _lbHourTitle.TextAlign = System.Drawing.ContentAlignment.TopCenter;
            _lbHourTitle.Font = TpsFont.Font12b;
            //
            // btnEnterIPUrl
            //
            _btnIpAddress.Font = TpsFont.Font12b;
            _btnIpAddress.Location = new System.Drawing.Point(546, 55);
            _btnIpAddress.Name = "btnEnterIPUrl";
            _btnIpAddress.Size = new System.Drawing.Size(66, 26);
            _btnIpAddress.Text = "ABC...";
            _btnIpAddress.Click += new EventHandler(btnEnterIpOrUrl_Click);
            //
            // radioButtonNetworkTimeSetting
            //
            _rbNetworkSetting.Font = TpsFont.Font12b;
            _rbNetworkSetting.Name = "rbNetworkSetting";
            _rbNetworkSetting.Text = "Network Time";
            _rbNetworkSetting.Click += new EventHandler(rbNetworkSetting_Click);
            _rbNetworkSetting.Location = new System.Drawing.Point(12, 28);
            _rbNetworkSetting.Size = new System.Drawing.Size(172, 15);
            //
            //  radioButtonManualTimeSetting
            //
            _rbManualSetting.Font = TpsFont.Font12b;
            _rbManualSetting.Text = "Manual Time";
            _rbManualSetting.Location = new System.Drawing.Point(12, 63);
            _rbManualSetting.Name = "_rbManualSetting";
            _rbManualSetting.Size = new System.Drawing.Size(172, 15);
            _rbManualSetting.Click += new EventHandler(rbManualSetting_Click);
            //
            // comboBoxCountry
            // 
            _cbCountry.Font = TpsFont.Font12b;
            _cbCountry.Location = new System.Drawing.Point(14, 26);
            _cbCountry.Name = "comboBoxCountry";
            _cbCountry.Size = new System.Drawing.Size(286, 30);
            //
            // comboBoxTimeZones
            // 
            _cbTimeZones.Font = TpsFont.Font12b;
            _cbTimeZones.Size = new System.Drawing.Size(286, 30);
            _cbTimeZones.Name = "comboBoxTimeZones";
            _cbTimeZones.Location = new System.Drawing.Point(326, 26);
            //
            // lblTimeServer
            //
            _lbTimeServer.Font = TpsFont.Font12b;
            _lbTimeServer.Location = new System.Drawing.Point(215, 26);
            _lbTimeServer.Name = "_lbTimeServer";
            _lbTimeServer.Size = new System.Drawing.Size(284, 20);
            _lbTimeServer.Text = "Time Server Url or Ip Address";
            //
            // tbTimeServer
            //
            _tbTimeServer.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            _tbTimeServer.Font = TpsFont.Font12;
            _tbTimeServer.Location = new System.Drawing.Point(215, 55);
            _tbTimeServer.Name = "_tbTimeServer";
            _tbTimeServer.ReadOnly = true;
            _tbTimeServer.Size = new System.Drawing.Size(323, 26);
            _tbTimeServer.Text = "Enter Url or IP address of Time Server";
            //
            //  groupBoxTimeZone
            // 
            _gbTimeZone.Controls.Add(_cbTimeZones);
            _gbTimeZone.Controls.Add(_cbCountry);
            _gbTimeZone.LineStyle = LineStyle.Single ;
            _gbTimeZone.Location = new System.Drawing.Point(6, 105);
            _gbTimeZone.Name = "_gbTimeZone";
            _gbTimeZone.Size = new System.Drawing.Size(627, 69);
            _gbTimeZone.Title = "Time Zone";
            //
            // groupBoxSetting
            // 
 
            _gbSetting.Controls.Add(_tbTimeServer);
            _gbSetting.Controls.Add(_btnIpAddress);
            _gbSetting.Controls.Add(_rbNetworkSetting);
            _gbSetting.Controls.Add(_rbManualSetting);
            _gbSetting.Controls.Add(_lbTimeServer);
            _gbSetting.HorizontalAlign = HorAlign.Left;
            _gbSetting.Location = new System.Drawing.Point(6, 3);
            _gbSetting.Name = "_gbSetting";
            _gbSetting.Size = new System.Drawing.Size(627, 96);

            this.MainPanel.Controls.Add(_gbDate);
            this.MainPanel.Controls.Add(_gbTime);
            this.MainPanel.Controls.Add(_gbTimeZone);
            this.MainPanel.Controls.Add(_gbSetting);
            _gbDate.ResumeLayout(false);
            _gbTime.ResumeLayout(false);
            _gbSetting.ResumeLayout(false);
            _gbTimeZone.ResumeLayout(false);
            
            this.CancelItemEnabled = true;

            this.Menu = new DRAVEVIO.Robotics.Tps.Windows.Forms.MainMenu();
            this.Menu.MenuItems.Add(new DRAVEVIO.Robotics.Tps.Windows.Forms.MenuItem(_tpsRM.GetString("VIEWTIMESERVER_TXT_TESTCON")));
            this.Menu.MenuItems[0].Click += new EventHandler(ActionTestServer_Click);

            this.Icon = _tpsRM.GetImage("tpu-cpDateTime16.png");
        }

        #region EVENT HANDLERS

        private void ActionTestServer_Click(object sender, EventArgs e)
        {
            try
            {
                string ipOrUrl = _tbTimeServer.Text;
                // An empty box or the unchanged placeholder counts as no server chosen, so only a
                // warning is shown and nothing is tested.
                if (!string.IsNullOrEmpty(ipOrUrl) && ipOrUrl != _infoTxt)
                {
                    // The test uses the text box content, not the stored server. An address
                    // containing a hyphen is sent wrapped in double quotes, the same quoting
                    // SaveAllSettingsIfOK uses when storing it. A result without a value counts as
                    // a failed test.
                    DateTime? dt = _controller.TestTimeServer(ipOrUrl.IndexOf('-') > -1 ? string.Format("\"{0}\"", ipOrUrl) : ipOrUrl);
                    if (dt.HasValue)
                    {
                        // A successful test replaces the edited _time with the server's answer and
                        // refreshes the labels, but does not set the dirty flag. The message shows
                        // the address, the selected zone, the short date and the time of day.
                        _time = dt.Value;
                        GTPUMessageBox.Show(this, null, string.Format(_tpsRM.GetString("VIEWTIMESERVER_TXT_TEST_SUCCESS_MSG"), ipOrUrl, Convert.ToString(_cbTimeZones.SelectedItem), _time.ToString("d"), _time.TimeOfDay), _tpsRM.GetString("COMMON_TXT_SUCCESS"), MessageBoxIcon.Asterisk, _msgDialTxt, null);
                        UpdateDateFields();
                    }                
                    else
                    {
                        GTPUMessageBox.Show(this, null, string.Format(_tpsRM.GetString("VIEWTIMESERVER_TXT_TEST_FAILED_MSG"), ipOrUrl), _tpsRM.GetString("VIEWCAL_TXT_GTPUERROR"), MessageBoxIcon.Hand, _msgDialTxt, null);                        
                    }
                }
                else
                {
                    GTPUMessageBox.Show(this, null, _tpsRM.GetString("VIEWTIMESERVER_TXT_EMPTYSTRING"), _tpsRM.GetString("VIEWRDA_TXT_WARNING"), MessageBoxIcon.Exclamation, _msgDialTxt, null);               
                }
            }
            catch (Exception ex)
            {
                // Failures while testing are reported and not rethrown, so the dialog stays open.
                ExceptionHelp.HandleException(this, "ActionTestServer_Click", ex);            
            }
        }

        private void _cbTimeZones_SelectedIndexChanged(object sender, EventArgs e)
        {
            // A one-entry list is what UpdateCountryToComboBox shows for the stored zone alone, so
            // selection changes mark the page dirty only when there is a real choice of several
            // zones.
            if (_cbTimeZones.Items.Count > 1)
            {
                _isWindowDirty = true;
            }
        }

        private void rbNetworkSetting_Click(object sender, System.EventArgs e)
        {
            try
            {
                // Switching to network mode reloads the stored server from the controller,
                // replacing any text the box held before. An empty result puts the placeholder
                // back.
                string result = _controller.GetTimeServer();
                _tbTimeServer.Text = (string.IsNullOrEmpty(result)) ? _infoTxt : result;
                this.EnableNetworkSettings();
            }
            catch (Exception ex)
            {
                ExceptionHelp.HandleException(this, "radioButtonNetworkTimeSetting_Click", ex);
            }
        }

        private void EnableNetworkSettings()
        {
            try
            {
                // Network mode enables the server row and the test menu item and disables the date
                // and time groups, so the +/- buttons cannot change _time while a server is in
                // use. Setting Checked keeps the radio buttons matching when this is called from
                // code.
                _rbNetworkSetting.Checked = true;
                _lbTimeServer.Enabled = true;
                _tbTimeServer.Enabled = true;
                _btnIpAddress.Enabled = true;
                _gbDate.Enabled = false;
                _gbTime.Enabled = false;
                this.Menu.MenuItems[0].Width = 250;
                this.Menu.MenuItems[0].Enabled = true;
                // The flag is set even when called during construction; the constructor clears it
                // afterwards.
                _isWindowDirty = true;
            }
            catch (Exception ex)
            {
                ExceptionHelp.HandleException(this, "NetworkTimeSettings", ex);
            }
        }

        private void rbManualSetting_Click(object sender, System.EventArgs e)
        {
            try
            {
                // Manual mode puts the placeholder back in the server box and reloads the
                // controller's current time. This discards earlier +/- edits or a time taken from
                // a server test.
                _tbTimeServer.Text = _infoTxt;
                _time = _controller.Time;
                this.UpdateDateFields();
                this.EnableManualSettings();
            }
            catch (Exception ex)
            {
                ExceptionHelp.HandleException(this, "radioButtonManualTimeSetting_Click", ex);
            }
        }

        private void EnableManualSettings()
        {
            try
            {
                // Mirror of EnableNetworkSettings: the date and time groups are enabled, and the
                // server row and test item are disabled.
                _rbManualSetting.Checked = true;
                _lbTimeServer.Enabled = false;
                _tbTimeServer.Enabled = false;
                _btnIpAddress.Enabled = false;
                _gbDate.Enabled = true;
                _gbTime.Enabled = true;
                this.Menu.MenuItems[0].Width = 250;
                this.Menu.MenuItems[0].Enabled = false;
                _isWindowDirty = true;
            }
            catch (Exception ex)
            {
                ExceptionHelp.HandleException(this, "ManualSettings", ex);
            }
        }

        /// <summary>
        /// Handles the Click event of the btnEnterIPUrl control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.EventArgs"></see> instance containing the event data.</param>
        private void btnEnterIpOrUrl_Click(object sender, System.EventArgs e)
        {
            try
            {
                // The pad starts with the current box text, which may be the placeholder. The
                // entered value is read in alphaPad_Closing, not after ShowMe returns.
                AlphaPad alphaPad = new AlphaPad();
                alphaPad.Closing += new System.ComponentModel.CancelEventHandler(alphaPad_Closing);
                alphaPad.SelectedText = _tbTimeServer.Text;
                alphaPad.ShowMe(this);
            }
            catch (Exception ex)
            {
                ExceptionHelp.HandleException(this, "btnIPAddress_Click", ex);
            }
        }

        private void alphaPad_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            try
            {
                AlphaPad ap = (AlphaPad)sender;
                // Trimming makes an entry of only spaces count as empty.
                string strResult = ap.SelectedText.Trim();
                // An empty entry confirmed with OK keeps the pad open. The text box is still
                // updated, so the placeholder shows meanwhile. Cancel leaves the text box as it is.
                if (ap.DialogResult == System.Windows.Forms.DialogResult.OK && string.IsNullOrEmpty(strResult))
                {
                    GTPUMessageBox.Show(this, null, _tpsRM.GetString("VIEWTIMESERVER_TEXT_EMPTYADDRESS"), _tpsRM.GetString("VIEWRDA_TXT_WARNING"), MessageBoxIcon.Exclamation, MessageBoxButtons.OK);
                    e.Cancel = true;
                }
                if (ap.DialogResult == System.Windows.Forms.DialogResult.OK)
                {
                    // An empty result is stored as the placeholder, so later checks against
                    // _infoTxt treat it as no server.
                    _tbTimeServer.Text = (strResult != string.Empty) ? strResult : _infoTxt;
                    _isWindowDirty = true;
                }
            }
            catch (Exception ex)
            {
                ExceptionHelp.HandleException(this, "alphaPad_Closing", ex);
            }
        }

        /// <summary>
        /// Inits all settings.
        /// </summary>
        private void InitializeAllSettings()
        {
            try
            {
                // Country names are the display keys and country codes the values. The combo binds
                // to these pairs, which the country handler casts back to KeyValuePair<string,
                // string>.
                _cbCountry.DataSource = new BindingSource(NetworkSettings.Countries, null);
                _cbCountry.DisplayMember = "Key";
                // FilesExists requires both table files. Without them the page is locked to manual
                // time, with the network option, country and zone controls disabled.
                if (_network.FilesExists)
                {
                    // A stored server decides the starting mode: none gives manual mode, any value
                    // gives network mode and is shown in the box.
                    string result = _controller.GetTimeServer();
                    if (string.IsNullOrEmpty(result))
                    {
                        _tbTimeServer.Text = _infoTxt;
                        this.EnableManualSettings();
                    }
                    else
                    {
                        _tbTimeServer.Text = result;
                        this.EnableNetworkSettings();
                    }
                    this.UpdateCountryToComboBox();              
                }
                else
                {
                    GTPUMessageBox.Show(this, null, _tpsRM.GetString("VIEWCPDT_TXT_FILESNOTFOUND"), _tpsRM.GetString("VIEWRDA_TXT_WARNING"), MessageBoxIcon.Exclamation, MessageBoxButtons.OK);                  
                    _rbManualSetting.Checked = true;
                    _rbNetworkSetting.Enabled = false;
                    _cbTimeZones.Enabled = false;
                    _cbCountry.Enabled = false;
                    this.EnableManualSettings();
                }
                this.InitializeButtons();
                // The time is read once here. After this only the +/- buttons, a successful server
                // test or switching to manual mode change _time.
                _time = _controller.Time;
                this.UpdateDateFields();
            }
            catch (GeneralException taps)
            {
                ExceptionHelp.ReThrowException(this, "InitializeAllSettings", taps);
            }
            catch (Exception genEx)
            {
                ExceptionHelp.GenerateException(this, "InitializeAllSettings", genEx);
            }
        }

        
        /// <summary>
        /// Handles the SelectedIndexChanged event of the comboBoxCountry control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.EventArgs"></see> instance containing the event data.</param>
        private void _cbCountry_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            try
            {
                // The sender and event arguments are never read, which lets SetIndexToComboBox
                // call this handler with nulls.
                KeyValuePair<string, string> kvp = (KeyValuePair<string, string>)_cbCountry.SelectedItem;
                // Choosing either placeholder entry only empties the zone list.
                if (kvp.Key == _listOfCountries[0] || kvp.Key == _listOfCountries[1])
                {
                    _cbTimeZones.DataSource = null;
                    return;
                }
                List<string> listOfZones = new List<string>();
                // Zone table keys are country codes, sometimes several joined by commas. The
                // substring test collects zones from every key containing the selected code; for
                // example, code "AB" picks up both the key "AB" and the key "AB,CD".
                foreach (KeyValuePair<string, List<string>> data in NetworkSettings.TimeZones)
                {
                    if (data.Key.IndexOf(kvp.Value) >= 0)
                    {
                        listOfZones.AddRange(NetworkSettings.TimeZones[data.Key]);
                    }
                }
                // A non-empty result becomes the new zone list and marks the page dirty. An empty
                // one clears the list and warns with the country name.
                if (listOfZones.Count > 0)
                {
                    _cbTimeZones.DataSource = listOfZones;
                    _isWindowDirty = true;
                    return;
                }
                _cbTimeZones.DataSource = null;
                GTPUMessageBox.Show(this, null, string.Format(_tpsRM.GetString("VIEWTIMESERVER_TXT_TIMEZONE_STRINGEMPTY_MSG"), kvp.Key), _tpsRM.GetString("VIEWRDA_TXT_WARNING"), MessageBoxIcon.Exclamation, MessageBoxButtons.OK);
            }
            catch (Exception ex)
            {
                ExceptionHelp.HandleException(this, "_cbCountry_SelectedIndexChanged", ex);
            }
        }  

        #endregion EVENT HANDLERS

        #region OK AND CANCEL LOGIC

        /// <summary>
        /// Updates the country in combobox.
        /// </summary>
        private void UpdateCountryToComboBox()
        {
            try
            {
                // With no stored zone, country index 1 is selected and the zone list is left
                // untouched.
                string zoneName = _controller.GetTimeZone();
                if(string.IsNullOrEmpty(zoneName))
                {
                    _cbCountry.SelectedIndex = 1;
                    return;
                }
                else
                {
                    // Before any search, the zone list holds just the stored zone, so it stays
                    // visible even if no country below matches it.
                    _cbTimeZones.DataSource = new List<string>() { zoneName };
                }
                // The scan looks for a zone table entry whose zone list contains the stored name
                // exactly. Only InitializeAllSettings calls this, before the combo handlers are
                // attached.
                foreach (KeyValuePair<string, List<string>> data in NetworkSettings.TimeZones)
                {
                    if (data.Value.IndexOf(zoneName) >= 0)
                    {
                        // A key listing several codes cannot be tied to one country, so country
                        // index 0 is selected. Because the handler is not yet attached, the single
                        // stored-zone list stays in place.
                        if (data.Key.Split(',').Length > 1)
                        {
                            _cbCountry.SelectedIndex = 0;
                            break;
                        }
                        // A name containing a space comes from the comment column that TimeZones
                        // uses for some codes. Here the keys themselves are searched for the name:
                        // if none contains it the scan moves on, otherwise index 0 is selected and
                        // its zones loaded.
                        if (zoneName.IndexOf(" ") > -1)
                        {
                            int count = 0;
                            foreach (KeyValuePair<string, List<string>> dat in NetworkSettings.TimeZones)
                            {
                                if (dat.Key.IndexOf(zoneName) >= 0)
                                {
                                    count++;
                                }
                            }
                            if (count < 1)
                            {
                                continue;
                            }
                            this.SetIndexToComboBox(0, zoneName);
                            return;
                        }
                        // For a single-code key, the country whose code equals the key is
                        // selected, its zones are loaded, and the stored zone is reselected in the
                        // new list.
                        for (int i = 0; i < _cbCountry.Items.Count; i++)
                        {
                            KeyValuePair<string, string> kvp = (KeyValuePair<string, string>)_cbCountry.Items[i];
                            if (kvp.Value.Equals(data.Key))
                            {
                                this.SetIndexToComboBox(i, zoneName);
                                return;
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                ExceptionHelp.HandleException(this, "UpdateCountryToComboBox", ex);
            }
        }

        /// <summary>
        /// Sets the index to combobox.
        /// </summary>
        /// <param name="index">The index.</param>
        /// <param name="zoneName">Name of the zone.</param>
        private void SetIndexToComboBox(int index, string zoneName)
        {
            // The handler is called directly because the SelectedIndexChanged subscription does
            // not exist yet during construction. This fills the zone list before the stored zone
            // is looked up.
            _cbCountry.SelectedIndex = index;
            _cbCountry_SelectedIndexChanged(null, null);
            // IndexOf returns -1 when the zone is missing from the new list, and setting -1 leaves
            // no zone selected.
            _cbTimeZones.SelectedIndex = _cbTimeZones.Items.IndexOf(zoneName);
        }

        /// <summary>
        /// Restores all settings if cancel.
        /// </summary>
        private void RestoreAllSettingsIfCancel()
        { }

        /// <summary>
        /// Saves all settings if OK.
        /// </summary>
        private void SaveAllSettingsIfOK()
        {
            try
            {
                // Nothing is written unless an edit set the dirty flag.
                if (_isWindowDirty)
                {
                    if (this._cbTimeZones.SelectedItem != null)
                    {
                        string strCommand = string.Empty;
                        // A zone name containing a space is wrapped in double quotes for
                        // SetTimeZone. The comparison with the controller's current zone still
                        // uses the unquoted name.
                        if (this._cbTimeZones.SelectedItem.ToString().IndexOf(" ") > -1)
                        {
                            strCommand = String.Format("\"{0}\"", _cbTimeZones.SelectedItem.ToString());
                        }
                        // The zone is sent only when it differs from what the controller currently
                        // reports.
                        if (!_controller.GetTimeZone().Equals(_cbTimeZones.SelectedItem.ToString()))
                        {
                            _controller.SetTimeZone(strCommand == string.Empty ? _cbTimeZones.SelectedItem.ToString() : strCommand);
                        }
                    }

                    // Manual mode first clears any stored server, then always sends _time, even
                    // when only the zone was changed.
                    if (_rbManualSetting.Checked)
                    {
                        if (!string.IsNullOrEmpty(_controller.GetTimeServer()))
                        {
                            _controller.SetTimeServer(string.Empty);
                        }
                        _controller.SetTime(_time, true);
                    }
                    else
                    {
                        // In network mode, the server is sent only when the box holds a real entry
                        // that differs, ignoring case, from the stored one. A hyphenated address
                        // is quoted as in ActionTestServer_Click.
                        if (!string.IsNullOrEmpty(_tbTimeServer.Text) && _tbTimeServer.Text != _infoTxt)
                        {
                          if (!_tbTimeServer.Text.Equals(_controller.GetTimeServer(), StringComparison.OrdinalIgnoreCase))
                            {
                                if (_tbTimeServer.Text.IndexOf('-') > -1)
                                {
                                    _controller.SetTimeServer(String.Format("\"{0}\"", _tbTimeServer.Text));
                                }
                                else
                                {
                                    _controller.SetTimeServer(_tbTimeServer.Text);
                                }
                            }
                        }
                        else
                        {
                            // An empty or placeholder entry only produces a warning; the zone
                            // above has already been written by then.
                            GTPUMessageBox.Show(this, null, _tpsRM.GetString("VIEWTIMESERVER_TXT_EMPTYSTRING"), _tpsRM.GetString("VIEWRDA_TXT_WARNING"), MessageBoxIcon.Exclamation, MessageBoxButtons.OK);
                        }
                    }
                    // The flag is cleared after every pass, including the warning case, so a later
                    // Dispose does not save again.
                    _isWindowDirty = false;
                }         
            }
            catch (GeneralException taps)
            {
                ExceptionHelp.ReThrowException(this, "SaveAllSettingsIfOK", taps);
            }
            catch (Exception genEx)
            {
                ExceptionHelp.GenerateException(this, "SaveAllSettingsIfOK", genEx);
            }
        }
        #endregion OK AND CANCEL LOGIC

        /// <summary>
        /// Initializes the buttons.
        /// </summary>
        private void InitializeButtons()
        {
            try
            {
                // One plus image and one minus image are shared by all ten buttons.
                System.Drawing.Image plusImage = _tpsRM.GetImage("tpu-blueplus32.png");
                System.Drawing.Image minusImage = _tpsRM.GetImage("tpu-blueminus32.png");

                _btYearMinus.BackgroundImage = minusImage;
                _btYearPlus.BackgroundImage = plusImage;
                _btMonthMinus.BackgroundImage = minusImage;
                _btMonthPlus.BackgroundImage = plusImage;
                _btDayMinus.BackgroundImage = minusImage;
                _btDayPlus.BackgroundImage = plusImage;
                _btHourMinus.BackgroundImage = minusImage;
                _btHourPlus.BackgroundImage = plusImage;
                _btMinuteMinus.BackgroundImage = minusImage;
                _btMinutePlus.BackgroundImage = plusImage;
            }
            catch (GeneralException taps)
            {
                ExceptionHelp.ReThrowException(this, "InitializeButtons", taps);
            }
            catch (Exception genEx)
            {
                ExceptionHelp.GenerateException(this, "InitializeButtons", genEx);
            }
        }

        /// <summary>
        /// Updates the date fields.
        /// </summary>
        private void UpdateDateFields()
        {
            try
            {
                // The month is shown as a number, replacing the design-time placeholder texts of
                // all five labels.
                this._lbYear.Text = _time.Year.ToString();
                this._lbMonth.Text = _time.Month.ToString();
                this._lbDay.Text = _time.Day.ToString();
                this._lbHour.Text = _time.Hour.ToString();
                this._lbMinute.Text = _time.Minute.ToString();
            }
            catch (Exception ex)
            {
                ExceptionHelp.GenerateException(this, "updateDateFields", ex);
            }
        }

        /// <summary>
        /// Shows the access denied message when the user lacks rights.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="System.Windows.Forms.MouseEventArgs"/> instance containing the event data.</param>
        private void uas_MouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            // This handler replaces the repeat handlers on every +/- button when the grant is
            // missing outside the production view. No MouseUp handler is attached in that case, so
            // the value never changes.
            try
            {
                //no rights
                GTPUMessageBox.Show(this, null, _tpsRM.GetString("VIEWUAS_TXT_ACCDENIEDMSG"), _tpsRM.GetString("VIEWUAS_TXT_ACCDENIED"), MessageBoxIcon.Asterisk, MessageBoxButtons.OK);
            }
            catch (Exception ex )
            {
                ExceptionHelp.HandleException(this, "uas_MouseDown", ex);
            }
        }

        /// <summary>
        /// Buttons the minus_ MouseDown.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="System.Windows.Forms.MouseEventArgs"/> instance containing the event data.</param>
        private void _btYearMinusMouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            try
            {
                // Each mouse-down handler records the direction and a button name that must match
                // a case in IncrementValue or DecrementValue. The timer then repeats that step
                // until mouse-up; the other nine handlers follow the same pattern.
                _isIncrement = false;
                _pressedButton = "_btYearMinus";
                _timer1.Enabled = true;
            }
            catch (Exception ex)
            {
                ExceptionHelp.HandleException(this, "_btYearMinusMouseDown", ex);
            }
        }

        /// <summary>
        /// Buttons the plus_ MouseDown.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="System.Windows.Forms.MouseEventArgs"/> instance containing the event data.</param>
        private void _btYearPlusMouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            try
            {
                _isIncrement = true;
                _pressedButton = "_btYearPlus";
                _timer1.Enabled = true;
            }
            catch (Exception ex)
            {
                ExceptionHelp.HandleException(this, "_btYearPlusMouseDown", ex);
            }
        }
        /// <summary>
        /// Buttons the minus_ MouseDown.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="System.Windows.Forms.MouseEventArgs"/> instance containing the event data.</param>
        private void _btMonthMinusMouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            try
            {
                _isIncrement = false;
                _pressedButton = "_btMonthMinus";
                _timer1.Enabled = true;
            }
            catch (Exception ex)
            {
                ExceptionHelp.HandleException(this, "_btMonthMinusMouseDown", ex);
            }
        }

        /// <summary>
        /// Buttons the plus_ MouseDown.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="System.Windows.Forms.MouseEventArgs"/> instance containing the event data.</param>
        private void _btMonthPlusMouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            try
            {
                _isIncrement = true;
                _pressedButton = "_btMonthPlus";
                _timer1.Enabled = true;
            }
            catch (Exception ex)
            {
                ExceptionHelp.HandleException(this, "_btMonthPlusMouseDown", ex);
            }
        }

        /// <summary>
        /// Buttons the minus_ MouseDown.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="System.Windows.Forms.MouseEventArgs"/> instance containing the event data.</param>
        private void _btDayMinusMouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            try
            {
                _isIncrement = false;
                _pressedButton = "_btDayMinus";
                _timer1.Enabled = true;
            }
            catch (Exception ex)
            {
                ExceptionHelp.HandleException(this, "_btDayMinusMouseDown", ex);
            }
        }

        /// <summary>
        /// Buttons the plus_ MouseDown.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="System.Windows.Forms.MouseEventArgs"/> instance containing the event data.</param>
        private void _btDayPlusMouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            try
            {
                _isIncrement = true;
                _pressedButton = "_btDayPlus";
                _timer1.Enabled = true;
            }
            catch (Exception ex)
            {
                ExceptionHelp.HandleException(this, "_btDayPlusMouseDown", ex);
            }
        }

        /// <summary>
        /// Buttons the minus_ MouseDown.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="System.Windows.Forms.MouseEventArgs"/> instance containing the event data.</param>
        private void _btHourMinusMouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            try
            {
                _isIncrement = false;
                _pressedButton = "_btHourMinus";
                _timer1.Enabled = true;
            }
            catch (Exception ex)
            {
                ExceptionHelp.HandleException(this, "_btHourMinusMouseDown", ex);
            }
        }

        /// <summary>
        /// Buttons the plus_ MouseDown.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="System.Windows.Forms.MouseEventArgs"/> instance containing the event data.</param>
        private void _btHourPlusMouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            try
            {
                _isIncrement = true;
                _pressedButton = "_btHourPlus";
                _timer1.Enabled = true;
            }
            catch (Exception ex)
            {
                ExceptionHelp.HandleException(this, "_btHourPlusMouseDown", ex);
            }
        }

        /// <summary>
        /// Buttons the minus_ MouseDown.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="System.Windows.Forms.MouseEventArgs"/> instance containing the event data.</param>
        private void _btMinuteMinusMouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            try
            {
                _isIncrement = false;
                _pressedButton = "_btMinuteMinus";
                _timer1.Enabled = true;
            }
            catch (Exception ex)
            {
                ExceptionHelp.HandleException(this, "_btMinuteMinusMouseDown", ex);
            }
        }

        /// <summary>
        /// Buttons the plus_ MouseDown.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="System.Windows.Forms.MouseEventArgs"/> instance containing the event data.</param>
        private void _btMinutePlusMouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            try
            {
                _isIncrement = true;
                _pressedButton = "_btMinutePlus";
                _timer1.Enabled = true;
            }
            catch (Exception ex)
            {
                ExceptionHelp.HandleException(this, "_btMinutePlusMouseDown", ex);
            }
        }

        /// <summary>
        /// Gets the UAS info.
        /// </summary>
        private void GetUASInfo()
        {
            try
            {
                // A short-lived Controller is used only for the rights check and disposed
                // immediately. The rest of the class treats a null grant as lacking write access.
                using (Controller ctrl = new Controller())
                {
                    _grantCtrlProp = ctrl.CheckUASRights("UAS_CONTROLLER_PROPERTIES_WRITE");
                }
                // InitializeComponent compares this view level string with the production view
                // name.
                TpsFPSystemSettings tpsSys = new TpsFPSystemSettings(string.Empty);
                _uasViewLevel = tpsSys.GetProperty("UASViewLevel", "level");
            }
            catch (GeneralException taps)
            {
                ExceptionHelp.ReThrowException(this, "GetUASInfo", taps);
            }
            catch (Exception genEx)
            {
                ExceptionHelp.GenerateException(this, "GetUASInfo", genEx);
            }
        }
        #endregion

        #region ITacSetup Members
        /// <summary>
        /// Uninstall the ControlPanelApplication
        /// </summary>
        public void Uninstall()
        {
            try
            {
                // Uninstall saves pending changes through the same dirty-checked save. The finally
                // block always restores the default cursor.
                Cursor.Current = Cursors.WaitCursor;
                    SaveAllSettingsIfOK();
                     
            }
            catch (Exception ex)
            {
                ExceptionHelp.HandleException(this, "Uninstall", ex);
            }
            finally
            {
                Cursor.Current = Cursors.Default;
            }
        }

        /// <summary>
        /// Install the ControlPanelApplication
        /// </summary>
        /// <param name="tafSite"></param>
        /// <param name="initData"></param>
        public bool Install(object tafSite, object initData)
        {
            // Install only stores its arguments. The site is cast with as, so an object of another
            // type is stored as null.
            _initData = initData;
            _itafSite = tafSite as DRAVEVIO.Robotics.WinCore.TPAppFwk.Base.ITafSite;
            return true;
        }
        #endregion
        #region Overrides

        protected override void ActionItem_Click(object sender, EventArgs e)
        {
            try
            {
                // Without the write grant, the action item only shows access denied and saves
                // nothing.
                if (_grantCtrlProp == null)
                {
                    GTPUMessageBox.Show(this, null, this._tpsRM.GetString("VIEWUAS_TXT_ACCDENIEDMSG"), _tpsRM.GetString("VIEWUAS_TXT_ACCDENIED"), MessageBoxIcon.Asterisk, MessageBoxButtons.OK);
                }
                else if (Environment.OSVersion.Platform == PlatformID.WinCE)
                {
                    // Settings are saved, and the base action runs, only on a WinCE platform. Any
                    // other platform gets the virtual controller message and nothing is written.
                    this.SaveAllSettingsIfOK();
                    base.ActionItem_Click(sender, e);
                }
                else
                {
                    GTPUMessageBox.Show(this, null, this._tpsRM.GetString("COMMON_TXT_VIRTUALCONTROLLER"), _tpsRM.GetString("VIEWCPD_TXT_CONTROL"), MessageBoxIcon.Asterisk, MessageBoxButtons.OK);
                }
            }
            catch (Exception ex)
            {
                ExceptionHelp.HandleException(this, "ActionItem_Click", ex);
            }
        }

        protected override void CancelItem_Click(object sender, EventArgs e)
        {
            try
            {
                // The flag is cleared before the base cancel so that Dispose finds nothing to
                // save.
                _isWindowDirty = false;                
                this.RestoreAllSettingsIfCancel();
                base.CancelItem_Click(sender, e);
            }
            catch (Exception ex)
            {
                ExceptionHelp.HandleException(this, "CancelItem_Click", ex);
            }
        }
        #endregion

        #region Fields
        /// <summary>
        /// Source of every localized text and image. It is created with the instance so the
        /// constructor can use it.
        /// </summary>
        private TpsResourceManager _tpsRM = new TpsResourceManager();
        private object _initData;
        private DRAVEVIO.Robotics.WinCore.TPAppFwk.Base.ITafSite _itafSite;
        /// <summary>
        /// Owned by this form and disposed in Dispose. GetUASInfo uses its own separate instance.
        /// </summary>
        private Controller _controller;    
        private System.Windows.Forms.Label _lbYearTitle;
        private DRAVEVIO.Robotics.Tps.Windows.Forms.GroupBox _gbDate;    
        private System.Windows.Forms.Label _lbMonthTitle;
        private System.Windows.Forms.Label _lbDayTitle;
        private System.Windows.Forms.Label _lbHourTitle;
        private System.Windows.Forms.Label _lbMinuteTitle;
        private DRAVEVIO.Robotics.Tps.Windows.Forms.GroupBox _gbTime;

        private DRAVEVIO.Robotics.Tps.Windows.Forms.Button _btDayPlus;
        private DRAVEVIO.Robotics.Tps.Windows.Forms.Button _btDayMinus;
        private System.Windows.Forms.Label _lbDay;

        private DRAVEVIO.Robotics.Tps.Windows.Forms.Button _btMonthPlus;
        private DRAVEVIO.Robotics.Tps.Windows.Forms.Button _btMonthMinus;
        private System.Windows.Forms.Label _lbMonth;

        private DRAVEVIO.Robotics.Tps.Windows.Forms.Button _btYearPlus;
        private DRAVEVIO.Robotics.Tps.Windows.Forms.Button _btYearMinus;
        private System.Windows.Forms.Label _lbYear;

        private DRAVEVIO.Robotics.Tps.Windows.Forms.Button _btMinutePlus;
        private DRAVEVIO.Robotics.Tps.Windows.Forms.Button _btMinuteMinus;
        private System.Windows.Forms.Label _lbMinute;

        private DRAVEVIO.Robotics.Tps.Windows.Forms.Button _btHourPlus;
        private DRAVEVIO.Robotics.Tps.Windows.Forms.Button _btHourMinus;
        private System.Windows.Forms.Label _lbHour;
        /// <summary>
        /// Date and time being edited. It is shown in the five value labels and sent by SetTime
        /// when manual mode is saved.
        /// </summary>
        private System.DateTime _time;
        /// <summary>
        /// One timer shared by all ten +/- buttons; its interval switches between 1000 ms for the
        /// first repeat and 500 ms after it.
        /// </summary>
        private System.Windows.Forms.Timer _timer1 = new System.Windows.Forms.Timer();
        /// <summary>
        /// Direction for each timer tick: true runs IncrementValue, false runs DecrementValue.
        /// </summary>
        private bool _isIncrement;
        /// <summary>
        /// Name of the held button, used as the switch key in IncrementValue and DecrementValue.
        /// </summary>
        private string _pressedButton;
        /// <summary>
        /// Never assigned, so it keeps the default struct value. Only FilesExists is read from it,
        /// and that depends on constants alone.
        /// </summary>
        private readonly NetworkSettings _network;
        /// <summary>
        /// Static pair of placeholder country keys, filled by InitializeTexts and read by
        /// NetworkSettings.Countries and the country handler.
        /// </summary>
        private static string[] _listOfCountries = new string[2];
        private DRAVEVIO.Robotics.Tps.Windows.Forms.GroupBox _gbSetting;
        private DRAVEVIO.Robotics.Tps.Windows.Forms.GroupBox _gbTimeZone;
        private DRAVEVIO.Robotics.Tps.Windows.Forms.RadioButton _rbNetworkSetting;
        private DRAVEVIO.Robotics.Tps.Windows.Forms.RadioButton _rbManualSetting;
        private System.Windows.Forms.ComboBox _cbTimeZones;
        private System.Windows.Forms.ComboBox _cbCountry;
        private DRAVEVIO.Robotics.Tps.Windows.Forms.Button _btnIpAddress;
        private System.Windows.Forms.TextBox _tbTimeServer;
        private System.Windows.Forms.Label _lbTimeServer;
        /// <summary>
        /// Server box placeholder, set from resources; an empty box and this text both count as no
        /// server.
        /// </summary>
        private string _infoTxt = string.Empty;
        private string[] _msgDialTxt = new string[1];
        private string _uasViewLevel = string.Empty;
        /// <summary>
        /// Set by every edit, and cleared by the constructor, Cancel and each save pass.
        /// </summary>
        private bool _isWindowDirty;
        /// <summary>
        /// Result of the rights check. Null means the user may not write controller properties,
        /// which disables saving and the +/- editing.
        /// </summary>
        private Controller.Grant _grantCtrlProp; 
        #endregion

        #region NetworkSettings
        /// <summary>
        /// Reads two tab-separated tz database tables on first use and caches them in static
        /// fields, so every dialog shares one copy.
        /// </summary>
        private struct NetworkSettings
        {
            private const string _countryFile = "/windows/iso3166.tab";
            private const string _zoneFile = "/windows/zone1970.tab";

            /// <summary>
            /// Sorted by country name, with the country code as the value.
            /// </summary>
            private static SortedList<string, string> _lstCountry;
            /// <summary>
            /// Keyed by the code column of the zone table, which may list several codes separated
            /// by commas; each value holds distinct zone names.
            /// </summary>
            private static Dictionary<string, List<string>> _dictZones;

            internal static SortedList<string, string> Countries
            {
                get
                {
                    // Once built, the cache is returned even if the file later disappears. A
                    // missing file on first use returns null and caches nothing.
                    if (_lstCountry != null)
                    {
                        return _lstCountry;
                    }
                    if (!File.Exists(_countryFile))
                    {
                        return null;
                    }
                    _lstCountry = new SortedList<string, string>();
                    // The placeholders are added first so they are sorted together with the
                    // country names. Add throws if the file repeats a name or a name equals a
                    // placeholder.
                    _lstCountry.Add(_listOfCountries[0], "@");
                    _lstCountry.Add(_listOfCountries[1], "@@");
                    using (var sr = new StreamReader(_countryFile))
                    {
                        string str;
                        while ((str = sr.ReadLine()) != null)
                        {
                            // Lines starting with # are comments. Only lines with exactly two
                            // fields, code then name, are added.
                            if (!str.StartsWith("#"))
                            {
                                string[] sp = str.Split('\t');
                                if (sp.Length == 2)
                                {
                                    _lstCountry.Add(sp[1], sp[0]);
                                }
                            }
                        }
                    }
                    return _lstCountry;
                }
            }

            internal Boolean FilesExists
            {
                get
                {
                    return (File.Exists(_countryFile) && File.Exists(_zoneFile));
                }
            }

            internal static Dictionary<string, List<string>> TimeZones
            {
                get
                {
                    // Unlike Countries, the file check comes before the cache, so a missing file
                    // returns null even after a successful load.
                    if (!File.Exists(_zoneFile))
                    {
                        return null;
                    }
                    if (_dictZones != null)
                    {
                        return _dictZones;
                    }
                    _dictZones = new Dictionary<string, List<string>>();
                    using (var sr = new StreamReader(_zoneFile))
                    {
                        string str;
                        while ((str = sr.ReadLine()) != null)
                        {
                            if (!str.StartsWith("#"))
                            {
                                string[] sp = str.Split('\t');
                                // Lines with fewer than three fields are skipped. The third field
                                // is the zone name and the fourth, when present, the comment.
                                if (sp.Length >= 3)
                                {
                                    string item = string.Empty;
                                    // For these five codes the displayed zone comes from the
                                    // comment column instead of the zone name, so these lines are
                                    // read with a fourth field.
                                    if (sp[0].Equals("US") || sp[0].Equals("AU") || sp[0].Equals("CA") || sp[0].Equals("MX") || sp[0].Equals("RU"))
                                    {
                                        if (sp[0].Equals("RU"))
                                        {
                                            string allComments = sp[3];
                                            // For RU, Remove cuts from the first '(' through the
                                            // first ')' and one more character. For example, "Ab
                                            // (cd) ef" has '(' at 3 and ')' at 6, so 6+2-3 = 5
                                            // characters go and "Ab ef" remains.
                                            int firstSubString = allComments.IndexOf('(');
                                            if(firstSubString > -1)
                                            {
                                                int endIndex = allComments.IndexOf(')');
                                                item = allComments.Remove(firstSubString, endIndex + 2 - firstSubString);
                                            }
                                            else
                                            {
                                                item = allComments;
                                            }
                                        }
                                        else
                                        {
                                            item = GetZoneFromComments(sp[3]);
                                        }
                                        EnterTimeZone(sp[0], item);
                                    }
                                    else
                                    {
                                        // Every other code keeps the zone name column unchanged.
                                        EnterTimeZone(sp[0], sp[2]);
                                    }
                                }
                            }
                        }
                    }
                    return _dictZones;
                }
            }

            private static void EnterTimeZone(String code, string zone)
            {
                // Repeated zones under one key are stored once, and a new key gets a one-item
                // list.
                if (_dictZones.ContainsKey(code))
                {
                    if (!_dictZones[code].Contains(zone))
                    {
                        _dictZones[code].Add(zone);
                    }
                }
                else
                {
                    _dictZones.Add(code, new List<string> { zone });
                }
            }

            private static string GetZoneFromComments(string comments)
            {
                // The trimmed text before the first '-' is kept, so "Ab - cd" gives "Ab". A
                // comment without a hyphen comes back whole, trimmed.
                string[] sp = comments.Split('-');
                if (sp.Length > 0)
                {
                    return sp[0].Trim();
                }
                return comments;
            }
        }
        #endregion

        #region Timer

        /// <summary>
        /// Auto-repeat while a +/- button is held. Plus handlers set _isIncrement true, minus
        /// handlers set it false. The first tick fires after 1000 ms, then the interval drops to
        /// 500 ms so holding speeds up.
        /// </summary>
        private void Timer1OnTick(object obj, EventArgs ea)
        {
            if (_isIncrement)
            {
                IncrementValue();
            }
            else
            {
                DecrementValue();
            }
            // Invalidate asks for a repaint after each repeated step.
            this.Invalidate();
            _timer1.Interval = 500;
        }

        #endregion

        #region MouseUpEvents
        /// <summary>
        /// Releasing a button stops the timer, sets the first repeat back to 1 s and applies one
        /// more step. A quick tap shorter than the first timer interval therefore still changes
        /// the value by exactly one.
        /// </summary>
        private void _btDayMinusMouseUp(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            _timer1.Enabled = false;
            _timer1.Interval = 1000;
            DecrementValue();
        }

        private void _btDayPlusMouseUp(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            _timer1.Enabled = false;
            _timer1.Interval = 1000;
            IncrementValue();
        }

        private void _btHourMinusMouseUp(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            _timer1.Enabled = false;
            _timer1.Interval = 1000;
            DecrementValue();
        }

        private void _btHourPlusMouseUp(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            _timer1.Enabled = false;
            _timer1.Interval = 1000;
            IncrementValue();
        }

        private void _btMinuteMinusMouseUp(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            _timer1.Enabled = false;
            _timer1.Interval = 1000;
            DecrementValue();
        }

        private void _btMinutePlusMouseUp(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            _timer1.Enabled = false;
            _timer1.Interval = 1000;
            IncrementValue();
        }

        private void _btYearMinusMouseUp(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            _timer1.Enabled = false;
            _timer1.Interval = 1000;
            DecrementValue();
        }

        private void _btYearPlusMouseUp(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            _timer1.Enabled = false;
            _timer1.Interval = 1000;
            IncrementValue();
        }

        private void _btMonthPlusMouseUp(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            _timer1.Enabled = false;
            _timer1.Interval = 1000;
            IncrementValue();
        }

        private void _btMonthMinusMouseUp(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            _timer1.Enabled = false;
            _timer1.Interval = 1000;
            DecrementValue();
        }

        #endregion

        #region ValuesActions 

        /// <summary>
        /// Applies one step to the field picked by the last button pressed (_pressedButton). An
        /// unknown _pressedButton changes nothing but still marks the page dirty.
        /// </summary>
        private void IncrementValue()
        {
            switch (_pressedButton)
            {
                case "_btYearPlus":
                    // AddYears moves February 29 to February 28 when the target year is not a leap
                    // year.
                    _time = _time.AddYears(1);
                    break;
                case "_btMonthPlus":
                    // AddMonths keeps the day when it exists in the target month and otherwise
                    // uses the last day, so January 31 becomes February 28 or 29.
                    _time = _time.AddMonths(1);
                    break;
                case "_btDayPlus":
                    // Days, unlike hours and minutes, roll over into the next month and year
                    // normally.
                    _time = _time.AddDays(1);
                    break;
                case "_btHourPlus":
                    // Wrap the hour within the same day instead of rolling into the next date. For
                    // example, 23:40 on the 5th goes to 00:40 on the 5th (-23 hours).
                    if (_time.Hour == 23)
                    {
                        _time = _time.AddHours(-23);
                    }
                    else
                    {
                        _time = _time.AddHours(1);
                    }
                    break;
                case "_btMinutePlus":
                    // Wrap the minute within the same hour. For example, 14:59 goes to 14:00 (-59
                    // minutes), so the hour and date stay unchanged.
                    if (_time.Minute == 59)
                    {
                        _time = _time.AddMinutes(-59);
                    }
                    else
                    {
                        _time = _time.AddMinutes(1);
                    }
                    break;
                default:
                    break;
            }
            // The labels are refreshed and the page marked dirty after every call, including the
            // single step applied on mouse-up.
            this.UpdateDateFields();
            _isWindowDirty = true;
        }

        private void DecrementValue()
        {
            switch (_pressedButton)
            {
                case "_btYearMinus":
                    // As with increment, stepping back from February 29 lands on February 28 in a
                    // non-leap year.
                    _time = _time.AddYears(-1);
                    break;
                case "_btMonthMinus":
                    // March 31 minus one month becomes February 28 or 29, because AddMonths clamps
                    // to the last day.
                    _time = _time.AddMonths(-1);
                    break;
                case "_btDayMinus":
                    _time = _time.AddDays(-1);
                    break;
                case "_btHourMinus":
                    // Mirror of the hour wrap. For example, 00:40 on the 5th goes to 23:40 on the
                    // 5th (+23 hours).
                    if (_time.Hour == 0)
                    {
                        _time = _time.AddHours(23);
                    }
                    else
                    {
                        _time = _time.AddHours(-1);
                    }
                    break;
                case "_btMinuteMinus":
                    // Mirror of the minute wrap. For example, 14:00 goes to 14:59 (+59 minutes).
                    if (_time.Minute == 0)
                    {
                        _time = _time.AddMinutes(59);
                    }
                    else
                    {
                        _time = _time.AddMinutes(-1);
                    }
                    break;
                default:
                    break;
            }
            this.UpdateDateFields();
            // Same refresh and dirty marking as IncrementValue, even when the switch matched no
            // case.
            _isWindowDirty = true;
        }

        #endregion
    }
}
