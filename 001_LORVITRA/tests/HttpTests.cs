/*
 * Runs a throwaway lighttpd on a free loopback port as an xUnit class fixture and drives the
 * WinInet HTTP wrapper against it. HttpServer writes a static page and a shell CGI script into the
 * document root. The script prints back the request method, query string, X-Test, Content-Type and
 * Referer it received, then the body, so each test can compare the whole request as the server saw
 * it. Read retrieves a response and decodes its stream as UTF-8 text.
 */
using System;
using System.IO;
using System.Text;
using LORVITRA.Internet.WinInet;
using Xunit;

namespace LORVITRA.Tests
{
	/// <summary>
	/// lighttpd on 127.0.0.1 with a page and a CGI script that echoes the request it gets.
	/// </summary>
	public class HttpServer : LocalServer
	{
		public HttpServer() : this(FreePort(), NewFolder("lorvitra-http"))
		{
		}

		/// <summary>
		/// -D keeps lighttpd in the foreground, so LocalServer owns the process and can kill it; -f
		/// names the generated config.
		/// </summary>
		private HttpServer(int port, string folder) : base("/usr/sbin/lighttpd", "-D -f " + Configure(port, folder), port, folder)
		{
		}

		private static string Configure(int port, string folder)
		{
			File.WriteAllText(Path.Combine(folder, "hallo.txt"), "Hallo Welt\n");
			// The printf line ends the CGI headers with an empty CRLF line. head -c copies exactly
			// CONTENT_LENGTH body bytes, or 0 when it is unset, so a request without a body does
			// not wait for input.
			File.WriteAllText(Path.Combine(folder, "echo.sh"), String.Join("\n", new string[] {
				"printf 'Content-Type: text/plain\\r\\n\\r\\n'",
				"echo \"$REQUEST_METHOD $QUERY_STRING\"",
				"echo \"X-Test: $HTTP_X_TEST\"",
				"echo \"Content-Type: $CONTENT_TYPE\"",
				"echo \"Referer: $HTTP_REFERER\"",
				"head -c \"${CONTENT_LENGTH:-0}\"", "" }));
			string config = Path.Combine(folder, "lighttpd.conf");
			// mod_cgi runs every .sh below the document root with /bin/sh, so echo.sh needs no
			// execute bit.
			File.WriteAllText(config, String.Join("\n", new string[] {
				"server.bind = \"127.0.0.1\"", "server.port = " + port,
				"server.document-root = \"" + folder + "\"", "server.modules = ( \"mod_cgi\" )",
				"cgi.assign = ( \".sh\" => \"/bin/sh\" )", "" }));
			return config;
		}
	}

	public class HttpTests : IClassFixture<HttpServer>
	{
		private HttpServer _Server;

		public HttpTests(HttpServer server)
		{
			_Server = server;
		}

		private static string Read(HttpRequest request)
		{
			using (HttpResponse response = request.Retrieve())
				return new StreamReader(response.Stream, Encoding.UTF8).ReadToEnd();
		}

		[Fact]
		public void GetDocument()
		{
			using (Http http = new Http(null, "127.0.0.1", (uint)_Server.Port, "", "", true))
			using (HttpRequest request = http.Get("/hallo.txt"))
			using (HttpResponse response = request.Retrieve())
			{
				// "Hallo Welt\n" is 11 bytes, the size of the file the server sends.
				Assert.Equal(11, response.Length);
				Assert.Equal("Hallo Welt\n", new StreamReader(response.Stream).ReadToEnd());
			}
		}

		[Fact]
		public void PostWithHeadersAndParameters()
		{
			using (Http http = new Http(null, "127.0.0.1", (uint)_Server.Port, "", "", true))
			{
				HttpRequest request = http.Post("/echo.sh?x=1");
				// The query string of the path ("x=1") and QueryStringParameters are joined with
				// &. Values are percent-encoded as UTF-8 with a space as +, so ü becomes %C3%BC,
				// and the & in the body value becomes %26 so it stays one value.
				request.QueryStringParameters["name"] = "Jürgen Ä";
				request.BodyParameters["a"] = "1&2";
				request.Headers["X-Test"] = "hallo";
				request.Referrer = "http://127.0.0.1/formular";
				// A header of the caller's own replaces the form content type.
				Assert.Equal(String.Join("\n", new string[] {
					"POST x=1&name=J%C3%BCrgen+%C3%84", "X-Test: hallo", "Content-Type: ",
					"Referer: http://127.0.0.1/formular", "a=1%262" }), Read(request));

				// Raw body bytes with no headers of the caller's own: the form content type is
				// sent, the body passes unchanged, and with no query string the first line reads
				// "POST " with a trailing space.
				request = http.Post("/echo.sh", Encoding.ASCII.GetBytes("b=2"));
				Assert.Equal("POST \nX-Test: \nContent-Type: application/x-www-form-urlencoded\nReferer: \nb=2", Read(request));

				// This request already has a raw body, so adding BodyParameters makes Retrieve
				// throw before anything is sent.
				request.BodyParameters["c"] = "3";
				Assert.Throws<InvalidOperationException>(delegate { request.Retrieve(); });
			}
		}

		[Fact]
		public void StatusAndConnectionErrors()
		{
			using (Http http = new Http(null, "127.0.0.1", (uint)_Server.Port, "", "", true))
			{
				// A 404 reply arrives as HttpResponseException with its StatusCode, not as a
				// response.
				Assert.Equal(404u, Assert.Throws<HttpResponseException>(delegate { http.Get("/fehlt.txt").Retrieve(); }).StatusCode);
			}
			// Nothing listens on a fresh free port, so the connection itself fails, which shows as
			// WinInetException rather than as an HTTP status.
			using (Http http = new Http(null, "127.0.0.1", (uint)LocalServer.FreePort(), "", "", true))
			{
				Assert.Throws<WinInetException>(delegate { http.Get("/").Retrieve(); });
			}
		}
	}
}
