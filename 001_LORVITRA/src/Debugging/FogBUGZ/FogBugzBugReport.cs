using System;
using System.Configuration;
using System.Runtime.Serialization;
using System.Resources;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;
using System.Reflection;
using System.Diagnostics;
using LORVITRA.Reflection;

namespace LORVITRA.Debugging.FogBUGZ
{
	/// <summary>
	/// Submit bugs directly to FogBugz
	/// </summary>
	/// <remarks>
	/// Obviously, a FogBugz server needs to be available. The FogbugzURL and FogBugzUsername are required at the constructor.
	/// <para>You can set the FogbugzURL and FogBugzUsername settings in the configuration file, instead of passing them to
	/// the constructor.</para>
	/// <para>The only fields required for submitting a bug are <see cref="BugReport.Description"/>, <see cref="BugReport.Project"/> and <see cref="BugReport.Area"/>. If you want to pass extra
	/// information to the bug report, you can set the <see cref="BugReport.ExtraInformation"/> field, or you can use the
	/// convenience function <see cref="BugReport.SetException"/> if you have a <see cref="System.Exception"/> object.
	/// </para>
	/// <para>Call <see cref="BugReport.Submit()"/> to actually submit the information to FogBugz.</para>
	/// <para>Example:
	/// <code>
	/// public static void Main(string[] args){
	///     BugReport r = new BugReport();
	///     r.Description = "Test bug";
	///     r.Project = "Bugreports";
	///     r.Area = "Bugs";
	///     try{
	///         throw new Exception("Testexception");
	///     }catch(Exception ex){
	///         r.SetException(ex, false);
	///         r.AppendAssemblyList();
	///         r.Submit();
	///     }
	/// }
	/// </code>
	/// </para>
	/// <para>You could also use one of the static methods: <see cref="BugReport.Submit(string,string,string,string,string,string,string,bool)"/>.
	/// There's no need to create an instance of <see cref="BugReport"/> upfront when you use one of these methods.
	/// </para>
	/// </remarks>
	public class BugReport
	{
		#region Private data members
		private string _FogBugzUsername;
		private string _FogBugzURL;
		private string _Description = null;
		private string _ExtraInformation = null;
		private string _Email = null;
		private string _Project = null;
		private string _Area = null;
		private bool _ForceNewBug = false;
		#endregion

		#region Constructors and destructor
		/// <summary>
		/// Initializes a new <see cref="BugReport"/>
		/// </summary>
		/// <param name="url">URL of the FogBugz server</param>
		/// <param name="username">Username under which the bug needs to be submitted.</param>
		/// <exception cref="ArgumentNullException">If either of both parameters is a null reference or an empty string</exception>
		public BugReport(string url, string username) {
			// An empty string is rejected with the same ArgumentNullException as null.
			if (url == null || url.Length == 0)
				throw new ArgumentNullException("url");

			if (username == null || username.Length == 0)
				throw new ArgumentNullException("username");

			this._FogBugzURL = url;
			this._FogBugzUsername = username;
		}

		/// <summary>
		/// Initializes a new <see cref="BugReport"/>
		/// </summary>
		/// <remarks>
		/// Use this one if you don't want to set the FogBugz URL or FogBugz username in source code, or if you want one default entry
		/// point for bug reports for all your applications on this server.
		/// </remarks>
		/// <exception cref="System.Configuration.ConfigurationException">If the FogbugzURL and/or FogBugzUsername configuration settings
		/// are not available</exception>
		public BugReport() {
			// The URL and username are required here. The project and area read below may be
			// absent and are only checked in Submit.
			this._FogBugzURL = ConfigurationSettings.AppSettings["fogbugzurl"];
			this._FogBugzUsername = ConfigurationSettings.AppSettings["fogbugzusername"];

			if (this._FogBugzURL == null || this._FogBugzURL.Length == 0)
				throw new ConfigurationException(new ResourceManager(typeof(BugReport)).GetString("MissingUrlConfiguration"));

			if (this._FogBugzUsername == null || this._FogBugzUsername.Length == 0)
				throw new ConfigurationException(new ResourceManager(typeof(BugReport)).GetString("MissingUsernameConfiguration"));

			// These values are assigned to the fields without the setters' checks, so null or
			// empty values stay until Submit rejects them.
			this._Project = ConfigurationSettings.AppSettings["fogbugzproject"];
			this._Area = ConfigurationSettings.AppSettings["fogbugzarea"];
		}

		#endregion

		#region Properties
		/// <summary>
		/// Gets the URL of the FogBugz server.
		/// </summary>
		public string FogBugzURL
		{
			get { return this._FogBugzURL; }
		}

		/// <summary>
		/// Gets the FogBugz username
		/// </summary>
		public string FogBugzUsername
		{
			get { return this._FogBugzUsername; }
		}

		/// <summary>
		/// Gets or sets the body of the bug report
		/// </summary>
		/// <exception cref="ArgumentNullException">If the value is a null reference or an empty string</exception>
		public string Description
		{
			get { return this._Description; }
			set {
				if (value == null || value.Length == 0)
					throw new ArgumentNullException("Description");

				this._Description = value;
			}
		}

		/// <summary>
		/// Gets or sets the extra information field
		/// </summary>
		public string ExtraInformation
		{
			get { return this._ExtraInformation; }
			set {
				if (value == null)
					throw new ArgumentNullException("ExtraInformation");

				this._ExtraInformation = value;
			}
		}

		/// <summary>
		/// Gets or sets the project to which to add the bug
		/// </summary>
		public string Project
		{
			get { return this._Project; }
			set {
				if (value == null || value.Length == 0)
					throw new ArgumentNullException("Project");

				this._Project = value;
			}
		}

		/// <summary>
		/// Gets or sets the area to which to add the bug
		/// </summary>
		public string Area
		{
			get { return this._Area; }
			set {
				if (value == null || value.Length == 0)
					throw new ArgumentNullException("Area");

				this._Area = value;
			}
		}

		/// <summary>
		/// Gets or sets the email address of the testcase creator
		/// </summary>
		public string Email
		{
			get { return this._Email; }
			set {
				// Empty is accepted: the static Submit methods pass it for "no email".
				if (value == null)
					throw new ArgumentNullException("Email");

				this._Email = value;
			}
		}

		/// <summary>
		/// A value indicating that we should always create a new bug (possibly a duplicate)
		/// </summary>
		public bool ForceNewBug
		{
			get { return this._ForceNewBug; }
			set { this._ForceNewBug = value; }
		}
		#endregion

		#region Static functions
		/// <summary>
		/// Creates an instance of <see cref="BugReport"/> and immediately submits the bug report with the specified fields
		/// </summary>
		/// <param name="url">FogBugz URL</param>
		/// <param name="username">FogBugz Username</param>
		/// <param name="project">Project for the bug</param>
		/// <param name="area">Area for the bug</param>
		/// <param name="description">Body of the bug report</param>
		/// <param name="extraInformation">Extra information field</param>
		/// <param name="email">Email address of the testcase creator</param>
		/// <param name="forceNewBug">If <c>true</c>, always create a new bug, otherwise, check for duplicates.</param>
		/// <returns>Returns the message written to the bug</returns>
		/// <exception cref="ArgumentNullException">If LORVITRA.Debugging.FogBUGZ.BugReport.Project, LORVITRA.Debugging.FogBUGZ.BugReport.Area or LORVITRA.Debugging.FogBUGZ.BugReport.Description
		/// are either null or the empty string</exception>
		public static string Submit(string url, string username, string project, string area, string description, string extraInformation, string email, bool forceNewBug) {
			// Checking here makes the exception name the parameter ("project") rather than the
			// property ("Project") the setters would report.
			if (url == null || url.Length == 0)
				throw new ArgumentNullException("url");
			if (username == null || username.Length == 0)
				throw new ArgumentNullException("username");
			if (project == null || project.Length == 0)
				throw new ArgumentNullException("project");
			if (area == null || area.Length == 0)
				throw new ArgumentNullException("area");
			if (description == null || description.Length == 0)
				throw new ArgumentNullException("description");

			BugReport r = new BugReport(url, username);
			r.Project = project;
			r.Area = area;
			r.Description = description;
			// The ExtraInformation setter rejects null but accepts empty, and Submit leaves an
			// empty value out of the request.
			r.ExtraInformation = (extraInformation==null ? string.Empty : extraInformation);
			r.Email = (email==null ? string.Empty : email);
			r.ForceNewBug = forceNewBug;

			return r.Submit();
		}

		/// <summary>
		/// Creates an instance of <see cref="BugReport"/> and immediately submits the bug report with the specified fields
		/// </summary>
		/// <param name="project">Project for the bug</param>
		/// <param name="area">Area for the bug</param>
		/// <param name="description">Body of the bug report</param>
		/// <param name="extraInformation">Extra information field</param>
		/// <param name="email">Email address of the testcase creator</param>
		/// <param name="forceNewBug">If <c>true</c>, always create a new bug, otherwise, check for duplicates.</param>
		/// <returns>Returns the message written to the bug</returns>
		/// <exception cref="ArgumentNullException">If LORVITRA.Debugging.FogBUGZ.BugReport.Project, LORVITRA.Debugging.FogBUGZ.BugReport.Area or LORVITRA.Debugging.FogBUGZ.BugReport.Description
		/// are either null or the empty string</exception>
		public static string Submit(string project, string area, string description, string extraInformation, string email, bool forceNewBug) {
			// This instance takes the URL, username and default project and area from appSettings.
			// The setters below report errors under their property names.
			BugReport r = new BugReport();
			r.Project = project;
			r.Area = area;
			r.Description = description;
			r.ExtraInformation = (extraInformation==null ? string.Empty : extraInformation);
			r.Email = (email==null ? string.Empty : email);
			r.ForceNewBug = forceNewBug;

			return r.Submit();
		}

		/// <summary>
		/// Creates an instance of <see cref="BugReport"/> and immediately submits the bug report with the specified fields
		/// </summary>
		/// <param name="url">FogBugz URL</param>
		/// <param name="username">FogBugz Username</param>
		/// <param name="project">Project for the bug</param>
		/// <param name="area">Area for the bug</param>
		/// <param name="email">Email address of the testcase creator</param>
		/// <param name="ex">Exception which should cause the bug report</param>
		/// <param name="addUserAndMachineInformation">True if we should extra information about the user</param>
		/// <param name="appendAssemblyList">A value indicating that we should append a list of assemblies currently loaded in the app domain</param>
		/// <param name="forceNewBug">If <c>true</c>, always create a new bug, otherwise, check for duplicates.</param>
		/// <returns>Returns the message written to the bug</returns>
		/// <remarks>
		/// <para>The <paramref name="ex"/> parameter is queried for useful information about the bug and is added to the bug report.</para>
		/// </remarks>
		/// <exception cref="ArgumentNullException">If LORVITRA.Debugging.FogBUGZ.BugReport.Project, LORVITRA.Debugging.FogBUGZ.BugReport.Area or LORVITRA.Debugging.FogBUGZ.BugReport.Description
		/// are either null or the empty string or <paramref name="ex"/> is a null reference.</exception>
		public static string Submit(string url, string username, string project, string area, string email, Exception ex, bool addUserAndMachineInformation, bool appendAssemblyList, bool forceNewBug) {
			return Submit(url, username, project, area, email, ex, addUserAndMachineInformation, "{0}.{1}", appendAssemblyList, forceNewBug);
		}

		/// <summary>
		/// Creates an instance of <see cref="BugReport"/> and immediately submits the bug report with the specified fields
		/// </summary>
		/// <param name="url">FogBugz URL</param>
		/// <param name="username">FogBugz Username</param>
		/// <param name="project">Project for the bug</param>
		/// <param name="area">Area for the bug</param>
		/// <param name="email">Email address of the testcase creator</param>
		/// <param name="ex">Exception which should cause the bug report</param>
		/// <param name="addUserAndMachineInformation">True if we should extra information about the user</param>
		/// <param name="versionFormat">Format of the version information in the exception, for example: <c>"{0}.{1}"</c>
		/// for Major.Minor or <c>"{0}.{1}.{2}"</c> for Major.Minor.Build</param>
		/// <param name="appendAssemblyList">A value indicating that we should append a list of assemblies currently loaded in the app domain</param>
		/// <param name="forceNewBug">If <c>true</c>, always create a new bug, otherwise, check for duplicates.</param>
		/// <returns>Returns the message written to the bug</returns>
		/// <remarks>
		/// <para>The <paramref name="ex"/> parameter is queried for useful information about the bug and is added to the bug report.</para>
		/// </remarks>
		/// <exception cref="ArgumentNullException">If LORVITRA.Debugging.FogBUGZ.BugReport.Project, LORVITRA.Debugging.FogBUGZ.BugReport.Area or LORVITRA.Debugging.FogBUGZ.BugReport.Description
		/// are either null or the empty string or <paramref name="ex"/> is a null reference.</exception>
		public static string Submit(string url, string username, string project, string area, string email, Exception ex, bool addUserAndMachineInformation, string versionFormat, bool appendAssemblyList, bool forceNewBug) {
			if (url == null || url.Length == 0)
				throw new ArgumentNullException("url");
			if (username == null || username.Length == 0)
				throw new ArgumentNullException("username");
			if (project == null || project.Length == 0)
				throw new ArgumentNullException("project");
			if (area == null || area.Length == 0)
				throw new ArgumentNullException("area");
			if (ex == null)
				throw new ArgumentNullException("ex");
			if (versionFormat == null || versionFormat.Length == 0)
				throw new ArgumentNullException("versionFormat");

			BugReport r = new BugReport(url, username);
			r.Project = project;
			r.Area = area;
			// SetException runs before AppendAssemblyList, so the assembly list follows the
			// exception details in the extra information.
			r.SetException(ex, addUserAndMachineInformation, versionFormat);
			if (appendAssemblyList)
				r.AppendAssemblyList();
			r.Email = (email==null ? string.Empty : email);
			r.ForceNewBug = forceNewBug;

			return r.Submit();
		}

		/// <summary>
		/// Creates an instance of <see cref="BugReport"/> and immediately submits the bug report with the specified fields
		/// </summary>
		/// <param name="project">Project for the bug</param>
		/// <param name="area">Area for the bug</param>
		/// <param name="email">Email address of the testcase creator</param>
		/// <param name="ex">Exception which should cause the bug report</param>
		/// <param name="addUserAndMachineInformation">True if we should extra information about the user</param>
		/// <param name="appendAssemblyList">A value indicating that we should append a list of assemblies currently loaded in the app domain</param>
		/// <param name="forceNewBug">If <c>true</c>, always create a new bug, otherwise, check for duplicates.</param>
		/// <returns>Returns the message written to the bug</returns>
		/// <remarks>
		/// <para>The <paramref name="ex"/> parameter is queried for useful information about the bug and is added to the bug report.</para>
		/// </remarks>
		/// <exception cref="ArgumentNullException">If LORVITRA.Debugging.FogBUGZ.BugReport.Project, LORVITRA.Debugging.FogBUGZ.BugReport.Area or LORVITRA.Debugging.FogBUGZ.BugReport.Description
		/// are either null or the empty string or <paramref name="ex"/> is a null reference.</exception>
		public static string Submit(string project, string area, string email, Exception ex, bool addUserAndMachineInformation, bool appendAssemblyList, bool forceNewBug) {
			return Submit(project, area, email, ex, addUserAndMachineInformation, "{0}.{1}", appendAssemblyList, forceNewBug);
		}

		/// <summary>
		/// Creates an instance of <see cref="BugReport"/> and immediately submits the bug report with the specified fields
		/// </summary>
		/// <param name="project">Project for the bug</param>
		/// <param name="area">Area for the bug</param>
		/// <param name="email">Email address of the testcase creator</param>
		/// <param name="ex">Exception which should cause the bug report</param>
		/// <param name="addUserAndMachineInformation">True if we should extra information about the user</param>
		/// <param name="versionFormat">Format of the version information in the exception, for example: <c>"{0}.{1}"</c>
		/// for Major.Minor or <c>"{0}.{1}.{2}"</c> for Major.Minor.Build</param>
		/// <param name="appendAssemblyList">A value indicating that we should append a list of assemblies currently loaded in the app domain</param>
		/// <param name="forceNewBug">If <c>true</c>, always create a new bug, otherwise, check for duplicates.</param>
		/// <returns>Returns the message written to the bug</returns>
		/// <remarks>
		/// <para>The <paramref name="ex"/> parameter is queried for useful information about the bug and is added to the bug report.</para>
		/// </remarks>
		/// <exception cref="ArgumentNullException">If LORVITRA.Debugging.FogBUGZ.BugReport.Project, LORVITRA.Debugging.FogBUGZ.BugReport.Area or LORVITRA.Debugging.FogBUGZ.BugReport.Description
		/// are either null or the empty string or <paramref name="ex"/> is a null reference.</exception>
		public static string Submit(string project, string area, string email, Exception ex, bool addUserAndMachineInformation, string versionFormat, bool appendAssemblyList, bool forceNewBug) {
			if (project == null || project.Length == 0)
				throw new ArgumentNullException("project");
			if (area == null || area.Length == 0)
				throw new ArgumentNullException("area");
			if (ex == null)
				throw new ArgumentNullException("ex");
			if (versionFormat == null || versionFormat.Length == 0)
				throw new ArgumentNullException("versionFormat");

			BugReport r = new BugReport();
			r.Project = project;
			r.Area = area;
			// SetException runs before AppendAssemblyList, so the assembly list follows the
			// exception details.
			r.SetException(ex, addUserAndMachineInformation, versionFormat);
			if (appendAssemblyList)
				r.AppendAssemblyList();
			r.Email = (email==null ? string.Empty : email);
			r.ForceNewBug = forceNewBug;

			return r.Submit();
		}
		#endregion

		#region Specific exception handling
		/// <summary>
		/// Initializes the description text depending on <paramref name="ex"/> and attaches extra information depending
		/// on <paramref name="ex"/> to the <see cref="LORVITRA.Debugging.FogBUGZ.BugReport.ExtraInformation"/> field
		/// </summary>
		/// <param name="ex">Exception data will be extracted from</param>
		/// <param name="addUserAndMachineInformation">A value indicating that we should include user and machine information</param>
		/// <remarks>
		/// <para>The <paramref name="ex"/> parameter is queried for useful information about the bug and is added to the bug report.</para>
		/// <para>The <see cref="LORVITRA.Debugging.FogBUGZ.BugReport.Description"/> will be composed as follows:
		/// "&lt;ExceptionName&gt; [ErrorCode=&lt;ErrorCode&gt;] [HResult=&lt;HResult&gt;] (&lt;File&gt;:&lt;Function&gt;:&lt;LineNumber&gt;) V&lt;Major&gt;.&lt;Minor&gt;.&lt;Build&gt;.&lt;Revision&gt;"
		/// <para>The <see cref="LORVITRA.Debugging.FogBUGZ.BugReport.ExtraInformation"/> field will contain a stack trace and the contents of all
		/// properties of the exception object.</para>
		/// </remarks>
		/// <exception cref="ArgumentNullException">If <paramref name="ex"/> is a null reference</exception>
		public void SetException(Exception ex, bool addUserAndMachineInformation) {
			SetException(ex, addUserAndMachineInformation, "{0}.{1}");
		}

		/// <summary>
		/// Initializes the description text depending on <paramref name="ex"/> and attaches extra information depending
		/// on <paramref name="ex"/> to the <see cref="LORVITRA.Debugging.FogBUGZ.BugReport.ExtraInformation"/> field
		/// </summary>
		/// <param name="ex">Exception data will be extracted from</param>
		/// <param name="addUserAndMachineInformation">A value indicating that we should include user and machine information</param>
		/// <param name="versionFormat">Format of the version information in the exception, for example: <c>"{0}.{1}"</c>
		/// for Major.Minor or <c>"{0}.{1}.{2}"</c> for Major.Minor.Build</param>
		/// <remarks>
		/// <para>The <paramref name="ex"/> parameter is queried for useful information about the bug and is added to the bug report.</para>
		/// <para>The <see cref="LORVITRA.Debugging.FogBUGZ.BugReport.Description"/> will be composed as follows:
		/// "&lt;ExceptionName&gt; [ErrorCode=&lt;ErrorCode&gt;] [HResult=&lt;HResult&gt;] (&lt;File&gt;:&lt;Function&gt;:&lt;LineNumber&gt;) V&lt;Major&gt;.&lt;Minor&gt;.&lt;Build&gt;.&lt;Revision&gt;"
		/// <para>The <see cref="LORVITRA.Debugging.FogBUGZ.BugReport.ExtraInformation"/> field will contain a stack trace and the contents of all
		/// properties of the exception object.</para>
		/// </remarks>
		/// <exception cref="ArgumentNullException">If <paramref name="ex"/> is a null reference</exception>
		public void SetException(Exception ex, bool addUserAndMachineInformation, string versionFormat) {
			if (ex == null)
				throw new ArgumentNullException("ex");
			if (versionFormat == null || versionFormat.Length == 0)
				throw new ArgumentNullException("versionFormat");

			// The description is replaced, not appended, and the field is set directly rather than
			// through the setter. GetExceptionDescription always starts with the type name, so the
			// result is never empty.
			this._Description = GetExceptionDescription(ex, versionFormat);
			StringBuilder extraInformation = new StringBuilder();

			if (addUserAndMachineInformation) {
				ResourceManager rm = new ResourceManager(typeof(BugReport));

				// The resource text is the format string, and the value goes into its {0}.
				extraInformation.AppendFormat(rm.GetString("Username") + Environment.NewLine, Environment.UserName);
				extraInformation.AppendFormat(rm.GetString("MachineName") + Environment.NewLine, Environment.MachineName);
				// Only the first address the machine name resolves to is listed.
				extraInformation.AppendFormat(rm.GetString("IPAddress") + Environment.NewLine, Dns.Resolve(Environment.MachineName).AddressList[0].ToString());
				extraInformation.Append(Environment.NewLine);
			}

			extraInformation.Append(new ResourceManager(typeof(BugReport)).GetString("Stacktrace") + Environment.NewLine);
			if (ex.StackTrace != null) {
				// Splitting on both '\r' and '\n' leaves an empty entry inside each CR LF pair.
				// The length check drops those, so each frame gets its own trimmed line.
				foreach (string ss in ex.StackTrace.Split('\n', '\r')) {
					if (ss != null && ss.Length > 0) {
						extraInformation.AppendFormat("{0}" + Environment.NewLine, ss.Trim());
					}
				}
			}
			extraInformation.Append(Environment.NewLine);

			// Add other info
			Regex r = new Regex("^(StackTrace|Source|TargetSite)$", RegexOptions.IgnoreCase);
			// Walks the InnerException chain from the outer exception inward. Each inner level
			// starts right after the InnerException label and a space, so its first property
			// shares the label's line.
			while (ex != null) {
				bool hasresults = false;

				// The regex above skips only StackTrace, Source and TargetSite. Every other public
				// property with a non-null value is written, including Message and InnerException.
				foreach (PropertyInfo info in ex.GetType().GetProperties()) {
					// Skip some of the readonly and already shown properties
					if (!r.Match(info.Name).Success) {
						object value = info.GetValue(ex, new object[0]);

						if (value != null) {
							// When TypeHelper.IsInteger accepts the value, it is also shown in
							// hex, e.g. ErrorCode=255 (0xFF).
							if (TypeHelper.IsInteger(value))
								extraInformation.AppendFormat("{0}={1} (0x{1:X})" + Environment.NewLine, info.Name, value);
							else
								extraInformation.AppendFormat("{0}={1}" + Environment.NewLine, info.Name, value);

							hasresults = true;
						}
					}
				}

				if (ex.InnerException != null) {
					// Levels are separated by a blank line only when the current level wrote at
					// least one property.
					if (hasresults)
						extraInformation.Append(Environment.NewLine);

					extraInformation.Append(string.Concat(new ResourceManager(typeof(BugReport)).GetString("InnerException"), " "));
				}
				ex = ex.InnerException;
			}

			// Exception details go after any extra information already present, separated by a
			// newline. Text set earlier, or left by a previous call, is kept.
			if (this._ExtraInformation == null || this._ExtraInformation.Length == 0)
				this._ExtraInformation = extraInformation.ToString();
			else
				this._ExtraInformation = this._ExtraInformation + Environment.NewLine + extraInformation.ToString();
		}

		/// <summary>
		/// Appends a list of assemblies to the extra information field
		/// </summary>
		public void AppendAssemblyList() {
			StringBuilder ei = new StringBuilder();

			// Null becomes empty so the += below works. A newline goes before the assembly heading
			// only when text already exists, so an empty field does not start with a blank line.
			if (this._ExtraInformation == null)
				this._ExtraInformation = String.Empty;
			else if (this._ExtraInformation.Length > 0)
				ei.Append(Environment.NewLine);

			ei.Append(new ResourceManager(typeof(BugReport)).GetString("Assemblies") + Environment.NewLine);
			foreach(Assembly a in AppDomain.CurrentDomain.GetAssemblies()) {
				ei.AppendFormat("   {0}, {1}" + Environment.NewLine, a.GetName().Name, a.GetName().Version.ToString());
			}

			this._ExtraInformation += ei.ToString();
		}
		#endregion

		#region Bug submission
		/// <summary>
		/// Submits the bug report to FogBugz
		/// </summary>
		/// <returns>Returns the message written to the bug</returns>
		/// <exception cref="ArgumentNullException">If one of these properties is a null reference or empty string:
		/// <see cref="BugReport.Description"/>
		/// <see cref="BugReport.Project"/>
		/// <see cref="BugReport.Area"/>
		/// </exception>
		public string Submit() {
			// These checks repeat the setters' rules. The parameterless constructor loads Project
			// and Area from configuration without validation, and Description has no default, so
			// any of them may still be null or empty here.
			if (this._Description == null || this._Description.Length == 0)
				throw new ArgumentNullException("Description");
			if (this._Project == null || this._Project.Length == 0)
				throw new ArgumentNullException("Project");
			if (this._Area == null || this._Area.Length == 0)
				throw new ArgumentNullException("Area");

			// Each call builds a new client, so query values do not carry over between
			// submissions.
			WebClient c = new WebClient();
			c.QueryString.Add("Description", this._Description);

			// Empty Extra and Email values are left out of the request rather than sent blank.
			if (this._ExtraInformation != null && this._ExtraInformation.Length > 0) {
				c.QueryString.Add("Extra", this._ExtraInformation);
			}

			if (this._Email != null  &&  this._Email.Length > 0)
				c.QueryString.Add("Email", this._Email);

			c.QueryString.Add("ScoutUserName", this._FogBugzUsername);
			c.QueryString.Add("ScoutProject", this._Project);
			c.QueryString.Add("ScoutArea", this._Area);
			// The flag is sent as "1" or "0"; it is "0" unless ForceNewBug was set.
			c.QueryString.Add("ForceNewBug", this._ForceNewBug ? "1" : "0");
			// All fields travel in the query string of a GET request to FogBugzURL. The reply is
			// decoded as UTF-8 and is expected to hold a Success or Error element.
			byte[] result = c.DownloadData(this._FogBugzURL);
			string resulttext = Encoding.UTF8.GetString(result);

			return ParseResult(resulttext);
		}
		#endregion

		#region Private member funcs
		private string GetExceptionDescription(Exception ex, string versionFormat) {
			if (ex == null)
				throw new ArgumentNullException("ex");
			if (versionFormat == null || versionFormat.Length == 0)
				throw new ArgumentNullException("versionFormat");

			StringBuilder s = new StringBuilder();

			s.Append(ex.GetType().Name);

			// ErrorCode...
			Regex r = new Regex("^(ErrorCode|HResult)$", RegexOptions.IgnoreCase);
			foreach (PropertyInfo info in ex.GetType().GetProperties()) {
				if (r.Match(info.Name).Success) {
					// Only readable, non-indexed properties are read, so GetValue with an empty
					// argument array is not called on an indexer.
					if (info.CanRead && info.GetIndexParameters().Length == 0) {
						object value = info.GetValue(ex, new object[0]);
						if (value != null) {
							string v = value.ToString();
							// Types that do not override ToString print their full type name,
							// which tells nothing about the error, so such values are dropped.
							if (v != value.GetType().FullName) // avoid value like 'System.String'
								s.AppendFormat(" {0}={1}", info.Name, v);
						}
					}
				}
			}

			r = new Regex(@"at\s+.+\.(?<methodname>[^)]+)\(.*\)\s+in\s+.+\\(?<filename>[^:\\]+):line\s+(?<linenumber>[0-9]+)", RegexOptions.IgnoreCase);
			bool found = false;

			if (ex.StackTrace != null) {
				foreach (string s3 in ex.StackTrace.Split('\n', '\r')) {
					Match m = r.Match(s3);
					if (m.Success) {
						s.AppendFormat(" ({0}:{1}:{2})", m.Groups["filename"].Value, m.Groups["methodname"].Value, m.Groups["linenumber"].Value);
						found = true;
						break;
					}
				}
			}

			if (!found) {
				// This is the fallback for frames without file data. The first frame whose method
				// name does not start with "System." (in any case) is written whole, e.g. "at
				// My.App.Form1.Save(String path)" gives " (My.App.Form1.Save)". If every frame is
				// a System frame, no location is added.
				r = new Regex(@"at\s+(?<methodname>[^(]+)\(.*\)", RegexOptions.IgnoreCase);
				if (ex.StackTrace != null) {
					foreach (string s3 in ex.StackTrace.Split('\n', '\r')) {
						Match m = r.Match(s3);
						if (m.Success && !m.Groups["methodname"].Value.ToUpper().StartsWith("SYSTEM.")) {
							s.AppendFormat(" ({0})", m.Groups["methodname"].Value);
							found = true;
							break;
						}
					}
				}
			}

			// Version...
			Assembly a = Assembly.GetEntryAssembly();
			if (a != null) {
				AssemblyName name = a.GetName();
				if (name != null) {
					if(name.Version != null) {
						string versionstring = string.Format(versionFormat, new object[] { name.Version.Major, name.Version.Minor, name.Version.Build, name.Version.Revision });

						s.AppendFormat(" V{0}", versionstring);
					}
				}
			}

			return s.ToString();
		}

		private string ParseResult(string result) {
			// Success is checked before Error, so a reply containing both counts as success.
			// Without RegexOptions.Singleline, ".*" does not cross line breaks, so a message and
			// its tags must sit on one line.
			Match m = Regex.Match(result, @"<Success>(?<message>.*)</Success>", RegexOptions.IgnoreCase);
			if (m.Success)
				return m.Groups["message"].Value;

			m = Regex.Match(result, @"<Error>(?<message>.*)</Error>", RegexOptions.IgnoreCase);
			if (m.Success)
				throw new BugReportSubmitException(m.Groups["message"].Value);

			// This is reached when the reply holds neither element.
			throw new InvalidOperationException(new ResourceManager(typeof(BugReport)).GetString("UnableToProcessResult"));
		}
		#endregion
	}

	/// <summary>
	/// A general exception pertaining to problems with the <see cref="BugReport"/> class
	/// </summary>
	[Serializable()]
	public class BugReportSubmitException : SystemException
	{
		#region Constructors
		/// <summary>
		/// Desirialization constructor, needed to support remoting
		/// </summary>
		/// <param name="info">Info to deserialize this</param>
		/// <param name="context">Context for manifestations</param>
		protected BugReportSubmitException(SerializationInfo info, StreamingContext context):base(info, context) {
		}

		/// <summary>
		/// Constructor with message from specified resource and an inner exception
		/// </summary>
		/// <param name="resourceSource">The source of the string resources</param>
		/// <param name="resourceName">Name of the resource that contains the error message</param>
		/// <param name="innerException">Inner exception</param>
		public BugReportSubmitException(Type resourceSource, string resourceName, Exception innerException) : base(new ResourceManager(resourceSource).GetString(resourceName), innerException) {}

		/// <summary>
		/// Constructor with message from specified resource
		/// </summary>
		/// <param name="resourceSource">The source of the string resources</param>
		/// <param name="resourceName">Name of the resource that contains the error message</param>
		public BugReportSubmitException(Type resourceSource, string resourceName) : base(new ResourceManager(resourceSource).GetString(resourceName)) {}

		/// <summary>
		/// Constructor with a message and an inner exception
		/// </summary>
		/// <param name="message">The error message</param>
		/// <param name="innerException">Inner exception</param>
		public BugReportSubmitException(string message, Exception innerException) : base( message, innerException) {}

		/// <summary>
		/// Constructor with a message
		/// </summary>
		/// <param name="message">The error message</param>
		public BugReportSubmitException(string message) : base(message) {}

		/// <summary>
		/// Constructor
		/// </summary>
		public BugReportSubmitException() : base() {}
		#endregion
	}
}
