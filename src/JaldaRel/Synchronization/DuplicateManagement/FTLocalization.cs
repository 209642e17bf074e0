namespace JaldaRel.Synchronization.DuplicateManagement
{
	/// <summary>
	/// The caller's localized names of the folders that the manager keeps under the hidden folder.
	/// </summary>
	class FTLocalization
	{
		public string ConflictsFolderName { get; set; }
		public string BackupFolderName { get; set; }
		public string DuplicateIssuesName { get; set; }
	}
}
