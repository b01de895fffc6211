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
			// Mono's X11 driver sets the caption as the window name, so it may not be null.
			CreateParams cp = new CreateParams();
			cp.Caption = String.Empty;
			CreateHandle(cp);
		}

		public void Dispose()
		{
			if (Handle != IntPtr.Zero)
			{
				try
				{
					DestroyHandle();
				}
				catch (InvalidCastException)
				{
					// Mono's X11 driver destroys only windows of controls; the window is let go.
					ReleaseHandle();
				}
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
