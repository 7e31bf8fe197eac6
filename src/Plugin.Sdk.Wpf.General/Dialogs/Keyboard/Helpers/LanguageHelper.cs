/*
 * Builds on-screen keyboard layouts for English, Russian and Polish as LanguageLayoutModel objects
 * made of four ObservableCollection rows of KeyModel entries. Each method constructs a new model
 * on every call, so a caller may add, remove or edit keys in its copy without changing what later
 * calls return. Each key carries its main character in KeyValue and, on some keys, an alternate
 * character in SecondKeyValue; keys that set no SecondKeyValue keep whatever default KeyModel
 * gives it. The three methods share no state and can be called in any order.
 */
using System.Collections.ObjectModel;
using Plugin.Sdk.Wpf.Dialogs.Keyboard.Models;

namespace Plugin.Sdk.Wpf.Dialogs.Keyboard.Helpers
{
	/// <summary>
	/// Helper class representing the methods for returning the language layout.
	/// </summary>
	public static class LanguageHelper
	{
		/// <summary>
		/// Returns the English keyboard layout.
		/// </summary>
		/// <returns>
		/// 'LanguageLayoutModel'
		/// </returns>
		public static LanguageLayoutModel GetEnglishLayout()
		{
			// The English layout follows the US key arrangement: 12 keys in the first row, 11 in
			// the second, 10 in the third and 13 in the number row. Letters are lowercase and
			// carry no alternate value, so this data holds no uppercase letters. Punctuation and
			// digits carry their shifted symbol as SecondKeyValue; for example "1" pairs with "!"
			// and "[" with "{". The leading "~" is the only number-row key here with no alternate.
			return new LanguageLayoutModel
			{
				FirstRowKeys = new ObservableCollection<KeyModel>
				{
					new KeyModel { KeyValue = "q" },
					new KeyModel { KeyValue = "w" },
					new KeyModel { KeyValue = "e" },
					new KeyModel { KeyValue = "r" },
					new KeyModel { KeyValue = "t" },
					new KeyModel { KeyValue = "y" },
					new KeyModel { KeyValue = "u" },
					new KeyModel { KeyValue = "i" },
					new KeyModel { KeyValue = "o" },
					new KeyModel { KeyValue = "p" },
					new KeyModel { KeyValue = "[", SecondKeyValue = "{" },
					new KeyModel { KeyValue = "]", SecondKeyValue = "}" },
				},
				SecondRowKeys = new ObservableCollection<KeyModel>
				{
					new KeyModel { KeyValue = "a" },
					new KeyModel { KeyValue = "s" },
					new KeyModel { KeyValue = "d" },
					new KeyModel { KeyValue = "f" },
					new KeyModel { KeyValue = "g" },
					new KeyModel { KeyValue = "h" },
					new KeyModel { KeyValue = "j" },
					new KeyModel { KeyValue = "k" },
					new KeyModel { KeyValue = "l" },
					new KeyModel { KeyValue = ";", SecondKeyValue = ":" },
					new KeyModel { KeyValue = "'", SecondKeyValue = "\"" },
				},
				ThirdRowKeys = new ObservableCollection<KeyModel>
				{
					new KeyModel { KeyValue = "z" },
					new KeyModel { KeyValue = "x" },
					new KeyModel { KeyValue = "c" },
					new KeyModel { KeyValue = "v" },
					new KeyModel { KeyValue = "b" },
					new KeyModel { KeyValue = "n" },
					new KeyModel { KeyValue = "m" },
					new KeyModel { KeyValue = ",", SecondKeyValue = "<" },
					new KeyModel { KeyValue = ".", SecondKeyValue = ">" },
					new KeyModel { KeyValue = "/", SecondKeyValue = "?" },
				},
				NumberRowKeys = new ObservableCollection<KeyModel>
				{
					new KeyModel { KeyValue = "~" },
					new KeyModel { KeyValue = "1", SecondKeyValue = "!" },
					new KeyModel { KeyValue = "2", SecondKeyValue = "@" },
					new KeyModel { KeyValue = "3", SecondKeyValue = "#" },
					new KeyModel { KeyValue = "4", SecondKeyValue = "$" },
					new KeyModel { KeyValue = "5", SecondKeyValue = "%" },
					new KeyModel { KeyValue = "6", SecondKeyValue = "^" },
					new KeyModel { KeyValue = "7", SecondKeyValue = "&" },
					new KeyModel { KeyValue = "8", SecondKeyValue = "*" },
					new KeyModel { KeyValue = "9", SecondKeyValue = "(" },
					new KeyModel { KeyValue = "0", SecondKeyValue = ")" },
					new KeyModel { KeyValue = "-", SecondKeyValue = "_" },
					new KeyModel { KeyValue = "=", SecondKeyValue = "+" },
				}
			};
		}

		/// <summary>
		/// Returns the Russian keyboard layout.
		/// </summary>
		/// <returns>
		/// 'LanguageLayoutModel'
		/// </returns>
		public static LanguageLayoutModel GetRussianLayout()
		{
			// The Russian layout keeps the same row sizes as the English one (12, 11, 10 and 13).
			// Cyrillic letters have no alternate value; only the last third-row key ("." with ",")
			// and the number-row keys carry one. The number row's shifted symbols differ from the
			// English ones: "2" gives a double quote, "3" gives "№", "4" gives ";", "6" gives ":"
			// and "7" gives "?", while "ё" takes the leading position with "~" as its alternate.
			return new LanguageLayoutModel
			{
				FirstRowKeys = new ObservableCollection<KeyModel>
				{
					new KeyModel { KeyValue = "й" },
					new KeyModel { KeyValue = "ц" },
					new KeyModel { KeyValue = "у" },
					new KeyModel { KeyValue = "к" },
					new KeyModel { KeyValue = "е" },
					new KeyModel { KeyValue = "н" },
					new KeyModel { KeyValue = "г" },
					new KeyModel { KeyValue = "ш" },
					new KeyModel { KeyValue = "щ" },
					new KeyModel { KeyValue = "з" },
					new KeyModel { KeyValue = "х" },
					new KeyModel { KeyValue = "ъ" }
				},
				SecondRowKeys = new ObservableCollection<KeyModel>
				{
					new KeyModel { KeyValue = "ф" },
					new KeyModel { KeyValue = "ы" },
					new KeyModel { KeyValue = "в" },
					new KeyModel { KeyValue = "а" },
					new KeyModel { KeyValue = "п" },
					new KeyModel { KeyValue = "р" },
					new KeyModel { KeyValue = "о" },
					new KeyModel { KeyValue = "л" },
					new KeyModel { KeyValue = "д" },
					new KeyModel { KeyValue = "ж" },
					new KeyModel { KeyValue = "э" }
				},
				ThirdRowKeys = new ObservableCollection<KeyModel>
				{
					new KeyModel { KeyValue = "я" },
					new KeyModel { KeyValue = "ч" },
					new KeyModel { KeyValue = "с" },
					new KeyModel { KeyValue = "м" },
					new KeyModel { KeyValue = "и" },
					new KeyModel { KeyValue = "т" },
					new KeyModel { KeyValue = "ь" },
					new KeyModel { KeyValue = "б" },
					new KeyModel { KeyValue = "ю" },
					new KeyModel { KeyValue = ".", SecondKeyValue = "," },
				},
				NumberRowKeys = new ObservableCollection<KeyModel>
				{
					new KeyModel { KeyValue = "ё", SecondKeyValue = "~" },
					new KeyModel { KeyValue = "1", SecondKeyValue = "!" },
					new KeyModel { KeyValue = "2", SecondKeyValue = "\"" },
					new KeyModel { KeyValue = "3", SecondKeyValue = "№" },
					new KeyModel { KeyValue = "4", SecondKeyValue = ";" },
					new KeyModel { KeyValue = "5", SecondKeyValue = "%" },
					new KeyModel { KeyValue = "6", SecondKeyValue = ":" },
					new KeyModel { KeyValue = "7", SecondKeyValue = "?" },
					new KeyModel { KeyValue = "8", SecondKeyValue = "*" },
					new KeyModel { KeyValue = "9", SecondKeyValue = "(" },
					new KeyModel { KeyValue = "0", SecondKeyValue = ")" },
					new KeyModel { KeyValue = "-", SecondKeyValue = "_" },
					new KeyModel { KeyValue = "=", SecondKeyValue = "+" },
				}
			};
		}

		/// <summary>
		/// Returns the Polish keyboard layout.
		/// </summary>
		/// <returns>
		/// 'LanguageLayoutModel'
		/// </returns>
		public static LanguageLayoutModel GetPolishLayout()
		{
			// The Polish layout starts from the Latin letters of the English layout and adds
			// Polish diacritics in two ways: as SecondKeyValue on a key ("e" with "ę", "o" with
			// "ó", "l" with "ł", "ź" with "ż"), and as standalone keys in the places the English
			// layout uses for brackets and punctuation, such as "ą" and "ś" ending the first row,
			// "ń" ending the second and "ą", "ć", "ź" ending the third. Row sizes again match the
			// other layouts (12, 11, 10 and 13). The number row uses the same shifted symbols as
			// English, with "`" and "~" as the leading key.
			return new LanguageLayoutModel
			{
				FirstRowKeys = new ObservableCollection<KeyModel>
				{
					new KeyModel { KeyValue = "q" },
					new KeyModel { KeyValue = "w" },
					new KeyModel { KeyValue = "e", SecondKeyValue = "ę" },
					new KeyModel { KeyValue = "r" },
					new KeyModel { KeyValue = "t" },
					new KeyModel { KeyValue = "y" },
					new KeyModel { KeyValue = "u" },
					new KeyModel { KeyValue = "i" },
					new KeyModel { KeyValue = "o", SecondKeyValue = "ó" },
					new KeyModel { KeyValue = "p" },
					new KeyModel { KeyValue = "ą" },
					new KeyModel { KeyValue = "ś" },
				},
				SecondRowKeys = new ObservableCollection<KeyModel>
				{
					new KeyModel { KeyValue = "a" },
					new KeyModel { KeyValue = "s" },
					new KeyModel { KeyValue = "d" },
					new KeyModel { KeyValue = "f" },
					new KeyModel { KeyValue = "g" },
					new KeyModel { KeyValue = "h" },
					new KeyModel { KeyValue = "j" },
					new KeyModel { KeyValue = "k" },
					new KeyModel { KeyValue = "l", SecondKeyValue = "ł" },
					new KeyModel { KeyValue = "ź", SecondKeyValue = "ż" },
					new KeyModel { KeyValue = "ń" },
				},
				ThirdRowKeys = new ObservableCollection<KeyModel>
				{
					new KeyModel { KeyValue = "z" },
					new KeyModel { KeyValue = "x" },
					new KeyModel { KeyValue = "c" },
					new KeyModel { KeyValue = "v" },
					new KeyModel { KeyValue = "b" },
					new KeyModel { KeyValue = "n" },
					new KeyModel { KeyValue = "m" },
					new KeyModel { KeyValue = "ą" },
					new KeyModel { KeyValue = "ć" },
					new KeyModel { KeyValue = "ź" },
				},
				NumberRowKeys = new ObservableCollection<KeyModel>
				{
					new KeyModel { KeyValue = "`", SecondKeyValue = "~" },
					new KeyModel { KeyValue = "1", SecondKeyValue = "!" },
					new KeyModel { KeyValue = "2", SecondKeyValue = "@" },
					new KeyModel { KeyValue = "3", SecondKeyValue = "#" },
					new KeyModel { KeyValue = "4", SecondKeyValue = "$" },
					new KeyModel { KeyValue = "5", SecondKeyValue = "%" },
					new KeyModel { KeyValue = "6", SecondKeyValue = "^" },
					new KeyModel { KeyValue = "7", SecondKeyValue = "&" },
					new KeyModel { KeyValue = "8", SecondKeyValue = "*" },
					new KeyModel { KeyValue = "9", SecondKeyValue = "(" },
					new KeyModel { KeyValue = "0", SecondKeyValue = ")" },
					new KeyModel { KeyValue = "-", SecondKeyValue = "_" },
					new KeyModel { KeyValue = "=", SecondKeyValue = "+" },
				}
			};
		}
	}
}
