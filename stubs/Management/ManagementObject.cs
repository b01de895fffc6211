// Replacement for WMI (System.Management), which Mono does not have: only what ME/Misc/DiskSpace.cs
// uses, the class Win32_LogicalDisk read from this machine's drives (System.IO.DriveInfo).
using System;
using System.Collections;
using System.IO;

namespace System.Management
{
	/// <summary>
	/// One WMI object named by its path, e.g. Win32_LogicalDisk.DeviceID="C:"; Get() reads its
	/// properties: Name, VolumeName, FreeSpace and Size (bytes, as UInt64).
	/// </summary>
	public class ManagementObject
	{
		private string m_Path;
		private Hashtable m_Properties = new Hashtable();

		public ManagementObject( string path )
		{
			m_Path = path;
		}

		public object this[string propertyName]
		{
			get { return m_Properties[propertyName]; }
		}

		/// <summary>
		/// The drive of the DeviceID: "C:" is the root "C:\", a Unix root such as "/" is itself.
		/// </summary>
		public void Get()
		{
			const string prefix = "Win32_LogicalDisk.DeviceID=";

			if ( !m_Path.StartsWith( prefix ) )
				throw new ManagementException( "Not found: " + m_Path );

			string id = m_Path.Substring( prefix.Length ).Trim( '"' );
			DriveInfo drive = new DriveInfo( id.EndsWith( ":" ) ? id + "\\" : id );

			if ( !drive.IsReady )
				throw new ManagementException( "Not found: " + m_Path );

			m_Properties["Name"] = id;
			m_Properties["VolumeName"] = drive.VolumeLabel;
			m_Properties["FreeSpace"] = (ulong)drive.AvailableFreeSpace;
			m_Properties["Size"] = (ulong)drive.TotalSize;
		}
	}

	public class ManagementException : Exception
	{
		public ManagementException( string message ) : base( message )
		{
		}
	}
}
