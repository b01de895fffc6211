/* Stand-in for wininet.dll (Windows Internet API), built as libwininet.so and reached through the
   dllmap in 001_LORVITRA/LORVITRA.dll.config. It holds the functions that LORVITRA.Interop.WinInet
   declares and does their FTP and HTTP work for real through libcurl:
   - an FTP connection logs in at InternetConnect and keeps its control connection in one curl
     handle; the current directory is tracked from the server's PWD replies and every command
     names absolute paths;
   - a file opened with FtpOpenFile is read whole when opened for reading, and sent when its
     handle is closed when opened for writing;
   - an HTTP request is sent whole by HttpSendRequest; status and length come from the reply.
   Handles are small numbers into a table. Failures set errno, which Mono hands on as the last
   Win32 error; the server's last reply is kept for InternetGetLastResponseInfo. */
#include <curl/curl.h>
#include <errno.h>
#include <pthread.h>
#include <stdio.h>
#include <string.h>
#include <strings.h>
#include <time.h>
#include "wstr.h"

#define ERROR_FILE_NOT_FOUND 2
#define ERROR_INVALID_HANDLE 6
#define ERROR_NO_MORE_FILES 18
#define ERROR_INSUFFICIENT_BUFFER 122
#define ERROR_INTERNET_TIMEOUT 12002
#define ERROR_INTERNET_EXTENDED_ERROR 12003
#define ERROR_INTERNET_INTERNAL_ERROR 12004
#define ERROR_INTERNET_NAME_NOT_RESOLVED 12007
#define ERROR_INTERNET_LOGIN_FAILURE 12015
#define ERROR_INTERNET_INCORRECT_HANDLE_STATE 12019
#define ERROR_INTERNET_CANNOT_CONNECT 12029
#define ERROR_HTTP_HEADER_NOT_FOUND 12150

#define INTERNET_SERVICE_FTP 1
#define INTERNET_FLAG_PASSIVE 0x08000000
#define INTERNET_FLAG_NO_AUTO_REDIRECT 0x00200000
#define FTP_TRANSFER_TYPE_ASCII 1
#define GENERIC_READ 0x80000000u
#define GENERIC_WRITE 0x40000000u
#define HTTP_QUERY_CONTENT_LENGTH 5
#define HTTP_QUERY_STATUS_CODE 19

typedef struct {
	DWORD dwFileAttributes;
	DWORD ftCreationTime[2], ftLastAccessTime[2], ftLastWriteTime[2];
	DWORD nFileSizeHigh, nFileSizeLow, dwReserved0, dwReserved1;
	WCHAR cFileName[260], cAlternateFileName[14];
} WIN32_FIND_DATAW;

typedef struct {
	char *data;
	size_t len, pos;
} buf_t;

enum { H_SESSION = 1, H_FTP, H_HTTP, H_FIND, H_FILE, H_REQUEST };

typedef struct handle {
	int type;
	struct handle *parent;
	char *agent;                                          /* session */
	char *host, *user, *pass, *cwd, *pwd;                 /* connection */
	unsigned port;
	int passive;
	CURL *curl;
	WIN32_FIND_DATAW *items;                              /* find */
	int count, next;
	char *path;                                           /* FTP file */
	int write, ascii;
	buf_t buf;                                            /* file or reply body */
	char *verb, *object, *referrer, *accept;              /* HTTP request */
	int http10, noredirect, sent;
	long status;
	curl_off_t length;
} handle_t;

#define MAX_HANDLES 1024
static handle_t *table[MAX_HANDLES];
static pthread_mutex_t lock = PTHREAD_MUTEX_INITIALIZER;
static pthread_once_t once = PTHREAD_ONCE_INIT;
static __thread char last_response[1024];
static __thread DWORD last_code;

static void init(void)
{
	curl_global_init(CURL_GLOBAL_DEFAULT);
}

/* Every call runs under the lock and leaves through done(), which sets the error last. */
#define ENTER pthread_mutex_lock(&lock)
static long done(long result, int error)
{
	pthread_mutex_unlock(&lock);
	if (error)
		errno = error;
	return result;
}

static void *new_handle(int type, handle_t *parent)
{
	for (intptr_t i = 1; i < MAX_HANDLES; i++)
		if (!table[i]) {
			table[i] = calloc(1, sizeof(handle_t));
			table[i]->type = type;
			table[i]->parent = parent;
			return (void *)i;
		}
	return NULL;
}

static handle_t *get(void *h, int type1, int type2)
{
	intptr_t i = (intptr_t)h;
	if (i <= 0 || i >= MAX_HANDLES || !table[i] || (table[i]->type != type1 && table[i]->type != type2))
		return NULL;
	return table[i];
}

static size_t to_buf(char *data, size_t size, size_t n, void *b)
{
	buf_t *buf = b;
	buf->data = realloc(buf->data, buf->len + size * n + 1);
	memcpy(buf->data + buf->len, data, size * n);
	buf->len += size * n;
	buf->data[buf->len] = 0;
	return size * n;
}

static size_t from_buf(char *data, size_t size, size_t n, void *b)
{
	buf_t *buf = b;
	size_t k = buf->len - buf->pos < size * n ? buf->len - buf->pos : size * n;
	memcpy(data, buf->data + buf->pos, k);
	buf->pos += k;
	return k;
}

/* Keeps each reply line of the server; a 257 reply also gives the directory in quotes. */
static int on_debug(CURL *curl, curl_infotype type, char *data, size_t size, void *h)
{
	handle_t *c = h;
	if (type != CURLINFO_HEADER_IN || size < 4)
		return 0;
	size_t n = size < sizeof(last_response) ? size : sizeof(last_response) - 1;
	memcpy(last_response, data, n);
	while (n && (last_response[n - 1] == '\r' || last_response[n - 1] == '\n'))
		n--;
	last_response[n] = 0;
	last_code = atoi(last_response);
	char *q1 = strchr(last_response, '"'), *q2 = strrchr(last_response, '"');
	if (c && c->type == H_FTP && last_code == 257 && q1 && q2 > q1) {
		free(c->pwd);
		c->pwd = strndup(q1 + 1, q2 - q1 - 1);
	}
	return 0;
}

static char errbuf[CURL_ERROR_SIZE];

/* Runs the transfer set up on curl; on failure gives the Win32 error for it, else 0. */
static int perform(CURL *curl, handle_t *owner)
{
	last_response[0] = 0;
	last_code = 0;
	curl_easy_setopt(curl, CURLOPT_VERBOSE, 1L);
	curl_easy_setopt(curl, CURLOPT_DEBUGFUNCTION, on_debug);
	curl_easy_setopt(curl, CURLOPT_DEBUGDATA, owner);
	curl_easy_setopt(curl, CURLOPT_ERRORBUFFER, errbuf);
	errbuf[0] = 0;
	CURLcode rc = curl_easy_perform(curl);
	if (rc == CURLE_OK)
		return 0;
	if (!last_response[0])
		snprintf(last_response, sizeof(last_response), "%s", errbuf[0] ? errbuf : curl_easy_strerror(rc));
	switch (rc) {
	case CURLE_COULDNT_RESOLVE_HOST:
		return ERROR_INTERNET_NAME_NOT_RESOLVED;
	case CURLE_COULDNT_CONNECT:
		return ERROR_INTERNET_CANNOT_CONNECT;
	case CURLE_OPERATION_TIMEDOUT:
		return ERROR_INTERNET_TIMEOUT;
	case CURLE_LOGIN_DENIED:
		return ERROR_INTERNET_LOGIN_FAILURE;
	default:
		return last_code ? ERROR_INTERNET_EXTENDED_ERROR : ERROR_INTERNET_INTERNAL_ERROR;
	}
}

/* Prepares the connection's curl handle for one FTP command on path (NULL: the login root). */
static void ftp_setup(handle_t *c, const char *path)
{
	char *escaped = path ? curl_easy_escape(c->curl, path, 0) : NULL;
	char url[4096];
	snprintf(url, sizeof(url), "ftp://%s:%u/%s", c->host, c->port, escaped ? escaped : "");
	curl_free(escaped);
	curl_easy_reset(c->curl);
	curl_easy_setopt(c->curl, CURLOPT_URL, url);
	curl_easy_setopt(c->curl, CURLOPT_FTP_FILEMETHOD, (long)CURLFTPMETHOD_NOCWD);
	curl_easy_setopt(c->curl, CURLOPT_PROXY, "");
	if (c->user) {
		curl_easy_setopt(c->curl, CURLOPT_USERNAME, c->user);
		curl_easy_setopt(c->curl, CURLOPT_PASSWORD, c->pass ? c->pass : "");
	}
	if (!c->passive)
		curl_easy_setopt(c->curl, CURLOPT_FTPPORT, "-");
}

/* A name relative to the current directory, made absolute. */
static char *ftp_path(handle_t *c, const WCHAR *name)
{
	char *n = u8(name);
	if (!n || n[0] == '/')
		return n;
	size_t l = strlen(c->cwd);
	char *p = malloc(l + strlen(n) + 2);
	sprintf(p, "%s%s%s", c->cwd, l && c->cwd[l - 1] == '/' ? "" : "/", n);
	free(n);
	return p;
}

/* Sends cmd1 on name1 and, if given, cmd2 (on name2) over the control connection. */
static BOOL ftp_commands(void *h, const char *cmd1, const WCHAR *name1, const char *cmd2, const WCHAR *name2)
{
	ENTER;
	handle_t *c = get(h, H_FTP, 0);
	if (!c)
		return done(FALSE, ERROR_INVALID_HANDLE);
	char *p1 = ftp_path(c, name1), *p2 = name2 ? ftp_path(c, name2) : NULL;
	char line1[4200], line2[4200];
	snprintf(line1, sizeof(line1), "%s %s", cmd1, p1);
	struct curl_slist *cmds = curl_slist_append(NULL, line1);
	if (cmd2) {
		snprintf(line2, sizeof(line2), "%s %s", cmd2, p2 ? p2 : "");
		cmds = curl_slist_append(cmds, p2 ? line2 : cmd2);
	}
	ftp_setup(c, NULL);
	curl_easy_setopt(c->curl, CURLOPT_NOBODY, 1L);
	curl_easy_setopt(c->curl, CURLOPT_QUOTE, cmds);
	int error = perform(c->curl, c);
	curl_slist_free_all(cmds);
	free(p1);
	free(p2);
	return done(!error, error);
}

static void close_handle(handle_t *h);

void *InternetOpenW(const WCHAR *agent, DWORD accessType, const WCHAR *proxy, const WCHAR *bypass, DWORD flags)
{
	pthread_once(&once, init);
	ENTER;
	void *r = new_handle(H_SESSION, NULL);
	handle_t *s = get(r, H_SESSION, 0);
	s->agent = u8(agent);
	return (void *)done((long)r, 0);
}

void *InternetConnectW(void *session, const WCHAR *server, uint16_t port, const WCHAR *user, const WCHAR *password, DWORD service, DWORD flags, uintptr_t context)
{
	ENTER;
	handle_t *s = get(session, H_SESSION, 0);
	if (!s)
		return (void *)done(0, ERROR_INVALID_HANDLE);
	void *r = new_handle(service == INTERNET_SERVICE_FTP ? H_FTP : H_HTTP, s);
	handle_t *c = get(r, H_FTP, H_HTTP);
	c->host = u8(server);
	c->port = port ? port : service == INTERNET_SERVICE_FTP ? 21 : 80;
	c->user = u8(user);
	c->pass = u8(password);
	c->passive = (flags & INTERNET_FLAG_PASSIVE) != 0;
	if (c->type == H_HTTP)
		return (void *)done((long)r, 0);
	/* FTP logs in now, as WinInet does; the entry directory becomes the current one. */
	c->curl = curl_easy_init();
	ftp_setup(c, NULL);
	curl_easy_setopt(c->curl, CURLOPT_NOBODY, 1L);
	int error = perform(c->curl, c);
	if (error) {
		close_handle(c);
		return (void *)done(0, error);
	}
	char *entry = NULL;
	curl_easy_getinfo(c->curl, CURLINFO_FTP_ENTRY_PATH, &entry);
	c->cwd = strdup(entry ? entry : "/");
	return (void *)done((long)r, 0);
}

static void close_handle(handle_t *h)
{
	for (int i = 1; i < MAX_HANDLES; i++)
		if (table[i] && table[i]->parent == h)
			close_handle(table[i]);
	for (int i = 1; i < MAX_HANDLES; i++)
		if (table[i] == h)
			table[i] = NULL;
	if (h->curl)
		curl_easy_cleanup(h->curl);
	free(h->agent); free(h->host); free(h->user); free(h->pass); free(h->cwd); free(h->pwd);
	free(h->items); free(h->path); free(h->buf.data);
	free(h->verb); free(h->object); free(h->referrer); free(h->accept);
	free(h);
}

/* Closing a file opened for writing sends what was written to it. */
BOOL InternetCloseHandle(void *h)
{
	ENTER;
	handle_t *x = get(h, H_SESSION, H_FTP);
	if (!x) x = get(h, H_HTTP, H_FIND);
	if (!x) x = get(h, H_FILE, H_REQUEST);
	if (!x)
		return done(FALSE, ERROR_INVALID_HANDLE);
	int error = 0;
	if (x->type == H_FILE && x->write) {
		handle_t *c = x->parent;
		ftp_setup(c, x->path);
		curl_easy_setopt(c->curl, CURLOPT_UPLOAD, 1L);
		curl_easy_setopt(c->curl, CURLOPT_TRANSFERTEXT, (long)x->ascii);
		curl_easy_setopt(c->curl, CURLOPT_READFUNCTION, from_buf);
		curl_easy_setopt(c->curl, CURLOPT_READDATA, &x->buf);
		curl_easy_setopt(c->curl, CURLOPT_INFILESIZE_LARGE, (curl_off_t)x->buf.len);
		error = perform(c->curl, c);
	}
	close_handle(x);
	return done(!error, error);
}

BOOL FtpCreateDirectoryW(void *h, const WCHAR *dir)
{
	return ftp_commands(h, "MKD", dir, NULL, NULL);
}

BOOL FtpRemoveDirectoryW(void *h, const WCHAR *dir)
{
	return ftp_commands(h, "RMD", dir, NULL, NULL);
}

BOOL FtpRenameFileW(void *h, const WCHAR *from, const WCHAR *to)
{
	return ftp_commands(h, "RNFR", from, "RNTO", to);
}

BOOL FtpDeleteFileW(void *h, const WCHAR *file)
{
	return ftp_commands(h, "DELE", file, NULL, NULL);
}

/* CWD, then PWD to learn where the server went. */
BOOL FtpSetCurrentDirectoryW(void *h, const WCHAR *dir)
{
	if (!ftp_commands(h, "CWD", dir, "PWD", NULL))
		return FALSE;
	ENTER;
	handle_t *c = get(h, H_FTP, 0);
	if (c->pwd) {
		free(c->cwd);
		c->cwd = strdup(c->pwd);
	}
	return done(TRUE, 0);
}

/* The length handed back leaves out the terminating zero. */
BOOL FtpGetCurrentDirectoryW(void *h, WCHAR *buffer, DWORD *length)
{
	ENTER;
	handle_t *c = get(h, H_FTP, 0);
	if (!c)
		return done(FALSE, ERROR_INVALID_HANDLE);
	size_t n = w16(c->cwd, NULL, 0);
	if (!buffer || *length <= n) {
		*length = n + 1;
		return done(FALSE, ERROR_INSUFFICIENT_BUFFER);
	}
	*length = w16(c->cwd, buffer, *length);
	return done(TRUE, 0);
}

static void set_filetime(DWORD ft[2], time_t t)
{
	uint64_t v = ((uint64_t)t + 11644473600ull) * 10000000ull;
	ft[0] = (DWORD)v;
	ft[1] = (DWORD)(v >> 32);
}

/* One line of a Unix style LIST reply: "drwxr-xr-x 2 user group 4096 Dec 14 00:33 name". */
static int parse_list_line(char *line, WIN32_FIND_DATAW *fd)
{
	char perms[16], mon[4], tm_s[8];
	unsigned long long size;
	int day, n = 0;
	if (sscanf(line, "%15s %*s %*s %*s %llu %3s %d %7s %n", perms, &size, mon, &day, tm_s, &n) < 5 || !n)
		return 0;
	char *name = line + n, *arrow = strstr(name, " -> ");
	if (perms[0] == 'l' && arrow)
		*arrow = 0;
	if (!strcmp(name, ".") || !strcmp(name, ".."))
		return 0;
	memset(fd, 0, sizeof(*fd));
	fd->dwFileAttributes = perms[0] == 'd' ? 0x10 : 0x80;
	fd->nFileSizeHigh = (DWORD)(size >> 32);
	fd->nFileSizeLow = (DWORD)size;
	w16(name, fd->cFileName, 260);
	struct tm t = { 0 };
	time_t now = time(NULL);
	const char *months = "JanFebMarAprMayJunJulAugSepOctNovDec", *m = strstr(months, mon);
	t.tm_mon = m ? (int)(m - months) / 3 : 0;
	t.tm_mday = day;
	if (strchr(tm_s, ':')) {
		/* No year: the date lies within the last half year. */
		sscanf(tm_s, "%d:%d", &t.tm_hour, &t.tm_min);
		t.tm_year = gmtime(&now)->tm_year;
		if (timegm(&t) > now + 86400)
			t.tm_year--;
	} else
		t.tm_year = atoi(tm_s) - 1900;
	time_t when = timegm(&t);
	set_filetime(fd->ftCreationTime, when);
	set_filetime(fd->ftLastAccessTime, when);
	set_filetime(fd->ftLastWriteTime, when);
	return 1;
}

/* The server lists the search path (a directory, a file or a wildcard); no entry is an error. */
void *FtpFindFirstFileW(void *h, const WCHAR *search, WIN32_FIND_DATAW *fd, DWORD flags, uintptr_t context)
{
	ENTER;
	handle_t *c = get(h, H_FTP, 0);
	if (!c)
		return (void *)done(0, ERROR_INVALID_HANDLE);
	char *path = ftp_path(c, search);
	char *cmd = malloc(strlen(path) + 6);
	sprintf(cmd, "LIST %s", path);
	buf_t reply = { 0 };
	ftp_setup(c, NULL);
	curl_easy_setopt(c->curl, CURLOPT_CUSTOMREQUEST, cmd);
	curl_easy_setopt(c->curl, CURLOPT_WRITEFUNCTION, to_buf);
	curl_easy_setopt(c->curl, CURLOPT_WRITEDATA, &reply);
	int error = perform(c->curl, c);
	free(cmd);
	free(path);
	if (error) {
		free(reply.data);
		return (void *)done(0, error);
	}
	WIN32_FIND_DATAW *items = NULL;
	int count = 0;
	for (char *line = reply.data ? strtok(reply.data, "\r\n") : NULL; line; line = strtok(NULL, "\r\n")) {
		items = realloc(items, (count + 1) * sizeof(*items));
		count += parse_list_line(line, &items[count]);
	}
	free(reply.data);
	if (!count) {
		free(items);
		return (void *)done(0, ERROR_NO_MORE_FILES);
	}
	void *r = new_handle(H_FIND, c);
	handle_t *f = get(r, H_FIND, 0);
	f->items = items;
	f->count = count;
	f->next = 1;
	*fd = items[0];
	return (void *)done((long)r, 0);
}

BOOL InternetFindNextFileW(void *h, WIN32_FIND_DATAW *fd)
{
	ENTER;
	handle_t *f = get(h, H_FIND, 0);
	if (!f)
		return done(FALSE, ERROR_INVALID_HANDLE);
	if (f->next >= f->count)
		return done(FALSE, ERROR_NO_MORE_FILES);
	*fd = f->items[f->next++];
	return done(TRUE, 0);
}

/* Reads the remote file into buf. */
static int ftp_download(handle_t *c, const char *path, int ascii, buf_t *buf)
{
	ftp_setup(c, path);
	curl_easy_setopt(c->curl, CURLOPT_TRANSFERTEXT, (long)ascii);
	curl_easy_setopt(c->curl, CURLOPT_WRITEFUNCTION, to_buf);
	curl_easy_setopt(c->curl, CURLOPT_WRITEDATA, buf);
	return perform(c->curl, c);
}

/* The library passes failIfExists false: the local file is overwritten. */
BOOL FtpGetFileW(void *h, const WCHAR *remote, const WCHAR *local, BOOL failIfExists, DWORD attributes, DWORD flags, uintptr_t context)
{
	ENTER;
	handle_t *c = get(h, H_FTP, 0);
	if (!c)
		return done(FALSE, ERROR_INVALID_HANDLE);
	char *path = ftp_path(c, remote), *file = u8(local);
	buf_t data = { 0 };
	FILE *out;
	int error = ftp_download(c, path, (flags & 3) == FTP_TRANSFER_TYPE_ASCII, &data);
	if (!error) {
		if ((out = fopen(file, "wb"))) {
			fwrite(data.data, 1, data.len, out);
			fclose(out);
		} else
			error = ERROR_FILE_NOT_FOUND;
	}
	free(path);
	free(file);
	free(data.data);
	return done(!error, error);
}

BOOL FtpPutFileW(void *h, const WCHAR *local, const WCHAR *remote, DWORD flags, uintptr_t context)
{
	ENTER;
	handle_t *c = get(h, H_FTP, 0);
	if (!c)
		return done(FALSE, ERROR_INVALID_HANDLE);
	char *file = u8(local);
	FILE *in = fopen(file, "rb");
	free(file);
	if (!in)
		return done(FALSE, ERROR_FILE_NOT_FOUND);
	char *path = ftp_path(c, remote);
	ftp_setup(c, path);
	curl_easy_setopt(c->curl, CURLOPT_UPLOAD, 1L);
	curl_easy_setopt(c->curl, CURLOPT_TRANSFERTEXT, (long)((flags & 3) == FTP_TRANSFER_TYPE_ASCII));
	curl_easy_setopt(c->curl, CURLOPT_READDATA, in);
	int error = perform(c->curl, c);
	fclose(in);
	free(path);
	return done(!error, error);
}

void *FtpOpenFileW(void *h, const WCHAR *name, DWORD access, DWORD flags, uintptr_t context)
{
	ENTER;
	handle_t *c = get(h, H_FTP, 0);
	if (!c)
		return (void *)done(0, ERROR_INVALID_HANDLE);
	buf_t data = { 0 };
	char *path = ftp_path(c, name);
	int ascii = (flags & 3) == FTP_TRANSFER_TYPE_ASCII, error = 0;
	if (access == GENERIC_READ && (error = ftp_download(c, path, ascii, &data))) {
		free(path);
		free(data.data);
		return (void *)done(0, error);
	}
	void *r = new_handle(H_FILE, c);
	handle_t *f = get(r, H_FILE, 0);
	f->path = path;
	f->write = access == GENERIC_WRITE;
	f->ascii = ascii;
	f->buf = data;
	return (void *)done((long)r, 0);
}

DWORD FtpGetFileSize(void *h, DWORD *high)
{
	ENTER;
	handle_t *f = get(h, H_FILE, 0);
	if (!f)
		return done(0xFFFFFFFF, ERROR_INVALID_HANDLE);
	if (high)
		*high = (DWORD)((uint64_t)f->buf.len >> 32);
	return done((DWORD)f->buf.len, 0);
}

BOOL InternetReadFile(void *h, void *buffer, DWORD toRead, DWORD *read)
{
	ENTER;
	handle_t *f = get(h, H_FILE, H_REQUEST);
	if (!f || (f->type == H_FILE && f->write))
		return done(FALSE, ERROR_INVALID_HANDLE);
	*read = (DWORD)from_buf(buffer, 1, toRead, &f->buf);
	return done(TRUE, 0);
}

BOOL InternetWriteFile(void *h, const void *buffer, DWORD toWrite, DWORD *written)
{
	ENTER;
	handle_t *f = get(h, H_FILE, 0);
	if (!f || !f->write)
		return done(FALSE, ERROR_INVALID_HANDLE);
	*written = (DWORD)to_buf((char *)buffer, 1, toWrite, &f->buf);
	return done(TRUE, 0);
}

void *HttpOpenRequestW(void *h, const WCHAR *verb, const WCHAR *object, const WCHAR *version, const WCHAR *referrer, const WCHAR **accept, DWORD flags, uintptr_t context)
{
	ENTER;
	handle_t *c = get(h, H_HTTP, 0);
	if (!c)
		return (void *)done(0, ERROR_INVALID_HANDLE);
	void *r = new_handle(H_REQUEST, c);
	handle_t *q = get(r, H_REQUEST, 0);
	q->verb = u8(verb);
	q->object = object && object[0] ? u8(object) : strdup("/");
	char *v = u8(version);
	q->http10 = v && strstr(v, "1.0");
	free(v);
	q->referrer = referrer && referrer[0] ? u8(referrer) : NULL;
	q->noredirect = (flags & INTERNET_FLAG_NO_AUTO_REDIRECT) != 0;
	for (int i = 0; accept && accept[i]; i++) {
		char *a = u8(accept[i]);
		size_t l = q->accept ? strlen(q->accept) : 0;
		q->accept = realloc(q->accept, l + strlen(a) + 3);
		sprintf(q->accept + l, "%s%s", l ? ", " : "", a);
		free(a);
	}
	return (void *)done((long)r, 0);
}

/* Sends the request with its headers ("Name: value" lines) and body, and keeps the reply. */
BOOL HttpSendRequestW(void *h, const WCHAR *headers, DWORD headersLength, const void *optional, DWORD optionalLength)
{
	ENTER;
	handle_t *q = get(h, H_REQUEST, 0);
	if (!q)
		return done(FALSE, ERROR_INVALID_HANDLE);
	handle_t *c = q->parent, *s = c->parent;
	CURL *curl = curl_easy_init();
	char url[4096], line[4200];
	snprintf(url, sizeof(url), "http://%s:%u%s%s", c->host, c->port, q->object[0] == '/' ? "" : "/", q->object);
	curl_easy_setopt(curl, CURLOPT_URL, url);
	curl_easy_setopt(curl, CURLOPT_PROXY, "");
	if (s->agent)
		curl_easy_setopt(curl, CURLOPT_USERAGENT, s->agent);
	if (c->user) {
		curl_easy_setopt(curl, CURLOPT_USERNAME, c->user);
		curl_easy_setopt(curl, CURLOPT_PASSWORD, c->pass ? c->pass : "");
		curl_easy_setopt(curl, CURLOPT_HTTPAUTH, CURLAUTH_ANY);
	}
	if (q->referrer)
		curl_easy_setopt(curl, CURLOPT_REFERER, q->referrer);
	curl_easy_setopt(curl, CURLOPT_FOLLOWLOCATION, (long)!q->noredirect);
	if (q->http10)
		curl_easy_setopt(curl, CURLOPT_HTTP_VERSION, (long)CURL_HTTP_VERSION_1_0);
	/* Only what the caller names is sent: curl's own Accept, Content-Type and Expect go. */
	snprintf(line, sizeof(line), "Accept:%s%s", q->accept ? " " : "", q->accept ? q->accept : "");
	struct curl_slist *list = curl_slist_append(NULL, line);
	list = curl_slist_append(list, "Expect:");
	int typed = 0;
	char *all = NULL;
	if (headers) {
		WCHAR *part = calloc(headersLength + 1, sizeof(WCHAR));
		memcpy(part, headers, headersLength * sizeof(WCHAR));
		all = u8(part);
		free(part);
		for (char *l = strtok(all, "\r\n"); l; l = strtok(NULL, "\r\n")) {
			typed |= !strncasecmp(l, "Content-Type:", 13);
			list = curl_slist_append(list, l);
		}
	}
	if (!typed)
		list = curl_slist_append(list, "Content-Type:");
	curl_easy_setopt(curl, CURLOPT_HTTPHEADER, list);
	if (optionalLength || !strcmp(q->verb, "POST")) {
		curl_easy_setopt(curl, CURLOPT_POSTFIELDS, optional ? optional : "");
		curl_easy_setopt(curl, CURLOPT_POSTFIELDSIZE, (long)optionalLength);
	}
	free(q->buf.data);
	memset(&q->buf, 0, sizeof(q->buf));
	curl_easy_setopt(curl, CURLOPT_WRITEFUNCTION, to_buf);
	curl_easy_setopt(curl, CURLOPT_WRITEDATA, &q->buf);
	int error = perform(curl, q);
	if (!error) {
		curl_easy_getinfo(curl, CURLINFO_RESPONSE_CODE, &q->status);
		curl_easy_getinfo(curl, CURLINFO_CONTENT_LENGTH_DOWNLOAD_T, &q->length);
		q->sent = 1;
	}
	curl_easy_cleanup(curl);
	curl_slist_free_all(list);
	free(all);
	return done(!error, error);
}

/* The status code and the Content-Length, as a number (the library asks for nothing else). */
BOOL HttpQueryInfoW(void *h, DWORD level, void *buffer, DWORD *length, DWORD *index)
{
	ENTER;
	handle_t *q = get(h, H_REQUEST, 0);
	if (!q)
		return done(FALSE, ERROR_INVALID_HANDLE);
	if (!q->sent)
		return done(FALSE, ERROR_INTERNET_INCORRECT_HANDLE_STATE);
	long long value;
	if ((level & 0xFFFF) == HTTP_QUERY_STATUS_CODE)
		value = q->status;
	else if ((level & 0xFFFF) == HTTP_QUERY_CONTENT_LENGTH && q->length >= 0)
		value = q->length;
	else
		return done(FALSE, ERROR_HTTP_HEADER_NOT_FOUND);
	if (!buffer || *length < sizeof(DWORD)) {
		*length = sizeof(DWORD);
		return done(FALSE, ERROR_INSUFFICIENT_BUFFER);
	}
	*(DWORD *)buffer = (DWORD)value;
	*length = sizeof(DWORD);
	return done(TRUE, 0);
}

/* The last reply of the server (or curl's reason when there was none) on this thread. */
BOOL InternetGetLastResponseInfoW(DWORD *error, WCHAR *buffer, DWORD *length)
{
	*error = last_code;
	size_t n = w16(last_response, NULL, 0);
	if (!buffer || *length <= n) {
		*length = n + 1;
		errno = ERROR_INSUFFICIENT_BUFFER;
		return FALSE;
	}
	*length = w16(last_response, buffer, *length);
	return TRUE;
}
