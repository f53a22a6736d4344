/*
 * Keeps small pieces of per-user state in the application settings through the shared instance S:
 * the last file picked and whether the previous run crashed. OpenFile shows a dialog and records
 * the chosen file, while SaveCrash and ClearCrash set the flag that LastCrashed reads.
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace Sharp.Ui.Common
{
  class Helper
  {
		protected Helper() { }
		public static Helper S { get { return _singleton; } }
		
		public void SaveLastFullPath(string fullPath)
    {
      // Writes and saves only when the value differs, so picking the same file again costs no
      // settings write.
      if (Properties.Settings.Default.lastPath != fullPath)
      {
        Properties.Settings.Default.lastPath = fullPath;
        Properties.Settings.Default.Save();
      }
    }

    public string LoadLastFullPath()
    {
      return Properties.Settings.Default.lastPath;
    }

    public string OpenFile()
    {
			Microsoft.Win32.OpenFileDialog dlg = new Microsoft.Win32.OpenFileDialog();
			dlg.InitialDirectory = Properties.Settings.Default.lastPath;
			dlg.Filter = Sharp.Ui.Properties.Resources.fileExtensionFilter; // Filter files by extension

			Nullable<bool> result = dlg.ShowDialog();
			// ShowDialog returns a nullable bool, so cancelling or closing the dialog gives null
			// here and leaves the settings untouched.
			if (result == true)
			{
        SaveLastFullPath(dlg.FileName);
				return dlg.FileName;
			}
      return null;
		}

    public void SaveCrash()
    {
      Properties.Settings.Default.lastCrash = true;
      Properties.Settings.Default.Save();
    }
    public void ClearCrash()
    {
      Properties.Settings.Default.lastCrash = false;
      Properties.Settings.Default.Save();
    }
    public bool LastCrashed { get { return Properties.Settings.Default.lastCrash; } }
    
    protected static Helper _singleton = new Helper();
  }
}
