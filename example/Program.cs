/*
 * Plays the caller against the in-memory store. MakeStore fills an inbox with three Lunch mails
 * and a Report. Main runs the exports through Call in order, then prints each folder made under
 * the hidden one.
 */
using System;
using System.Linq;
using System.Reflection;
using Redemption;
using RGiesecke.DllExport;

namespace example
{
	/// <summary>
	/// Does the native host's part: makes a store in the Redemption stand-in and calls the exports by name.
	/// </summary>
	public static class Program
	{
		public static object Call(string exportName, params object[] args)
		{
			// Single throws unless exactly one non-public static method in the attribute's
			// assembly has this ExportName. Invoke writes out parameters back into args.
			return typeof(DllExportAttribute).Assembly.GetTypes().SelectMany(t => t.GetMethods(BindingFlags.NonPublic | BindingFlags.Static))
				.Single(m => m.GetCustomAttribute<DllExportAttribute>()?.ExportName == exportName).Invoke(null, args);
		}

		public static RDOFolder MakeStore(out RDOFolder inbox)
		{
			var session = new RDOSession();
			inbox = new RDOFolder(session, "store", "Inbox");
			foreach (var body in new[] { "At noon", "At noon", "At one" })
				new RDOMail { Parent = inbox, Subject = "Lunch", Body = body }.Save();
			new RDOMail { Parent = inbox, Subject = "Report", Body = "Attached" }.Save();
			return new RDOFolder(session, "store", "Hidden");
		}

		static void Main()
		{
			RDOFolder hidden = MakeStore(out RDOFolder inbox);
			RDOMail received = inbox.Items[0];
			Console.WriteLine("Logon: " + Call("Logon", "example", "example.log", hidden, true, "Backup", "Conflicts", "Duplicates"));
			// Slot 1 is filled by FindDuplicates and then passed on to ProceedDuplicates.
			var args = new object[] { received, null, inbox.EntryID, inbox.StoreID, "1" };
			Console.WriteLine("FindDuplicates: " + Call("FindDuplicates", args));
			Console.WriteLine("ProceedDuplicates: " + Call("ProceedDuplicates", received, args[1], "2"));
			// All three Lunch mails have left the inbox by now, received included, so Items[0] is
			// the Report.
			Console.WriteLine("Merge: " + Call("Merge", received, inbox.Items[0], "3"));
			foreach (RDOFolder folder in hidden.Folders)
				Console.WriteLine(folder.Name + ": " + string.Join(", ", folder.Items.Select(m => m.Subject + "/" + m.Body)));
		}
	}
}
