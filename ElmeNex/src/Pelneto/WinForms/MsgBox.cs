/*
 * Shows a borderless dark message dialog built entirely in code and reports which button closed
 * it. Every Show overload creates a new instance in the static s_msgBox field, fills the labels,
 * optionally adds buttons and an icon, sizes the form from the message text and then blocks in
 * ShowDialog. InitButtons, InitIcon, MessageSize and both timer handlers act on s_msgBox rather
 * than on a parameter, so it must be assigned before any of them runs. ButtonClick writes the
 * shared static result and disposes the form, which ends ShowDialog; the beep follows, then the
 * result is returned.
 */
using Pelneto.Extensions;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text.RegularExpressions;
using System.Windows.Forms;

namespace Pelneto.WinForms
{
    /// <summary>
    /// Borderless dark dialog built in code. All Show overloads share one static instance and one
    /// static result, so each call replaces the previous instance and result.
    /// </summary>
    public class MsgBox : Form
    {
        /// <summary>
        /// Face used for the title, message, button and measuring fonts; MessageSize measures with
        /// this face at size 10, the same as the message label, so changing only one of them makes
        /// the computed size drift from the drawn text.
        /// </summary>
        private const string FontName = "Segoe UI";

        #region Form designer code

        /// <summary>
        /// Win32 window class style flag; CreateParams ORs it into ClassStyle, so it only takes
        /// effect when the window handle is created.
        /// </summary>
        private const int CS_DROPSHADOW = 0x00020000;

        /// <summary>
        /// Current dialog; every static helper and both tick handlers reach the form through this
        /// field.
        /// </summary>
        private static MsgBox s_msgBox;

        private readonly Label _lblTitle;
        private readonly Label _lblMessage;

        /// <summary>
        /// Reset to None by InitButtons, set by ButtonClick and returned once ShowDialog returns; a
        /// form closed without a button click therefore reports None.
        /// </summary>
        private static DialogResult s_buttonResult;
        /// <summary>
        /// Animation timer, created only by the AnimateStyle overload; its Tag carries the target
        /// size and style.
        /// </summary>
        private static Timer s_timer;

        /// <summary>
        /// Seconds left in the auto-close countdown, decremented once per second by TimerTick.
        /// </summary>
        private int _displayTimeInSecs;

        /// <summary>
        /// A value of zero or less starts no countdown. The countdown timer is kept only in a local
        /// variable and reaches the form through its TimerTick handler.
        /// </summary>
        private void StartTimer(int maxDisplayTimeInSecs)
        {
            if (maxDisplayTimeInSecs > 0)
            {
                _displayTimeInSecs = maxDisplayTimeInSecs;

                var timer = new Timer { Interval = 1000, Enabled = true };
                timer.Start();

                timer.Tick += new EventHandler(TimerTick);
            }
        }

        private void TimerTick(object sender, EventArgs e)
        {
            this._displayTimeInSecs--;

            // Worked example: a start value of 3 ticks down to 2, 1, 0 and then -1, so the form is
            // disposed on the fourth tick, about four seconds after it appears.
            if (this._displayTimeInSecs < 0)
            {
                this.Dispose();
            }
        }

        /// <summary>
        /// Header holds the title and message, footer holds the buttons, and the icon panel sits on
        /// the left with the picture box inside it.
        /// </summary>
        private readonly Panel _plHeader = new Panel();
        private readonly Panel _plFooter = new Panel();
        private readonly Panel _plIcon = new Panel();
        private readonly PictureBox _picIcon = new PictureBox();

        private readonly FlowLayoutPanel _flpButtons = new FlowLayoutPanel();

        /// <summary>
        /// Buttons in creation order; InitButtons styles them and adds them to the flow panel in
        /// this same order.
        /// </summary>
        private readonly List<Button> _buttonCollection = new List<Button>();

        /// <summary>
        /// Layout relies on WinForms docking, which places the last-added control first. The Width
        /// of 400 remains only when no overload later assigns Size.
        /// </summary>
        private MsgBox()
        {
            FormBorderStyle = FormBorderStyle.None;
            BackColor = Color.FromArgb(45, 45, 48);
            StartPosition = FormStartPosition.CenterScreen;
            Padding = new Padding(3);
            Width = 400;


            _lblTitle = new Label
            {
                ForeColor = Color.White,
                Font = new Font(FontName, 18),
                Dock = DockStyle.Top,
                Height = 50
            };

            _lblMessage = new Label
            {
                ForeColor = Color.White,
                Font = new Font(FontName, 10),
                Dock = DockStyle.Fill
            };


            // Right-to-left flow puts the first button added at the right edge, so Abort, OK,
            // Retry and Yes end up rightmost.
            _flpButtons.FlowDirection = FlowDirection.RightToLeft;
            _flpButtons.Dock = DockStyle.Fill;


            _plHeader.Dock = DockStyle.Fill;
            _plHeader.Padding = new Padding(20);
            _plHeader.Controls.Add(_lblMessage);
            // The title is added after the message, so it docks to the top first and the
            // Fill-docked message takes the space below it.
            _plHeader.Controls.Add(_lblTitle);


            _plFooter.Dock = DockStyle.Bottom;
            _plFooter.Padding = new Padding(20);
            _plFooter.BackColor = Color.FromArgb(37, 37, 38);
            _plFooter.Height = 80;
            _plFooter.Controls.Add(_flpButtons);

            _picIcon.Width = 32;
            _picIcon.Height = 32;
            // Placed by an absolute Location, so the icon panel's Padding does not move it.
            _picIcon.Location = new Point(30, 50);

            _plIcon.Dock = DockStyle.Left;
            _plIcon.Padding = new Padding(20);
            _plIcon.Width = 70;
            _plIcon.Controls.Add(_picIcon);

            // Added in this order, the footer docks to the bottom first, then the icon panel to
            // the left, and the header fills what remains.
            Controls.Add(_plHeader);
            Controls.Add(_plIcon);
            Controls.Add(_plFooter);
        }

        #endregion

        /// <summary>
        /// Each value selects one case in InitButtons.
        /// </summary>
        public enum Buttons
        {
            AbortRetryIgnore = 1,
            OK = 2,
            OKCancel = 3,
            RetryCancel = 4,
            YesNo = 5,
            YesNoCancel = 6
        }

        /// <summary>
        /// InitIcon has a case for every value except Search, which leaves the picture box empty.
        /// </summary>
        public enum IconEnum
        {
            Application = 1,
            Exclamation = 2,
            Error = 3,
            Warning = 4,
            Info = 5,
            Question = 6,
            Shield = 7,
            Search = 8
        }

        /// <summary>
        /// Chooses the branch in the animated Show overload and in TimerTickEvent.
        /// </summary>
        public enum AnimateStyle
        {
            SlideDown = 1,
            FadeIn = 2,
            ZoomIn = 3
        }

        /// <summary>
        /// No title, buttons or icon are set and MessageSize is not called, so the form keeps the
        /// constructor's width of 400.
        /// </summary>
        public static void Show(string message, int maxDisplayTimeInSecs = 0)
        {
            s_msgBox = new MsgBox();
            s_msgBox._lblMessage.Text = message;

            s_msgBox.StartTimer(maxDisplayTimeInSecs);

            // ShowDialog blocks until the form is disposed by a button or the countdown; the beep
            // sounds only after that.
            s_msgBox.ShowDialog();
            NativeMethods.MessageBeep(0);
        }
        public static void Show(string message, string title, int maxDisplayTimeInSecs = 0)
        {
            s_msgBox = new MsgBox();
            s_msgBox._lblMessage.Text = message;
            s_msgBox._lblTitle.Text = title;

            s_msgBox.Size = MessageSize(message);

            s_msgBox.StartTimer(maxDisplayTimeInSecs);

            s_msgBox.ShowDialog();
            NativeMethods.MessageBeep(0);
        }
        /// <summary>
        /// Hiding the icon panel lets the Fill-docked header take the full width.
        /// </summary>
        public static DialogResult Show(string message, string title, Buttons buttons, int maxDisplayTimeInSecs = 0)
        {
            s_msgBox = new MsgBox();
            s_msgBox._lblMessage.Text = message;
            s_msgBox._lblTitle.Text = title;
            s_msgBox._plIcon.Hide();

            InitButtons(buttons);

            s_msgBox.Size = MessageSize(message);

            s_msgBox.StartTimer(maxDisplayTimeInSecs);

            s_msgBox.ShowDialog();
            NativeMethods.MessageBeep(0);

            return s_buttonResult;
        }
        public static DialogResult Show(string message, string title, Buttons buttons, IconEnum icon, int maxDisplayTimeInSecs = 0)
        {
            s_msgBox = new MsgBox();
            s_msgBox._lblMessage.Text = message;
            s_msgBox._lblTitle.Text = title;

            InitButtons(buttons);
            InitIcon(icon);

            s_msgBox.Size = MessageSize(message);

            s_msgBox.StartTimer(maxDisplayTimeInSecs);

            s_msgBox.ShowDialog();
            NativeMethods.MessageBeep(0);

            return s_buttonResult;
        }
        /// <summary>
        /// Same as the overload without a style, but the form starts at a size or opacity that
        /// s_timer then steps toward the MessageSize target.
        /// </summary>
        public static DialogResult Show(string message, string title, Buttons buttons, IconEnum icon, AnimateStyle style, int maxDisplayTimeInSecs = 0)
        {
            s_msgBox = new MsgBox();
            s_msgBox._lblMessage.Text = message;
            s_msgBox._lblTitle.Text = title;
            s_msgBox.Height = 0;

            InitButtons(buttons);
            InitIcon(icon);

            s_timer = new Timer();

            var size = MessageSize(message);

            switch (style)
            {
                case AnimateStyle.SlideDown:
                    {
                        // SlideDown starts at full width and zero height and grows 17 pixels per
                        // tick. For a target height of 230, fourteen ticks give 238, and the next
                        // tick stops the timer, leaving the form 8 pixels taller than measured.
                        s_msgBox.Size = new Size(size.Width, 0);

                        s_timer.Interval = 1;
                        s_timer.Tag = new AnimateMsgBox(size, style);
                    }
                    break;
                case AnimateStyle.FadeIn:
                    {
                        s_msgBox.Size = size;
                        // FadeIn starts fully transparent at its final size and gains 0.10 opacity
                        // every 20 ms, so it takes about ten ticks.
                        s_msgBox.Opacity = 0;

                        s_timer.Interval = 20;
                        s_timer.Tag = new AnimateMsgBox(size, style);
                    }
                    break;
                case AnimateStyle.ZoomIn:
                    {
                        // ZoomIn starts 100 pixels larger in each dimension and shrinks 17 pixels
                        // per tick. Starting from 450 for a target of 350, five ticks give 365 and
                        // the sixth gives 348.
                        s_msgBox.Size = new Size(size.Width + 100, size.Height + 100);

                        s_timer.Tag = new AnimateMsgBox(size, style);
                        s_timer.Interval = 1;
                    }
                    break;
            }

            // A WinForms timer ticks on the UI message loop, so the animation steps run while
            // ShowDialog pumps messages.
            s_timer.Tick += TimerTickEvent;
            s_timer.Start();

            s_msgBox.StartTimer(maxDisplayTimeInSecs);

            s_msgBox.ShowDialog();
            NativeMethods.MessageBeep(0);

            return s_buttonResult;
        }

        /// <summary>
        /// Reads the target size and style from the ticking timer's Tag, but resizes s_msgBox and
        /// stops s_timer through the static fields. Each Invalidate repaints the border at the new
        /// size.
        /// </summary>
        private static void TimerTickEvent(object sender, EventArgs e)
        {
            var animateMsgBox = (AnimateMsgBox)((Timer)sender).Tag;

            switch (animateMsgBox._style)
            {
                case AnimateStyle.SlideDown:
                    if (s_msgBox.Height < animateMsgBox._formSize.Height)
                    {
                        s_msgBox.Height = s_msgBox.Height + 17;
                        s_msgBox.Invalidate();
                    }
                    else
                    {
                        s_timer.Stop();

                        s_timer?.GuardedDispose();
                    }
                    break;
                case AnimateStyle.FadeIn:
                    if (s_msgBox.Opacity < 1.0)
                    {
                        s_msgBox.Opacity = s_msgBox.Opacity + 0.10;
                        s_msgBox.Invalidate();
                    }
                    else
                    {
                        s_timer.Stop();

                        s_timer?.GuardedDispose();
                    }
                    break;
                case AnimateStyle.ZoomIn:
                    // Width and height shrink independently; the timer stops only once the height
                    // is no longer above the target and the width is at or below it.
                    if (s_msgBox.Width > animateMsgBox._formSize.Width)
                    {
                        s_msgBox.Width -= 17;
                        s_msgBox.Invalidate();
                    }
                    if (s_msgBox.Height > animateMsgBox._formSize.Height)
                    {
                        s_msgBox.Height -= 17;
                        s_msgBox.Invalidate();
                    }
                    else if (s_msgBox.Width <= animateMsgBox._formSize.Width)
                    {
                        s_timer.Stop();

                        s_timer?.GuardedDispose();
                    }
                    break;
            }
        }

        private static void InitButtons(Buttons buttons)
        {
            // Cleared here so that a countdown or other close without a click returns None instead
            // of an earlier call's result.
            s_buttonResult = DialogResult.None;
            switch (buttons)
            {
                case Buttons.AbortRetryIgnore:
                    s_msgBox.InitAbortRetryIgnoreButtons();
                    break;
                case Buttons.OK:
                    s_msgBox.InitOKButton();
                    break;
                case Buttons.OKCancel:
                    s_msgBox.InitOKCancelButtons();
                    break;
                case Buttons.RetryCancel:
                    s_msgBox.InitRetryCancelButtons();
                    break;
                case Buttons.YesNo:
                    s_msgBox.InitYesNoButtons();
                    break;
                case Buttons.YesNoCancel:
                    s_msgBox.InitYesNoCancelButtons();
                    break;
            }

            // Applies the same flat styling to every button and adds them to the flow panel in
            // collection order.
            foreach (var button in s_msgBox._buttonCollection)
            {
                button.ForeColor = Color.FromArgb(170, 170, 170);
                button.Font = new Font(FontName, 8);
                button.Padding = new Padding(3);
                button.FlatStyle = FlatStyle.Flat;
                button.Height = 30;
                button.FlatAppearance.BorderColor = Color.FromArgb(99, 99, 98);
                s_msgBox._flpButtons.Controls.Add(button);
            }
        }

        private static void InitIcon(IconEnum icon)
        {
            switch (icon)
            {
                case IconEnum.Application:
                    s_msgBox._picIcon.Image = SystemIcons.Application.ToBitmap();
                    break;
                case IconEnum.Exclamation:
                    s_msgBox._picIcon.Image = SystemIcons.Exclamation.ToBitmap();
                    break;
                case IconEnum.Error:
                    s_msgBox._picIcon.Image = SystemIcons.Error.ToBitmap();
                    break;
                case IconEnum.Info:
                    s_msgBox._picIcon.Image = SystemIcons.Information.ToBitmap();
                    break;
                case IconEnum.Question:
                    s_msgBox._picIcon.Image = SystemIcons.Question.ToBitmap();
                    break;
                case IconEnum.Shield:
                    s_msgBox._picIcon.Image = SystemIcons.Shield.ToBitmap();
                    break;
                case IconEnum.Warning:
                    s_msgBox._picIcon.Image = SystemIcons.Warning.ToBitmap();
                    break;
            }
        }

        /// <summary>
        /// Every Init method hooks each button to ButtonClick, which maps the caption back to a
        /// DialogResult.
        /// </summary>
        private void InitAbortRetryIgnoreButtons()
        {
            var buttonAbort = new Button { Text = "Abort" };
            buttonAbort.Click += new EventHandler(ButtonClick);

            var buttonRetry = new Button { Text = "Retry" };
            buttonRetry.Click += new EventHandler(ButtonClick);

            var buttonIgnore = new Button { Text = "Ignore" };
            buttonIgnore.Click += new EventHandler(ButtonClick);

            _buttonCollection.Add(buttonAbort);
            _buttonCollection.Add(buttonRetry);
            _buttonCollection.Add(buttonIgnore);
        }
        private void InitOKButton()
        {
            var buttonOk = new Button { Text = "OK" };
            buttonOk.Click += new EventHandler(ButtonClick);
            _buttonCollection.Add(buttonOk);
        }
        private void InitOKCancelButtons()
        {
            var buttonOk = new Button { Text = "OK" };
            buttonOk.Click += new EventHandler(ButtonClick);
            var buttonCancel = new Button { Text = "Cancel" };
            buttonCancel.Click += new EventHandler(ButtonClick);

            _buttonCollection.Add(buttonOk);
            _buttonCollection.Add(buttonCancel);
        }
        private void InitRetryCancelButtons()
        {
            var buttonRetry = new Button { Text = "Retry" };
            buttonRetry.Click += new EventHandler(ButtonClick);
            var buttonCancel = new Button { Text = "Cancel" };
            buttonCancel.Click += new EventHandler(ButtonClick);

            _buttonCollection.Add(buttonRetry);
            _buttonCollection.Add(buttonCancel);

        }
        private void InitYesNoButtons()
        {

            var buttonOk = new Button { Text = "Yes" };
            buttonOk.Click += new EventHandler(ButtonClick);
            var buttonCancel = new Button { Text = "No" };
            buttonCancel.Click += new EventHandler(ButtonClick);

            _buttonCollection.Add(buttonOk);
            _buttonCollection.Add(buttonCancel);
        }
        private void InitYesNoCancelButtons()
        {

            var buttonYes = new Button { Text = "Yes" };
            buttonYes.Click += new EventHandler(ButtonClick);
            var buttonNo = new Button { Text = "No" };
            buttonNo.Click += new EventHandler(ButtonClick);
            var buttonCancel = new Button { Text = "Cancel" };
            buttonCancel.Click += new EventHandler(ButtonClick);

            _buttonCollection.Add(buttonYes);
            _buttonCollection.Add(buttonNo);
            _buttonCollection.Add(buttonCancel);
        }

        /// <summary>
        /// The result is chosen by button caption. Captions in the Init methods must match these
        /// case labels exactly; a changed or translated caption leaves DialogResult.None.
        /// Disposing the form closes it and returns control to the Show call.
        /// </summary>
        private static void ButtonClick(object sender, EventArgs e)
        {
            switch (((Button)sender).Text)
            {
                case "Abort":
                    s_buttonResult = DialogResult.Abort;
                    break;
                case "Retry":
                    s_buttonResult = DialogResult.Retry;
                    break;
                case "Ignore":
                    s_buttonResult = DialogResult.Ignore;
                    break;
                case "OK":
                    s_buttonResult = DialogResult.OK;
                    break;
                case "Cancel":
                    s_buttonResult = DialogResult.Cancel;
                    break;
                case "Yes":
                    s_buttonResult = DialogResult.Yes;
                    break;
                case "No":
                    s_buttonResult = DialogResult.No;
                    break;
            }

            s_msgBox?.GuardedDispose();
        }

        /// <summary>
        /// Starts at 350 by 230. A message under 150 characters keeps the height of 230 and only
        /// widens to its measured single-line width when that exceeds 350. Longer text gets a fixed
        /// width of 700 and extra height per estimated line.
        /// </summary>
        private static Size MessageSize(string message)
        {
            var graphics = s_msgBox.CreateGraphics();
            var width = 350;
            var height = 230;

            using (var font = new Font(FontName, 10))
            {
                var fontSize = graphics.MeasureString(message, font);

                if (message.Length < 150)
                {
                    if (fontSize.Width > 350)
                        width = (int)fontSize.Width;
                }
                else
                {
                    // Counts chunks of up to 180 characters plus one. Because '.' does not match a
                    // newline, each line is split separately; 400 characters with no newlines give
                    // 180, 180 and 40, so 3 + 1 = 4.
                    var lenght = Regex.Matches(message, ".{1,180}").Cast<Match>().Select(m => m.Value).ToArray().Length + 1;
                    width = 700;

                    var fontMeasurement = graphics.MeasureString("M", font);
                    // The cast applies to the line height plus 5 before multiplying. If "M"
                    // measures about 17.6, each line adds 22, so four lines give 230 + 88 = 318.
                    height += (int)(fontMeasurement.Height + 5) * lenght;
                }

                return new Size(width, height);
            }
        }

        protected override CreateParams CreateParams
        {
            get
            {
                // add shadow to form
                var param = base.CreateParams;
                param.ClassStyle |= CS_DROPSHADOW;
                return param;
            }
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);

            var g = e.Graphics;
            // Shrunk by one pixel because a one-pixel pen drawn at Width would fall outside the
            // right and bottom edges; the form's Padding of 3 keeps the panels off this line.
            var borderRectangle = new Rectangle(new Point(0, 0), new Size(this.Width - 1, this.Height - 1));

            using (var pen = new Pen(Color.FromArgb(0, 151, 251)))
            {
                g.DrawRectangle(pen, borderRectangle);
            }
        }

        private static class NativeMethods
        {
            /// <summary>
            /// Where user32 has no MessageBeep (Mono on Linux) the box closes without the beep.
            /// </summary>
            internal static bool MessageBeep(uint type)
            {
                try
                {
                    return MessageBeepUser32(type);
                }
                catch (TypeLoadException)
                {
                    return false;
                }
            }

            [DllImport("user32.dll", CharSet = CharSet.Auto, EntryPoint = "MessageBeep")]
            private static extern bool MessageBeepUser32(uint type);
        }
    }

    /// <summary>
    /// Carries the target size and style through Timer.Tag to the static tick handler.
    /// </summary>
    class AnimateMsgBox
    {
        public Size _formSize;
        public MsgBox.AnimateStyle _style;

        public AnimateMsgBox(Size formSize, MsgBox.AnimateStyle style)
        {
            _formSize = formSize;
            _style = style;
        }
    }
}
