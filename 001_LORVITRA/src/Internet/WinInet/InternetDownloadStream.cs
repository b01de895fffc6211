/*
 * Streams the body of a WinInet file or request handle forward only. Each Read goes straight to
 * InternetReadFile and adds the byte count to Position, while seeking, writing and setting
 * Position throw NotSupportedException. The handle is closed once, on Dispose; after that Read
 * throws ObjectDisposedException and CanRead is false.
 */
using System;
using System.IO;

using LORVITRA.Interop;

namespace LORVITRA.Internet.WinInet {
    /// <summary>
    /// Reads a WinInet file or response handle (InternetReadFile) and closes it on Close. The
    /// session and the connection are kept alive while the stream is open.
    /// </summary>
    public class InternetDownloadStream : Stream {
        /// <summary>
        /// Never read: holding the Session and the owner only stops the garbage collector from
        /// finalizing them, and Session's finalizer closes its handle, while this stream is still
        /// reachable.
        /// </summary>
        private Session _Session;
        private HostBased _Owner;
        private IntPtr _Handle;
        private long _Length;
        /// <summary>
        /// Counts only the bytes read through this stream, starting at zero whatever the handle
        /// delivered before.
        /// </summary>
        private long _Position = 0;

        /// <summary>
        /// length is -1 when the size is not known.
        /// </summary>
        public InternetDownloadStream(Session session, HostBased owner, IntPtr hInternet, long length) {
            _Session = session;
            _Owner = owner;
            _Handle = hInternet;
            _Length = length;
        }

        public override bool CanRead {
            get {
                return _Handle != IntPtr.Zero;
            }
        }
        public override bool CanSeek {
            get {
                return false;
            }
        }
        public override bool CanWrite {
            get {
                return false;
            }
        }
        public override long Length {
            get {
                return _Length;
            }
        }
        public override long Position {
            get {
                return _Position;
            }
            set {
                throw new NotSupportedException();
            }
        }

        public override int Read(byte[] buffer, int offset, int count) {
            if (_Handle == IntPtr.Zero) {
                throw new ObjectDisposedException(GetType().Name);
            }
            // InternetReadFile fills an array from its start, so with a nonzero offset the data
            // goes through a temporary array of count bytes, and only the bytes actually read are
            // copied to buffer at offset.
            byte[] data = offset == 0 ? buffer : new byte[count];
            uint read;
            if (!Interop.WinInet.InternetReadFile(_Handle, data, (uint)count, out read)) {
                Interop.WinInet.ThrowWinInetException();
            }
            if (data != buffer) {
                Array.Copy(data, 0, buffer, offset, (int)read);
            }
            _Position += read;
            // Zero means InternetReadFile had no more data, which ends a caller's read loop.
            return (int)read;
        }

        public override void Flush() {
        }
        public override long Seek(long offset, SeekOrigin origin) {
            throw new NotSupportedException();
        }
        public override void SetLength(long value) {
            throw new NotSupportedException();
        }
        public override void Write(byte[] buffer, int offset, int count) {
            throw new NotSupportedException();
        }

        protected override void Dispose(bool disposing) {
            if (_Handle != IntPtr.Zero) {
                Interop.WinInet.InternetCloseHandle(_Handle);
                // Zeroing the handle makes a second Dispose do nothing and marks the stream closed
                // for Read and CanRead.
                _Handle = IntPtr.Zero;
            }
            base.Dispose(disposing);
        }
    }
}
