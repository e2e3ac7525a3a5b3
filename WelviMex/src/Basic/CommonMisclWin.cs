/*
 * Windows Forms helpers for printer-configuration files: binding a rendering-intent combo box,
 * pre-filling file dialogs, and the save, open and save-as flows. Every file dialog here goes
 * through SetFileDlgDefaults, which points it at the directory remembered under the
 * "InitialDir.PcfOpen" user setting. A successful save, or an open with a file name at hand,
 * writes that setting back. DoOpen calls IsOkToChange before it replaces the edited configuration,
 * since IsOkToChange compares PrintConfigBoxed with its backup and may save first. After a save or
 * open, UpdateBackup makes the backup match the current configuration again.
 */
using System;
using WelviMex.Common;
using System.IO;
using System.Windows.Forms;
using System.Drawing.Printing;
using WelviMex.Basic.Properties;
using System.Drawing.Imaging;
using WelviMex.ProfilerBasic;

namespace WelviMex.Basic
{
    public class CommonMethodsWin
    {
        public static void InitCoboRendIntent(ComboBox cbRendIntent)
        {
            // The array order sets the order of the four intents in the list; SelectedValue yields
            // each pair's E member and the list shows its Text.
            cbRendIntent.DataSource = new EnmTextPair[]
            {
                new EnmTextPair(PrintConfig.enmRendIntent.eINTENT_PERCEPTUAL,
                    Properties.Resources.RendIntentPercept),
                new EnmTextPair(PrintConfig.enmRendIntent.eINTENT_RELATIVE_COLORIMETRIC,
                    Properties.Resources.RendIntentRelCol),
                new EnmTextPair(PrintConfig.enmRendIntent.eINTENT_ABSOLUTE_COLORIMETRIC,
                    Properties.Resources.RendIntentAbsCol),
                new EnmTextPair(PrintConfig.enmRendIntent.eINTENT_SATURATION,
                    Properties.Resources.RendIntentSaturat),
            };
            cbRendIntent.ValueMember = "E";
            cbRendIntent.DisplayMember = "Text";

        }


        /// <summary>
        /// FileName : the file name used for save/reading the file. Can be more than a name or just an extention, etc.
        /// 
        /// </summary>
        public static void SetFileDlgNameAndDir
            (FileDialog dlg, string fileNameFullPrim, string regKeyPrim, string regKeySec, string fileNameDefault)
        {
            // usually the last one, or just more accurate one than others, is passed to the func.
            if (!String.IsNullOrEmpty(fileNameFullPrim))
            {
                // this can be full path.
                dlg.InitialDirectory = Path.GetDirectoryName(fileNameFullPrim);
                // A bare name such as "a.pcf" gives an empty InitialDirectory; once a primary name
                // is given, the settings keys and fileNameDefault are not consulted.
                dlg.FileName = Path.GetFileName(fileNameFullPrim);
                return;
            }

            string initDir = CommonMethods.UserSettingsRead(regKeyPrim, null) as string;

            // The secondary key is tried only when the primary read gave null, and a non-string
            // value also reads as null through the as cast. An empty string under the primary key
            // skips the secondary and falls through to the Personal folder.
            if ((initDir == null) && (!String.IsNullOrEmpty(regKeySec )))
            {
                initDir = CommonMethods.UserSettingsRead(regKeySec, null) as string;
            }

            if (String.IsNullOrEmpty(initDir))
            {
                initDir = HeMe.GetSpecialFolderPathShowExMB(Environment.SpecialFolder.Personal).ToString();
            }
            dlg.InitialDirectory = initDir;

            dlg.FileName = Path.GetFileNameWithoutExtension(fileNameDefault);
        }
    }
    public class CommonUI
    {
        // here 'filename' is the filename saved the last time(fullpath is not necessarily).
        public static void SetFileDlgDefaults(FileDialog dlg, string FileName)
        {
            dlg.DefaultExt = ".pcf";
            dlg.Filter = GlobalCnsts.PrinterConfigFilter;

            // FileName is both the primary path and the default name, so a non-empty value decides
            // directory and name outright. Only a null or empty one falls back to the remembered
            // directory.
            CommonMethodsWin.SetFileDlgNameAndDir(dlg, FileName, "InitialDir.PcfOpen", null, FileName);
        }

        public static bool Save(PrintConfig pc, bool askForNewName)
        {
            SaveFileDialog sd = null;
            bool ok = true;
            // The dialog runs when the configuration has no name yet or a new one is requested,
            // and suggests the current file name or else the printer name. Cancelling, or an empty
            // name, returns false without writing anything.
            if (!pc.HasName | askForNewName)
            {
                sd = new SaveFileDialog();

                string fileName = (pc.HasName ?
                    pc.FileName : pc.MyPrinterSettings.PrinterName);
                SetFileDlgDefaults(sd, fileName);

                if (sd.ShowDialog() != DialogResult.OK)
                {
                    ok = false;
                }
                else if (!String.IsNullOrEmpty(sd.FileName))
                {
                    // pc.FileName takes the chosen name before writing, so it keeps that name even
                    // if pc.Save then returns false.
                    pc.FileName = sd.FileName;
                }
                else
                {
                    ok = false;
                }
            }
            if (ok)
            {
                Boolean saved = pc.Save(pc.FileName);
                if (saved)
                {
                    // The directory, the timestamp and IsNew change only when the write succeeded;
                    // the method returns pc.Save's result.
                    CommonMethods.UserSettingsWrite("InitialDir.PcfOpen",
                        Path.GetDirectoryName(pc.FileName));
                    pc.UpdateTimestamp();
                    pc.IsNew = false;
                }
                return saved;
            }
            return false;
        }

        public static bool IsOkToChange(PrintConfigBoxed configBoxed)
        {
            // are there any changes? 
            if (configBoxed.IsBackupDifferent())
            {
                // Answering No falls through to return true without saving, and so does a
                // configuration that matches its backup.
                if (MessageBox.Show(Resources.Ask_NeedToSaveChanges,
                        Resources.Warning_SettingsChanged, MessageBoxButtons.YesNo) ==
                         System.Windows.Forms.DialogResult.Yes)
                {
                    // Saves under the current name and prompts only when the configuration has
                    // none. On success the backup is refreshed, so the configuration counts as
                    // unchanged.
                    if (CommonUI.Save(configBoxed.Pc, false))
                    {
                        configBoxed.UpdateBackup();
                        return true; // will open the new file
                    }
                    else
                    {
                        // avoid reverting when saving failed.
                        return false;
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Returns null when the loaded object is not a PrintConfig; files saved by major version
        /// below 2 show a note unless the version string is empty or malformed.
        /// </summary>
        public static PrintConfig Load(string fileName)
        {
            object recent = EdlMRUDoc.Load(fileName);
            // An object that is not a PrintConfig becomes null through the as cast and is returned
            // as null.
            PrintConfig load_result = recent as PrintConfig;

            // Version.TryParse needs at least major.minor: "1.5" gives major 1 and shows the note,
            // "2.0.1" shows none, and "1" or "abc" fail to parse and show none.
            if (load_result != null)
            {
                // An empty or malformed version string gives no note.
                if (Version.TryParse(load_result.VersionOfAppSave, out Version version1) && version1.Major < 2)
                {
                    if (load_result.VersionOfAppSave.Length > 0)
                    {
                        MessageBox.Show(
                            String.Format(Resources.Note_OldPcfVersion,
                            load_result.VersionOfAppSave), Resources.Note);
                    }
                }
            }
            return load_result;
        }

        public static bool DoOpen(PrintConfigBoxed configBoxed, string fileName)
        {
            if (IsOkToChange(configBoxed))
            {
                // With no file name the open dialog is shown; cancelling leaves fileName null, so
                // the method returns false and leaves the configuration as it is.
                if (fileName == null)
                {
                    OpenFileDialog openFileDialog = new OpenFileDialog();

                    SetFileDlgDefaults(openFileDialog, fileName);
                    if (openFileDialog.ShowDialog() == DialogResult.OK)
                    {
                        fileName = openFileDialog.FileName;
                    }
                }
                if (fileName != null)
                {
                    PrintConfig pcLoad = Load(fileName);
                    if (pcLoad != null)
                    {
                        // The loaded configuration replaces Pc only when its printer settings
                        // exist and report IsValid. A null load result or null settings leave the
                        // current one in place with no message.
                        if (pcLoad.MyPrinterSettings != null)
                        {
                            if (pcLoad.MyPrinterSettings.IsValid)
                            {
                                configBoxed.Pc = pcLoad;
                            }
                            else
                            {
                                MessageBox.Show(PrintConfig.SWarnPrinterOfPCNotFound);
                            }
                        }
                    }
                    // These steps and the true result happen whenever a file name was at hand,
                    // even when Pc was not replaced; the backup then matches whatever Pc holds.
                    configBoxed.UpdateBackup();

                    CommonMethods.UserSettingsWrite("InitialDir.PcfOpen",
                        Path.GetDirectoryName(fileName));

                    return true;
                }
            }
            return false;
        }

        public static bool DoSaveAs(PrintConfigBoxed configBoxed)
        {
            if (CommonUI.Save(configBoxed.Pc, true))
            {
                configBoxed.UpdateBackup();

                // only if success.
                CommonMethods.UserSettingsWrite("InitialDir.PcfOpen",
                    Path.GetDirectoryName(configBoxed.Pc.FileName));
                return true;
            }
            return false;
        }
    }
}
