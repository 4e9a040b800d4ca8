using System;
using System.Collections.Generic;

namespace CRXBridge
{
	/// <summary>
	/// Per-id state shared by every CqBridge call: the session name, the user-area key and the
	/// cached custom-package answer of each session id.
	/// </summary>
	internal static class CRXDictionary
	{
		internal static Dictionary<int, String> sessionMap = new Dictionary<int, String>();
		internal static Dictionary<int, String> userareaMap = new Dictionary<int, String>();
		internal static Dictionary<int, bool> customPackageInstalledCache = new Dictionary<int, bool>();
	}

	/// <summary>
	/// The snapshot of the connector's new-node set that CqBridge.LoadNewNodeList takes.
	/// </summary>
	internal static class NewNodeMapAsList
	{
		internal static String[] newNodeStringList;
	}
}
