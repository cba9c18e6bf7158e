/*
 * Base user control for wizard steps that reports progress through a StepState. Setting State,
 * directly or via Execute or LastException, raises StateChanged with the new value, and
 * subscribers are tracked so RemoveAllEvents can detach them all at once. A left-button press on
 * the step's surface becomes a caption drag that moves the parent form.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using System.Threading;
using Torletra.Forms.Controls;

namespace Torletra
{
    public class StateChangedArgs : EventArgs
    {
        public StepState State { get; set; }
    }

    public class baseWizardStep : UserControl, IWizardStep
    {
        public CancellationToken CancelToken { get; set; }
        /// <summary>
        /// Sent together in MouseDown so the press is handled as one on the parent form's title
        /// bar.
        /// </summary>
        public const int WM_NCLBUTTONDOWN = 0xA1;
        public const int HT_CAPTION = 0x2;

        [DllImportAttribute("user32.dll")]
        public static extern int SendMessage(IntPtr hWnd,
                         int Msg, int wParam, int lParam);

        [DllImportAttribute("user32.dll")]
        public static extern bool ReleaseCapture();

        private IContainer components = null;

        private Exception _lastException;
        /// <summary>
        /// Assigning an exception also sets State to Failed, which raises StateChanged.
        /// </summary>
        public Exception LastException
        {
            get => _lastException;
            set
            {
                _lastException = value;
                State = StepState.Failed;
            }
        }

        public delegate void StateChangedHandler(baseWizardStep step, StateChangedArgs args);
        private event StateChangedHandler StateChangedActual;

        private readonly List<StateChangedHandler> _delegates = new List<StateChangedHandler>();
        /// <summary>
        /// Each handler goes both into the private event and into _delegates; a handler added twice
        /// appears twice, and each remove drops one entry.
        /// </summary>
        public event StateChangedHandler StateChanged
        {
            add { StateChangedActual += value; _delegates.Add(value); }
            remove { StateChangedActual -= value; _delegates.Remove(value); }
        }
        /// <summary>
        /// Unsubscribes every tracked handler and then empties the list, so later State changes
        /// notify nobody until new handlers are added.
        /// </summary>
        public void RemoveAllEvents()
        {
            foreach (StateChangedHandler s in _delegates)
            {
                StateChangedActual -= s;
            }
            _delegates.Clear();
        }
        protected virtual void OnStateChanged(baseWizardStep step, StateChangedArgs args)
        {
            StateChangedActual?.Invoke(step, args);
        }


        private StepState _state;
        /// <summary>
        /// Every assignment raises StateChanged, even when the value is unchanged.
        /// </summary>
        public StepState State
        {
            get => _state;
            set
            {
                _state = value;
                OnStateChanged(this, new StateChangedArgs { State = _state });
            }
        }

        #region Constructor

        public baseWizardStep()
        {
            InitializeComponent();
        }

        #endregion

        #region Events

        /// <summary>
        /// Acts only for the left button and when the step sits on a form; presses from buttons,
        /// link labels, close buttons and check boxes are skipped so their clicks still work.
        /// </summary>
        protected void baseWizardStep_MouseDown(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Left)
            {

                if (ParentForm != null)
                {
                    if (!(sender is Button) &&
                        !(sender is LinkLabel) &&
                        !(sender is CloseButton) &&
                        !(sender is CheckBox))
                    {
                        // allow step form to move across screen
                        ReleaseCapture();
                        SendMessage(ParentForm.Handle, WM_NCLBUTTONDOWN, HT_CAPTION, 0);
                    }
                }
            }
        }

        #endregion

        #region Methods  

        /// <summary>
        /// The token is stored before State changes, so StateChanged handlers already see the new
        /// CancelToken.
        /// </summary>
        public virtual void Execute(CancellationToken cancelToken)
        {
            CancelToken = cancelToken;
            State = StepState.Executing;
        }

        private void baseWizardStep_KeyPress(object sender, KeyPressEventArgs e)
        {
            if (e.KeyChar == 27)
            {
                // "Esc Key" To Exit the Wizard.
                State = StepState.Cancel;
            }
        }
        #endregion

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Only MouseDown is wired here, so dragging applies to presses on the step's own surface.
        /// </summary>
        private void InitializeComponent()
        {
            SuspendLayout();
            // 
            // baseWizardStep
            // 
            AutoSize = true;
            BorderStyle = BorderStyle.FixedSingle;
            DoubleBuffered = true;
            Font = new Font("Segoe UI", 12f, FontStyle.Regular, GraphicsUnit.Point, 0);
            Margin = new Padding(0);
            Name = "baseWizardStep";
            Size = new Size(600, 500);
            MouseDown += baseWizardStep_MouseDown;
            ResumeLayout(false);
        }

    }

}
