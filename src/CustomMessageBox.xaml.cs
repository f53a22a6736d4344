/*
 * Provides a themed modal dialog used in place of MessageBox, with a caption, message text, an
 * optional icon, and OK, Cancel, Yes and No buttons shown according to a MessageBoxButton value.
 * It can be built from plain strings or from a DialogViewModel, which may also supply an object or
 * item array to render as a form and a maximum for a progress bar. With a view model, the dialog
 * follows its Text, CurrentProgress and Result changes and writes the chosen result back. Each
 * button ends in the Result setter, which records the choice and closes the window; Show runs the
 * dialog modally, so callers can read Result right after it returns.
 */
using MaterialDesignThemes.Wpf;
using Sharp.Infra.Common;
using Sharp.Infra.View;
using Sharp.Infra.ViewModelHelpers;
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;

namespace Sharp.Ui
{
    static class Util
    {
        /// <summary>
        /// In WPF button content an underscore marks the access key, so prefixing one lets Alt plus
        /// the first letter click the button: "Sim" becomes "_Sim" for Alt+S. Text that already
        /// holds an underscore, such as "Can_cel", is returned unchanged. A null input throws when
        /// Contains is called.
        /// </summary>
        internal static string TryAddKeyboardAccellerator(this string input)
        {
            if (input.Contains("_"))
            {
                return input;
            }

            return "_" + input;
        }
    }

    /// <summary>
    /// Interaction logic for CustomMessageBox.xaml
    /// </summary>
    partial class CustomMessageBox
    {

        /// <summary>
        /// Created only when the view model asks for progress and null otherwise, which the
        /// progress handler checks before touching it.
        /// </summary>
        protected ProgressBar _progressBar;

        internal string Caption { get { return textBlock_title.Text; } set { textBlock_title.Text = value; } }
        internal string Message { get { return TextBlock_Message.Text; } set { TextBlock_Message.Text = value; } }
        internal ItemUiEdit[] Form { get => null; set => AutoForm.LoadControls(stkPanel, value); }
        internal void LoadForm(Object objToEdit)
        {
            // The builder is given the panel and fills it; the builder instance itself is not
            // kept.
            new EditorBuilder(objToEdit, stkPanel);
        }

        internal string OkButtonText
        {
            get { return Button_OK.Content as string; }
            // The stored content carries the access-key prefix, so after setting "Ok" this getter
            // returns "_Ok".
            set { Button_OK.Content = value.TryAddKeyboardAccellerator(); }
        }

        internal string CancelButtonText
        {
            get { return Button_Cancel.Content as string; }
            set { Button_Cancel.Content = value.TryAddKeyboardAccellerator(); }
        }

        internal string YesButtonText
        {
            get { return Button_Yes.Content as string; }
            set { Button_Yes.Content = value.TryAddKeyboardAccellerator(); }
        }

        internal string NoButtonText
        {
            get { return Button_No.Content as string; }
            set { Button_No.Content = value.TryAddKeyboardAccellerator(); }
        }

        private MessageBoxResult _result;

        private DialogViewModel _msg;

        /// <summary>
        /// The button handlers and view-model Result changes all close the dialog through this
        /// setter. If the window closes without the setter running, the value stays at its default,
        /// MessageBoxResult.None.
        /// </summary>
        public MessageBoxResult Result
        {
            get { return _result; }
            set
            {
                _result = value;
                if (_msg != null)
                {
                    // Unsubscribing before the write-back keeps any Result change notification
                    // from the view model from re-entering here and closing the window a second
                    // time.
                    _msg.PropertyChanged -= Msg_PropertyChanged;
                    _msg.Result = _result;
                }
                Close();
            }
        }

        /// <summary>
        /// Runs last in every constructor, so these Portuguese labels replace whatever text the
        /// buttons had before.
        /// </summary>
        void InitializeButtonsText()
        {
            OkButtonText = "Ok";
            CancelButtonText = "Cancelar";
            YesButtonText = "Sim";
            NoButtonText = "Não";
        }

        internal CustomMessageBox(DialogViewModel msg)
        {
            InitializeComponent();
            _msg = msg;
            Message = msg.Text;
            Caption = msg.Title;
            Image_MessageBox.Visibility = Visibility.Hidden;

            // An ItemUiEdit array is laid out by AutoForm, and any other object goes to
            // EditorBuilder. Both fill stkPanel, above the progress bar that may be added next.
            if(_msg.ObjectToEdit != null)
            {
                if(_msg.ObjectToEdit is ItemUiEdit[])
                    Form = _msg.ObjectToEdit as ItemUiEdit[];
                else
                    LoadForm(_msg.ObjectToEdit);
            }

            // A progress bar is added only when MaxProgress is positive. With zero or less, no bar
            // exists and CurrentProgress updates are ignored.
            if (_msg.MaxProgress > 0)
            {
                // Minimum stays at 0, so with MaxProgress 10 a CurrentProgress of 5 fills half the
                // bar.
                _progressBar = new ProgressBar { Maximum = _msg.MaxProgress };
                stkPanel.Children.Add(_progressBar);
            }
            
            DisplayButtons(msg.ResultOptions);
            // DisplayImage always makes the icon visible, so a view-model dialog shows an icon
            // even for MessageBoxImage.None, which maps to the Information icon.
            DisplayImage(msg.Type);
            InitializeButtonsText();
            // The handler is attached last, so no update can arrive before the controls are
            // filled, and detached when the window closes, whichever way it is closed.
            msg.PropertyChanged += Msg_PropertyChanged;
            Closed += (s, e) => msg.PropertyChanged -= Msg_PropertyChanged;
            
        }

        /// <summary>
        /// The string-based constructors have no view model, so Result lives only in this window.
        /// They keep the icon hidden unless a MessageBoxImage is passed, and show OK alone unless
        /// buttons are passed.
        /// </summary>
        internal CustomMessageBox(string message)
        {
            InitializeComponent();
            Message = message;
            Image_MessageBox.Visibility = Visibility.Hidden;
            DisplayButtons(MessageBoxButton.OK);
            InitializeButtonsText();
        }

        internal CustomMessageBox(string message, string caption)
        {
            InitializeComponent();
            Message = message;
            Caption = caption;
            Image_MessageBox.Visibility = Visibility.Hidden;
            DisplayButtons(MessageBoxButton.OK);
            InitializeButtonsText();
        }

        internal CustomMessageBox(string message, string caption, MessageBoxButton button)
        {
            InitializeComponent();
            Message = message;
            Caption = caption;
            Image_MessageBox.Visibility = Visibility.Hidden;
            DisplayButtons(button);
            InitializeButtonsText();
        }

        internal CustomMessageBox(string message, string caption, MessageBoxImage image)
        {
            InitializeComponent();
            Message = message;
            Caption = caption;
            DisplayImage(image);
            DisplayButtons(MessageBoxButton.OK);
            InitializeButtonsText();
        }

        internal CustomMessageBox(string message, string caption, MessageBoxButton button, MessageBoxImage image)
        {
            InitializeComponent();
            Message = message;
            Caption = caption;
            Image_MessageBox.Visibility = Visibility.Hidden;
            DisplayButtons(button);
            DisplayImage(image);
            InitializeButtonsText();
        }

        private void Msg_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // The view model may raise changes off the UI thread. BeginInvoke queues each update
            // on the dialog's dispatcher and reads the value only when it runs, so a burst of Text
            // changes ends showing the latest text.
            if (e.PropertyName == "Text")
                this.Dispatcher.BeginInvoke(new Action(() => { Message = _msg.Text; }));
            // A Result set from outside closes the dialog through the setter, which then writes
            // the same value back to the view model.
            if (e.PropertyName == "Result")
                this.Dispatcher.BeginInvoke(new Action(() => { Result = _msg.Result; }));
            if (e.PropertyName == "CurrentProgress" && _progressBar != null)
                this.Dispatcher.BeginInvoke(new Action(() => { _progressBar.Value = _msg.CurrentProgress; }));
        }

        private void DisplayButtons(MessageBoxButton button)
        {
            // Keyboard focus starts on OK for OKCancel and the default case, and on Yes for YesNo
            // and YesNoCancel. The default case covers OK and any other value, and shows OK alone.
            switch (button)
            {
                case MessageBoxButton.OKCancel:
                    Button_OK.Visibility = Visibility.Visible;
                    Button_OK.Focus();
                    Button_Cancel.Visibility = Visibility.Visible;
                    Button_Yes.Visibility = Visibility.Collapsed;
                    Button_No.Visibility = Visibility.Collapsed;
                    break;
                case MessageBoxButton.YesNo:
                    Button_Yes.Visibility = Visibility.Visible;
                    Button_Yes.Focus();
                    Button_No.Visibility = Visibility.Visible;
                    Button_OK.Visibility = Visibility.Collapsed;
                    Button_Cancel.Visibility = Visibility.Collapsed;
                    break;
                case MessageBoxButton.YesNoCancel:
                    Button_Yes.Visibility = Visibility.Visible;
                    Button_Yes.Focus();
                    Button_No.Visibility = Visibility.Visible;
                    Button_Cancel.Visibility = Visibility.Visible;
                    Button_OK.Visibility = Visibility.Collapsed;
                    break;
                default:
                    Button_OK.Visibility = Visibility.Visible;
                    Button_OK.Focus();
                    Button_Yes.Visibility = Visibility.Collapsed;
                    Button_No.Visibility = Visibility.Collapsed;
                    Button_Cancel.Visibility = Visibility.Collapsed;
                    break;
            }
        }

        private void DisplayImage(MessageBoxImage image)
        {
            PackIconKind kind;
            // MessageBoxImage aliases share values: Warning equals Exclamation, Error and Stop
            // equal Hand, and Information equals Asterisk. None and any other value get the
            // Information icon, and the icon is made visible in every case.
            switch (image)
            {
                case MessageBoxImage.Exclamation: kind = PackIconKind.Alert; break;
                case MessageBoxImage.Hand: kind = PackIconKind.Cancel; break;
                case MessageBoxImage.Asterisk: kind = PackIconKind.Information; break;
                case MessageBoxImage.Question: kind = PackIconKind.QuestionMarkCircle; break;
                default: kind = PackIconKind.Information; break;
            }
            Image_MessageBox.Kind = kind;
            Image_MessageBox.Visibility = Visibility.Visible;
        }

        private void Button_OK_Click(object sender, RoutedEventArgs e)
        {
            Result = MessageBoxResult.OK;
        }

        private void Button_Cancel_Click(object sender, RoutedEventArgs e)
        {
            Result = MessageBoxResult.Cancel;
        }

        private void Button_Yes_Click(object sender, RoutedEventArgs e)
        {
            Result = MessageBoxResult.Yes;
        }

        private void Button_No_Click(object sender, RoutedEventArgs e)
        {
            Result = MessageBoxResult.No;
        }

        /// <summary>
        /// This hides Window.Show rather than overriding it, so the modal behavior applies only
        /// through a CustomMessageBox-typed reference. Through a Window reference, the base
        /// non-modal Show runs instead.
        /// </summary>
        new public void Show()
        {
            ShowDialog();
        }

        private void Button_Maximize_Click(object sender, RoutedEventArgs e)
        {
            this.WindowState = System.Windows.WindowState.Maximized;
        }
    }
}
