/*
 * Abstract base that saves and loads an object's public instance properties in an INI file section
 * through reflection. Save and Load each run a Before hook, walk the properties, and run the
 * matching After hook in a finally block. This lets subclasses capture state before reflection
 * reads it and apply loaded values afterwards. String, boolean, enum and six small integer types
 * are handled, and properties of any other type are skipped. On load, each property's current
 * value is passed as the default, so a missing key leaves the value as it was.
 */
using System;
using System.Reflection;

namespace LORVITRA.IO
{
	/// <summary>
	/// Summary description for Config.
	/// </summary>
	public abstract class Settings
	{
		#region Private support methods
		/// <summary>
		/// Initializes section name on the Settings object
		/// </summary>
		/// <param name="sectionName"></param>
		private void Initialize(string sectionName)
		{
			// Check all properties are valid, that is: not null
			if (sectionName == null || sectionName == string.Empty)
				throw new ArgumentNullException("sectionName","The sectionName parameter cannot be null or empty");

			// Assign
			this._SectionName = sectionName;
		}
		#endregion

		#region Private member variables
		/// <summary>
		/// Initialize replaces this in every constructor, so it is never empty after construction.
		/// </summary>
		private string _SectionName = "";
		#endregion

		#region Constructors and Destructors
		/// <summary>
		/// Initializes a new instance of the Settings class
		/// </summary>
		/// <param name="sectionName">Section name</param>
		public Settings(string sectionName)
		{
			Initialize(sectionName);
		}
		/// <summary>
		/// Initializes a new instance of the Settings class
		/// </summary>
		public Settings()
		{
			// Without an explicit name, the section is the full type name, including its
			// namespace.
			Initialize(this.GetType().FullName);
		}
		#endregion

		#region Private support methods
		/// <summary>
		/// Finds all properties in the current object
		/// </summary>
		/// <returns>An array of MemberInfo objects describing the properties of the current object</returns>
		private MemberInfo[] GetMembers()
		{
			// Only public instance properties are returned, inherited ones included, so every such
			// property on a subclass becomes a stored key.
			return this.GetType().FindMembers(MemberTypes.Property,
				BindingFlags.Public | BindingFlags.Instance,
				null, null);
		}
		#endregion

		#region Public methods
		protected virtual void BeforeLoad()
		{
		}
		protected virtual void AfterLoad()
		{
		}
		protected virtual void BeforeSave()
		{
		}
		protected virtual void AfterSave()
		{
		}
		/// <summary>
		/// Saves current object's data as a config file
		/// </summary>
		public void Save()
		{
			// This call runs outside the try, so if it throws, AfterSave is not called.
			BeforeSave();
			try
			{
				IniFile iniFile = new IniFile();
				MemberInfo[] members = GetMembers();
				foreach(MemberInfo member in members)
				{
					string memberName = member.Name;
					// The switch uses the property type's full name. An enum's name matches no
					// case here, so enums are handled once, by the IsEnum check below.
					switch(this.GetType().GetProperty(memberName).PropertyType.FullName)
					{
						case "System.String":
						{
							string memberValue = (string)this.GetType().InvokeMember(memberName,
							BindingFlags.GetProperty| BindingFlags.Public | BindingFlags.Instance,
							null, this, null);
							iniFile.WriteString(_SectionName,memberName,memberValue);
							break;
						}
						case "System.Int16":case "System.Int32":case "System.Byte":case "System.UInt16":case "System.UInt32":case "System.SByte":
						{
							// Integers are widened to long before being written as decimal text,
							// so a Byte 7 and an Int32 7 store the same text.
							long memberValue = Convert.ToInt64(this.GetType().InvokeMember(memberName,
								BindingFlags.GetProperty| BindingFlags.Public | BindingFlags.Instance,
								null, this, null));
							iniFile.WriteString(_SectionName,memberName,memberValue.ToString());
							break;
						}
						case "System.Boolean":
						{
							string memberValue = this.GetType().InvokeMember(memberName,
								BindingFlags.GetProperty| BindingFlags.Public | BindingFlags.Instance,
								null, this, null).ToString();
							iniFile.WriteString(_SectionName,memberName,memberValue);
							break;
						}
					}
					if (this.GetType().GetProperty(memberName).PropertyType.IsEnum)
					{
						string memberValue = this.GetType().InvokeMember(memberName,
							BindingFlags.GetProperty| BindingFlags.Public | BindingFlags.Instance,
							null, this, null).ToString();
						iniFile.WriteString(_SectionName,memberName,memberValue);
					}
				}
			}
			finally
			{
				// Runs even when reading a property or writing the file throws.
				AfterSave();
			}

		}
		/// <summary>
		/// Loads current object's data as a config file
		/// </summary>
		public void Load()
		{
			BeforeLoad();
			try
			{
				IniFile iniFile = new IniFile();
				MemberInfo[] members = GetMembers();
				foreach(MemberInfo member in members)
				{
					string memberName = member.Name;
					switch(this.GetType().GetProperty(memberName).PropertyType.FullName)
					{
						case "System.String":
						{
							string memberValue = (string)this.GetType().InvokeMember(memberName,
								BindingFlags.GetProperty| BindingFlags.Public | BindingFlags.Instance,
								null, this, null);
							// The current value serves as the default, so an absent key sets the
							// property back to its own value.
							memberValue = iniFile.ReadString(_SectionName,memberName,memberValue);
							this.GetType().InvokeMember(memberName,
								BindingFlags.Public | BindingFlags.SetProperty | BindingFlags.Instance,
								null,this, new object[] {memberValue});
							break;
						}
						case "System.Int16":case "System.Int32":case "System.Byte":case "System.UInt16":case "System.UInt32":case "System.SByte":
						{
							long memberValue = Convert.ToInt64(this.GetType().InvokeMember(memberName,
								BindingFlags.GetProperty| BindingFlags.Public | BindingFlags.Instance,
								null, this, null));
							// long.Parse throws on non-numeric text, and ChangeType throws when
							// the number does not fit the property's type, for example 300 into a
							// Byte.
							memberValue = long.Parse(iniFile.ReadString(_SectionName,memberName,memberValue.ToString()));
							this.GetType().InvokeMember(memberName,
								BindingFlags.Public | BindingFlags.SetProperty | BindingFlags.Instance,
								null,this, new object[] {Convert.ChangeType(memberValue, this.GetType().GetProperty(memberName).PropertyType)});
							break;
						}
						case "System.Boolean":
						{
							string memberValue = this.GetType().InvokeMember(memberName,
								BindingFlags.GetProperty| BindingFlags.Public | BindingFlags.Instance,
								null, this, null).ToString();
							memberValue = iniFile.ReadString(_SectionName,memberName,memberValue);
							// Matching against True ignores case; any other text sets the property
							// to false.
							bool memberValueBool = memberValue.ToUpper()==bool.TrueString.ToUpper();
							this.GetType().InvokeMember(memberName,
								BindingFlags.Public | BindingFlags.SetProperty | BindingFlags.Instance,
								null,this, new object[] {memberValueBool});
							break;
						}
					}
					if (this.GetType().GetProperty(memberName).PropertyType.IsEnum)
					{
						string memberValue = this.GetType().InvokeMember(memberName,
							BindingFlags.GetProperty| BindingFlags.Public | BindingFlags.Instance,
							null, this, null).ToString();
						memberValue = iniFile.ReadString(_SectionName,memberName,memberValue);
						// Parsing ignores case; text that names no member of the enum makes
						// Enum.Parse throw.
						object memberValueEnum = Enum.Parse(this.GetType().GetProperty(memberName).PropertyType,memberValue,true);
						this.GetType().InvokeMember(memberName,
							BindingFlags.Public | BindingFlags.SetProperty | BindingFlags.Instance,
							null,this, new object[] {memberValueEnum});
					}
				}
			}
			finally
			{
				// Runs even if parsing fails, so a subclass applies whatever values were set
				// before the failure.
				AfterLoad();
			}
		}
		#endregion
	}
}
