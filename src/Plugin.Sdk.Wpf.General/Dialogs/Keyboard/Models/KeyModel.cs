/*
 * Data shapes for the on-screen keyboard: each key has a normal value and an optional shifted
 * value, and a layout groups keys into four bindable rows.
 */
using System.Collections.ObjectModel;

namespace Plugin.Sdk.Wpf.Dialogs.Keyboard.Models
{
    public class KeyModel
    {
        public string KeyValue { get; set; }
        /// <summary>
        /// When non-null, this value is emitted instead of KeyValue while Shift is on.
        /// </summary>
        public string SecondKeyValue { get; set; }
    }

    public class LanguageLayoutModel
    {
        public ObservableCollection<KeyModel> FirstRowKeys { get; set; }

        public ObservableCollection<KeyModel> SecondRowKeys { get; set; }

        public ObservableCollection<KeyModel> ThirdRowKeys { get; set; }

        public ObservableCollection<KeyModel> NumberRowKeys { get; set; }
    }
}
