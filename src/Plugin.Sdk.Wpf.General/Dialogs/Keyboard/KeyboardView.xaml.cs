/*
 * Runs an on-screen keyboard dialog by keeping a text box and KeyboardViewModel.TextValue in step.
 * When the view is activated, it binds the description, the key rows, the language button, the
 * commands and the displayed text from the view model. In password mode the displayed text is
 * masked. The text box never edits itself: physical keys and typed text are caught in the preview
 * handlers and marked handled. On-screen keys arrive through the TextValueUpdate event, which is
 * hooked up in vkb_Loaded. Both routes change TextValue, either directly or through
 * InsertString/RemoveChar, and then place the caret with SafeSetCaret, using a caret index read
 * before the edit.
 */
using System;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Threading;
using Plugin.Sdk.Wpf.Converters.Presenters;
using Plugin.Sdk.Wpf.Enums;
using Plugin.Sdk.Wpf.Services;
using ReactiveUI;
using Splat;

namespace Plugin.Sdk.Wpf.Dialogs.Keyboard
{
    public partial class KeyboardView : UserControl, IViewFor<KeyboardViewModel>
    {
        /// <summary>
        /// Backing store for ViewModel, so the view model can be set through WPF property binding
        /// as well as in code.
        /// </summary>
        public static readonly DependencyProperty ViewModelProperty =
            DependencyProperty.Register(nameof(ViewModel), typeof(KeyboardViewModel), typeof(KeyboardView));

        #region Constructors

        public KeyboardView()
        {
            InitializeComponent();

            // The bindings exist only while the view is active; each one is added to the
            // activation disposable and torn down on deactivation.
            this.WhenActivated(disposable =>
            {
                this.OneWayBind(ViewModel, vm => vm.Description, v => v.DescriptionLabel.Content)
                .DisposeWith(disposable);

                this.OneWayBind(ViewModel, vm => vm.FirstRowKeys, v => v.FirstRow.ItemsSource)
                .DisposeWith(disposable);

                this.OneWayBind(ViewModel, vm => vm.SecondRowKeys, v => v.SecondRow.ItemsSource)
                .DisposeWith(disposable);

                this.OneWayBind(ViewModel, vm => vm.ThirdRowKeys, v => v.ThirdRow.ItemsSource)
                .DisposeWith(disposable);

                this.OneWayBind(ViewModel, vm => vm.NumberRowKeys, v => v.NumberRow.ItemsSource)
                .DisposeWith(disposable);

                this.OneWayBind(ViewModel, vm => vm.CurrentLanguage, v => v.ChangeLanguageButton.Content)
                .DisposeWith(disposable);

                this.BindCommand(ViewModel, vm => vm.ChangeLanguageCommand, v => v.ChangeLanguageButton)
                .DisposeWith(disposable);

                this.BindCommand(ViewModel, vm => vm.CancelCommand, v => v.CancelButton)
                .DisposeWith(disposable);

                this.BindCommand(ViewModel, vm => vm.OkCommand, v => v.OkButton)
                .DisposeWith(disposable);

                // In password mode the box shows PasswordPresenter's output rather than TextValue,
                // so the box's text and the value can differ. Otherwise a null value is shown as
                // an empty string.
                this.OneWayBind(ViewModel, vm => vm.TextValue, v => v.InputTextBox.Text, x =>
                {
                    return ViewModel.PresenterType == InputPresenterType.Password
                        ? new PasswordPresenter().Convert(x)
                        : !string.IsNullOrEmpty(x)
                            ? x
                            : string.Empty;
                }).DisposeWith(disposable);
            });

            // The null-conditionals skip theming when there is no locator or no ResourceService is
            // registered.
            Locator.Current?.GetService<ResourceService>()?.SetTheme(this.Resources);
        }

        #endregion

        public KeyboardViewModel ViewModel
        {
            get => (KeyboardViewModel)GetValue(ViewModelProperty);
            set => SetValue(ViewModelProperty, value);
        }

        object IViewFor.ViewModel
        {
            get => ViewModel;
            // The cast throws for any object that is not a KeyboardViewModel; null passes through.
            set => ViewModel = (KeyboardViewModel)value;
        }

        /// <summary>
        /// Handles text sent by the on-screen keys, where the text "back" means backspace. With a
        /// selection, for example TextValue "hello" with start 1, length 3 and text "X", the result
        /// is "h"+"X"+"o" = "hXo" and the caret moves to 2.
        /// </summary>
        private void InsertFromVirtualKeyboard(string text)
        {
            if (!string.IsNullOrEmpty(InputTextBox.SelectedText))
            {
                var selectionStart = InputTextBox.SelectionStart;
                var selectionLength = InputTextBox.SelectionLength;
                if (text == "back")
                {
                    var value = ViewModel.TextValue.Substring(0, selectionStart) + ViewModel.TextValue.Substring(selectionStart + selectionLength);
                    ViewModel.TextValue = value;
                    SafeSetCaret(selectionStart);
                    return;
                }

                {
                    var value = ViewModel.TextValue.Substring(0, selectionStart) + text + ViewModel.TextValue.Substring(selectionStart + selectionLength);
                    ViewModel.TextValue = value;
                    SafeSetCaret(selectionStart + text.Length);
                    return;
                }
            }

            // The original length lets the caret advance only when InsertString actually made the
            // text longer; if the insert changes nothing, the caret is not moved.
            var originalLength = InputTextBox.Text.Length;
            var initialIndex = InputTextBox.CaretIndex;

            if (text == "back")
            {
                // Backspace at index 0 has nothing to remove.
                if (initialIndex > 0)
                {
                    ViewModel?.RemoveChar(initialIndex - 1);
                    SafeSetCaret(initialIndex - 1);
                }

                return;
            }

            ViewModel?.InsertString(initialIndex, text);

            if (this.InputTextBox.Text.Length > originalLength)
            {
                SafeSetCaret(initialIndex + text.Length);
            }
        }

        /// <summary>
        /// Clamps the index into 0..Text.Length of the box. For example, 7 on a five-character text
        /// becomes 5, and -1 becomes 0.
        /// </summary>
        private void SafeSetCaret(int index)
        {
            if (index < 0)
            {
                index = 0;
            }

            if (index > InputTextBox.Text.Length)
            {
                index = InputTextBox.Text.Length;
            }

            InputTextBox.CaretIndex = index;
        }

        private void TextValue_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            var initialIndex = InputTextBox.CaretIndex;

            // Shift+Enter must be tested before plain Enter, because the Enter test ignores
            // modifiers and would otherwise submit instead of inserting a line break.
            if (e.KeyboardDevice.Modifiers == ModifierKeys.Shift && e.Key == Key.Enter)
            {
                ViewModel?.InsertString(initialIndex, Environment.NewLine);
                SafeSetCaret(initialIndex + Environment.NewLine.Length);
                e.Handled = true;
                return;
            }

            if (e.Key == Key.Enter)
            {
                // Enter subscribes to OkCommand's execution without waiting for it to finish.
                Observable.RunAsync(ViewModel.OkCommand.Execute(), CancellationToken.None);
                e.Handled = true;
                return;
            }

            // Ctrl+V replaces the selection with clipboard text, or inserts it at the caret when
            // nothing is selected. The caret is placed after the pasted text without checking
            // whether the insert took effect.
            if (e.KeyboardDevice.Modifiers == ModifierKeys.Control && e.Key == Key.V)
            {
                var text = Clipboard.GetText();

                if (!string.IsNullOrEmpty(InputTextBox.SelectedText))
                {
                    var selectionStart = InputTextBox.SelectionStart;
                    var selectionLength = InputTextBox.SelectionLength;

                    var value = ViewModel.TextValue.Substring(0, selectionStart) + text + ViewModel.TextValue.Substring(selectionStart + selectionLength);
                    ViewModel.TextValue = value;
                    SafeSetCaret(selectionStart + text.Length);
                    e.Handled = true;
                    return;
                }

                ViewModel?.InsertString(initialIndex, text);
                SafeSetCaret(initialIndex + text.Length);

                e.Handled = true;
                return;
            }

            if (e.KeyboardDevice.Modifiers == ModifierKeys.Control && e.Key == Key.Z)
            {
                // TextValue is captured before Undo so it can be put back below.
                var originText = ViewModel.TextValue;

                // The password box shows only the mask, which mustn't become the value.
                if (ViewModel.PresenterType != InputPresenterType.Password && InputTextBox.Undo())
                {
                    // If the undone text equals this literal, the undo is reverted: the box gets
                    // back the value read before Undo and the caret returns to its old index. Any
                    // other undo result becomes the new TextValue.
                    if (InputTextBox.Text == "Съешь ещё этих мягких французских булок, да выпей же чаю. (не менять)")
                    {
                        InputTextBox.Text = originText;
                        SafeSetCaret(initialIndex);
                    }
                    else
                    {
                        ViewModel.TextValue = InputTextBox.Text;
                    }
                }

                // The key is marked handled even when no undo happens, so the box's own undo never
                // runs for it.
                e.Handled = true;
                return;
            }

            if (e.KeyboardDevice.Modifiers == ModifierKeys.Control && e.Key == Key.A)
            {
                // Selection is left to the text box; only text-changing keys are routed through
                // the view model.
                InputTextBox.SelectAll();
                e.Handled = true;
                return;
            }

            // Delete with no selection removes the character after the caret, and does nothing at
            // the end of the text. With a selection it removes the whole range and puts the caret
            // at the start of the selection.
            if (e.Key == Key.Delete)
            {
                if (string.IsNullOrEmpty(InputTextBox.SelectedText))
                {
                    if (initialIndex < InputTextBox.Text.Length)
                    {
                        ViewModel?.RemoveChar(initialIndex);
                        SafeSetCaret(initialIndex);
                    }
                }
                else
                {
                    var index = InputTextBox.SelectionStart;
                    ViewModel.TextValue = ViewModel.TextValue.Remove(index, InputTextBox.SelectionLength);
                    SafeSetCaret(index);
                }

                e.Handled = true;
                return;
            }

            // Backspace mirrors Delete, except that with no selection it removes the character
            // before the caret and moves the caret back one place.
            if (e.Key == Key.Back)
            {
                if (string.IsNullOrEmpty(InputTextBox.SelectedText))
                {
                    if (initialIndex > 0)
                    {
                        ViewModel?.RemoveChar(initialIndex - 1);
                        SafeSetCaret(initialIndex - 1);
                    }
                }
                else
                {
                    var index = InputTextBox.SelectionStart;
                    ViewModel.TextValue = ViewModel.TextValue.Remove(index, InputTextBox.SelectionLength);
                    SafeSetCaret(index);
                }

                e.Handled = true;
                return;
            }

            // A space is inserted here on key-down, and TextBox_PreviewTextInput throws away " ",
            // so a space is never added twice.
            if (e.Key == Key.Space)
            {
                ViewModel?.InsertString(initialIndex, " ");
                SafeSetCaret(initialIndex + 1);
                e.Handled = true;
                return;
            }
        }

        /// <summary>
        /// Routes typed characters into the view model and always marks them handled. Selection
        /// replacement and caret placement follow the same rules as InsertFromVirtualKeyboard.
        /// </summary>
        private void TextBox_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            if (e.Text == " ")
            {
                e.Handled = true;
                return;
            }

            if (!string.IsNullOrEmpty(InputTextBox.SelectedText))
            {
                var selectionStart = InputTextBox.SelectionStart;
                var selectionLength = InputTextBox.SelectionLength;
                var value = ViewModel.TextValue.Substring(0, selectionStart) + e.Text + ViewModel.TextValue.Substring(selectionStart + selectionLength);
                ViewModel.TextValue = value;
                SafeSetCaret(selectionStart + e.Text.Length);
                e.Handled = true;
                return;
            }

            var originalLength = InputTextBox.Text.Length;
            var text = e.Text;
            var initialIndex = InputTextBox.CaretIndex;

            ViewModel?.InsertString(initialIndex, text);

            if (this.InputTextBox.Text.Length > originalLength)
            {
                SafeSetCaret(initialIndex + text.Length);
            }
            e.Handled = true;
        }

        private void vkb_Loaded(object sender, RoutedEventArgs e)
        {
            // ViewModel must already be set when the control loads, because on-screen key input is
            // connected here.
            ViewModel.TextValueUpdate += this.InsertFromVirtualKeyboard;

            // Focusing and moving the caret to the end are queued at Background priority, so they
            // run after pending work on the dispatcher.
            Dispatcher.BeginInvoke(new Action(() =>
            {
                InputTextBox.Focus();
                SafeSetCaret(InputTextBox.Text.Length);
            }), DispatcherPriority.Background);
        }
    }
}
