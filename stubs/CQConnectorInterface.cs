using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

/// <summary>
/// Stand-in for the connector library and the content repository server it talks to, neither of
/// which can be had here. The server is a local folder: node path /content/dam/a.fm is the file
/// &lt;server&gt;/content/dam/a.fm, and a folder is a node too. All state is static, because the
/// bridge builds a fresh instance for every call. Sign-in, browsing, logging, menus, threads and
/// the network are not rebuilt.
/// </summary>
public class CQConnectorInterface
{
	class Session
	{
		public string Server, User, LocalRoot;
	}

	class Mark
	{
		public string Session, Path;
		public bool ReadOnly;
	}

	class Comment
	{
		public string Text, Status;
		public List<string> Replies = new List<string>();
	}

	static readonly Dictionary<string, Session> sessions = new Dictionary<string, Session>();
	static readonly Dictionary<string, string> checkouts = new Dictionary<string, string>();
	static readonly Dictionary<string, string> locks = new Dictionary<string, string>();
	static readonly List<Mark> marks = new List<Mark>();
	static readonly HashSet<string> newNodes = new HashSet<string>();
	static readonly List<string> missingFiles = new List<string>();
	static bool lastOperationFailed;
	static readonly HashSet<string> failedLocalPaths = new HashSet<string>();
	static readonly HashSet<string> processed = new HashSet<string>();
	static readonly Dictionary<string, Dictionary<string, Comment>> reviews = new Dictionary<string, Dictionary<string, Comment>>();
	static readonly Dictionary<string, string> preferences = new Dictionary<string, string>();
	static bool resolveLevelOneDep;
	static int allowedCharCheck;
	static string allowedChars = "";
	static string missingFileMessage, nodeIsLockedMessage, invalidCharsMessage;
	static bool showDamFilesOnly, sortChildren, logging, explicitLockUnlockMenus;
	static string damFolders, proxyType, proxyServer, proxyPort;
	static int maxThreads;

	static Session Find(string name) => name != null && sessions.TryGetValue(name, out Session session) ? session : null;

	static string OnServer(Session session, string path) => Path.Join(session.Server, path);

	static string LocalCopy(Session session, string path) => Path.Join(session.LocalRoot, path);

	static bool Exists(string fullPath) => File.Exists(fullPath) || Directory.Exists(fullPath);

	static void Copy(string from, string to)
	{
		if (Directory.Exists(from))
		{
			Directory.CreateDirectory(to);
			foreach (string entry in Directory.EnumerateFileSystemEntries(from))
				Copy(entry, Path.Join(to, Path.GetFileName(entry)));
			return;
		}
		Directory.CreateDirectory(Path.GetDirectoryName(to));
		File.Copy(from, to, true);
	}

	static void Delete(string fullPath)
	{
		if (Directory.Exists(fullPath))
			Directory.Delete(fullPath, true);
		else if (File.Exists(fullPath))
			File.Delete(fullPath);
	}

	static bool Failed(string localPath, string message)
	{
		lastOperationFailed = true;
		failedLocalPaths.Add(localPath);
		Tell(message, localPath);
		return false;
	}

	static void Tell(string message, string what)
	{
		if (message != null)
			Console.Error.WriteLine(message + " " + what);
	}

	static void MissingFile(string localPath)
	{
		missingFiles.Add(localPath);
		Tell(missingFileMessage, localPath);
	}

	static bool HeldByOther(Dictionary<string, string> holders, Session session, string path) =>
		holders.TryGetValue(OnServer(session, path), out string user) && user != session.User;

	static bool HeldBy(Dictionary<string, string> holders, Session session, string path) =>
		holders.TryGetValue(OnServer(session, path), out string user) && user == session.User;

	static bool Held(Session session, string path) =>
		checkouts.ContainsKey(OnServer(session, path)) || locks.ContainsKey(OnServer(session, path));

	public bool CheckIfServerIsRunning(string server) => Directory.Exists(server);

	public static void DeleteLocalFile(string localPath, string session)
	{
		if (Find(session) != null && File.Exists(localPath))
			File.Delete(localPath);
	}

	public bool CreateCRXSession(string name, string server, string user, string password, string workspace, string userarea, string pid, string mainIsServer, bool debugLog, bool resolveOneLevelDep, bool checkInWithDep, bool useOAuth)
	{
		if (!Directory.Exists(server) || string.IsNullOrEmpty(user))
			return false;
		sessions[name] = new Session { Server = server, User = user, LocalRoot = Path.Combine(userarea, name.ToLowerInvariant()) };
		return true;
	}

	public void CRXSessionLogout(string name)
	{
		if (name != null)
			sessions.Remove(name);
	}

	public bool CRXSessionRefresh(string name)
	{
		Session session = Find(name);
		return session != null && Directory.Exists(session.Server);
	}

	public bool PathExist(string session, string path)
	{
		Session found = Find(session);
		return found != null && Exists(OnServer(found, path));
	}

	public bool CRXIsNode(string session, string path)
	{
		Session found = Find(session);
		return found != null && File.Exists(OnServer(found, path));
	}

	public bool CRXIsNodeDamAsset(string session, string path) =>
		CRXIsNode(session, path) && path.StartsWith("/content/dam/");

	public bool CQNodeSupportsDamAsset(string session, string path) =>
		Find(session) != null && (path == "/content/dam" || path.StartsWith("/content/dam/"));

	public bool CRXNodeContainsFMDependents(string session, string path)
	{
		Session found = Find(session);
		if (found == null || !Directory.Exists(OnServer(found, path)))
			return false;
		return Directory.EnumerateFiles(OnServer(found, path), "*", SearchOption.AllDirectories)
			.Any(file => new[] { ".fm", ".book", ".mif" }.Contains(Path.GetExtension(file).ToLowerInvariant()));
	}

	public bool CutIsNotAllowedOnNode(string session, string path)
	{
		Session found = Find(session);
		return found != null && Held(found, path);
	}

	public void CRXNodeCheckin(string session, string localFile, string versionLabel, string nodePath)
	{
		Session found = Find(session);
		if (found == null)
			return;
		if (!File.Exists(localFile))
		{
			MissingFile(localFile);
			Failed(localFile, null);
			return;
		}
		string node = OnServer(found, nodePath);
		if (!Exists(node))
			newNodes.Add(nodePath);
		Copy(localFile, node);
		if (HeldBy(checkouts, found, nodePath))
			checkouts.Remove(node);
		lastOperationFailed = false;
	}

	public void CQMarkNodeForOperation(string session, string path, bool readOnly, bool withDeps)
	{
		if (Find(session) != null)
			marks.Add(new Mark { Session = session, Path = path, ReadOnly = readOnly });
	}

	static List<Mark> TakeMarks(string session)
	{
		List<Mark> taken = marks.Where(mark => mark.Session == session).ToList();
		marks.RemoveAll(mark => mark.Session == session);
		return taken;
	}

	bool DownloadMarked(string session, bool checkout)
	{
		Session found = Find(session);
		if (found == null)
			return false;
		bool allSucceeded = true;
		foreach (Mark mark in TakeMarks(session))
		{
			string local = LocalCopy(found, mark.Path);
			if (!Exists(OnServer(found, mark.Path)))
			{
				MissingFile(local);
				allSucceeded = false;
			}
			else if (checkout && HeldByOther(checkouts, found, mark.Path))
			{
				allSucceeded = Failed(local, null);
			}
			else
			{
				if (processed.Add(local))
					Copy(OnServer(found, mark.Path), local);
				if (checkout && !mark.ReadOnly)
					checkouts[OnServer(found, mark.Path)] = found.User;
			}
		}
		lastOperationFailed = !allSucceeded;
		return allSucceeded;
	}

	public bool CQCheckoutAndDownloadAllNodes(string session, bool withDependents) => DownloadMarked(session, true);

	public bool CQDownloadAllNodes(string session) => DownloadMarked(session, false);

	public bool CQCancelCheckoutAllNodes(string session, bool revertAll, bool revertUnchanged)
	{
		if (Find(session) == null)
			return false;
		bool allSucceeded = true;
		foreach (Mark mark in TakeMarks(session))
			allSucceeded &= CRXNodeCancelCheckout(session, mark.Path, revertAll, revertUnchanged);
		return allSucceeded;
	}

	public bool CRXNodeCancelCheckout(string session, string path, bool revertAllFile, bool revertUnchangedFile)
	{
		Session found = Find(session);
		if (found == null || !HeldBy(checkouts, found, path))
			return false;
		checkouts.Remove(OnServer(found, path));
		if (revertAllFile)
			Copy(OnServer(found, path), LocalCopy(found, path));
		return true;
	}

	public bool CRXNodeRefresh(string session, string path)
	{
		Session found = Find(session);
		if (found == null || !Exists(OnServer(found, path)))
			return false;
		if (!HeldBy(checkouts, found, path))
			Copy(OnServer(found, path), LocalCopy(found, path));
		return true;
	}

	public bool CRXCopyNode(string session, string src, string dst, bool toMove)
	{
		Session found = Find(session);
		if (found == null)
			return false;
		string from = OnServer(found, src), to = OnServer(found, dst), local = LocalCopy(found, src);
		string name = dst.Substring(dst.LastIndexOf('/') + 1);
		if (!Exists(from) || Exists(to))
			return Failed(local, null);
		if (allowedCharCheck != 0 && !name.All(c => char.IsLetterOrDigit(c) || allowedChars.Contains(c)))
			return Failed(local, invalidCharsMessage);
		if (toMove && Held(found, src))
			return Failed(local, nodeIsLockedMessage);
		Copy(from, to);
		if (toMove)
			Delete(from);
		newNodes.Add(dst);
		lastOperationFailed = false;
		return true;
	}

	public bool CRXNodeDelete(string session, string path, bool choice)
	{
		Session found = Find(session);
		if (found == null || !Exists(OnServer(found, path)))
			return false;
		if (HeldByOther(locks, found, path))
		{
			Tell(nodeIsLockedMessage, path);
			return false;
		}
		Delete(OnServer(found, path));
		if (choice)
			Delete(LocalCopy(found, path));
		return true;
	}

	public bool LockNode(string session, string path)
	{
		Session found = Find(session);
		if (found == null || !Exists(OnServer(found, path)) || HeldByOther(locks, found, path))
			return false;
		locks[OnServer(found, path)] = found.User;
		return true;
	}

	public bool UnlockNode(string session, string path)
	{
		Session found = Find(session);
		return found != null && HeldBy(locks, found, path) && locks.Remove(OnServer(found, path));
	}

	public bool IsNodeIsCheckedOut(string session, string path)
	{
		Session found = Find(session);
		return found != null && checkouts.ContainsKey(OnServer(found, path));
	}

	public bool IsNodeIsCheckedOutByCurrentUser(string session, string path)
	{
		Session found = Find(session);
		return found != null && HeldBy(checkouts, found, path);
	}

	public bool IsMissingFileListEmpty() => missingFiles.Count == 0;

	public bool IsMissingFileListEmpty(string localPath) =>
		!missingFiles.Any(missing => missing == localPath || missing.StartsWith(localPath.TrimEnd('/', '\\') + Path.DirectorySeparatorChar));

	public void SetMissingFileMessage(string message) => missingFileMessage = message;

	public bool GetNodeInternalErrorStatus() => lastOperationFailed;

	public bool GetNodeInternalErrorStatus(string localPath) => failedLocalPaths.Contains(localPath);

	public void ClearRenterantData()
	{
		marks.Clear();
		missingFiles.Clear();
		lastOperationFailed = false;
		failedLocalPaths.Clear();
	}

	public void ClearProcessedCacheForConnector() => processed.Clear();

	public static string[] GetNewNodeSetAsStringList() => newNodes.ToArray();

	public bool CQReadPreference(string prefFile, string appDataPrefFile)
	{
		bool found = false;
		foreach (string file in new[] { prefFile, appDataPrefFile }.Where(File.Exists))
		{
			found = true;
			foreach (string[] pair in File.ReadAllLines(file).Select(line => line.Split('=', 2)).Where(pair => pair.Length == 2))
				preferences[pair[0].Trim()] = pair[1].Trim();
		}
		return found;
	}

	public void setResolveLevelOneDep(bool value) => resolveLevelOneDep = value;

	public bool getResolveLevelOneDep() => resolveLevelOneDep;

	public void SetAllowedChar(int value, string chars)
	{
		allowedCharCheck = value;
		allowedChars = chars ?? "";
	}

	public void SetNodeIsLockedMsg(string message) => nodeIsLockedMessage = message;

	public void SetNodeNameHasInvalidCharsMsg(string message) => invalidCharsMessage = message;

	public void SetShowDamFilesOnly(bool value, string folders)
	{
		showDamFilesOnly = value;
		damFolders = folders;
	}

	public void SetSortChildren(bool value) => sortChildren = value;

	public void SetLogging(bool value) => logging = value;

	public void SetExplicitLockUnlockMenus(bool value) => explicitLockUnlockMenus = value;

	public void SetMaxThreads(int value) => maxThreads = value;

	public void SetupProxySettings(string type, string server, string port)
	{
		proxyType = type;
		proxyServer = server;
		proxyPort = port;
	}

	public bool CQStartReviewComments(string session, string filePath)
	{
		if (Find(session) == null || !File.Exists(filePath))
			return false;
		if (!reviews.ContainsKey(filePath))
			reviews[filePath] = new Dictionary<string, Comment>();
		return true;
	}

	public bool CQAddReviewComment(string session, string filePath, string comment)
	{
		if (Find(session) == null || !reviews.TryGetValue(filePath, out var comments))
			return false;
		comments[(comments.Count + 1).ToString()] = new Comment { Text = comment };
		return true;
	}

	Comment FindComment(string session, string filePath, string commentId) =>
		Find(session) != null && reviews.TryGetValue(filePath, out var comments) && comments.TryGetValue(commentId, out Comment comment) ? comment : null;

	public bool CQAddReviewReply(string session, string filePath, string commentId, string reply)
	{
		Comment comment = FindComment(session, filePath, commentId);
		comment?.Replies.Add(reply);
		return comment != null;
	}

	public int CQIsUnderReview(string session, string filePath) => Find(session) != null && reviews.ContainsKey(filePath) ? 1 : 0;

	public bool CQCommentStatusChange(string session, string filePath, string commentId, string status)
	{
		Comment comment = FindComment(session, filePath, commentId);
		if (comment != null)
			comment.Status = status;
		return comment != null;
	}

	public static bool CQIsCustomPackageInstalled(string session)
	{
		Session found = Find(session);
		string packages = found == null ? null : Path.Join(found.Server, "etc", "packages");
		return packages != null && Directory.Exists(packages) && Directory.EnumerateFileSystemEntries(packages, "*", SearchOption.AllDirectories).Any();
	}
}
