using System;
using System.Runtime.InteropServices;

namespace LORVITRA.IO.Compression.Zip
{
	/// <summary>
	///		Class containg zip file structs
	/// </summary>
	/// <remarks>
	///		The first byte included in the struct is the most significant byte in
	///		the on-disk form - meaning that to read the uint32 signature correctly,
	///		read the bytes in little endian order.
	/// </remarks>
	public sealed class ZipStructs
	{
		/// <summary>
		/// This class only holds the nested structs, so no instance of it can be created.
		/// </summary>
		private ZipStructs()
		{
		}

		/// <summary>
		///		Struct mapping to the local file header on disk
		/// </summary>
		[StructLayout(LayoutKind.Sequential, Pack = 1)]
		public struct LocalFileHeader
		{
			/// <summary>
			///		The length of a <see cref="LocalFileHeader"/>
			/// </summary>
			public const int Size = 30;

			/// <summary>
			///		Signature of the record; should be 0x504B0x030
			/// </summary>
			public UInt32			Signature;
			/// <summary>
			///		The version number needed to extract the contained file - format is %d.%d
			/// </summary>
			public UInt16			VersionNeeded;
			/// <summary>
			///		Various bit flags describing aspects about the record structure
			/// </summary>
			public UInt16			BitFlag;
			/// <summary>
			///		The compression method used - see Winzip doc for details
			/// </summary>
			public UInt16			CompressionMethod;
			/// <summary>
			///		The last modified time (msdos time)
			/// </summary>
			public UInt16			LastModFileTime;
			/// <summary>
			///		The last modified time (msdos date)
			/// </summary>
			public UInt16			LastModFileDate;
			/// <summary>
			///		The crc32 checksum of the compressed file contents
			/// </summary>
			public UInt32			CRC32;
			/// <summary>
			///		The compressed file size in bytes
			/// </summary>
			public UInt32			CompressedSize;
			/// <summary>
			///		The uncompressed file size in bytes
			/// </summary>
			public UInt32			UncompressedSize;
			/// <summary>
			///		The length (in bytes) of the file name that appears after the record
			/// </summary>
			public UInt16			NameLength;
			/// <summary>
			///		The length (in bytes) of the extra field that appears after the file name
			/// </summary>
			public UInt16			ExtraFieldLength;
		}
		
		/// <summary>
		///		Struct mapping to the directory file header on disk
		/// </summary>
		[StructLayout(LayoutKind.Sequential, Pack = 1)]
		public struct CentralDirectoryStructureFileHeader
		{
			/// <summary>
			///		The length of a <see cref="CentralDirectoryStructureFileHeader"/>
			/// </summary>
			public const int Size = 46;

			/// <summary>
			///		Signature of the record; should be 0x504B0x010
			/// </summary>
			public UInt32			Signature;
			/// <summary>
			///		The version number of (PK)zip used - see WINZIP doc
			/// </summary>
			public Byte				VersionMadeBy;
			/// <summary>
			///		The host operating system code - see WINZIP doc
			/// </summary>
			public Byte				HostOperatingSystem;
			/// <summary>
			///		The PK UNZIP version needed to extract - see WINZIP doc
			/// </summary>
			public Byte				VersionNeeded;
			/// <summary>
			///		The operating system code needed to extract - see WINZIP doc
			/// </summary>
			public Byte				OperatingSystemNeeded;
			/// <summary>
			///		Various bit flags describing aspects about the record structure
			/// </summary>
			public UInt16			BitFlag;
			/// <summary>
			///		The compression method used - see Winzip doc for details
			/// </summary>
			public UInt16			CompressionMethod;
			/// <summary>
			///		The last modified time (msdos time)
			/// </summary>
			public UInt16			LastModFileTime;
			/// <summary>
			///		The last modified time (msdos date)
			/// </summary>
			public UInt16			LastModfileDate;
			/// <summary>
			///		The crc32 checksum of the compressed file contents
			/// </summary>
			public UInt32			CRC32;
			/// <summary>
			///		The compressed file size in bytes
			/// </summary>
			public UInt32			CompressedSize;
			/// <summary>
			///		The uncompressed file size in bytes
			/// </summary>
			public UInt32			UncompressedSize;
			/// <summary>
			///		The length (in bytes) of the file name that appears after the record
			/// </summary>
			public UInt16			NameLength;
			/// <summary>
			///		The length (in bytes) of the extra field that appears after the file name
			/// </summary>
			public UInt16			ExtraFieldLength;
			/// <summary>
			///		The length (in bytes) of the file comment that appears after the extra field
			/// </summary>
			public UInt16			CommentLength;
			/// <summary>
			///		The disk where the file starts (for spanned archives)
			/// </summary>
			public UInt16			DiskNumberStart;
			/// <summary>
			///		Internal file attributes (bit 0 -> file is ASCII, 1 -> rec or continuous format to expand)
			/// </summary>
			public UInt16			InternalFileAttributes;
			/// <summary>
			///		External file attributes - see WINZIP doc
			/// </summary>
			public UInt32			ExternalFileAttributes;
			/// <summary>
			///		The relative offset (from start of the disk) of the local file header
			/// </summary>
			public UInt32			RelativeOffsetOfLocalHeader;
		}

		/// <summary>
		///		Struct mapping to the end of central directory record on disk
		/// </summary>
		[StructLayout(LayoutKind.Sequential, Pack = 1)]
		public struct EndOfCentralDirectoryRecord
		{
			/// <summary>
			///		The length of a <see cref="EndOfCentralDirectoryRecord"/>
			/// </summary>
			public const int Size = 22;

			/// <summary>
			///		Signature of the record; should be 0x504B0x050
			/// </summary>
			public UInt32			Signature;
			/// <summary>
			///		The disk number of the running disk (0 for non-spanned archives)
			/// </summary>
			public UInt16			DiskNumber;
			/// <summary>
			///		The number of the running disk with the start of the central directory (0 for non-spanned archives)
			/// </summary>
			public UInt16			CentralDirectoryStartDisk;
			/// <summary>
			///		The number central directory entries on this disk (0 for non-spanned archives)
			/// </summary>
			public UInt16			CentralDirectoryEntryCountThisDisk;
			/// <summary>
			///		The total number of central directory entries (0 for non-spanned archives)
			/// </summary>
			public UInt16			CentralDirectoryEntryCount;
			/// <summary>
			///		The size (in bytes) of the central directory
			/// </summary>
			public UInt32			CentralDirectorySize;
			/// <summary>
			///		The offset (in bytes) of the start of the central directory
			/// </summary>
			public UInt32			CentralDirectoryStart;
			/// <summary>
			///		The length (in bytes) of the comment field for the zip archive (0 == no comment)
			/// </summary>
			public UInt16			CommentLength;
		}

		/// <summary>
		///		Struct mapping to data descriptor on disk
		/// </summary>
		[StructLayout(LayoutKind.Sequential, Pack = 1)]
		public struct DataDescriptor
		{
			/// <summary>
			///		The crc32 checksum of the compressed file contents
			/// </summary>
			public UInt32			CRC32;
			/// <summary>
			///		The compressed file size in bytes
			/// </summary>
			public UInt32			CompressedSize;
			/// <summary>
			///		The uncompressed file size in bytes
			/// </summary>
			public UInt32			UncompressedSize;
		}
	}
}
