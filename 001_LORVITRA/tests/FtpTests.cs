/*
 * Runs a throwaway vsftpd on a free loopback port as an xUnit class fixture and drives the WinInet
 * FTP wrapper against it. FtpServer writes the server's config and an anonymous root whose pub
 * folder anyone may write to. The LocalServer base then starts the process and waits until the
 * port accepts, and both tests share that one server. The first test walks one session in order,
 * creating, filling, listing, reading back and removing a folder below /pub, so each step relies
 * on the state the earlier ones left. The second checks that server refusals arrive as
 * WinInetException carrying the server's reply.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Text;
using LORVITRA.Internet.WinInet;
using Xunit;

namespace LORVITRA.Tests
{
	/// <summary>
	/// vsftpd on 127.0.0.1 for anonymous users, who may write below /pub.
	/// </summary>
	public class FtpServer : LocalServer
	{
		/// <summary>
		/// Port and folder are chosen before the private constructor runs, because the base
		/// constructor needs both and the config file must exist before the process starts.
		/// </summary>
		public FtpServer() : this(FreePort(), NewFolder("lorvitra-ftp"))
		{
		}

		private FtpServer(int port, string folder) : base("/usr/sbin/vsftpd", Configure(port, folder), port, folder)
		{
		}

		/// <summary>
		/// Builds root/pub as the anonymous tree and an empty folder for secure_chroot_dir, writes
		/// vsftpd.conf and returns its path, which the base passes to vsftpd as its only argument.
		/// </summary>
		private static string Configure(int port, string folder)
		{
			string root = Path.Combine(folder, "root"), empty = Path.Combine(folder, "empty");
			Directory.CreateDirectory(Path.Combine(root, "pub"));
			Directory.CreateDirectory(empty);
			// Opens pub to every user so the server's anonymous account, not the test's own user,
			// can upload and make folders there; otherwise the writes below would be refused.
			Process.Start("chmod", "777 " + Path.Combine(root, "pub")).WaitForExit();
			string config = Path.Combine(folder, "vsftpd.conf");
			File.WriteAllText(config, String.Join("\n", new string[] {
				"listen=YES", "listen_address=127.0.0.1", "listen_port=" + port, "background=NO",
				"anonymous_enable=YES", "no_anon_password=YES", "anon_root=" + root, "local_enable=NO",
				"write_enable=YES", "anon_upload_enable=YES", "anon_mkdir_write_enable=YES",
				"anon_other_write_enable=YES", "anon_umask=022", "secure_chroot_dir=" + empty,
				"seccomp_sandbox=NO", "isolate=NO", "isolate_network=NO", "" }));
			return config;
		}
	}

	public class FtpTests : IClassFixture<FtpServer>
	{
		private FtpServer _Server;

		public FtpTests(FtpServer server)
		{
			_Server = server;
		}

		[Fact]
		public void DirectoriesListingRenameDeleteAndTransfers()
		{
			// The upload source and the download target; both are deleted only if the test gets
			// past the using block.
			string local = Path.GetTempFileName(), copy = Path.GetTempFileName();
			File.WriteAllText(local, "Hallo FTP");
			using (FTP ftp = new FTP())
			{
				// Anonymous, in active mode (the default).
				ftp.HostName = "127.0.0.1";
				ftp.Port = (uint)_Server.Port;
				ftp.Connect();
				// After an anonymous login the working folder is anon_root, which the server
				// reports as "/"; the relative names "pub" and "Neu" resolve from the current
				// folder.
				Assert.Equal("/", ftp.CurrentDirectory);
				ftp.CurrentDirectory = "pub";
				ftp.CreateDirectory("Neu");
				ftp.CurrentDirectory = "Neu";
				Assert.Equal("/pub/Neu", ftp.CurrentDirectory);

				ftp.UploadFile(local, "a.txt");
				// The listing below runs only after this stream has been disposed at the end of
				// the using block.
				using (Stream upload = ftp.StartUpload("b.txt", FtpFileType.Binary))
				{
					byte[] data = Encoding.UTF8.GetBytes("Grüße");
					upload.Write(data, 0, data.Length);
				}
				ftp.RenameFile("a.txt", "c.txt");
				// Expects only the two .txt files, b before c, with sizes 7 and 9: "Grüße" is 7
				// bytes in UTF-8 because ü and ß take two bytes each, and "Hallo FTP" is 9.
				FtpDirectoryItem[] items = ftp.GetDirectoryListing("*.txt", true);
				Assert.Equal(new string[] { "b.txt", "c.txt" }, Array.ConvertAll(items, delegate(FtpDirectoryItem item) { return item.Name; }));
				Assert.Equal(new long[] { 7, 9 }, Array.ConvertAll(items, delegate(FtpDirectoryItem item) { return item.Size; }));
				// The listing's time is compared with local time with two minutes of slack, so it
				// must come back as a local time near the upload.
				Assert.True(Math.Abs((DateTime.Now - items[0].LastWriteTime).TotalMinutes) < 2);

				ftp.DownloadFile("c.txt", copy, FtpFileType.Default, 0, true);
				Assert.Equal("Hallo FTP", File.ReadAllText(copy));
				using (Stream download = ftp.StartDownload("b.txt", FtpFileType.Binary, false))
				{
					// The stream's Length is known before reading: the 7 UTF-8 bytes uploaded
					// above.
					Assert.Equal(7, download.Length);
					Assert.Equal("Grüße", new StreamReader(download, Encoding.UTF8).ReadToEnd());
				}

				ftp.DeleteFile("b.txt");
				ftp.DeleteFile("c.txt");
				ftp.CurrentDirectory = "..";
				// pub now holds only the Neu folder, so it is the first entry of the listing.
				FtpDirectoryItem folder = ftp.GetDirectoryListing("/pub", false)[0];
				Assert.Equal("Neu", folder.Name);
				Assert.Equal(FileAttributes.Directory, folder.Attributes & FileAttributes.Directory);
				// The folder is empty by now, because both files were deleted first.
				ftp.RemoveDirectory("Neu");
				ftp.Disconnect();
				Assert.False(ftp.Connected);
			}
			File.Delete(local);
			File.Delete(copy);
		}

		[Fact]
		public void ServerRefusalsCarryItsReply()
		{
			using (Session session = new Session())
			{
				// This server is for anonymous users only.
				WinInetException login = Assert.Throws<WinInetException>(delegate { new FTP(session, "127.0.0.1", (uint)_Server.Port, "someone", "secret", true, true); });
				// Response holds the text of the server's reply, so its FTP code can be checked;
				// 530 is the login refusal for a named user.
				Assert.StartsWith("530", login.Response);

				// Empty user name and password, which the anonymous-only server accepts.
				using (FTP ftp = new FTP(session, "127.0.0.1", (uint)_Server.Port, "", "", true, true))
				{
					// Both refusals carry code 550: "/kein" does not exist, so nothing can be
					// created in it, and "/fehlt" cannot be entered.
					Assert.StartsWith("550", Assert.Throws<WinInetException>(delegate { ftp.CreateDirectory("/kein/pub"); }).Response);
					Assert.StartsWith("550", Assert.Throws<WinInetException>(delegate { ftp.CurrentDirectory = "/fehlt"; }).Response);
					// An empty listing is an error, not an empty array.
					Assert.Throws<WinInetException>(delegate { ftp.GetDirectoryListing("/pub/*.nix", false); });
					// The failed change of folder leaves the working folder at "/".
					Assert.Equal("/", ftp.CurrentDirectory);
					// Passive cannot be changed while the object is connected.
					Assert.Throws<ObjectConnectedException>(delegate { ftp.Passive = false; });
				}
			}
		}
	}
}
