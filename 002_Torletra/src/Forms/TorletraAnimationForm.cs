/*
 * Hosts an animation control in a borderless form and keeps the form laid exactly over a native
 * compose-area window. ShowAnimation picks a display mode and forwards the text to the control.
 * AdjustSizeAndLocationToWindowHandle fits the form to the compose area's rectangle. When it is
 * also given an outer window handle, it attaches a NativeWindowWrapper to that handle so that
 * later position changes refit the form. That wrapper is the only shared state: it is replaced
 * when a different outer handle arrives and released on dispose.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;
using Torletra.COMWrappers;
using Torletra.Forms.Controls.TorletraAnimation;

namespace Torletra.Forms
{
    public class TorletraAnimationForm : Form
    {
        /// <summary>
        /// Its Handle is compared on each adjust call to decide whether the existing hook can be
        /// kept or must be replaced.
        /// </summary>
        private NativeWindowWrapper _monitorWindowChangePosition;

        private IContainer components = null;

        private TorletraAnimationControl torletraAnimation1;

        public TorletraAnimationForm()
        {
            InitializeComponent();
        }

        public void ShowAnimation(TorletraAnimationDisplayType displayType, string text = null)
        {
            // Values outside the four handled cases fall through, and nothing is shown.
            switch (displayType)
            {
                case TorletraAnimationDisplayType.Encrypting:
                    ShowEncrypting(text);
                    break;

                case TorletraAnimationDisplayType.Decrypting:
                    ShowDecrypting(text);
                    break;

                case TorletraAnimationDisplayType.AutoEncrypting:
                    ShowEncrypting(true, text);
                    break;

                case TorletraAnimationDisplayType.Overlay:
                    ShowOverlayText(text);
                    break;
            }
        }

        public void ShowEncrypting(bool isAutoEncrypting, string text = null)
        {
            // In the auto-encrypting branch the text argument is not passed on to the control.
            if (isAutoEncrypting)
            {
                torletraAnimation1.ShowAutoEncrypting();
            }
            else
            {
                torletraAnimation1.ShowEncrypting(text);
            }
        }

        public void ShowEncrypting(string text = null)
        {
            torletraAnimation1.ShowEncrypting(text);
        }

        public void ShowOverlayText(string text = null)
        {
            torletraAnimation1.ShowOverlayText(text);
        }

        public void ShowDecrypting(string text = null)
        {
            torletraAnimation1.ShowDecrypting(text, false);
        }

        public void HideForm()
        {
            try
            {
                // An already hidden form returns at once, without marshalling to the UI thread.
                if (Visible)
                {
                    // A call from a non-UI thread re-enters this method on the form's thread
                    // through Invoke, which blocks the caller until it finishes.
                    if (InvokeRequired)
                    {
                        Invoke(new Action(HideForm));
                    }
                    else
                    {
                        Hide();
                    }
                }
            }
            catch (Exception ex)
            {
                // Any exception is logged at Info level only when a logger exists; otherwise it is
                // swallowed.
                if (ApplicationContext.Logger != null)
                {
                    ApplicationContext.Logger.Info(MethodBase.GetCurrentMethod().Name, ex);
                }
            }
        }

        internal void AdjustSizeAndLocationToWindowHandle(IntPtr composeAreahWnd, IntPtr? expOrInspectorWindowhWnd)
        {
            // A zero compose handle, a form without a created handle, or a hidden form leaves the
            // size, the position and the hook untouched.
            if (composeAreahWnd != IntPtr.Zero)
            {
                if (IsHandleCreated && Visible)
                {
                    // A different outer handle releases the old hook so that a new one is attached
                    // below. A null outer handle keeps whatever hook already exists.
                    if (expOrInspectorWindowhWnd.HasValue && _monitorWindowChangePosition?.Handle != expOrInspectorWindowhWnd.Value)
                    {
                        _monitorWindowChangePosition?.ReleaseHandle();
                        _monitorWindowChangePosition = null;
                    }
                    AdjustSizeAndLocationInternal(composeAreahWnd);
                    if (_monitorWindowChangePosition == null && expOrInspectorWindowhWnd.HasValue)
                    {
                        _monitorWindowChangePosition = new NativeWindowWrapper();
                        _monitorWindowChangePosition.AssignHandle(expOrInspectorWindowhWnd.Value);
                        // The lambda captures this call's compose handle, so every later move
                        // refits the form to that compose area until the hook is replaced.
                        _monitorWindowChangePosition.OnPositionChanged += () => { AdjustSizeAndLocationInternal(composeAreahWnd); };
                    }
                }
            }
        }

        private void AdjustSizeAndLocationInternal(IntPtr composeAreahWnd)
        {
            if (IsHandleCreated && Visible)
            {
                NativeMethods.GetWindowRect(composeAreahWnd, out NativeMethods.RECT outlookRect);
                int width = outlookRect.Right - outlookRect.Left;
                int height = outlookRect.Bottom - outlookRect.Top;
                Size = new Size(width, height);

                // The form is centred, then clamped. For example, with Left=100 and width=600,
                // Width=600 gives x=100; if Width stays at 700, x=50, which is clamped to 100.
                int x = outlookRect.Left + width / 2 - Width / 2;
                if (x < outlookRect.Left)
                {
                    x = outlookRect.Left;
                }

                int y = outlookRect.Top + (height / 2) - (Height / 2);
                if (y < outlookRect.Top)
                {
                    y = outlookRect.Top;
                }

                Location = new Point(x, y);
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                components?.Dispose();
                // Releasing the handle detaches the hook, so position callbacks stop reaching this
                // form once it is disposed.
                _monitorWindowChangePosition?.ReleaseHandle();
                _monitorWindowChangePosition = null;
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(TorletraAnimationForm));
            this.torletraAnimation1 = new TorletraAnimationControl();
            this.SuspendLayout();
            // 
            // torletraAnimation1
            // 
            resources.ApplyResources(this.torletraAnimation1, "torletraAnimation1");
            this.torletraAnimation1.BackColor = System.Drawing.Color.White;
            this.torletraAnimation1.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(46)))), ((int)(((byte)(135)))), ((int)(((byte)(255)))));
            this.torletraAnimation1.Name = "torletraAnimation1";
            // 
            // TorletraAnimationForm
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.Gold;
            this.Controls.Add(this.torletraAnimation1);
            this.DoubleBuffered = true;
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Name = "TorletraAnimationForm";
            this.ShowIcon = false;
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion Windows Form Designer generated code
    }
}
