/*
 * Takes one session through the bridge in the order a host would: it checks the server, creates
 * session 1 and checks a local file in to a node. It then loads the new-node list, checks the node
 * out and downloads it, locks it, opens a review on the file with one comment, and logs out. Each
 * result is printed, and the run stops early only when CreateSession returns 0.
 */
using System;
using System.Runtime.InteropServices;

// Plays the native host's part: every argument reaches the bridge as a NUL-terminated char*
// buffer of the host's own. Arguments: server folder, user area, local file, node path.
unsafe
{
	// Marshal.StringToHGlobalUni copies the text into unmanaged memory as UTF-16 with a closing
	// NUL, matching the host buffers described above.
	static char* Buffer(string text) => (char*)Marshal.StringToHGlobalUni(text);

	// Needs at least four arguments: with fewer, args[3] throws IndexOutOfRangeException before
	// any bridge call.
	char* server = Buffer(args[0]), userarea = Buffer(args[1]), file = Buffer(args[2]), node = Buffer(args[3]);
	const int id = 1;

	Console.WriteLine($"IsServerRunning: {CqBridge.IsServerRunning(server)}");
	int created = CqBridge.CreateSession(id, Buffer("Example"), server, Buffer(Environment.UserName), Buffer(""), Buffer("crx.default"), userarea, Buffer(Environment.ProcessId.ToString()), Buffer("true"), false, false, false, false);
	Console.WriteLine($"CreateSession: {created}");
	if (created == 0)
	{
		Console.WriteLine("No session could be created: stopping.");
		return;
	}

	CqBridge.CheckinNode(id, file, Buffer("1.0"), node);
	Console.WriteLine("CheckinNode: done");
	Console.WriteLine($"PathExists: {CqBridge.PathExists(id, node)}");
	CqBridge.LoadNewNodeList();
	Console.WriteLine($"GetNewNodeCount: {CqBridge.GetNewNodeCount()}");
	CqBridge.MarkNodeForOperation(id, node, false, false);
	Console.WriteLine($"CheckoutAndDownloadAllNodes: {CqBridge.CheckoutAndDownloadAllNodes(id, false)}");
	Console.WriteLine($"IsNodeCheckedOutByCurrentUser: {CqBridge.IsNodeCheckedOutByCurrentUser(id, node)}");
	Console.WriteLine($"LockNode: {CqBridge.LockNode(id, node)}");
	Console.WriteLine($"StartReviewComments: {CqBridge.StartReviewComments(id, file)}");
	Console.WriteLine($"AddReviewComment: {CqBridge.AddReviewComment(id, file, Buffer("Looks good."))}");
	Console.WriteLine($"IsUnderReview: {CqBridge.IsUnderReview(id, file)}");
	Console.WriteLine($"IsCustomPackageInstalled: {CqBridge.IsCustomPackageInstalled(id)}");
	CqBridge.LogoutSession(id);
	Console.WriteLine("LogoutSession: done");
}
