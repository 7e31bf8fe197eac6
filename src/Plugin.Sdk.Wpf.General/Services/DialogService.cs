/*
 * Opens routable view models, either inside an existing router or in a new AppRouter window,
 * resolving them from an Autofac container with named parameters. Navigate adds the screen or
 * router to the parameters, resolves T and executes the router's Navigate command. The Show and
 * ShowDialog overloads fill in default attaching type, primary screen and options, then on the WPF
 * dispatcher build the window with CreateAndNavigate, navigate it to T and show it without or with
 * blocking. The numpad, keyboard, yes/no, notification, diagnostics and wait helpers call
 * ShowDialog with ModalDialogOptions and pass callbacks by parameter name. Because the dispatcher
 * call waits and the window is modal, values set by those callbacks can be read once ShowDialog
 * returns.
 */
using Autofac;
using Plugin.Sdk.Wpf.Dialogs.Diagnostics;
using Plugin.Sdk.Wpf.Dialogs.Keyboard;
using Plugin.Sdk.Wpf.Dialogs.Notification;
using Plugin.Sdk.Wpf.Dialogs.Numpad;
using Plugin.Sdk.Wpf.Dialogs.Wait;
using Plugin.Sdk.Wpf.Dialogs.YesNo;
using Plugin.Sdk.Wpf.Enums;
using Plugin.Sdk.Wpf.Extensions;
using Plugin.Sdk.Wpf.Helpers;
using Plugin.Sdk.Wpf.Interfaces;
using Plugin.Sdk.Wpf.Models;
using Plugin.Sdk.Wpf.Views;
using ReactiveUI;
using Serilog;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Forms;
using TerminalMonitoring.Sdk.Models;

namespace Plugin.Sdk.Wpf.Services;

internal class DialogService : IDialogService
{
    private readonly ILogger _logger;

    public DialogService(ILogger logger)
    {
        _logger = logger;
        // The container is read once from the static PluginContext when the service is built; a
        // later change to PluginContext.Container does not reach this instance.
        Container = PluginContext.Container;
    }

    public IContainer Container { get; private set; }

    public T Navigate<T>(IScreen screen, params NamedParameter[] parameters) where T : IRoutableViewModel
    {
        // The screen is added after the caller's parameters, and the router overload then adds the
        // router, so T can take both by name.
        parameters = parameters.Append(new NamedParameter("screen", screen)).ToArray();

        return Navigate<T>(screen.Router, parameters);
    }

    public T Navigate<T>(RoutingState router, params NamedParameter[] parameters) where T : IRoutableViewModel
    {
        parameters = parameters.Append(new NamedParameter("router", router)).ToArray();

        // Autofac matches each NamedParameter to a constructor parameter of T with the same name.
        var result = Container.Resolve<T>(parameters);

        router.Navigate.Execute(result);

        // The runtime type name is logged, which can be more specific than T.
        _logger.Information("Navigate to {RoutableViewModel}", result.GetType().Name);

        return result;
    }

    public void ShowDialog<T>(params NamedParameter[] parameters) where T : IRoutableViewModel
    {
        // The defaults are no attaching, the primary screen, and options whose KeyDownEvent is the
        // enum's default value.
        ShowDialog<T>(ProcessAttachingType.None, ScreenHelper.GetPrimaryScreen(), new AppRouterOptions(), parameters);
    }

    public void ShowDialog<T>(AppRouterOptions options, params NamedParameter[] parameters) where T : IRoutableViewModel
    {
        ShowDialog<T>(ProcessAttachingType.None, ScreenHelper.GetPrimaryScreen(), options, parameters);
    }

    public void ShowDialog<T>(ProcessAttachingType attachingType, Screen screen, params NamedParameter[] parameters) where T : IRoutableViewModel
    {
        ShowDialog<T>(attachingType, screen, new AppRouterOptions(), parameters);
    }

    public void ShowDialog<T>(ProcessAttachingType attachingType, Screen screen, AppRouterOptions options, params NamedParameter[] parameters) where T : IRoutableViewModel
    {
        System.Windows.Application.Current.Initialize();

        // Dispatcher.Invoke runs the delegate on the UI thread and waits for it, so this can be
        // called from any thread, and the caller is blocked until the modal window closes.
        System.Windows.Application.Current.Dispatcher.Invoke(() =>
        {
            // Options is appended so that both the AppRouter window and T can receive it by name.
            parameters = parameters.Append(new NamedParameter("options", options)).ToArray();

            var routerView = CreateAndNavigate<T>(attachingType, screen, parameters);

            routerView.ShowDialog();
        });
    }

    public T Show<T>(params NamedParameter[] parameters) where T : IRoutableViewModel
    {
        return Show<T>(ProcessAttachingType.None, ScreenHelper.GetPrimaryScreen(), new AppRouterOptions(), parameters);
    }

    public T Show<T>(AppRouterOptions options, params NamedParameter[] parameters) where T : IRoutableViewModel
    {
        return Show<T>(ProcessAttachingType.None, ScreenHelper.GetPrimaryScreen(), options, parameters);
    }

    public T Show<T>(ProcessAttachingType attachingType, Screen screen, params NamedParameter[] parameters) where T : IRoutableViewModel
    {
        return Show<T>(attachingType, screen, new AppRouterOptions(), parameters);
    }

    public T Show<T>(ProcessAttachingType attachingType, Screen screen, AppRouterOptions options, params NamedParameter[] parameters) where T : IRoutableViewModel
    {
        // The view model is assigned through the out argument inside the delegate; Invoke waits
        // for the delegate, so it is set before the method returns.
        T result = default;

        System.Windows.Application.Current.Initialize();

        System.Windows.Application.Current.Dispatcher.Invoke(() =>
        {
            parameters = parameters.Append(new NamedParameter("options", options)).ToArray();

            var routerView = CreateAndNavigate<T>(attachingType, screen, out result, parameters);

            // Show does not block, so the view model is returned while its window is still open.
            routerView.Show();
        });

        return result;
    }

    public string ShowNumpad(string description = "Введите цифры", string initString = null, int maxLength = int.MaxValue, InputPresenterType presenterType = InputPresenterType.None, string specSymLeft = null, string specSymRight = null)
    {
        // The text starts as initString, so initString is returned if the dialog closes without
        // calling textValue.
        var text = initString;

        // The callback writes the captured local. This works only because ShowDialog blocks until
        // the dialog closes, so the value is in place before the return.
        Action<string> textValue = x =>
        {
            text = x;
        };

        // Each name here must match a constructor parameter of NumpadViewModel or AppRouter, or
        // Autofac will not supply it.
        ShowDialog<NumpadViewModel>(
            options: AppRouterOptions.ModalDialogOptions,
            parameters: new NamedParameter[]
            {
                new NamedParameter("description", description),
                new NamedParameter("initString", initString),
                new NamedParameter("maxLength", maxLength),
                new NamedParameter("presenterType", presenterType),
                new NamedParameter("textValue", textValue),
                new NamedParameter("specSymLeft", specSymLeft),
                new NamedParameter("specSymRight", specSymRight)
            });

        return text;
    }

    public string ShowKeyboard(string description = "Введите текст", string initString = null, int maxLength = int.MaxValue, InputPresenterType presenterType = InputPresenterType.None)
    {
        var text = initString;

        Action<string> textValue = x =>
        {
            text = x;
        };

        ShowDialog<KeyboardViewModel>(
            options: AppRouterOptions.ModalDialogOptions,
            parameters: new NamedParameter[]
            {
                new NamedParameter("description", description),
                new NamedParameter("initString", initString),
                new NamedParameter("maxLength", maxLength),
                new NamedParameter("presenterType", presenterType),
                new NamedParameter("textValue", textValue),
            });

        return text;
    }

    public void ShowNotification(string title, string description, string continueButtonText)
    {
        ShowDialog<NotificationViewModel>(
            options: AppRouterOptions.ModalDialogOptions,
            parameters: new NamedParameter[]
            {
                new NamedParameter("title", title),
                new NamedParameter("description", description),
                new NamedParameter("continueButtonText", continueButtonText),
            });
    }

    public bool ShowYesNo(string title, string description, string yesButtonText = "Yes", string noButtonText = "No")
    {
        // This stays false, and ShowYesNo returns false, unless the dialog calls pressAction with
        // true.
        var isYes = false;

        Action<bool> pressAction = x =>
        {
            isYes = x;
        };

        ShowDialog<YesNoViewModel>(
            options: AppRouterOptions.ModalDialogOptions,
            parameters: new NamedParameter[]
            {
                new NamedParameter("title", title),
                new NamedParameter("description", description),
                new NamedParameter("yesButtonText", yesButtonText),
                new NamedParameter("noButtonText", noButtonText),
                new NamedParameter("pressAction", pressAction),
            });

        return isYes;
    }

    public void ShowDiagnostics(string title, string description, string continueButtonText, Func<IEnumerable<DiagnosticItem>> diagnosticAction)
    {
        ShowDialog<DiagnosticsViewModel>(
            options: AppRouterOptions.ModalDialogOptions,
            parameters: new NamedParameter[]
            {
                new NamedParameter("title", title),
                new NamedParameter("description", description),
                new NamedParameter("continueButtonText", continueButtonText),
                new NamedParameter("diagnosticAction", diagnosticAction),
            });
    }

    public void ShowWait(string title, string description, string cancelButtonText, Func<bool> isComplete, Action onCancel, Action onComplete)
    {
        // The isComplete, onCancel and onComplete delegates are only passed on to the view model;
        // this method itself just blocks until the window closes.
        ShowDialog<WaitViewModel>(
            options: AppRouterOptions.ModalDialogOptions,
            parameters: new NamedParameter[]
            {
                new NamedParameter("title", title),
                new NamedParameter("description", description),
                new NamedParameter("cancelButtonText", cancelButtonText),
                new NamedParameter("isComplete", isComplete),
                new NamedParameter("onCancel", onCancel),
                new NamedParameter("onComplete", onComplete),
            });
    }

    private AppRouter CreateAndNavigate<T>(ProcessAttachingType attachingType, Screen screen, out T routableViewModel, params NamedParameter[] parameters) where T : IRoutableViewModel
    {
        // When the array is empty, null is passed instead. On the Show and ShowDialog paths the
        // array always holds at least the options entry.
        var routerView = Container.Resolve<AppRouter>(parameters?.Any() == true ? parameters : null);

        if (screen != null)
        {
            // The move to the chosen screen waits until the window has loaded, and a null screen
            // leaves its position alone.
            routerView.Loaded += (sender, e) =>
            {
                sender.MoveToScreen(screen);
            };
        }

        // Only this attaching type triggers the attach step; ProcessAttachingType.None skips it.
        if (attachingType == ProcessAttachingType.ToIikoFront)
        {
            routerView.AttachingToIikoWindowProcess();
        }

        // The same parameters that built the window go to T as well, plus the window view model's
        // router or screen entry, and navigation happens before the window is shown.
        routableViewModel = Navigate<T>(routerView.ViewModel, parameters);

        return routerView;
    }

    /// <summary>
    /// Used by ShowDialog, which does not need the view model, so the out value is discarded.
    /// </summary>
    private AppRouter CreateAndNavigate<T>(ProcessAttachingType attachingType, Screen screen, params NamedParameter[] parameters) where T : IRoutableViewModel
    {
        return CreateAndNavigate<T>(attachingType, screen, out _, parameters);
    }
}
