using System;
using System.Collections;
using System.Collections.Specialized;
using System.IO;
using System.Net;
using System.Text;
using System.Web;

namespace LORVITRA.Stubs
{
	/// <summary>
	/// Stand-in for the bug submission page of a FogBugz server, a bug tracker that cannot be had
	/// here. It takes the GET request that LORVITRA.Debugging.FogBUGZ.BugReport.Submit sends, keeps
	/// each report in a text file per case and answers as the code expects: one line with
	/// &lt;Success&gt;...&lt;/Success&gt;, or &lt;Error&gt;...&lt;/Error&gt; when a field it
	/// needs is missing. A report whose description is already known goes to that case unless
	/// ForceNewBug is 1.
	/// Usage: FogBugzEndpoint url-prefix [folder], e.g. FogBugzEndpoint http://127.0.0.1:8089/ reports
	/// </summary>
	public class FogBugzEndpoint
	{
		private static int _LastCase = 0;
		private static readonly string[] _Needed = { "Description", "ScoutUserName", "ScoutProject", "ScoutArea" };

		public static void Main(string[] args)
		{
			string folder = Path.GetFullPath(args.Length > 1 ? args[1] : "FogBugzReports");
			Directory.CreateDirectory(folder);
			Hashtable cases = new Hashtable();
			HttpListener listener = new HttpListener();
			listener.Prefixes.Add(args[0]);
			listener.Start();
			Console.WriteLine("FogBugz endpoint at " + args[0] + ", reports in " + folder);
			while (true)
			{
				HttpListenerContext context = listener.GetContext();
				string url = context.Request.RawUrl;
				NameValueCollection query = HttpUtility.ParseQueryString(url.Substring(url.IndexOf('?') + 1), Encoding.UTF8);
				string answer = Submit(query, cases, folder);
				Console.WriteLine(answer);
				byte[] body = Encoding.UTF8.GetBytes(answer + "\n");
				context.Response.ContentType = "text/xml; charset=utf-8";
				context.Response.OutputStream.Write(body, 0, body.Length);
				context.Response.Close();
			}
		}

		private static string Submit(NameValueCollection query, Hashtable cases, string folder)
		{
			foreach (string field in _Needed)
			{
				if (String.IsNullOrEmpty(query[field]))
					return "<Error>Missing " + field + "</Error>";
			}
			string description = query["Description"];
			bool known = cases.ContainsKey(description) && query["ForceNewBug"] != "1";
			if (!known)
				cases[description] = ++_LastCase;
			int number = (int)cases[description];
			StringBuilder report = new StringBuilder();
			report.AppendLine("Description: " + description);
			report.AppendLine(String.Format("User: {0}, Project: {1}, Area: {2}, Email: {3}", query["ScoutUserName"], query["ScoutProject"], query["ScoutArea"], query["Email"]));
			report.AppendLine(query["Extra"]);
			File.AppendAllText(Path.Combine(folder, "Case" + number + ".txt"), report.ToString());
			return String.Format(known ? "<Success>Report added to case {0}</Success>" : "<Success>New case {0} opened</Success>", number);
		}
	}
}
