/*
 * Provides a small window that attaches to a Word or Excel instance that is already running and
 * restores its toolbars through COM. Choosing an application in the combo box builds a ProgID into
 * mstrApplicationName and drops any earlier instance. Load then fetches the running object, shows
 * its version and enables Reset and Delete. Reset calls Reset on every built-in CommandBar, and
 * Delete removes every bar that is not built in. Both ask for confirmation and report failures one
 * bar at a time without stopping. The select, load, then reset or delete order is kept by enabling
 * each button only after the earlier step succeeds.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;
using Office;

namespace MsOfficeReset
{
    [DesignerGenerated]
    internal class MainWindow : Form
    {
        /// <summary>
        /// Releases the designer's component container when disposing, and the finally block makes
        /// sure the base Form cleanup still runs if that throws.
        /// </summary>
        [DebuggerNonUserCode]
        protected override void Dispose(bool disposing)
        {
            try
            {
                if (disposing && this.components != null)
                {
                    this.components.Dispose();
                }
            }
            finally
            {
                base.Dispose(disposing);
            }
        }

        [DebuggerNonUserCode]
        public MainWindow()
        {
            // The Load handler is attached here. The other handlers are attached by the control
            // property setters when InitializeComponent assigns each control.
            Load += MainWindow_Load;
            InitializeComponent();
        }

        /// <summary>
        /// Creates and lays out the controls. Reset, Load and Delete start disabled, so nothing can
        /// act before an application is chosen and loaded. Each assignment goes through its
        /// property setter, which is where the Click or SelectedIndexChanged handlers get hooked
        /// up.
        /// </summary>
        [DebuggerStepThrough]
        private void InitializeComponent()
        {
            cmdReset = new Button();
            cmdLoad = new Button();
            cmdDelete = new Button();
            cmboApplication = new ComboBox();
            lblApplication = new Label();
            lblVersion = new Label();
            lblStatus = new Label();
            cmdClose = new Button();
            lblDisplayVersion = new Label();
            lblAppVersion = new Label();

            SuspendLayout();

            // cmdReset
            cmdReset.Enabled = false;
            cmdReset.Location = new Point(167, 98);
            cmdReset.Margin = new Padding(4);
            cmdReset.Name = "cmdReset";
            cmdReset.Size = new Size(128, 31);
            cmdReset.TabIndex = 5;
            cmdReset.Text = "リセット(&R)";
            cmdReset.UseVisualStyleBackColor = true;

            // cmdLoad
            cmdLoad.Enabled = false;
            cmdLoad.Location = new Point(167, 61);
            cmdLoad.Margin = new Padding(4);
            cmdLoad.Name = "cmdLoad";
            cmdLoad.Size = new Size(128, 31);
            cmdLoad.TabIndex = 4;
            cmdLoad.Text = "読み込み(&L)";
            cmdLoad.UseVisualStyleBackColor = true;

            // cmdDelete
            cmdDelete.Enabled = false;
            cmdDelete.Location = new Point(167, 137);
            cmdDelete.Margin = new Padding(4);
            cmdDelete.Name = "cmdDelete";
            cmdDelete.Size = new Size(128, 31);
            cmdDelete.TabIndex = 6;
            cmdDelete.Text = "削除(&D)";
            cmdDelete.UseVisualStyleBackColor = true;

            // cmboApplication
            cmboApplication.DropDownStyle = ComboBoxStyle.DropDownList;
            cmboApplication.FormattingEnabled = true;
            cmboApplication.Items.AddRange(new object[] { "Word", "Excel" });
            cmboApplication.Location = new Point(170, 5);
            cmboApplication.Margin = new Padding(4);
            cmboApplication.Name = "cmboApplication";
            cmboApplication.Size = new Size(128, 24);
            cmboApplication.TabIndex = 1;

            // lblApplication
            lblApplication.AutoSize = true;
            lblApplication.Location = new Point(11, 8);
            lblApplication.Name = "lblApplication";
            lblApplication.Size = new Size(152, 16);
            lblApplication.TabIndex = 0;
            lblApplication.Text = "アプリケーション選択(&A)";

            // lblVersion
            lblVersion.AutoSize = true;
            lblVersion.Location = new Point(95, 38);
            lblVersion.Name = "lblVersion";
            lblVersion.Size = new Size(68, 16);
            lblVersion.TabIndex = 2;
            lblVersion.Text = "バージョン";

            // lblStatus
            lblStatus.BackColor = SystemColors.Window;
            lblStatus.BorderStyle = BorderStyle.FixedSingle;
            lblStatus.Location = new Point(167, 172);
            lblStatus.Name = "lblStatus";
            lblStatus.Size = new Size(128, 22);
            lblStatus.TabIndex = 7;
            lblStatus.TextAlign = ContentAlignment.MiddleCenter;

            // cmdClose
            cmdClose.Location = new Point(166, 200);
            cmdClose.Name = "cmdClose";
            cmdClose.Size = new Size(129, 33);
            cmdClose.TabIndex = 8;
            cmdClose.Text = "閉じる(&C)";
            cmdClose.UseVisualStyleBackColor = true;

            // lblDisplayVersion
            lblDisplayVersion.BackColor = SystemColors.Window;
            lblDisplayVersion.BorderStyle = BorderStyle.FixedSingle;
            lblDisplayVersion.Location = new Point(169, 36);
            lblDisplayVersion.Name = "lblDisplayVersion";
            lblDisplayVersion.Size = new Size(125, 21);
            lblDisplayVersion.TabIndex = 9;
            lblDisplayVersion.TextAlign = ContentAlignment.MiddleRight;

            // lblAppVersion
            lblAppVersion.AutoSize = true;
            lblAppVersion.Location = new Point(12, 213);
            lblAppVersion.Name = "lblAppVersion";
            lblAppVersion.Size = new Size(52, 16);
            lblAppVersion.TabIndex = 10;
            lblAppVersion.Text = "Label1";

            // MainWindow
            AutoScaleDimensions = new SizeF(9f, 16f);
            AutoScaleMode = AutoScaleMode.Font;
            AutoSize = true;
            ClientSize = new Size(306, 245);
            Controls.Add(lblAppVersion);
            Controls.Add(lblDisplayVersion);
            Controls.Add(cmdClose);
            Controls.Add(lblStatus);
            Controls.Add(lblVersion);
            Controls.Add(lblApplication);
            Controls.Add(cmboApplication);
            Controls.Add(cmdDelete);
            Controls.Add(cmdLoad);
            Controls.Add(cmdReset);
            Font = new Font("MS UI Gothic", 12f, FontStyle.Regular, GraphicsUnit.Point, 128);
            Margin = new Padding(4);
            MaximizeBox = false;
            Name = "MainWindow";
            StartPosition = FormStartPosition.CenterScreen;
            Text = "MsOfficeリセット";
            ResumeLayout(false);
            PerformLayout();
        }

        internal virtual Button cmdReset
        {
            [DebuggerNonUserCode]
            get
            {
                return _cmdReset;
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            [DebuggerNonUserCode]
            set
            {
                // Unhooks the handler from the old button before swapping. Replacing the control
                // then never leaves the old button firing cmdReset_Click, and the new one never
                // gets a second subscription. The other event-bearing properties below follow the
                // same pattern.
                if (_cmdReset != null)
                {
                    _cmdReset.Click -= cmdReset_Click;
                }
                _cmdReset = value;
                if (_cmdReset != null)
                {
                    _cmdReset.Click += cmdReset_Click;
                }
            }
        }

        internal virtual Button cmdLoad
        {
            [DebuggerNonUserCode]
            get
            {
                return _cmdLoad;
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            [DebuggerNonUserCode]
            set
            {
                if (_cmdLoad != null)
                {
                    _cmdLoad.Click -= cmdLoad_Click;
                }
                _cmdLoad = value;
                if (_cmdLoad != null)
                {
                    _cmdLoad.Click += cmdLoad_Click;
                }
            }
        }

        internal virtual Button cmdDelete
        {
            [DebuggerNonUserCode]
            get
            {
                return _cmdDelete;
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            [DebuggerNonUserCode]
            set
            {
                if (_cmdDelete != null)
                {
                    _cmdDelete.Click -= cmdDelete_Click;
                }
                _cmdDelete = value;
                if (_cmdDelete != null)
                {
                    _cmdDelete.Click += cmdDelete_Click;
                }
            }
        }

        internal virtual ComboBox cmboApplication
        {
            [DebuggerNonUserCode]
            get
            {
                return _cmboApplication;
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            [DebuggerNonUserCode]
            set
            {
                if (_cmboApplication != null)
                {
                    _cmboApplication.SelectedIndexChanged -= cmboApplication_SelectedIndexChanged;
                }
                _cmboApplication = value;
                if (_cmboApplication != null)
                {
                    _cmboApplication.SelectedIndexChanged += cmboApplication_SelectedIndexChanged;
                }
            }
        }

        internal virtual Label lblApplication
        {
            [DebuggerNonUserCode]
            get
            {
                return _lblApplication;
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            [DebuggerNonUserCode]
            set
            {
                _lblApplication = value;
            }
        }

        internal virtual Label lblVersion
        {
            [DebuggerNonUserCode]
            get
            {
                return _lblVersion;
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            [DebuggerNonUserCode]
            set
            {
                _lblVersion = value;
            }
        }

        internal virtual Label lblStatus
        {
            [DebuggerNonUserCode]
            get
            {
                return _lblStatus;
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            [DebuggerNonUserCode]
            set
            {
                _lblStatus = value;
            }
        }

        internal virtual Button cmdClose
        {
            [DebuggerNonUserCode]
            get
            {
                return _cmdClose;
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            [DebuggerNonUserCode]
            set
            {
                if (_cmdClose != null)
                {
                    _cmdClose.Click -= cmdClose_Click;
                }
                _cmdClose = value;
                if (_cmdClose != null)
                {
                    _cmdClose.Click += cmdClose_Click;
                }
            }
        }

        internal virtual Label lblDisplayVersion
        {
            [DebuggerNonUserCode]
            get
            {
                return _lblDisplayVersion;
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            [DebuggerNonUserCode]
            set
            {
                _lblDisplayVersion = value;
            }
        }

        internal virtual Label lblAppVersion
        {
            [DebuggerNonUserCode]
            get
            {
                return _lblAppVersion;
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            [DebuggerNonUserCode]
            set
            {
                _lblAppVersion = value;
            }
        }

        private void cmboApplication_SelectedIndexChanged(object sender, EventArgs e)
        {
            // With "Word" selected this yields "Word.Application", the class name that
            // cmdLoad_Click later passes to GetObject.
            mstrApplicationName = cmboApplication.Text + ClassName;
            // Clearing the instance and disabling Reset and Delete means any change of application
            // needs a fresh Load before a toolbar can be touched.
            mOffice = null;
            cmdLoad.Enabled = true;
            lblDisplayVersion.Text = string.Empty;
            lblStatus.Text = string.Empty;
            cmdReset.Enabled = false;
            cmdDelete.Enabled = false;
        }

        private void cmdLoad_Click(object sender, EventArgs e)
        {
            try
            {
                // GetObject with a null path and a class name returns an already running instance
                // rather than starting one, so this throws when the chosen application is not
                // open.
                mOffice = RuntimeHelpers.GetObjectValue(Interaction.GetObject(null, mstrApplicationName));
                // The version is read by late binding, so no compile-time type for the application
                // object is needed.
                lblDisplayVersion.Text = Conversions.ToString(NewLateBinding.LateGet(mOffice, null, "version", new object[0], null, null, null));
                cmdReset.Enabled = true;
                cmdDelete.Enabled = true;
                Interaction.Beep();
            }
            catch (Exception exception)
            {
                // Any failure from the lookup or the version read lands here. The version is
                // cleared and Reset and Delete are disabled, so the form returns to its not-loaded
                // state, and a message names the chosen application as not running.
                ProjectData.SetProjectError(exception);
                lblDisplayVersion.Text = string.Empty;
                cmdReset.Enabled = false;
                cmdDelete.Enabled = false;
                Interaction.MsgBox(cmboApplication.Text + "が起動していません。", MsgBoxStyle.Exclamation, Text);
                ProjectData.ClearProjectError();
            }
        }

        private void cmdReset_Click(object sender, EventArgs e)
        {
            lblStatus.Text = string.Empty;
            // The status label was cleared first so an older completion message does not linger.
            // Cancel returns before the application is touched at all.
            if (Interaction.MsgBox("ツールバーをリセットしてもよろしいですか？", MsgBoxStyle.OkCancel | MsgBoxStyle.Question, Text) == MsgBoxResult.Cancel)
            {
                return;
            }
            CommandBars commandbars;
            try
            {
                // CommandBars is fetched again on every click through the stored instance. If the
                // application was closed after Load, this throws and the form falls back to the
                // not-loaded state, the same as a failed Load.
                commandbars = (CommandBars)NewLateBinding.LateGet(mOffice, null, "commandbars", new object[0], null, null, null);
            }
            catch (Exception exception)
            {
                ProjectData.SetProjectError(exception);
                lblDisplayVersion.Text = string.Empty;
                cmdReset.Enabled = false;
                cmdDelete.Enabled = false;
                Interaction.MsgBox(cmboApplication.Text + "が起動していません。", MsgBoxStyle.Exclamation, Text);
                ProjectData.ClearProjectError();
                return;
            }
            // Each bar is handled in its own try. A bar that refuses to reset only produces a
            // message with its NameLocal, and the loop goes on to the rest.
            foreach (CommandBar commandBar in commandbars)
            {
                try
                {
                    if (commandBar.BuiltIn)
                    {
                        commandBar.Reset();
                    }
                }
                catch (Exception ex)
                {
                    ProjectData.SetProjectError(ex);
                    Interaction.MsgBox("ツールバー　「" + commandBar.NameLocal + "」はリセットできません。", MsgBoxStyle.Exclamation, Text);
                    ProjectData.ClearProjectError();
                }
            }
            // The status is the action word joined with FinishMessage. It is shown even when some
            // bars reported failures.
            lblStatus.Text = "リセット" + FinishMessage;
            Interaction.Beep();
        }

        private void cmdDelete_Click(object sender, EventArgs e)
        {
            lblStatus.Text = string.Empty;
            if (Interaction.MsgBox("ユーザ設定のツールバーを削除してもよろしいですか？", MsgBoxStyle.OkCancel | MsgBoxStyle.Question, Text) == MsgBoxResult.Cancel)
            {
                return;
            }
            CommandBars commandbars;
            try
            {
                commandbars = (CommandBars)NewLateBinding.LateGet(mOffice, null, "commandbars", new object[0], null, null, null);
            }
            catch (Exception exception)
            {
                ProjectData.SetProjectError(exception);
                lblDisplayVersion.Text = string.Empty;
                cmdReset.Enabled = false;
                cmdDelete.Enabled = false;
                Interaction.MsgBox(cmboApplication.Text + "が起動していません。", MsgBoxStyle.Exclamation, Text);
                ProjectData.ClearProjectError();
                return;
            }
            // The bars are copied into a list first, so deleting them does not change the
            // collection that is being enumerated.
            foreach (CommandBar commandBar in commandbars.Cast<CommandBar>().ToList())
            {
                try
                {
                    // Only user-defined bars are deleted, and built-in bars are left for Reset to
                    // handle.
                    if (!commandBar.BuiltIn)
                    {
                        commandBar.Delete();
                    }
                }
                catch (Exception ex)
                {
                    ProjectData.SetProjectError(ex);
                    Interaction.MsgBox("ツールバー　「" + commandBar.NameLocal + "」は削除できません。", MsgBoxStyle.Exclamation, Text);
                    ProjectData.ClearProjectError();
                }
            }
            lblStatus.Text = "削除" + FinishMessage;
            Interaction.Beep();
        }

        private void cmdClose_Click(object sender, EventArgs e)
        {
            Close();
        }

        private void MainWindow_Load(object sender, EventArgs e)
        {
            lblAppVersion.Text = "Version " + Application.ProductVersion;
            // Uses the form's font two points smaller: with the 12-point font set in
            // InitializeComponent this gives 10 points.
            lblAppVersion.Font = new Font(Font.Name, Font.Size - 2f);
        }

        // Backing fields for the control properties
        private System.ComponentModel.IContainer components = null;
        /// <summary>
        /// AccessedThroughProperty links each backing field to the property whose setter attaches
        /// that control's event handlers.
        /// </summary>
        [AccessedThroughProperty("cmdReset")]
        private Button _cmdReset;
        [AccessedThroughProperty("cmdLoad")]
        private Button _cmdLoad;
        [AccessedThroughProperty("cmdDelete")]
        private Button _cmdDelete;
        [AccessedThroughProperty("cmboApplication")]
        private ComboBox _cmboApplication;
        [AccessedThroughProperty("lblApplication")]
        private Label _lblApplication;
        [AccessedThroughProperty("lblVersion")]
        private Label _lblVersion;
        [AccessedThroughProperty("lblStatus")]
        private Label _lblStatus;
        [AccessedThroughProperty("cmdClose")]
        private Button _cmdClose;
        [AccessedThroughProperty("lblDisplayVersion")]
        private Label _lblDisplayVersion;
        [AccessedThroughProperty("lblAppVersion")]
        private Label _lblAppVersion;

        /// <summary>
        /// Appended to the combo box text to form the class name passed to GetObject, e.g. "Excel"
        /// becomes "Excel.Application".
        /// </summary>
        private const string ClassName = ".Application";
        /// <summary>
        /// Appended to the action word to form the status text after Reset or Delete completes.
        /// </summary>
        private const string FinishMessage = "しました";

        /// <summary>
        /// Set only by a combo box selection, and stays null until then. Load is enabled only after
        /// a selection, so GetObject never receives it unset through the button.
        /// </summary>
        private string mstrApplicationName;
        /// <summary>
        /// Late-bound handle to the running application. It is set by a successful Load and cleared
        /// whenever the selection changes.
        /// </summary>
        private object mOffice;
    }
}
