/*
 * Exposes four entry points to unmanaged callers that each forward to one shared
 * FTDuplicatesManager while holding a lock on that instance, so concurrent calls run one at a
 * time. Each writes a trace line, catches any exception, logs it and returns -100. Logon returns 0
 * on success, and the others pass the manager's result straight through. The static constructor
 * attaches a file trace listener before the first export runs.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Runtime.InteropServices;
using JaldaRel.Synchronization.DuplicateManagement;
using RGiesecke.DllExport;
using Redemption;

namespace unmanaged4dups
{
	static class UnmanagedExports
	{
		/// <summary>
		/// Single manager instance shared by all exports, which also serves as the lock object.
		/// </summary>
		static FTDuplicatesManager _manager = new FTDuplicatesManager();

		static UnmanagedExports()
		{
			// Flushes after every write so each log entry reaches the file without an explicit
			// Flush call.
			Trace.AutoFlush = true;
			// The log file sits in a fixed subfolder of the roaming application-data folder.
			Trace.Listeners.Add(new TextWriterTraceListener(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), @"bravebex\sync2\unmanaged4dups.log")));
		}

		[DllExport("Logon")]
		static short Logon([MarshalAs(UnmanagedType.BStr)] string appName, [MarshalAs(UnmanagedType.BStr)] string logPath,
			[MarshalAs(UnmanagedType.IUnknown)] object hiddenFolder, bool saveDebugInfo, [MarshalAs(UnmanagedType.BStr)] string backupFolder,
			[MarshalAs(UnmanagedType.BStr)] string conflictsFolder, [MarshalAs(UnmanagedType.BStr)] string duplicatesFolder)
		{
			Trace.WriteLine("Logon called by " + appName);
			try
			{
				lock (_manager)
				{
					// The three folder names are packed by name into FTLocalization, so their
					// order differs from the parameter order.
					_manager.LogOn(appName, logPath, hiddenFolder, saveDebugInfo, new FTLocalization { ConflictsFolderName = conflictsFolder, BackupFolderName =  backupFolder, DuplicateIssuesName =  duplicatesFolder});
					return 0;
				}
			}
			catch (Exception e)
			{
				Trace.WriteLine("Error while logging on " + e.ToString());
				// Any exception, from the manager or elsewhere, becomes the same -100 code.
				return -100;
			}
		}

		[DllExport("Merge")]
		static short Merge([MarshalAs(UnmanagedType.IUnknown)] object receivedItem, [MarshalAs(UnmanagedType.IUnknown)] object existingItem, [MarshalAs(UnmanagedType.BStr)] string sIdentificator)
		{
			Trace.WriteLine("Merging items");
			try
			{
				lock (_manager)
				{
					// The "as" casts yield null instead of throwing when an object is not an
					// RDOMail, so the manager receives null.
					return _manager.Merge(receivedItem as RDOMail, existingItem as RDOMail, sIdentificator);
				}
			}
			catch (Exception e)
			{
				Trace.WriteLine("Error while merging " + e.ToString());
				return -100;
			}
		}

		[DllExport("FindDuplicates")]
		static short FindDuplicates([MarshalAs(UnmanagedType.IUnknown)] object receivedItem, out Array aFoundRDOItems, [MarshalAs(UnmanagedType.BStr)] string folderID,
			[MarshalAs(UnmanagedType.BStr)] string storeID, [MarshalAs(UnmanagedType.BStr)] string sIdentificator)
		{
			Trace.WriteLine("Searching for duplicates");
			try
			{
				lock (_manager)
				{
					// The selection mode is fixed to eDoByDefault, so unmanaged callers cannot
					// choose it.
					return _manager.FindDuplicates(receivedItem as RDOMail, out aFoundRDOItems, folderID, storeID, FTDuplicatesManager.eUsrSelection.eDoByDefault, sIdentificator);
				}
			}
			catch (Exception e)
			{
				Trace.WriteLine("Error while searching for duplicates" + e.ToString());
				// An out parameter must be assigned on every return path, so the failure path sets
				// it to null.
				aFoundRDOItems = null;
				return -100;
			}
		}

		[DllExport("ProceedDuplicates")]
		static short ProceedDuplicates([MarshalAs(UnmanagedType.IUnknown)] object receivedItem, object[] aItemsOnPC,
			[MarshalAs(UnmanagedType.BStr)] string sIdentificator)
		{
			Trace.WriteLine("Resolving duplicates");
			try
			{
				lock (_manager)
				{
					return _manager.ProceedDuplicates(receivedItem as RDOMail, aItemsOnPC, FTDuplicatesManager.eUsrSelection.eDoByDefault, sIdentificator);
				}

			}
			catch (Exception e)
			{
				Trace.WriteLine("Error in ProceedDuplicates " + e.ToString());
				return -100;
			}
		}
	}
}
