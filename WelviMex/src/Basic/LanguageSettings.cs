/*
 * Maps the user's stored choices of interface language and manual language to a CultureInfo and to
 * the path of a manual archive. Both settings are stored as integers through CommonMethods under
 * keys from GlobalCnsts. A missing stored value reads as 0, which means automatic or default.
 * SetUILanguageOfCurrentApp applies the interface choice to the calling thread.
 */
using System.Globalization;
using System.IO;
using System.Windows.Forms;
using WelviMex.Common;

namespace WelviMex.Basic
{
	public partial class LanguageSettings
	{
		public enum LanguageUI
		{
			eAuto=0,
			edeDE=1,
			efrFR=2,
			eenUS=3,
		}
		public enum LanguageManual
		{
			eDefault=0,
			eDE=1,
			eFR=2,
			eEN=3,
		}
		public static CultureInfo CultureInfoFromLangSetting( LanguageUI langSett)
		{
			switch (langSett)
			{
				// Sharing the eAuto branch means an integer outside the enum falls back to the
				// installed UI culture.
				default:
				case LanguageUI.eAuto:
					return CultureInfo.InstalledUICulture;
				case LanguageUI.edeDE:
					return new CultureInfo("de-DE");
				case LanguageUI.efrFR:
					return new CultureInfo("fr-FR");
				case LanguageUI.eenUS:
					return new CultureInfo("en-US");
			}
		}
		public static LanguageUI  UserSettLangUI
		{
			// "as int?" yields null when nothing is stored or the value is not an int, so ?? 0
			// turns that into eAuto.
			get { return (LanguageUI)(CommonMethods.UserSettingsRead(GlobalCnsts.languageSettingKey, null) as int? ?? 0); }
			set { CommonMethods.UserSettingsWrite(GlobalCnsts.languageSettingKey, (int)value); }
		}

		public static LanguageManual  UserSettLangManual
		{
			get { return (LanguageManual)(CommonMethods.UserSettingsRead(GlobalCnsts.languageManualKey, null) as int? ?? 0); }
			set { CommonMethods.UserSettingsWrite(GlobalCnsts.languageManualKey, (int)value); }
		}

		public static string GetManualFilePath(string sDocFilePath, LanguageManual manual)
		{
			string sManualXPSFilePath = null;
			switch (manual)
			{
				// The default manual is the German archive.
				case LanguageManual.eDefault:
					sManualXPSFilePath = Path.Combine(sDocFilePath, "manual_DE.zip");
					break;
				case LanguageManual.eDE:
					sManualXPSFilePath = Path.Combine(sDocFilePath, "manual_DE.zip");
					break;
				case LanguageManual.eFR:
					sManualXPSFilePath = Path.Combine(sDocFilePath, "manual_FR.zip");
					break;
				case LanguageManual.eEN:
					sManualXPSFilePath = Path.Combine(sDocFilePath, "manual_EN.zip");
					break;
			}
			// This is null for a value outside the enum.
			return sManualXPSFilePath;
		}

		public static string GetManualFilePath(string sDocFilePath)
		{
			return GetManualFilePath(sDocFilePath, UserSettLangManual);
		}
		public static void SetUILanguageOfCurrentApp()
		{
			CultureInfo cul = LanguageSettings.CultureInfoFromLangSetting(LanguageSettings.UserSettLangUI);
			// Only the current thread changes; other threads keep their UI culture.
			System.Threading.Thread.CurrentThread.CurrentUICulture = cul;
		}
	}
}
