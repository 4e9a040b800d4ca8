using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;
using Xunit;

// The bridge and the connector keep static state, so the tests run one at a time.
[CollectionDefinition("bridge", DisableParallelization = true)]
public class BridgeCollection { }

/// <summary>
/// Joins the bridge as the native host does: a temporary server folder and user area per test,
/// NUL-terminated buffers for every text, and each session opened here logged out at the end.
/// </summary>
[Collection("bridge")]
public abstract unsafe class BridgeTest : IDisposable
{
	protected const string Node = "/content/dam/a.fm";
	protected readonly string Server = NewFolder(), Userarea = NewFolder();
	readonly List<int> opened = new List<int>();

	static string NewFolder() => Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Path.GetRandomFileName())).FullName;

	protected static char* W(string text) => (char*)Marshal.StringToHGlobalUni(text);

	protected int Open(int id, char* name = null, string server = null)
	{
		opened.Add(id);
		return CqBridge.CreateSession(id, name == null ? W("Proj") : name, W(server ?? Server), W("tester"), W(""), W("crx.default"), W(Userarea), W("1"), W("true"), false, false, false, false);
	}

	protected string LocalFile(string text)
	{
		string path = Path.Combine(Userarea, Path.GetRandomFileName());
		File.WriteAllText(path, text);
		return path;
	}

	protected void Checkin(int id, string node, string text) => CqBridge.CheckinNode(id, W(LocalFile(text)), W("1.0"), W(node));

	protected void CheckOut(int id, string node)
	{
		CqBridge.MarkNodeForOperation(id, W(node), false, false);
		Assert.True(CqBridge.CheckoutAndDownloadAllNodes(id, false));
	}

	protected string LocalCopy(string node) => Path.Join(Userarea, "proj", node);

	public void Dispose()
	{
		opened.ForEach(CqBridge.LogoutSession);
		Directory.Delete(Server, true);
		Directory.Delete(Userarea, true);
	}
}
