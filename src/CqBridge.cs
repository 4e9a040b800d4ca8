/*
 * Lets native code drive repository operations through CQConnectorInterface. Each entry point
 * copies null-terminated wide-character pointers into managed strings, maps the caller's integer
 * session id to a session name through CRXBridge.CRXDictionary.sessionMap, forwards the call, and
 * returns the outcome as a one-byte bool or a 1/0 int. CreateSession must succeed for an id before
 * the session-based methods can find a name for it. LogoutSession removes that id from sessionMap,
 * userareaMap and customPackageInstalledCache. LoadNewNodeList fills CRXBridge.NewNodeMapAsList,
 * which GetNewNodeCount reads.
 */
using System;
using System.Runtime.InteropServices;

/// <summary>
/// The class holds no fields; every method builds a new CQConnectorInterface for that call only, so
/// whatever lasts between calls lives in the CRXBridge dictionaries and list.
/// </summary>
internal static class CqBridge
{
	/// <summary>
	/// The C runtime's wide-string lowercase routine converts the null-terminated buffer in place
	/// and returns the same pointer. Cdecl matches how the C runtime exports it, and
	/// SuppressUnmanagedCodeSecurity skips the per-call stack walk for unmanaged-code permission.
	/// </summary>
	[DllImport("msvcrt.dll", CallingConvention = CallingConvention.Cdecl)]
	[System.Security.SuppressUnmanagedCodeSecurity]
	internal static extern unsafe char* _wcslwr(char* str);

	/// <summary>
	/// Needs no session. Returns 1 when the connector reports the server as running and 0
	/// otherwise, so the native caller receives a plain integer rather than a marshalled bool.
	/// </summary>
	internal static unsafe int IsServerRunning(char* server)
	{
		int result;
		String serverText;
		CQConnectorInterface connector = null;
		connector = new CQConnectorInterface();
		// The string constructor copies characters up to the first null terminator, so the native
		// buffer is not read after this line.
		serverText = new string(server);
		bool running = connector.CheckIfServerIsRunning(serverText);
		if (running)
		{
			result = 1;
		}
		else
		{
			result = 0;
		}
		return result;
	}

	/// <summary>
	/// The connector's DeleteLocalFile is called statically with the path and the session name.
	/// </summary>
	internal static unsafe void DeleteLocalFile(int cmsSessionId, char* localFilePath)
	{
		String sessionName;
		String localPathText;
		CQConnectorInterface connector = null;
		sessionName = null;
		connector = new CQConnectorInterface();
		localPathText = new string(localFilePath);
		// The Boolean result of TryGetValue is ignored; for an id that was never registered, or
		// was already logged out, sessionName stays null and that null is passed on as it is.
		CRXBridge.CRXDictionary.sessionMap.TryGetValue(cmsSessionId, out sessionName);
		CQConnectorInterface.DeleteLocalFile(localPathText, sessionName);
	}

	/// <summary>
	/// Returns 1 and registers the id only when the connector reports the session as created; on 0
	/// the maps are untouched. The U1 attributes make each bool a single byte on the native side.
	/// </summary>
	internal static unsafe int CreateSession(int cmsSessionId, char* name, char* server, char* user, char* password, char* workspace, char* userarea, char* pid, char* mainIsServer, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] bool isDebugLogOn, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] bool isResolveOneLevelDepOn, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] bool checkInWithDep, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] bool useoauth)
	{
		String userareaText;
		int result;
		String nameText;
		String workspaceText;
		String userText;
		String passwordText;
		String serverText;
		String lowerNameText;
		String pidText;
		String mainIsServerText;
		CQConnectorInterface connector = null;
		connector = new CQConnectorInterface();
		// nameText is copied before _wcslwr runs because _wcslwr lowercases the caller's buffer in
		// place; in the other order both strings would be lowercase. For "MySite", nameText is
		// "MySite" and lowerNameText is "mysite".
		nameText = new string(name);
		lowerNameText = new string(_wcslwr(name));
		serverText = new string(server);
		userText = new string(user);
		passwordText = new string(password);
		workspaceText = new string(workspace);
		userareaText = new string(userarea);
		pidText = new string(pid);
		mainIsServerText = new string(mainIsServer);
		// The four flags are passed through unchanged; only the text arguments are converted.
		bool created = connector.CreateCRXSession(nameText, serverText, userText, passwordText, workspaceText, userareaText, pidText, mainIsServerText, isDebugLogOn, isResolveOneLevelDepOn, checkInWithDep, useoauth);
		if (created)
		{
			// Dictionary.Add throws ArgumentException when the key already exists, so an id must
			// be logged out before it is used again. The name is stored with its original case.
			CRXBridge.CRXDictionary.sessionMap.Add(cmsSessionId, nameText);
			// The stored value joins the user area and the lowercased name with a backslash. For
			// example, userarea "C:\work" and name "MySite" give "C:\work\mysite".
			CRXBridge.CRXDictionary.userareaMap.Add(cmsSessionId, userareaText + "\\" + lowerNameText);
			result = 1;
		}
		else
		{
			result = 0;
		}
		return result;
	}

	/// <summary>
	/// Returns nothing, so the native caller gets no success or failure signal from this path. The
	/// session name is looked up just before the call and may be null for an unknown id.
	/// </summary>
	internal static unsafe void CheckinNode(int cmsSessionId, char* xmlFileName, char* versionLabel, char* originalNodePath)
	{
		String originalNodePathText;
		String versionLabelText;
		String xmlFileNameText;
		String sessionName;
		CQConnectorInterface connector = null;
		sessionName = null;
		connector = new CQConnectorInterface();
		xmlFileNameText = new string(xmlFileName);
		versionLabelText = new string(versionLabel);
		originalNodePathText = new string(originalNodePath);
		CRXBridge.CRXDictionary.sessionMap.TryGetValue(cmsSessionId, out sessionName);
		connector.CRXNodeCheckin(sessionName, xmlFileNameText, versionLabelText, originalNodePathText);
	}

	[return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
	internal static unsafe bool CancelCheckoutNode(int cmsSessionId, char* nodePath, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] bool revertAllFile, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] bool revertUnchangedFile)
	{
		bool result;
		String nodePathText;
		String sessionName;
		CQConnectorInterface connector = null;
		sessionName = null;
		connector = new CQConnectorInterface();
		nodePathText = new string(nodePath);
		CRXBridge.CRXDictionary.sessionMap.TryGetValue(cmsSessionId, out sessionName);
		bool succeeded = connector.CRXNodeCancelCheckout(sessionName, nodePathText, revertAllFile, revertUnchangedFile);
		if (succeeded)
		{
			result = true;
		}
		else
		{
			result = false;
		}
		return result;
	}

	[return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
	internal static unsafe bool DeleteNode(int cmsSessionId, char* nodePath, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] bool choice)
	{
		bool result;
		String nodePathText;
		String sessionName;
		CQConnectorInterface connector = null;
		sessionName = null;
		connector = new CQConnectorInterface();
		nodePathText = new string(nodePath);
		CRXBridge.CRXDictionary.sessionMap.TryGetValue(cmsSessionId, out sessionName);
		bool succeeded = connector.CRXNodeDelete(sessionName, nodePathText, choice);
		if (succeeded)
		{
			result = true;
		}
		else
		{
			result = false;
		}
		return result;
	}

	/// <summary>
	/// Does nothing for an id that is not in sessionMap, so a second logout for the same id has no
	/// effect.
	/// </summary>
	internal static void LogoutSession(int cmsSessionId)
	{
		String sessionName;
		CQConnectorInterface connector = null;
		sessionName = null;
		connector = new CQConnectorInterface();
		CRXBridge.CRXDictionary.sessionMap.TryGetValue(cmsSessionId, out sessionName);
		if (sessionName != null)
		{
			// The connector logout runs before the map entries are removed; if it throws, all
			// three entries stay in place.
			connector.CRXSessionLogout(sessionName);
			// Dictionary.Remove returns false instead of throwing when a key is absent, so an id
			// that never had a cached package result is still cleaned up.
			CRXBridge.CRXDictionary.sessionMap.Remove(cmsSessionId);
			CRXBridge.CRXDictionary.userareaMap.Remove(cmsSessionId);
			CRXBridge.CRXDictionary.customPackageInstalledCache.Remove(cmsSessionId);
		}
	}

	[return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
	internal static unsafe bool PathExists(int cmsSessionId, char* path)
	{
		bool result;
		String pathText;
		String sessionName;
		CQConnectorInterface connector = null;
		sessionName = null;
		connector = new CQConnectorInterface();
		CRXBridge.CRXDictionary.sessionMap.TryGetValue(cmsSessionId, out sessionName);
		pathText = new string(path);
		bool exists = connector.PathExist(sessionName, pathText);
		if (exists)
		{
			result = true;
		}
		else
		{
			result = false;
		}
		return result;
	}

	[return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
	internal static bool RefreshSession(int cmsSessionId)
	{
		bool result;
		String sessionName;
		CQConnectorInterface connector = null;
		sessionName = null;
		connector = new CQConnectorInterface();
		CRXBridge.CRXDictionary.sessionMap.TryGetValue(cmsSessionId, out sessionName);
		bool succeeded = connector.CRXSessionRefresh(sessionName);
		if (succeeded)
		{
			result = true;
		}
		else
		{
			result = false;
		}
		return result;
	}

	[return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
	internal static unsafe bool RefreshNode(int cmsSessionId, char* nodePath)
	{
		bool result;
		String nodePathText;
		String sessionName;
		CQConnectorInterface connector = null;
		sessionName = null;
		connector = new CQConnectorInterface();
		CRXBridge.CRXDictionary.sessionMap.TryGetValue(cmsSessionId, out sessionName);
		nodePathText = new string(nodePath);
		bool succeeded = connector.CRXNodeRefresh(sessionName, nodePathText);
		if (succeeded)
		{
			result = true;
		}
		else
		{
			result = false;
		}
		return result;
	}

	[return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
	internal static unsafe bool IsNodeDamAsset(int cmsSessionId, char* nodePath)
	{
		bool result;
		String nodePathText;
		String sessionName;
		CQConnectorInterface connector = null;
		sessionName = null;
		connector = new CQConnectorInterface();
		CRXBridge.CRXDictionary.sessionMap.TryGetValue(cmsSessionId, out sessionName);
		nodePathText = new string(nodePath);
		bool isDamAsset = connector.CRXIsNodeDamAsset(sessionName, nodePathText);
		if (isDamAsset)
		{
			result = true;
		}
		else
		{
			result = false;
		}
		return result;
	}

	[return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
	internal static unsafe bool NodeContainsFMDependents(int cmsSessionId, char* nodePath)
	{
		bool result;
		String nodePathText;
		String sessionName;
		CQConnectorInterface connector = null;
		sessionName = null;
		connector = new CQConnectorInterface();
		CRXBridge.CRXDictionary.sessionMap.TryGetValue(cmsSessionId, out sessionName);
		nodePathText = new string(nodePath);
		bool containsDependents = connector.CRXNodeContainsFMDependents(sessionName, nodePathText);
		if (containsDependents)
		{
			result = true;
		}
		else
		{
			result = false;
		}
		return result;
	}

	[return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
	internal static bool IsMissingFileListEmpty()
	{
		bool result;
		CQConnectorInterface connector = null;
		connector = new CQConnectorInterface();
		bool isEmpty = connector.IsMissingFileListEmpty();
		if (isEmpty)
		{
			result = true;
		}
		else
		{
			result = false;
		}
		return result;
	}

	[return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
	internal static unsafe bool IsMissingFileListEmpty(char* localPath)
	{
		bool result;
		String localPathText;
		CQConnectorInterface connector = null;
		connector = new CQConnectorInterface();
		localPathText = new string(localPath);
		bool isEmpty = connector.IsMissingFileListEmpty(localPathText);
		if (isEmpty)
		{
			result = true;
		}
		else
		{
			result = false;
		}
		return result;
	}

	[return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
	internal static unsafe bool CheckNodeVersion(int cmsSessionId, char* nodePath, char* version)
	{
		bool result;
		String versionText;
		String nodePathText;
		String sessionName;
		CQConnectorInterface connector = null;
		sessionName = null;
		connector = new CQConnectorInterface();
		CRXBridge.CRXDictionary.sessionMap.TryGetValue(cmsSessionId, out sessionName);
		nodePathText = new string(nodePath);
		versionText = new string(version);
		result = false;
		return result;
	}

	[return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
	internal static unsafe bool ReadPreference(char* prefFileName, char* appDataPrefFile)
	{
		bool result;
		String appDataPrefFileText;
		String prefFileNameText;
		CQConnectorInterface connector = null;
		connector = new CQConnectorInterface();
		prefFileNameText = new string(prefFileName);
		appDataPrefFileText = new string(appDataPrefFile);
		bool succeeded = connector.CQReadPreference(prefFileNameText, appDataPrefFileText);
		if (succeeded)
		{
			result = true;
		}
		else
		{
			result = false;
		}
		return result;
	}

	[return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
	internal static unsafe bool NodeSupportsDamAsset(int cmsSessionId, char* nodePath)
	{
		bool result;
		String nodePathText;
		String sessionName;
		CQConnectorInterface connector = null;
		sessionName = null;
		connector = new CQConnectorInterface();
		CRXBridge.CRXDictionary.sessionMap.TryGetValue(cmsSessionId, out sessionName);
		nodePathText = new string(nodePath);
		bool supported = connector.CQNodeSupportsDamAsset(sessionName, nodePathText);
		if (supported)
		{
			result = true;
		}
		else
		{
			result = false;
		}
		return result;
	}

	[return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
	internal static unsafe bool IsNode(int cmsSessionId, char* nodePath)
	{
		bool result;
		String nodePathText;
		String sessionName;
		CQConnectorInterface connector = null;
		sessionName = null;
		connector = new CQConnectorInterface();
		nodePathText = new string(nodePath);
		CRXBridge.CRXDictionary.sessionMap.TryGetValue(cmsSessionId, out sessionName);
		bool isNode = connector.CRXIsNode(sessionName, nodePathText);
		if (isNode)
		{
			result = true;
		}
		else
		{
			result = false;
		}
		return result;
	}

	/// <summary>
	/// A setting with no session id. The folder list is passed as a single string, and any
	/// splitting into folders is left to the connector.
	/// </summary>
	internal static unsafe void SetShowDamFilesOnly([System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] bool value, char* damFolders)
	{
		String damFoldersText;
		CQConnectorInterface connector = null;
		connector = new CQConnectorInterface();
		damFoldersText = new string(damFolders);
		connector.SetShowDamFilesOnly(value, damFoldersText);
	}

	/// <summary>
	/// The integer is passed to the connector unchanged, next to the allowed-character string.
	/// </summary>
	internal static unsafe void SetAllowedChar(int value, char* allowedChars)
	{
		String allowedCharsText;
		CQConnectorInterface connector = null;
		connector = new CQConnectorInterface();
		allowedCharsText = new string(allowedChars);
		connector.SetAllowedChar(value, allowedCharsText);
	}

	[return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
	internal static unsafe bool CopyNode(int cmsSessionId, char* srcPath, char* dstPath, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] bool toMove)
	{
		bool result;
		String dstPathText;
		String srcPathText;
		String sessionName;
		CQConnectorInterface connector = null;
		sessionName = null;
		connector = new CQConnectorInterface();
		srcPathText = new string(srcPath);
		dstPathText = new string(dstPath);
		CRXBridge.CRXDictionary.sessionMap.TryGetValue(cmsSessionId, out sessionName);
		bool succeeded = connector.CRXCopyNode(sessionName, srcPathText, dstPathText, toMove);
		if (succeeded)
		{
			result = true;
		}
		else
		{
			result = false;
		}
		return result;
	}

	[return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
	internal static bool GetNodeInternalErrorStatus()
	{
		bool result;
		CQConnectorInterface connector = null;
		connector = new CQConnectorInterface();
		bool hasError = connector.GetNodeInternalErrorStatus();
		if (hasError)
		{
			result = true;
		}
		else
		{
			result = false;
		}
		return result;
	}

	[return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
	internal static unsafe bool GetNodeInternalErrorStatus(char* localPath)
	{
		bool result;
		String localPathText;
		CQConnectorInterface connector = null;
		connector = new CQConnectorInterface();
		localPathText = new string(localPath);
		bool hasError = connector.GetNodeInternalErrorStatus(localPathText);
		if (hasError)
		{
			result = true;
		}
		else
		{
			result = false;
		}
		return result;
	}

	/// <summary>
	/// The message is copied before the connector call, so the native caller may free its buffer
	/// once this method returns.
	/// </summary>
	internal static unsafe void SetNodeIsLockedMessage(char* message)
	{
		String messageText;
		CQConnectorInterface connector = null;
		connector = new CQConnectorInterface();
		messageText = new string(message);
		connector.SetNodeIsLockedMsg(messageText);
	}

	/// <summary>
	/// Same copy-then-forward pattern as SetNodeIsLockedMessage, for a different connector message
	/// setter.
	/// </summary>
	internal static unsafe void SetNodeNameHasInvalidCharsMessage(char* message)
	{
		String messageText;
		CQConnectorInterface connector = null;
		connector = new CQConnectorInterface();
		messageText = new string(message);
		connector.SetNodeNameHasInvalidCharsMsg(messageText);
	}

	/// <summary>
	/// Passes the flag straight to the connector; no session is involved.
	/// </summary>
	internal static void SetSortChildren([System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] bool value)
	{
		CQConnectorInterface connector = null;
		connector = new CQConnectorInterface();
		connector.SetSortChildren(value);
	}

	/// <summary>
	/// The one-byte flag is forwarded without change.
	/// </summary>
	internal static void SetLogging([System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] bool value)
	{
		CQConnectorInterface connector = null;
		connector = new CQConnectorInterface();
		connector.SetLogging(value);
	}

	/// <summary>
	/// Forwards to the connector's lower-case setter setResolveLevelOneDep.
	/// GetResolveLevelOneDependencies reads the value back through getResolveLevelOneDep.
	/// </summary>
	internal static void SetResolveLevelOneDependencies([System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] bool value)
	{
		CQConnectorInterface connector = null;
		connector = new CQConnectorInterface();
		connector.setResolveLevelOneDep(value);
	}

	[return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
	internal static bool GetResolveLevelOneDependencies()
	{
		bool result;
		CQConnectorInterface connector = null;
		connector = new CQConnectorInterface();
		bool resolveLevelOneDep = connector.getResolveLevelOneDep();
		if (resolveLevelOneDep)
		{
			result = true;
		}
		else
		{
			result = false;
		}
		return result;
	}

	[return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
	internal static unsafe bool IsCutNotAllowedOnNode(int cmsSessionId, char* nodePath)
	{
		bool result;
		String nodePathText;
		String sessionName;
		CQConnectorInterface connector = null;
		sessionName = null;
		connector = new CQConnectorInterface();
		nodePathText = new string(nodePath);
		CRXBridge.CRXDictionary.sessionMap.TryGetValue(cmsSessionId, out sessionName);
		bool notAllowed = connector.CutIsNotAllowedOnNode(sessionName, nodePathText);
		if (notAllowed)
		{
			result = true;
		}
		else
		{
			result = false;
		}
		return result;
	}

	/// <summary>
	/// Calls the connector method spelled ClearRenterantData; nothing in this class holds data to
	/// clear.
	/// </summary>
	internal static void ClearReentrantData()
	{
		CQConnectorInterface connector = null;
		connector = new CQConnectorInterface();
		connector.ClearRenterantData();
	}

	/// <summary>
	/// Returns nothing; the readOnly and withDeps flags go to the connector unchanged with the
	/// session name and path.
	/// </summary>
	internal static unsafe void MarkNodeForOperation(int cmsSessionId, char* nodePath, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] bool readOnly, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] bool withDeps)
	{
		String nodePathText;
		String sessionName;
		CQConnectorInterface connector = null;
		sessionName = null;
		connector = new CQConnectorInterface();
		CRXBridge.CRXDictionary.sessionMap.TryGetValue(cmsSessionId, out sessionName);
		nodePathText = new string(nodePath);
		connector.CQMarkNodeForOperation(sessionName, nodePathText, readOnly, withDeps);
	}

	[return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
	internal static bool CheckoutAndDownloadAllNodes(int cmsSessionId, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] bool checkoutWithDependents)
	{
		bool result;
		String sessionName;
		CQConnectorInterface connector = null;
		sessionName = null;
		connector = new CQConnectorInterface();
		CRXBridge.CRXDictionary.sessionMap.TryGetValue(cmsSessionId, out sessionName);
		bool succeeded = connector.CQCheckoutAndDownloadAllNodes(sessionName, checkoutWithDependents);
		if (succeeded)
		{
			result = true;
		}
		else
		{
			result = false;
		}
		return result;
	}

	[return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
	internal static bool CancelCheckoutAllNodes(int cmsSessionId, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] bool revertAllFile, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] bool revertUnchangedFile)
	{
		bool result;
		String sessionName;
		CQConnectorInterface connector = null;
		sessionName = null;
		connector = new CQConnectorInterface();
		CRXBridge.CRXDictionary.sessionMap.TryGetValue(cmsSessionId, out sessionName);
		bool succeeded = connector.CQCancelCheckoutAllNodes(sessionName, revertAllFile, revertUnchangedFile);
		if (succeeded)
		{
			result = true;
		}
		else
		{
			result = false;
		}
		return result;
	}

	[return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
	internal static bool DownloadAllNodes(int cmsSessionId)
	{
		bool result;
		String sessionName;
		CQConnectorInterface connector = null;
		sessionName = null;
		connector = new CQConnectorInterface();
		CRXBridge.CRXDictionary.sessionMap.TryGetValue(cmsSessionId, out sessionName);
		bool succeeded = connector.CQDownloadAllNodes(sessionName);
		if (succeeded)
		{
			result = true;
		}
		else
		{
			result = false;
		}
		return result;
	}

	/// <summary>
	/// The integer is passed through without a range check here.
	/// </summary>
	internal static void SetMaxThreads(int value)
	{
		CQConnectorInterface connector = null;
		connector = new CQConnectorInterface();
		connector.SetMaxThreads(value);
	}

	/// <summary>
	/// Replaces the shared newNodeStringList with whatever the static connector call returns; each
	/// call overwrites the previous list.
	/// </summary>
	internal static void LoadNewNodeList()
	{
		CQConnectorInterface connector = null;
		connector = new CQConnectorInterface();
		CRXBridge.NewNodeMapAsList.newNodeStringList = CQConnectorInterface.GetNewNodeSetAsStringList();
	}

	/// <summary>
	/// Makes no connector call. The count comes from the list stored by the last LoadNewNodeList,
	/// so it only reflects changes after that method is called again.
	/// </summary>
	internal static int GetNewNodeCount()
	{
		int result = CRXBridge.NewNodeMapAsList.newNodeStringList.Length;
		return result;
	}

	[return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
	internal static unsafe bool IsNodeCheckedOutByCurrentUser(int cmsSessionId, char* nodePath)
	{
		bool result;
		String nodePathText;
		String sessionName;
		CQConnectorInterface connector = null;
		sessionName = null;
		connector = new CQConnectorInterface();
		nodePathText = new string(nodePath);
		CRXBridge.CRXDictionary.sessionMap.TryGetValue(cmsSessionId, out sessionName);
		bool checkedOut = connector.IsNodeIsCheckedOutByCurrentUser(sessionName, nodePathText);
		if (checkedOut)
		{
			result = true;
		}
		else
		{
			result = false;
		}
		return result;
	}

	[return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
	internal static unsafe bool IsNodeCheckedOut(int cmsSessionId, char* nodePath)
	{
		bool result;
		String nodePathText;
		String sessionName;
		CQConnectorInterface connector = null;
		sessionName = null;
		connector = new CQConnectorInterface();
		nodePathText = new string(nodePath);
		CRXBridge.CRXDictionary.sessionMap.TryGetValue(cmsSessionId, out sessionName);
		bool checkedOut = connector.IsNodeIsCheckedOut(sessionName, nodePathText);
		if (checkedOut)
		{
			result = true;
		}
		else
		{
			result = false;
		}
		return result;
	}

	/// <summary>
	/// Copies the message and hands it to the connector; no session is involved.
	/// </summary>
	internal static unsafe void SetMissingFileMessage(char* message)
	{
		String messageText;
		CQConnectorInterface connector = null;
		connector = new CQConnectorInterface();
		messageText = new string(message);
		connector.SetMissingFileMessage(messageText);
	}

	/// <summary>
	/// The flag is forwarded unchanged.
	/// </summary>
	internal static void SetExplicitLockUnlockMenus([System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] bool value)
	{
		CQConnectorInterface connector = null;
		connector = new CQConnectorInterface();
		connector.SetExplicitLockUnlockMenus(value);
	}

	[return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
	internal static unsafe bool LockNode(int cmsSessionId, char* nodePath)
	{
		bool result;
		String nodePathText;
		String sessionName;
		CQConnectorInterface connector = null;
		sessionName = null;
		connector = new CQConnectorInterface();
		nodePathText = new string(nodePath);
		CRXBridge.CRXDictionary.sessionMap.TryGetValue(cmsSessionId, out sessionName);
		bool locked = connector.LockNode(sessionName, nodePathText);
		if (locked)
		{
			result = true;
		}
		else
		{
			result = false;
		}
		return result;
	}

	[return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
	internal static unsafe bool UnlockNode(int cmsSessionId, char* nodePath)
	{
		bool result;
		String nodePathText;
		String sessionName;
		CQConnectorInterface connector = null;
		sessionName = null;
		connector = new CQConnectorInterface();
		nodePathText = new string(nodePath);
		CRXBridge.CRXDictionary.sessionMap.TryGetValue(cmsSessionId, out sessionName);
		bool unlocked = connector.UnlockNode(sessionName, nodePathText);
		if (unlocked)
		{
			result = true;
		}
		else
		{
			result = false;
		}
		return result;
	}

	[return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
	internal static unsafe bool StartReviewComments(int cmsSessionId, char* filePath)
	{
		bool result;
		String sessionName;
		String filePathText;
		CQConnectorInterface connector = null;
		sessionName = null;
		connector = new CQConnectorInterface();
		CRXBridge.CRXDictionary.sessionMap.TryGetValue(cmsSessionId, out sessionName);
		if (sessionName != null)
		{
			filePathText = new string(filePath);
			bool started = connector.CQStartReviewComments(sessionName, filePathText);
			if (started)
			{
				result = true;
			}
			else
			{
				result = false;
			}
		}
		else
		{
			result = false;
		}
		return result;
	}

	[return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
	internal static unsafe bool AddReviewComment(int cmsSessionId, char* filePath, char* comment)
	{
		bool result;
		String sessionName;
		String commentText;
		String filePathText;
		CQConnectorInterface connector = null;
		sessionName = null;
		connector = new CQConnectorInterface();
		CRXBridge.CRXDictionary.sessionMap.TryGetValue(cmsSessionId, out sessionName);
		if (sessionName != null)
		{
			filePathText = new string(filePath);
			commentText = new string(comment);
			bool added = connector.CQAddReviewComment(sessionName, filePathText, commentText);
			if (added)
			{
				result = true;
			}
			else
			{
				result = false;
			}
		}
		else
		{
			result = false;
		}
		return result;
	}

	[return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
	internal static unsafe bool AddReviewReply(int cmsSessionId, char* filePath, char* commentId, char* reply)
	{
		String sessionName;
		bool result;
		String replyText;
		String commentIdText;
		String filePathText;
		CQConnectorInterface connector = null;
		sessionName = null;
		connector = new CQConnectorInterface();
		CRXBridge.CRXDictionary.sessionMap.TryGetValue(cmsSessionId, out sessionName);
		if (sessionName != null)
		{
			filePathText = new string(filePath);
			commentIdText = new string(commentId);
			replyText = new string(reply);
			result = connector.CQAddReviewReply(sessionName, filePathText, commentIdText, replyText);
		}
		else
		{
			result = false;
		}
		return result;
	}

	/// <summary>
	/// Returns the connector's integer unchanged; 0 is returned when the id has no session.
	/// </summary>
	internal static unsafe int IsUnderReview(int cmsSessionId, char* filePath)
	{
		String sessionName;
		int result;
		String filePathText;
		CQConnectorInterface connector = null;
		sessionName = null;
		connector = new CQConnectorInterface();
		CRXBridge.CRXDictionary.sessionMap.TryGetValue(cmsSessionId, out sessionName);
		if (sessionName != null)
		{
			filePathText = new string(filePath);
			result = connector.CQIsUnderReview(sessionName, filePathText);
		}
		else
		{
			result = 0;
		}
		return result;
	}

	[return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
	internal static unsafe bool ChangeCommentStatus(int cmsSessionId, char* filePath, char* commentId, char* status)
	{
		String sessionName;
		bool result;
		String statusText;
		String commentIdText;
		String filePathText;
		CQConnectorInterface connector = null;
		sessionName = null;
		connector = new CQConnectorInterface();
		CRXBridge.CRXDictionary.sessionMap.TryGetValue(cmsSessionId, out sessionName);
		if (sessionName != null)
		{
			filePathText = new string(filePath);
			commentIdText = new string(commentId);
			statusText = new string(status);
			result = connector.CQCommentStatusChange(sessionName, filePathText, commentIdText, statusText);
		}
		else
		{
			result = false;
		}
		return result;
	}

	[return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
	internal static bool IsCustomPackageInstalled(int cmsSessionId)
	{
		bool result;
		String sessionName;
		bool installed;
		CQConnectorInterface connector = null;
		sessionName = null;
		connector = new CQConnectorInterface();
		CRXBridge.CRXDictionary.sessionMap.TryGetValue(cmsSessionId, out sessionName);
		if (sessionName != null)
		{
			if (CRXBridge.CRXDictionary.customPackageInstalledCache.ContainsKey(cmsSessionId))
			{
				result = CRXBridge.CRXDictionary.customPackageInstalledCache[cmsSessionId];
			}
			else
			{
				installed = CQConnectorInterface.CQIsCustomPackageInstalled(sessionName);
				// The indexer assignment adds the entry, and unlike Add it would overwrite one
				// that already exists.
				CRXBridge.CRXDictionary.customPackageInstalledCache[cmsSessionId] = installed;
				result = installed;
			}
		}
		else
		{
			result = false;
		}
		return result;
	}

	/// <summary>
	/// All three values, including the port, are passed as text; no parsing or validation happens
	/// here.
	/// </summary>
	internal static unsafe void SetupProxySettings(char* proxyType, char* proxyServer, char* proxyPort)
	{
		String proxyPortText;
		String proxyServerText;
		String proxyTypeText;
		CQConnectorInterface connector = null;
		connector = new CQConnectorInterface();
		proxyTypeText = new string(proxyType);
		proxyServerText = new string(proxyServer);
		proxyPortText = new string(proxyPort);
		connector.SetupProxySettings(proxyTypeText, proxyServerText, proxyPortText);
	}

	/// <summary>
	/// Needs no session; forwards to ClearProcessedCacheForConnector.
	/// </summary>
	internal static void ClearProcessedCache()
	{
		CQConnectorInterface connector = null;
		connector = new CQConnectorInterface();
		connector.ClearProcessedCacheForConnector();
	}
}
