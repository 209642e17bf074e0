/*
 * Sorts mails that share a received item's subject into named subfolders of a hidden folder. LogOn
 * must run first, because the other methods read the hidden folder, localization and log settings
 * it stores. FindDuplicates looks up the target folder through the hidden folder's session and
 * returns the matches. ProceedDuplicates moves each match into the duplicate or conflict
 * subfolder, and Merge backs up an existing item before overwriting it. Subfolders are made on
 * first use.
 */
using System;
using System.IO;
using Redemption;

namespace JaldaRel.Synchronization.DuplicateManagement
{
	/// <summary>
	/// Finds the duplicates of a received item and sorts them into folders under the hidden folder.
	/// </summary>
	class FTDuplicatesManager
	{
		public enum eUsrSelection { eDoByDefault }

		string _appName, _logPath;
		RDOFolder _hiddenFolder;
		bool _saveDebugInfo;
		FTLocalization _localization;

		public void LogOn(string appName, string logPath, object hiddenFolder, bool saveDebugInfo, FTLocalization localization)
		{
			_hiddenFolder = (RDOFolder)hiddenFolder;
			_appName = appName;
			_logPath = logPath;
			_saveDebugInfo = saveDebugInfo;
			_localization = localization;
			Log("LogOn", null);
		}

		public short FindDuplicates(RDOMail receivedItem, out Array aFoundRDOItems, string folderID, string storeID, eUsrSelection selection, string sIdentificator)
		{
			Log("FindDuplicates", sIdentificator);
			// Matches by subject alone, so the received item counts itself when it sits in that
			// folder: Main's three Lunch mails give 3.
			aFoundRDOItems = _hiddenFolder.Session.GetFolderFromID(folderID, storeID).Items.FindAll(item => item.Subject == receivedItem.Subject).ToArray();
			return (short)aFoundRDOItems.Length;
		}

		// An item with the received item's body is a duplicate issue, one with another body a conflict.
		public short ProceedDuplicates(RDOMail receivedItem, object[] aItemsOnPC, eUsrSelection selection, string sIdentificator)
		{
			Log("ProceedDuplicates", sIdentificator);
			foreach (RDOMail item in aItemsOnPC)
				item.Move(Folder(item.Body == receivedItem.Body ? _localization.DuplicateIssuesName : _localization.ConflictsFolderName));
			return (short)aItemsOnPC.Length;
		}

		public short Merge(RDOMail receivedItem, RDOMail existingItem, string sIdentificator)
		{
			Log("Merge", sIdentificator);
			existingItem.CopyTo(Folder(_localization.BackupFolderName));
			existingItem.Subject = receivedItem.Subject;
			existingItem.Body = receivedItem.Body;
			existingItem.Save();
			return 0;
		}

		RDOFolder Folder(string name)
		{
			return _hiddenFolder.Folders.Item(name) ?? _hiddenFolder.Folders.Add(name);
		}

		void Log(string action, string sIdentificator)
		{
			if (_saveDebugInfo)
				File.AppendAllText(_logPath, (_appName + " " + action + " " + sIdentificator).Trim() + Environment.NewLine);
		}
	}
}
