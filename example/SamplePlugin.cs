/*
 * Shows a PIN numpad limited to SampleConstants.PinLength digits, asks for confirmation only when
 * a PIN came back, then shows whether the PIN was kept; everything runs inside the constructor,
 * which BaseEntryPoint calls through new().
 */
using Autofac;
using Plugin.Sdk.Interfaces;
using Plugin.Sdk.Wpf;
using Plugin.Sdk.Wpf.Enums;
using Plugin.Sdk.Wpf.Interfaces;

namespace Plugin.Sdk.Example
{
    /// <summary>
    /// Asks for a PIN, confirms it and tells the result.
    /// </summary>
    public class SamplePlugin : IFrontPlugin
    {
        public SamplePlugin()
        {
            var dialogService = PluginContext.Container.Resolve<IDialogService>();

            var pin = dialogService.ShowNumpad("Введите PIN", maxLength: SampleConstants.PinLength, presenterType: InputPresenterType.PinCode);
            // A null or empty PIN skips the yes/no dialog and counts as not confirmed.
            var confirmed = !string.IsNullOrEmpty(pin)
                && dialogService.ShowYesNo("PIN", $"Сохранить PIN из {pin.Length} цифр?", "Да", "Нет");

            dialogService.ShowNotification("PIN", confirmed ? "PIN сохранён" : "PIN не сохранён", "Продолжить");
        }

        public void Dispose()
        {
        }
    }
}
