/*
 * Declares a method-only marker attribute carrying an export name and calling convention; the
 * one-argument constructor defaults the convention to StdCall.
 */
using System;
using System.Runtime.InteropServices;

namespace RGiesecke.DllExport
{
	/// <summary>
	/// Marks a method of a .Net dll for export.
	/// </summary>
	[AttributeUsage(AttributeTargets.Method, AllowMultiple = false)]
	class DllExportAttribute : Attribute
	{
		/// <summary>
		/// Leaves ExportName null and CallingConvention at its enum default, so both properties
		/// must be set by name.
		/// </summary>
		public DllExportAttribute() { }
		public DllExportAttribute(string exportName) : this(exportName, CallingConvention.StdCall) { }
		public DllExportAttribute(string exportName, CallingConvention callingConvention)
		{
			this.ExportName = exportName;
			this.CallingConvention = callingConvention;
		}

		public CallingConvention CallingConvention { get; set; }
		public string ExportName { get; set; }
	}
}
