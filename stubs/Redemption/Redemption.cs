// Stand-in for Redemption over an Outlook store (neither is on these machines): folders and mails in memory.
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace Redemption
{
	public class RDOSession
	{
		internal readonly List<RDOFolder> _folders = new List<RDOFolder>();

		/// <summary>
		/// Finds a folder without any logon, unlike Redemption, whose session must be logged on
		/// before folders can be opened.
		/// </summary>
		public RDOFolder GetFolderFromID(string entryIDFolder, string entryIDStore)
		{
			RDOFolder folder = _folders.Find(f => f.EntryID == entryIDFolder && f.StoreID == entryIDStore);
			if (folder == null)
				throw new COMException();
			return folder;
		}
	}

	public class RDOFolder
	{
		public readonly RDOSession Session;
		public readonly string Name, StoreID, EntryID = Guid.NewGuid().ToString();
		public readonly List<RDOMail> Items = new List<RDOMail>();
		public readonly RDOFolders Folders;

		public RDOFolder(RDOSession session, string storeID, string name)
		{
			Session = session;
			StoreID = storeID;
			Name = name;
			Folders = new RDOFolders { _parent = this };
			session._folders.Add(this);
		}
	}

	public class RDOFolders : List<RDOFolder>
	{
		internal RDOFolder _parent;

		public RDOFolder Item(string name) { return Find(f => f.Name == name); }

		public RDOFolder Add(string name)
		{
			var folder = new RDOFolder(_parent.Session, _parent.StoreID, name);
			Add(folder);
			return folder;
		}
	}

	public class RDOMail
	{
		public string Subject, Body;
		public RDOFolder Parent;

		public void Save()
		{
			if (!Parent.Items.Contains(this))
				Parent.Items.Add(this);
		}

		public void CopyTo(RDOFolder folder) { new RDOMail { Subject = Subject, Body = Body, Parent = folder }.Save(); }

		public void Move(RDOFolder folder)
		{
			Parent.Items.Remove(this);
			Parent = folder;
			Save();
		}
	}
}
