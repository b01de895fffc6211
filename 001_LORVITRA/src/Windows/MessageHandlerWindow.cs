using System;
using System.Windows.Forms;

namespace LORVITRA.Windows
{
	/// <summary>
	/// A hidden window that raises Message for every message it receives.
	/// </summary>
	public class MessageHandlerWindow : NativeWindow, IDisposable
	{
		public event WindowsMessageDelegate Message;

		public MessageHandlerWindow()
		{
			CreateHandle(new CreateParams());
		}

		public void Dispose()
		{
			if (Handle != IntPtr.Zero)
			{
				DestroyHandle();
			}
		}

		protected override void WndProc(ref System.Windows.Forms.Message m)
		{
			WindowsMessageEventArgs e = new WindowsMessageEventArgs(m);

			if (Message != null)
			{
				Message(this, e);
			}

			if (e.Default)
			{
				base.WndProc(ref m);
			}
		}
	}
}
