/*
 * Runs the exports end to end over the store from MakeStore. One test sorts the Lunch mails,
 * merges into the Report and checks the log lines. The other checks that failures return -100 and
 * that no log is written when the flag is false.
 */
using System.Diagnostics;
using System.IO;
using Redemption;
using Xunit;
using static example.Program;

public class ExportsTests
{
	[Fact]
	public void JobsSortDuplicatesAndMerge()
	{
		string log = Path.GetTempFileName();
		RDOFolder hidden = MakeStore(out RDOFolder inbox);
		RDOMail received = inbox.Items[0], same = inbox.Items[1], other = inbox.Items[2], report = inbox.Items[3];
		Call("Logon", "app", log, hidden, true, "B", "C", "D");
		var args = new object[] { received, null, inbox.EntryID, inbox.StoreID, "1" };
		Assert.Equal((short)3, Call("FindDuplicates", args));
		Assert.Equal((short)3, Call("ProceedDuplicates", received, args[1], "2"));
		// Both "At noon" mails, received included, land in the duplicates folder named by the last
		// Logon argument, and "At one" goes to conflicts.
		Assert.Equal(new[] { received, same }, hidden.Folders.Item("D").Items);
		Assert.Equal(new[] { other }, hidden.Folders.Item("C").Items);
		Assert.Equal((short)0, Call("Merge", received, report, "3"));
		Assert.Equal("Attached", hidden.Folders.Item("B").Items[0].Body);
		Assert.Equal("Lunch At noon", report.Subject + " " + report.Body);
		Assert.Equal(new[] { "app LogOn", "app FindDuplicates 1", "app ProceedDuplicates 2", "app Merge 3" }, File.ReadAllLines(log));
	}

	[Fact]
	public void FailuresReturnMinus100()
	{
		string log = Path.GetTempFileName();
		File.Delete(log);
		RDOFolder hidden = MakeStore(out RDOFolder inbox);
		Call("Logon", "app", log, hidden, false, "B", "C", "D");
		int listeners = Trace.Listeners.Count;
		Call("Logon", "app", log, hidden, false, "B", "C", "D");
		Assert.Equal(listeners, Trace.Listeners.Count);
		Assert.Equal((short)-100, Call("Merge", inbox.Items[0], "not a mail", "1"));
		var args = new object[] { inbox.Items[0], new object[0], "unknown", inbox.StoreID, "2" };
		Assert.Equal((short)-100, Call("FindDuplicates", args));
		// A failed FindDuplicates still sets its out slot, here to null.
		Assert.Null(args[1]);
		Assert.False(File.Exists(log));
	}
}
