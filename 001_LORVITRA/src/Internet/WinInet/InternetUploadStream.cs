/*
 * Sends bytes forward only through a WinInet file handle. Write loops on InternetWriteFile until
 * the whole segment is accepted, and Length and Position both report the total bytes written so
 * far. Reading, seeking and setting Position throw NotSupportedException. Dispose closes the
 * handle once and, outside finalization, turns a failed close into a WinInetException.
 */
using System;
using System.IO;

using LORVITRA.Interop;

namespace LORVITRA.Internet.WinInet {
    /// <summary>
    /// Writes to a WinInet file handle (InternetWriteFile); Close closes the handle, which ends
    /// the upload. The session and the connection are kept alive while the stream is open.
    /// </summary>
    public class InternetUploadStream : Stream {
        /// <summary>
        /// Never read: the references only stop the session and its owner from being finalized
        /// while an upload is open.
        /// </summary>
        private Session _Session;
        private HostBased _Owner;
        private IntPtr _Handle;
        private long _Position = 0;

        public InternetUploadStream(Session session, HostBased owner, IntPtr hFile) {
            _Session = session;
            _Owner = owner;
            _Handle = hFile;
        }

        public override bool CanRead {
            get {
                return false;
            }
        }
        public override bool CanSeek {
            get {
                return false;
            }
        }
        public override bool CanWrite {
            get {
                return _Handle != IntPtr.Zero;
            }
        }
        public override long Length {
            get {
                return _Position;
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

        public override void Write(byte[] buffer, int offset, int count) {
            if (_Handle == IntPtr.Zero) {
                throw new ObjectDisposedException(GetType().Name);
            }
            // The segment is copied into a new array because InternetWriteFile reads from the
            // start of the array it is given.
            byte[] data = new byte[count];
            Array.Copy(buffer, offset, data, 0, count);
            int done = 0;
            while (done < count) {
                if (done > 0) {
                    // After a partial write, the unsent tail moves to the front: with count 10 and
                    // 4 bytes written, data[4..9] becomes data[0..5] and the next call sends 6.
                    Array.Copy(data, done, data, 0, count - done);
                }
                uint written;
                if (!Interop.WinInet.InternetWriteFile(_Handle, data, (uint)(count - done), out written)) {
                    Interop.WinInet.ThrowWinInetException();
                }
                done += (int)written;
            }
            // Position grows by the whole count only after every byte has been accepted, so it
            // also serves as Length.
            _Position += count;
        }

        public override void Flush() {
        }
        public override int Read(byte[] buffer, int offset, int count) {
            throw new NotSupportedException();
        }
        public override long Seek(long offset, SeekOrigin origin) {
            throw new NotSupportedException();
        }
        public override void SetLength(long value) {
            throw new NotSupportedException();
        }

        protected override void Dispose(bool disposing) {
            if (_Handle != IntPtr.Zero) {
                IntPtr handle = _Handle;
                // The field is cleared before closing, so a close that throws still leaves the
                // stream disposed; the exception is raised only when disposing, never from a
                // finalizer.
                _Handle = IntPtr.Zero;
                if (!Interop.WinInet.InternetCloseHandle(handle) && disposing) {
                    Interop.WinInet.ThrowWinInetException();
                }
            }
            base.Dispose(disposing);
        }
    }
}
