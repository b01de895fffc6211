using System;
using System.Collections;
using System.IO;

using LORVITRA.Collections;
using LORVITRA.Interop;

namespace LORVITRA.IO.Compression.Zip
{
    /// <summary>
    ///		Class to be used for en/decoding of zip file format
    /// </summary>
    /// <remarks>
    ///		<para>
    ///		MultiDisk, spanned archives (uses multiple files), and encryption
    ///		is neither handled nor supported.
    ///		</para>
    /// </remarks>
    public sealed class ZipFileFormat
    {
		/// <summary>
		/// Each event keeps a single handler in this table under its own private key object. A
		/// missing key means the event has no handler.
		/// </summary>
		private Hashtable		_Events							= new Hashtable();
        private object			_CentralDirectoryStartEventKey	= new object();
        private object			_CentralDirectoryEndEventKey	= new object();
        private object			_StartEventKey					= new object();
        private object			_EndEventKey					= new object();
		private object			_ZipFileCommentDecodedEventKey  = new object();
		private object			_DirectoryEntryDecodedEventKey  = new object();

		/// <summary>
		///		Creates an instance
		/// </summary>
        public ZipFileFormat()
        {
		}

		/// <summary>
		///		Event triggered when the start of the central directory is reached
		/// </summary>
        public event ZipFileFormatEventHandler CentralDirectoryStart
        {
            // Adding a handler replaces any earlier one instead of combining them, so only the
            // last subscriber is called. Removing clears the slot whatever delegate is passed.
            // Every event below works the same way.
            add		{ _Events[_CentralDirectoryStartEventKey] = value; }
            remove	{ _Events.Remove(_CentralDirectoryStartEventKey); }
        }

		/// <summary>
		///		Event triggered when the end of the central directory is reached
		/// </summary>
        public event ZipFileFormatEventHandler CentralDirectoryEnd
        {
            add		{ _Events[_CentralDirectoryEndEventKey] = value; }
            remove	{ _Events.Remove(_CentralDirectoryEndEventKey); }
        }

		/// <summary>
		///		Event triggered when processing of the zip stream starts
		/// </summary>
        public event ZipFileFormatEventHandler Start
        {
            add		{ _Events[_StartEventKey] = value; }
            remove	{ _Events.Remove(_StartEventKey); }
        }

		/// <summary>
		///		Event triggered when processing of the zip stream is completed
		/// </summary>
        public event ZipFileFormatEventHandler End
        {
            add		{ _Events[_EndEventKey] = value; }
            remove	{ _Events.Remove(_EndEventKey); }
        }

		/// <summary>
		///		Event triggered when the zip file comment has been dencoded
		/// </summary>
        public event ZipFileFormatCommentEventHandler ZipFileCommentDecoded
        {
            add		{ _Events[_ZipFileCommentDecodedEventKey] = value; }
            remove	{ _Events.Remove(_ZipFileCommentDecodedEventKey); }
        }

		/// <summary>
		///		Event triggered when a directory entry is decoded
		/// </summary>
		public event ZipFileFormatDirectoryEntryEventHandler DirectoryEntryDecoded
        {
            add		{ _Events[_DirectoryEntryDecodedEventKey] = value; }
            remove	{ _Events.Remove(_DirectoryEntryDecodedEventKey); }
        }

        /// <summary>
        ///		Triggers the <see cref="CentralDirectoryStart"/> event
        /// </summary>
        /// <param name="e">
        ///		A <see cref="ZipFileFormatEventArgs"/> instance containing the event data
        /// </param>
		public void OnCentralDirectoryStart(ZipFileFormatEventArgs e)
        {
			ZipFileFormatEventHandler eh;
        
            // The table returns null for a key that was never added or was removed, so raising an
            // event with no subscriber does nothing.
            eh = (ZipFileFormatEventHandler) _Events[_CentralDirectoryStartEventKey];
            if (eh != null)
                eh(this, e);
        }

        /// <summary>
        ///		Triggers the <see cref="CentralDirectoryEnd"/> event
        /// </summary>
        /// <param name="e">
        ///		A <see cref="ZipFileFormatEventArgs"/> instance containing the event data
        /// </param>
        public void OnCentralDirectoryEnd(ZipFileFormatEventArgs e)
        {
			ZipFileFormatEventHandler eh;

            eh = (ZipFileFormatEventHandler) _Events[_CentralDirectoryEndEventKey];
            if (eh != null)
                eh(this, e);
        }

        /// <summary>
        ///		Triggers the <see cref="Start"/> event
        /// </summary>
        /// <param name="e">
        ///		A <see cref="ZipFileFormatEventArgs"/> instance containing the event data
        /// </param>
        public void OnStart(ZipFileFormatEventArgs e)
        {
            ZipFileFormatEventHandler	eh;
        
            eh = (ZipFileFormatEventHandler) _Events[_StartEventKey];
            if (eh != null)
                eh(this, e);
        }

        /// <summary>
        ///		Triggers the <see cref="End"/> event
        /// </summary>
        /// <param name="e">
        ///		A <see cref="ZipFileFormatEventArgs"/> instance containing the event data
        /// </param>
        public void OnEnd(ZipFileFormatEventArgs e)
        {
            ZipFileFormatEventHandler	eh;
        
            eh = (ZipFileFormatEventHandler) _Events[_EndEventKey];
            if (eh != null)
                eh(this, e);
        }

        /// <summary>
        ///		Triggers the <see cref="ZipFileCommentDecoded"/> event
        /// </summary>
        /// <param name="e">
        ///		A <see cref="ZipFileFormatCommentEventArgs"/> instance containing the event data
        /// </param>
        public void OnZipFileCommentDecoded(ZipFileFormatCommentEventArgs e)
        {
            ZipFileFormatCommentEventHandler	eh;
        
            eh = (ZipFileFormatCommentEventHandler) _Events[_ZipFileCommentDecodedEventKey];
            if (eh != null)
                eh(this, e);
        }

        /// <summary>
        ///		Triggers the <see cref="DirectoryEntryDecoded"/> event
        /// </summary>
        /// <param name="e">
        ///		A <see cref="ZipFileFormatDirectoryEntryEventArgs"/> instance containing the event data
        /// </param>
        public void OnDirectoryEntryDecoded(ZipFileFormatDirectoryEntryEventArgs e)
        {
            ZipFileFormatDirectoryEntryEventHandler	eh;
        
            eh = (ZipFileFormatDirectoryEntryEventHandler) _Events[_DirectoryEntryDecodedEventKey];
            if (eh != null)
                eh(this, e);
        }

		/// <summary>
		///		Decodes the zip file from <paramref name="stream"/>
		/// </summary>
		/// <param name="stream">
		///		The <see cref="Stream"/> containing encoded data
		/// </param>
		public void Decode(Stream stream)
		{
			long		eocdPosition;

			if (stream == null)
				throw new ArgumentNullException("stream");

			// The stream must be seekable. Decoding always starts from offset 0 whatever the
			// caller's position was, and Start reports that 0.
			stream.Position = 0;
			OnStart(new ZipFileFormatEventArgs(stream, (uint)stream.Position));
			// Returns the absolute offset of the end of central directory record, or -1 when its
			// signature is not found.
			eocdPosition = LocateCentralDirectory(stream);
			if (eocdPosition == -1)
				throw new ZipFileFormatException("Not a valid zip file");
			// Entries are reached only through the central directory. Each local header is visited
			// through its stored offset, not by walking the file from the front.
			DecodeCentralDirectory(stream, eocdPosition);
			// Reports the position left after the last central directory entry has been read.
			OnEnd(new ZipFileFormatEventArgs(stream, (uint)stream.Position));
		}

		/// <summary>
		///		Encodes the zip this instance to <paramref name="stream"/>
		/// </summary>
		/// <param name="stream">
		///		The <see cref="Stream"/> to write the encoded data to
		/// </param>
		public void Encode(Stream stream)
		{
			if (stream == null)
				throw new ArgumentNullException("stream");

			// Requires a stream that supports seeking and SetLength. Any earlier content is
			// discarded.
			stream.Position = 0;
			stream.SetLength(stream.Position);
		}

		private long LocateCentralDirectory(Stream stream)
		{
			byte[]	buffer;
			long	position;

			// The window starts 65600 bytes before the current position, or at 0 when fewer bytes
			// precede it, and runs to the end of the stream. 65600 exceeds the largest possible
			// end record: 22 fixed bytes plus a comment of at most 65535 bytes gives 65557.
			if (stream.Position < 65600)
				stream.Position = 0;
			else
				stream.Position = stream.Position - 65600;

			position = stream.Position;
			// The whole remainder, from the window start to the end of the stream, is read into
			// memory at once.
			buffer = new byte[stream.Length - stream.Position];
			// The scan runs from the back, so when the signature bytes occur more than once, the
			// last occurrence in the window is returned.
			StreamUtils.Read(stream, buffer);
			// Need 4 bytes of signature - loop from the back to the front and search for it
			for (int i = buffer.Length - 4; i >= 0; i--)
				if (buffer[i] == 'P' && buffer[i + 1] == 'K' && buffer[i + 2] == 0x05 && buffer[i + 3] == 0x06)
					return position + i; //Return the input stream position
			
			// Also reached when fewer than 4 bytes were read, since the search loop never runs.
			return -1;
		}

		private void DecodeCentralDirectory(Stream stream, long endOfCentralDirectoryPosition)
		{
			ZipStructs.EndOfCentralDirectoryRecord						record;
			ZipStructs.CentralDirectoryStructureFileHeader				directory;
			ZipStructs.LocalFileHeader									localFileHeader;
			string														commentString, name, comment;
			uint														position;
			long														oldPosition;
			byte[]														extraField;
	
			// The record is read at the found offset. The archive comment directly follows its 22
			// bytes, so after this read the stream is already positioned on the comment.
			stream.Position = endOfCentralDirectoryPosition;
			record = (ZipStructs.EndOfCentralDirectoryRecord)MarshalHelper.ToStruct(StreamUtils.Read(stream, ZipStructs.EndOfCentralDirectoryRecord.Size), typeof(ZipStructs.EndOfCentralDirectoryRecord));
			// Any nonzero disk number stops decoding, so only single-file archives are read.
			if (record.DiskNumber > 0)
				throw new ZipFileFormatException("This class does not handle spanned zip archives");
			if (record.CommentLength > 0)
            {
                // The comment event reports where the comment text starts, and it fires before
                // CentralDirectoryStart.
                position = (uint) stream.Position;
                commentString = Text.Encoding.Windows1252.GetString(StreamUtils.Read(stream, record.CommentLength));
                OnZipFileCommentDecoded(new ZipFileFormatCommentEventArgs(stream, position, commentString));
            }

			// CentralDirectoryStart is used as an absolute offset from the start of the stream.
			stream.Position = record.CentralDirectoryStart;
			OnCentralDirectoryStart(new ZipFileFormatEventArgs(stream, (uint)stream.Position));
			// The count is the 16-bit total field, so at most 65535 entries are visited. With a
			// count of zero, no entry event is raised.
			for (int i = 0; i < record.CentralDirectoryEntryCount; i++)
			{
				position = (uint) stream.Position;
				directory = (ZipStructs.CentralDirectoryStructureFileHeader) MarshalHelper.ToStruct(StreamUtils.Read(stream, ZipStructs.CentralDirectoryStructureFileHeader.Size), typeof(ZipStructs.CentralDirectoryStructureFileHeader));
				// A wrong signature means the stored start offset or count does not lead to a
				// directory header, and the whole decode stops.
				if (directory.Signature != 0x02014B50)
					throw new ZipFileFormatException("Invalid zip file format");

				// Name, extra field and comment follow the 46-byte header in that order, and
				// reading all three leaves the stream on the next header. Example: with lengths
				// 10, 0 and 5, the next header starts 46 + 10 + 0 + 5 = 61 bytes after this one.
				if (directory.NameLength > 0)
					name = Text.Encoding.Windows1252.GetString(StreamUtils.Read(stream, directory.NameLength));
				else
					name = String.Empty;
				if (directory.ExtraFieldLength > 0)
					extraField = StreamUtils.Read(stream, directory.ExtraFieldLength);
				else
					extraField = new byte[0];
				if (directory.CommentLength > 0)
					comment = Text.Encoding.Windows1252.GetString(StreamUtils.Read(stream, directory.CommentLength));
				else
					comment = String.Empty;

				// Decode file header to get more info (for now just check name and extra field lengths
				oldPosition = stream.Position;
				// Jumps to the local header this entry points at. The central directory position
				// was saved just above so it can be restored.
				stream.Position = directory.RelativeOffsetOfLocalHeader;
				localFileHeader = (ZipStructs.LocalFileHeader) MarshalHelper.ToStruct(StreamUtils.Read(stream, ZipStructs.LocalFileHeader.Size), typeof(ZipStructs.LocalFileHeader));
				if (localFileHeader.Signature != 0x04034B50)
					throw new ZipFileFormatException("Invalid zip file format");
				// The local header's name and extra field replace the central directory values
				// only when their lengths are nonzero. The comment exists only in the central
				// entry. When both headers give a zero name length, the name stays empty and the
				// event arguments constructor throws.
				if (localFileHeader.NameLength > 0)
					name = Text.Encoding.Windows1252.GetString(StreamUtils.Read(stream, localFileHeader.NameLength));
				if (localFileHeader.ExtraFieldLength > 0)
					extraField = StreamUtils.Read(stream, localFileHeader.ExtraFieldLength);

				// Trigger decoded event
				position = (uint) stream.Position;
				// The reported position is the first byte after the local header. Example: a local
				// header at 1000 with a 10-byte name and no extra field gives 1000 + 30 + 10 = 1040.
				// Sizes, method and CRC come from the central directory header, not from the local
				// header.
				OnDirectoryEntryDecoded(new ZipFileFormatDirectoryEntryEventArgs(stream, position, name, comment, extraField, directory));
				// Restored after the handlers have run (they may read the entry through the same
				// stream), so the walk goes on at the next central header.
				stream.Position = oldPosition;
			}
		}
	}

	/// <summary>
	///		Represents contextual information for <see cref="ZipFileFormat"/> events
	/// </summary>
	public class ZipFileFormatEventArgs : EventArgs
	{
		private Stream	_Stream;
		private uint	_Position;

		/// <summary>
		///		Initializes an instance with the values specified
		/// </summary>
		/// <param name="stream">
		///		The <see cref="Stream"/> currently (de)compressed
		/// </param>
		/// <param name="position">
		///		The position in the stream
		/// </param>
		public ZipFileFormatEventArgs(Stream stream, uint position) : base()
		{
			// Every event requires a stream. The position is the value captured when the event was
			// raised, not a live view of the stream.
			if (stream == null)
				throw new ArgumentNullException("stream");
			_Stream = stream;
			_Position = position;
		}

		/// <summary>
		///		The stream being (de)compressed
		/// </summary>
		public Stream Stream
		{
			get { return _Stream; }
		}

		/// <summary>
		///		The zip stream position
		/// </summary>
		public uint Position
		{
			get { return _Position; }
		}
	}

	/// <summary>
	///		Represents contextual information for <see cref="ZipFileFormat.ZipFileCommentDecoded"/> events
	/// </summary>
	public class ZipFileFormatCommentEventArgs : ZipFileFormatEventArgs
	{
		private string _Comment;

		/// <summary>
		///		Initializes an instance with the values specified
		/// </summary>
		/// <param name="stream">
		///		The <see cref="Stream"/> currently (de)compressed
		/// </param>
		/// <param name="position">
		///		The position in the stream
		/// </param>
		/// <param name="comment">
		///		The comment
		/// </param>
		public ZipFileFormatCommentEventArgs(Stream stream, uint position, string comment)
			: base(stream, position)
		{
			// Only null is rejected, so an empty comment is accepted.
			if (comment == null)
				throw new ArgumentNullException("comment");
			_Comment = comment;
		}

		/// <summary>
		///		The comment 
		/// </summary>
		public string Comment
		{
			get { return _Comment; }
		}
	}

	/// <summary>
	///		Represents contextual information for <see cref="ZipFileFormat.DirectoryEntryDecoded"/> events
	/// </summary>
	public class ZipFileFormatDirectoryEntryEventArgs : ZipFileFormatEventArgs
	{
		private ZipStructs.CentralDirectoryStructureFileHeader	_FileHeader;
		private string											_Name;
		private string											_Comment;
		private byte[]											_ExtraField;

		/// <summary>
		///		Initializes an instance with the values specified
		/// </summary>
		/// <param name="stream">
		///		The <see cref="Stream"/> currently (de)compressed
		/// </param>
		/// <param name="position">
		///		The position in the stream
		/// </param>
		/// <param name="name">
		///		The filename
		/// </param>
		/// <param name="comment">
		///		The comment
		/// </param>
		/// <param name="extraField">
		///		The extra field byte array
		/// </param>
		/// <param name="fileHeader">
		///		The <see cref="ZipStructs.CentralDirectoryStructureFileHeader"/>
		/// </param>
		public ZipFileFormatDirectoryEntryEventArgs(Stream stream, uint position, string name, string comment, byte[] extraField, ZipStructs.CentralDirectoryStructureFileHeader fileHeader)
			: base(stream, position)
		{
			// An empty name is rejected with ArgumentNullException, the same as null.
			if (name == null || name.Length == 0)
				throw new ArgumentNullException("name");
			if (comment == null)
				throw new ArgumentNullException("comment");
			if (extraField == null)
				throw new ArgumentNullException("extraField");
			_Name = name;
			_Comment = comment;
			_ExtraField = extraField;
			_FileHeader = fileHeader;
		}

		/// <summary>
		///		The directory entry name
		/// </summary>
		public string Name
		{
			get { return _Name; }
		}

		/// <summary>
		///		The directory entry comment
		/// </summary>
		public string Comment
		{
			get { return _Comment; }
		}

		/// <summary>
		///		The directory entry extra field byte array
		/// </summary>
		public byte[] ExtraField
		{
			get { return _ExtraField; }
		}

		/// <summary>
		///		The directory file header structure
		/// </summary>
		public ZipStructs.CentralDirectoryStructureFileHeader FileHeader
		{
			get { return _FileHeader; }
		}
	}

	/// <summary>
	///		The exception that is thrown when a method invocation corrupt zip file
	/// </summary>
    [Serializable()]
    public class ZipFileFormatException : SystemException
    {
		#region ISerializable methods for SerializableException
		/// <summary>
		///		Initializes an instance with serialized information
		/// </summary>
		/// <param name="info">
		///		<see cref="SerializationInfo"/> instance containing serialized exception
		/// </param>
		/// <param name="context">
		///		The source of the serialized stream
		/// </param>
		/// <remarks>
		///		Normally you shouldn't use this method explicitly - it is
		///		normally called by the runtime by deserialization logic
		/// </remarks>
        protected ZipFileFormatException(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context) : base(info, context)
		{
		}
		#endregion

		/// <summary>
		///		Initializes an instance from the message specified
		/// </summary>
		/// <param name="message">
		///		A <see cref="String"/> with information about the underlying cause
		/// </param>
		/// <param name="innerException">
		///		The original <see cref="Exception"/> that wrapped by this instance
		/// </param>
        public ZipFileFormatException(string message, Exception innerException) : base(message, innerException)
		{
		}

		/// <summary>
		///		Initializes an instance from the message specified
		/// </summary>
		/// <param name="message">
		///		A <see cref="String"/> with information about the underlying cause
		/// </param>
		public ZipFileFormatException(string message) : base(message)
		{
		}

		/// <summary>
		///		Initializes an instance
		/// </summary>
		public ZipFileFormatException() : base()
		{
		}
    }

	/// <summary>
	///		Class wrapping an internal stream that handles the zip file format
	/// </summary>
	public class ZipReadStream : Stream
	{
		private Stream		_InnerStream;
		private Stream		_DecompressionStream;
		private uint		_UncompressedSize;

		/// <summary>
		///		Initializes the instance
		/// </summary>
		/// <param name="stream">
		///		The containing stream where position is the start of the compressed data
		/// </param>
		/// <param name="position">
		///		The start of the compressed data
		/// </param>
		/// <param name="compressedSize">
		///		The length of the compressed data
		/// </param>
		/// <param name="uncompressedSize">
		///		The length of the uncompressec data
		/// </param>
		public ZipReadStream(Stream stream, uint position, uint compressedSize, uint uncompressedSize)
		{
			if (stream == null)
				throw new ArgumentNullException("stream");

			// The inner stream is given only the entry's start and compressed length. The
			// decompressor reads through it, never through the archive stream directly.
			_InnerStream = new PartialStream(stream, false, position, compressedSize);
			// 32768 bytes are used for both the input and the output buffering.
			_DecompressionStream = new Zlib.ZlibDecompressionStream(_InnerStream, Zlib.ZlibStreamMode.Read, 32768, 32768, false);
			// Kept only to report Length. It is not compared with the number of bytes actually
			// produced.
			_UncompressedSize = uncompressedSize;
		}

		/// <summary>
		///		Closes the stream
		/// </summary>
        public override void Close()
        {
            // The decompression stream is closed before the stream it reads from. Each field is
            // set to null so that a second Close does nothing.
            if (_DecompressionStream != null)
            {
                _DecompressionStream.Close();
                _DecompressionStream = null;
            }

            if (_InnerStream != null)
            {
                _InnerStream.Close();
                _InnerStream = null;
            }
        }

		/// <summary>
		///		Is this instance readable
		/// </summary>
		public override bool CanRead
		{
			get { return true; }
		}

		/// <summary>
		///		Is this instance seekable
		/// </summary>
		public override bool CanSeek
		{
			get { return _DecompressionStream.CanSeek; }
		}

		/// <summary>
		///		Is this instance writeable
		/// </summary>
		public override bool CanWrite
		{
			get { return false; }
		}

		/// <summary>
		///		The length of the instance
		/// </summary>
		public override long Length
		{
			get { return _UncompressedSize; }
		}

		/// <summary>
		///		The current position
		/// </summary>
		public override long Position
		{
			get { return _DecompressionStream.Position; }
			set { _DecompressionStream.Position = value; }
		}

		/// <summary>
		///		Flushes this instance (noop - stream is readonly)
		/// </summary>
		public override void Flush()
		{
		}

		/// <summary>
		///		Reads data from the stream
		/// </summary>
		/// <param name="buffer">
		///		The buffer to hold data read from the stream
		/// </param>
		/// <param name="offset">
		///		The offset into <paramref name="buffer"/> to place first byte
		/// </param>
		/// <param name="count">
		///		The number of bytes to read
		/// </param>
		/// <returns>
		///		The number of bytes read
		/// </returns>
		public override int Read(byte[] buffer, int offset, int count)
		{
			if (buffer == null)
				throw new ArgumentNullException("buffer");
			// The offset must be below buffer.Length, so an empty buffer is always rejected, even
			// with a count of 0.
			if (offset < 0 || offset >= buffer.Length)
				throw new ArgumentOutOfRangeException("offset");
			if (count < 0 || offset + count > buffer.Length)
				throw new ArgumentOutOfRangeException("count");
			return _DecompressionStream.Read(buffer, offset, count);
		}

		/// <summary>
		///		Writes data to the stream
		/// </summary>
		/// <param name="buffer">
		///		The buffer containing the data to write to the stream
		/// </param>
		/// <param name="offset">
		///		The offset into <paramref name="buffer"/> to place first byte
		/// </param>
		/// <param name="count">
		///		The number of bytes to write
		/// </param>
		public override void Write(byte[] buffer, int offset, int count)
		{
			throw new NotSupportedException(GetType().Name + " does not support writing");
		}

		/// <summary>
		///		Seeks to the given position from the given origin
		/// </summary>
		/// <param name="offset">
		///		The offset in bytes from <paramref name="origin"/>
		/// </param>
		/// <param name="origin">
		///		The seek origin
		/// </param>
		/// <returns>
		///		The new position in the stream
		/// </returns>
		public override long Seek(long offset, SeekOrigin origin)
		{
			return _DecompressionStream.Seek(offset, origin);
		}

		/// <summary>
		///		Sets the length of the stream
		/// </summary>
		public override void SetLength(long value)
		{
			throw new NotSupportedException(GetType().Name + " does not support setting the length of the stream");
		}
	}
}
