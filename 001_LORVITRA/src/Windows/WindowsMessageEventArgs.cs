using System;
using System.Windows.Forms;

namespace LORVITRA.Windows
{
	public delegate void WindowsMessageDelegate(object sender, WindowsMessageEventArgs e);

	/// <summary>
	/// A message received by a MessageHandlerWindow. While Default stays true the window's
	/// default processing runs after the handlers.
	/// </summary>
	public class WindowsMessageEventArgs : EventArgs
	{
		private Message _Message;
		private bool _Default = true;

		public WindowsMessageEventArgs(Message message)
		{
			_Message = message;
		}

		public Message Message
		{
			get
			{
				return _Message;
			}
		}

		public bool Default
		{
			get
			{
				return _Default;
			}
			set
			{
				_Default = value;
			}
		}
	}
}
