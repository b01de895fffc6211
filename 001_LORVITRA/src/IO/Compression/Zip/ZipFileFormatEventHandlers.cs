using System;

namespace LORVITRA.IO.Compression.Zip
{
	/// <summary>
	///		Handles the start and end events of <see cref="ZipFileFormat"/>
	/// </summary>
	public delegate void ZipFileFormatEventHandler(object sender, ZipFileFormatEventArgs e);

	/// <summary>
	///		Handles the archive comment event of <see cref="ZipFileFormat"/>
	/// </summary>
	public delegate void ZipFileFormatCommentEventHandler(object sender, ZipFileFormatCommentEventArgs e);

	/// <summary>
	///		Handles the directory entry event of <see cref="ZipFileFormat"/>
	/// </summary>
	public delegate void ZipFileFormatDirectoryEntryEventHandler(object sender, ZipFileFormatDirectoryEntryEventArgs e);
}
