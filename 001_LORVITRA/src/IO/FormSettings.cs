/*
 * Persists a form's restored position, size and window state through the reflective Settings base,
 * using the five public properties as the stored values. Before either a save or a load, the
 * current window placement is read from Win32 into the backing fields. A save therefore writes the
 * live bounds, and a load falls back to them when the settings source has no entry. After a load,
 * the option flags decide which of the loaded bounds and which state are pushed back onto the
 * form.
 */
using System;
using System.Windows.Forms;

namespace LORVITRA.IO
{
	/// <summary>
	/// Summary description for FormSettings.
	/// </summary>
	public class FormSettings: Settings
	{
		#region Private support methods
		/// <summary>
		/// Initializes current FormSettings object
		/// </summary>
		/// <param name="form">Form object to add persistance values to</param>
		/// <param name="options">This instance's options</param>
		private void Initialize(Form form, FormSettingsOptions options)
		{
			// Check all properties are valid, that is: not null
			if (form == null)
				throw new ArgumentNullException("form","The form parameter cannot be null");
			// A zero flag set would restore nothing on load, so it is refused; any nonzero
			// combination is accepted.
			if (options == 0)
				throw new ArgumentOutOfRangeException("options","The options parameter cannot be 0");
			this._Form = form;
			this._Options = options;
		}
		#endregion
		#region Private member variables
		private Form _Form;
		private FormSettingsOptions _Options;
		private int _NewLeft = 0;
		private int _NewTop = 0;
		private int _NewHeight = 0;
		private int _NewWidth = 0;
		private FormWindowState _NewWindowState = FormWindowState.Normal; 
		#endregion

		#region Constructors and Destructors
		/// <summary>
		/// The section name defaults to the form's short type name, so every instance of the same
		/// form class shares one section.
		/// </summary>
		public FormSettings(Form form) : base(form.GetType().Name) 
		{
			Initialize(form, FormSettingsOptions.PositionSizeAndWindowState);
		}
		public FormSettings(Form form, string sectionName) : base(sectionName) 
		{
			Initialize(form, FormSettingsOptions.PositionSizeAndWindowState);
		}
		public FormSettings(Form form, FormSettingsOptions options) : base(form.GetType().Name) 
		{
			Initialize(form, options);
		}
		public FormSettings(Form form, FormSettingsOptions options, string sectionName) : base(sectionName) 
		{
			Initialize(form, options);
		}
		#endregion

		#region Public methods
		protected override void BeforeSave()
		{
			base.BeforeSave ();
			// Refreshes the fields from the live window, so the base save, which reads these
			// properties, stores the current bounds.
			BeforeLoad();
		}
		protected override void BeforeLoad()
		{
			base.BeforeLoad ();
			// rcNormalPosition holds the restored bounds, so a maximized or minimized form still
			// yields its normal rectangle. Width and height come from the corner difference; for
			// example, left 100 and right 900 give a width of 800.
			Interop.Types.WindowPlacement lpwndpl = Interop.Types.WindowPlacement.Default;
			if(Interop.User32.GetWindowPlacement(this._Form.Handle, ref lpwndpl) == 0)
				throw new System.ComponentModel.Win32Exception();
			_NewLeft = lpwndpl.rcNormalPosition.topLeft.x ;
			_NewTop = lpwndpl.rcNormalPosition.topLeft.y ;
			_NewWidth = lpwndpl.rcNormalPosition.lowerRight.x - 
				lpwndpl.rcNormalPosition.topLeft.x;
			_NewHeight = lpwndpl.rcNormalPosition.lowerRight.y - 
				lpwndpl.rcNormalPosition.topLeft.y;
			_NewWindowState = this._Form.WindowState;

		}
		protected override void AfterLoad()
		{
			base.AfterLoad ();
			// This branch needs every bit of PositionAndSize. Otherwise a position flag alone
			// keeps the current size, and a size flag alone keeps the current location.
			if ((_Options & FormSettingsOptions.PositionAndSize) == FormSettingsOptions.PositionAndSize)
			{
				_Form.StartPosition = FormStartPosition.Manual;
				_Form.SetBounds(_NewLeft,_NewTop,_NewWidth,_NewHeight);
			}
			else if ((_Options & FormSettingsOptions.Position) != 0)
				_Form.SetBounds(_NewLeft,_NewTop,_Form.Width,_Form.Height);
			else if ((_Options & FormSettingsOptions.Size) != 0)
				_Form.SetBounds(_Form.Left,_Form.Top,_NewWidth,_NewHeight);
			// Window state is checked on its own, so it combines with whichever bounds branch ran
			// above.
			if ((_Options & FormSettingsOptions.WindowState) != 0)
				_Form.WindowState = _NewWindowState;
		}
		#endregion
		#region Form properties
		public int Left
		{
			set
			{
				_NewLeft = value;
			}
			get
			{
				return _NewLeft;
			}
		}
		public int Top
		{
			set
			{
				_NewTop = value;
			}
			get
			{
				return _NewTop;
			}
		}
		public int Width
		{
			set
			{
				_NewWidth = value;
			}
			get
			{
				return _NewWidth;
			}
		}
		public int Height
		{
			set
			{
				_NewHeight = value;
			}
			get
			{
				return _NewHeight;
			}
		}
		public FormWindowState WindowState
		{
			set
			{
				_NewWindowState = value;
			}
			get
			{
				return _NewWindowState;
			}
		}
		#endregion

	}
}
