/*
 * Runs each bridge job once against the temporary server folder and user area that BridgeTest sets
 * up. Each test that opens a session takes its own id, from 11 to 21, so its entries in the
 * bridge's static dictionaries don't meet another test's. Most tests check a node in first so the
 * server has something to act on.
 */
using System.IO;
using Xunit;

/// <summary>One short test a job, each through CqBridge as the host calls it.</summary>
public unsafe class JobTests : BridgeTest
{
	[Fact]
	public void ServerCheck()
	{
		Assert.Equal(1, CqBridge.IsServerRunning(W(Server)));
		Assert.Equal(0, CqBridge.IsServerRunning(W(Path.Join(Server, "missing"))));
	}

	[Fact]
	public void CheckinCreatesTheNode()
	{
		Open(11);
		Checkin(11, Node, "v1");
		Assert.True(CqBridge.PathExists(11, W(Node)));
		Assert.True(CqBridge.IsNode(11, W(Node)));
	}

	[Fact]
	public void NewNodeCountIsTheLastSnapshot()
	{
		Open(12);
		// A random name makes sure this checkin adds a node that isn't already in the new-node
		// set, which earlier tests in the same run may have filled.
		string node = "/content/dam/" + Path.GetRandomFileName();
		CqBridge.LoadNewNodeList();
		int before = CqBridge.GetNewNodeCount();
		Checkin(12, node, "v1");
		// GetNewNodeCount reads the snapshot from the last LoadNewNodeList, so the checkin alone
		// leaves it unchanged: with before at 3, it still reads 3 here and reads 4 only after the
		// next load.
		Assert.Equal(before, CqBridge.GetNewNodeCount());
		CqBridge.LoadNewNodeList();
		Assert.Contains(node, CRXBridge.NewNodeMapAsList.newNodeStringList);
		Assert.Equal(CRXBridge.NewNodeMapAsList.newNodeStringList.Length, CqBridge.GetNewNodeCount());
		Assert.Equal(before + 1, CqBridge.GetNewNodeCount());
	}

	[Fact]
	public void BulkCheckoutAndDownload()
	{
		Open(13);
		Checkin(13, Node, "v1");
		CheckOut(13, Node);
		// The local copy lies under the user area in a folder named after the session in lower
		// case, so Proj gives proj.
		Assert.Equal("v1", File.ReadAllText(LocalCopy(Node)));
		Assert.True(CqBridge.IsNodeCheckedOutByCurrentUser(13, W(Node)));
		Checkin(13, Node, "v2");
		CqBridge.MarkNodeForOperation(13, W(Node), true, false);
		// The checkout already downloaded this local path, so this download is expected to skip
		// the copy and leave v1 even though the server now holds v2.
		Assert.True(CqBridge.DownloadAllNodes(13));
		Assert.Equal("v1", File.ReadAllText(LocalCopy(Node)));
		// Clearing the processed cache lets the next download copy again, which brings v2 down.
		CqBridge.ClearProcessedCache();
		CqBridge.MarkNodeForOperation(13, W(Node), true, false);
		Assert.True(CqBridge.DownloadAllNodes(13));
		Assert.Equal("v2", File.ReadAllText(LocalCopy(Node)));
	}

	[Fact]
	public void CancelCheckout()
	{
		Open(14);
		Checkin(14, Node, "v1");
		CheckOut(14, Node);
		File.WriteAllText(LocalCopy(Node), "edited");
		Assert.True(CqBridge.CancelCheckoutNode(14, W(Node), true, false));
		// revertAll is true, so cancelling copies the server's v1 back over the local edit.
		Assert.Equal("v1", File.ReadAllText(LocalCopy(Node)));
		Assert.False(CqBridge.IsNodeCheckedOut(14, W(Node)));
		CheckOut(14, Node);
		// CheckOut's marks were used up by its own download, so the node is marked again for
		// CancelCheckoutAllNodes.
		CqBridge.MarkNodeForOperation(14, W(Node), false, false);
		Assert.True(CqBridge.CancelCheckoutAllNodes(14, false, false));
		Assert.False(CqBridge.IsNodeCheckedOut(14, W(Node)));
	}

	[Fact]
	public void NodeQueries()
	{
		Open(15);
		Checkin(15, Node, "v1");
		Assert.True(CqBridge.IsNodeDamAsset(15, W(Node)));
		Assert.True(CqBridge.NodeSupportsDamAsset(15, W("/content/dam")));
		// Holds because a.fm lies two levels below /content, and a .fm file anywhere beneath the
		// folder counts.
		Assert.True(CqBridge.NodeContainsFMDependents(15, W("/content")));
		Assert.False(CqBridge.IsCutNotAllowedOnNode(15, W(Node)));
		Assert.False(CqBridge.IsNodeCheckedOut(15, W(Node)));
		CheckOut(15, Node);
		Assert.True(CqBridge.IsCutNotAllowedOnNode(15, W(Node)));
		Assert.True(CqBridge.IsNodeCheckedOut(15, W(Node)));
		Assert.True(CqBridge.IsNodeCheckedOutByCurrentUser(15, W(Node)));
	}

	[Fact]
	public void RefreshNodeFetchesTheLocalCopy()
	{
		Open(16);
		Checkin(16, Node, "v1");
		Assert.True(CqBridge.RefreshNode(16, W(Node)));
		Assert.Equal("v1", File.ReadAllText(LocalCopy(Node)));
	}

	[Fact]
	public void CopyAndMove()
	{
		Open(17);
		Checkin(17, Node, "v1");
		Assert.True(CqBridge.CopyNode(17, W(Node), W("/content/dam/b.fm"), false));
		Assert.True(CqBridge.CopyNode(17, W("/content/dam/b.fm"), W("/content/dam/c.fm"), true));
		Assert.True(CqBridge.PathExists(17, W(Node)));
		Assert.False(CqBridge.PathExists(17, W("/content/dam/b.fm")));
		Assert.True(CqBridge.PathExists(17, W("/content/dam/c.fm")));
		// With the check on, a new name may hold only letters, digits and the given characters, so
		// the space in "d e.fm" makes the next copy fail.
		CqBridge.SetAllowedChar(1, W("._-"));
		try
		{
			Assert.False(CqBridge.CopyNode(17, W(Node), W("/content/dam/d e.fm"), false));
			Assert.True(CqBridge.GetNodeInternalErrorStatus());
			// The failure is recorded against the local copy path of the source node, not of the
			// destination.
			Assert.True(CqBridge.GetNodeInternalErrorStatus(W(LocalCopy(Node))));
		}
		finally
		{
			// The allowed-character setting is static, so it is reset in finally to keep later
			// copies in the run from failing.
			CqBridge.SetAllowedChar(0, W(""));
		}
	}

	[Fact]
	public void DeleteNodeAndLocalFile()
	{
		Open(18);
		Checkin(18, Node, "v1");
		CqBridge.RefreshNode(18, W(Node));
		Assert.True(CqBridge.DeleteNode(18, W(Node), true));
		Assert.False(CqBridge.PathExists(18, W(Node)));
		Assert.False(File.Exists(LocalCopy(Node)));
		string file = LocalFile("x");
		CqBridge.DeleteLocalFile(18, W(file));
		Assert.False(File.Exists(file));
	}

	[Fact]
	public void LockAndUnlock()
	{
		Open(19);
		Checkin(19, Node, "v1");
		Assert.True(CqBridge.LockNode(19, W(Node)));
		Assert.True(CqBridge.UnlockNode(19, W(Node)));
		Assert.False(CqBridge.UnlockNode(19, W(Node)));
	}

	[Fact]
	public void ReviewComments()
	{
		Open(20);
		string file = LocalFile("text");
		Assert.True(CqBridge.StartReviewComments(20, W(file)));
		Assert.True(CqBridge.AddReviewComment(20, W(file), W("Too long.")));
		Assert.True(CqBridge.AddReviewReply(20, W(file), W("1"), W("Shortened.")));
		Assert.True(CqBridge.ChangeCommentStatus(20, W(file), W("1"), W("closed")));
		Assert.Equal(1, CqBridge.IsUnderReview(20, W(file)));
	}

	[Fact]
	public void MissingFilesUntilReentrantDataIsCleared()
	{
		Open(21);
		// Cleared first because the missing-file list is shared across tests and may already hold
		// entries.
		CqBridge.ClearReentrantData();
		string missing = Path.Join(Userarea, "missing.fm");
		CqBridge.CheckinNode(21, W(missing), W("1.0"), W(Node));
		Assert.False(CqBridge.IsMissingFileListEmpty());
		Assert.False(CqBridge.IsMissingFileListEmpty(W(missing)));
		CqBridge.ClearReentrantData();
		Assert.True(CqBridge.IsMissingFileListEmpty());
		Assert.True(CqBridge.IsMissingFileListEmpty(W(missing)));
	}

	[Fact]
	public void ReadPreference()
	{
		string none = Path.Join(Userarea, "none.pref");
		Assert.True(CqBridge.ReadPreference(W(LocalFile("maxThreads=4")), W(none)));
		Assert.False(CqBridge.ReadPreference(W(none), W(none)));
	}

	[Fact]
	public void ResolveLevelOneDependenciesReadsBack()
	{
		CqBridge.SetResolveLevelOneDependencies(true);
		Assert.True(CqBridge.GetResolveLevelOneDependencies());
		CqBridge.SetResolveLevelOneDependencies(false);
		Assert.False(CqBridge.GetResolveLevelOneDependencies());
	}
}
