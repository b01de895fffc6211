using System.Drawing;
using System.Windows.Forms;
using System.ComponentModel;

namespace LORVITRA.UI
{
	/// <summary>
	/// User control to be used as a base control class in toast popups.
	/// </summary>
	public class BaseToastPopupControl : UserControl
	{
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private Container components = null;

		/// <summary>
		/// This event hides the inherited Control.MouseDown. Its handlers are raised only through
		/// OnMouseDown below.
		/// </summary>
		public event MouseEventHandler MouseDown;
		
		/// <summary>
		/// Stays null until the owning popup assigns it.
		/// </summary>
		private ToastPopup _ToastPopup = null;
		private int _LastX;
		private int _LastY;

		/// <summary>
		/// Initializes a new instance of the <see cref="BaseToastPopupControl"/> class.
		/// </summary>
		protected BaseToastPopupControl()
		{
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}

			base.Dispose(disposing);
		}

		/// <summary>
		/// Raises the MouseMove event.
		/// </summary>
		/// <param name="e">Event arguments.</param>
		protected override void OnMouseMove(MouseEventArgs e)
		{
			base.OnMouseMove(e);
			// The position saved next is the one OnMouseDown reports.
			ToastPopup.MouseMovedInPopup();
			_LastX = e.X;
			_LastY = e.Y;
		}

		/// <summary>
		/// Raises the MouseDown event.
		/// </summary>
		/// <param name="e">Event arguments.</param>
		protected internal virtual void OnMouseDown(MouseEventArgs e)
		{
			if(MouseDown != null)
			{
				// When a toast is clicked the move is done first, and then the click, so use the last known coordinates
				e = new MouseEventArgs(e.Button, 1, _LastX, _LastY, 0);
				// Reports a single click with no wheel delta, keeping the original button.
				MouseDown(this, e);
			}
		}

		#region Component Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			// 
			// BaseToastPopupControl
			// 
			this.Name = "BaseToastPopupControl";
			this.Size = new System.Drawing.Size(181, 116);
		}
		#endregion

		/// <summary>
		/// Gets or sets the ToastPopup in which this control resides.
		/// </summary>
		/// <value>The <see cref="ToastPopup"/> beeing used.</value>
		public ToastPopup ToastPopup
		{
			get { return _ToastPopup; }
			set { _ToastPopup = value; }
		}
	}
}
