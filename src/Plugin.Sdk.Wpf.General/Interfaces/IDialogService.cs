/*
 * Declares the dialogs a plugin can open: navigating a screen or router to a view model, modal and
 * non-modal display of routable view models, numeric and text input, notifications, yes/no
 * questions, diagnostics and wait dialogs. The overloads differ by whether they also take an
 * AppRouterOptions value, a ProcessAttachingType with a Windows Forms Screen, or both.
 */
using Autofac;
using Plugin.Sdk.Wpf.Enums;
using Plugin.Sdk.Wpf.Models;
using ReactiveUI;
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using TerminalMonitoring.Sdk.Models;

namespace Plugin.Sdk.Wpf.Interfaces;

/// <summary>
/// Opens the SDK's screens and dialogs, each in a window of its own.
/// </summary>
public interface IDialogService
{
    /// <summary>
    /// NamedParameter values are Autofac's way of supplying constructor arguments by parameter
    /// name; both Navigate overloads return a T.
    /// </summary>
    T Navigate<T>(IScreen screen, params NamedParameter[] parameters) where T : IRoutableViewModel;

    T Navigate<T>(RoutingState router, params NamedParameter[] parameters) where T : IRoutableViewModel;

    /// <summary>
    /// The ShowDialog overloads return nothing, while the matching Show overloads return a T.
    /// </summary>
    void ShowDialog<T>(params NamedParameter[] parameters) where T : IRoutableViewModel;

    void ShowDialog<T>(AppRouterOptions options, params NamedParameter[] parameters) where T : IRoutableViewModel;

    /// <summary>
    /// Screen here is System.Windows.Forms.Screen, brought in by the using directives.
    /// </summary>
    void ShowDialog<T>(ProcessAttachingType attachingType, Screen screen, params NamedParameter[] parameters) where T : IRoutableViewModel;

    void ShowDialog<T>(ProcessAttachingType attachingType, Screen screen, AppRouterOptions options, params NamedParameter[] parameters) where T : IRoutableViewModel;

    T Show<T>(params NamedParameter[] parameters) where T : IRoutableViewModel;

    T Show<T>(AppRouterOptions options, params NamedParameter[] parameters) where T : IRoutableViewModel;

    T Show<T>(ProcessAttachingType attachingType, Screen screen, params NamedParameter[] parameters) where T : IRoutableViewModel;

    T Show<T>(ProcessAttachingType attachingType, Screen screen, AppRouterOptions options, params NamedParameter[] parameters) where T : IRoutableViewModel;

    /// <summary>
    /// With its defaults, maxLength is int.MaxValue and presenterType is None, so a caller that
    /// passes neither sets no length limit or input format; the sample plugin checks the returned
    /// string with string.IsNullOrEmpty before using it.
    /// </summary>
    string ShowNumpad(string description = "Введите цифры", string initString = null, int maxLength = int.MaxValue, InputPresenterType presenterType = InputPresenterType.None, string specSymLeft = null, string specSymRight = null);

    string ShowKeyboard(string description = "Введите текст", string initString = null, int maxLength = int.MaxValue, InputPresenterType presenterType = InputPresenterType.None);

    void ShowNotification(string title, string description, string continueButtonText);

    /// <summary>
    /// The button labels default to English text, while the input descriptions above default to
    /// Russian prompts.
    /// </summary>
    bool ShowYesNo(string title, string description, string yesButtonText = "Yes", string noButtonText = "No");

    /// <summary>
    /// The diagnostic items are passed as a Func rather than as a list, so the implementation
    /// decides when to produce them.
    /// </summary>
    void ShowDiagnostics(string title, string description, string continueButtonText, Func<IEnumerable<DiagnosticItem>> diagnosticAction);

    void ShowWait(string title, string description, string cancelButtonText, Func<bool> isComplete, Action onCancel, Action onComplete);
}
