/*
 * Reads volume name, size and free space for logical drives through WMI Win32_LogicalDisk queries.
 * It also sums directory sizes on disk. Results come back as Drive values holding both byte counts
 * and whole-megabyte counts. The CheckForSpace overloads compare a requested amount against free
 * space, either from a fresh query or from a Drive already read.
 */
using System;
using System.Management;
using System.IO;

namespace Server.ME.Misc
{
	public class DiskSpace
	{
		
		/// <summary>
		/// DriveLetter must match a WMI DeviceID such as "C:", with no trailing backslash.
		/// </summary>
		public Drive GetDrive( string DriveLetter )
		{
			ManagementObject selectedDrive = new ManagementObject("Win32_LogicalDisk.DeviceID=\"" + DriveLetter + "\"");
			selectedDrive.Get();
			Drive ret = new Drive();
			ret.Letter = (String)selectedDrive["Name"];
			ret.Name = (String)selectedDrive["VolumeName"];
			ret.FreeSpaceInByte = Convert.ToInt64( selectedDrive["FreeSpace"] );
			// Integer division truncates to whole megabytes. For example, 5,000,000 bytes gives 4.
			ret.FreeSpaceInMB = ret.FreeSpaceInByte / 1048576;
			ret.SizeInByte = Convert.ToInt64( selectedDrive["Size"] );
			ret.SizeInMB = ret.SizeInByte / 1048576;
			return ret;
		}

		public Drive[] GetDrive()
		{
			String[] driveArr = System.IO.Directory.GetLogicalDrives();
			Drive[] ret = new Drive[driveArr.Length];
			int i = 0;
			foreach(String Letter in driveArr)
			{
                // Root paths such as "C:\" are three characters long, a Unix root starts with "/";
                // any other form throws and stops the whole listing.
                if (Letter.Length == 3 || Letter.StartsWith("/")) 
				{
                    // "C:\" becomes "C:", the DeviceID form the WMI path expects.
                    string DriveLetter = Letter.TrimEnd('\\');
                    ManagementObject selectedDrive = new ManagementObject("Win32_LogicalDisk.DeviceID=\"" + DriveLetter + "\"");
                    selectedDrive.Get(); 
					Drive tmp = new Drive();
					tmp.Letter = (String)selectedDrive["Name"];
                    tmp.Name = (String)selectedDrive["VolumeName"];
                    tmp.FreeSpaceInByte = Convert.ToInt64(selectedDrive["FreeSpace"]);
                    tmp.FreeSpaceInMB = tmp.FreeSpaceInByte / 1048576;
                    tmp.SizeInByte = Convert.ToInt64(selectedDrive["Size"]);
                    tmp.SizeInMB = tmp.SizeInByte / 1048576;
					ret[i] = tmp;
                }
                else throw new Exception("Failed to Retrieve Volume Information!");
				i++;
			}
			return ret;
		}

		public  bool CheckForSpace(long bytes, string DriveLetter)
		{
            ManagementObject selectedDrive = new ManagementObject("Win32_LogicalDisk.DeviceID=\"" + DriveLetter + "\"");
			selectedDrive.Get();
			bool ret = false;
			// The comparison is strict, so a request exactly equal to the free space returns
			// false.
			if( bytes < Convert.ToInt64( selectedDrive["FreeSpace"] ) )
				ret = true;
			return ret;
		}

		public bool CheckForSpace(long bytes, Drive drive)
		{
			bool ret = false;
			if( bytes < drive.FreeSpaceInByte )
				ret = true;
			return ret;
		}

		public bool CheckForSpace(float mb, string DriveLetter)
		{
            ManagementObject selectedDrive = new ManagementObject("Win32_LogicalDisk.DeviceID=\"" + DriveLetter + "\"");
			selectedDrive.Get();
			bool ret = false;
			// Free space is truncated to whole MB before the comparison. For example, 1,572,864
			// free bytes gives 1, so a request for 1.2 MB returns false.
			if( mb < ( Convert.ToInt64( selectedDrive["FreeSpace"] ) / 1048576 ) )
				ret = true;
			return ret;
		}

		public bool CheckForSpace(float mb, Drive drive)
		{
			bool ret = false;
			// FreeSpaceInMB is already truncated, so this matches the string overload for the same
			// drive state.
			if( mb < drive.FreeSpaceInMB )
				ret = true;
			return ret;
		}

		/// <summary>
		/// Recursively adds the lengths of every file below path. A missing path gives 0.
		/// </summary>
		public long getDirSize(string path)
		{
			if( !Directory.Exists( path ) )
				return 0;
			long size = 0;
			DirectoryInfo thisFolder = new DirectoryInfo(path);

			FileInfo[] fileList = thisFolder.GetFiles();
			foreach(FileInfo file in fileList) 
			{
				size += file.Length;
			}
											
			DirectoryInfo[] directoryList = thisFolder.GetDirectories();
			foreach(DirectoryInfo folder in directoryList) 
			{
				size += getDirSize( folder.FullName );
			}
			return size; 
		}
		public struct Drive
		{
			public String Letter;
			public String Name;
			public float SizeInMB;
			public long SizeInByte;
			public float FreeSpaceInMB;
			public long FreeSpaceInByte;
		}
	}
}
