/*
 * Reads the bridge's per-id dictionaries directly to pin down the rules the jobs depend on.
 * Entries are made only when a session is created, and logout removes all of them. The
 * custom-package answer stays cached until logout. Ids with no session are refused.
 */
using System;
using System.IO;
using Xunit;
using static CRXBridge.CRXDictionary;

/// <summary>The bridge's own rules that the jobs rest on.</summary>
public unsafe class RuleTests : BridgeTest
{
	[Fact]
	public void CreateSessionRecordsOnlyOnSuccessAndOnlyOnce()
	{
		char* name = W("MyProj");
		Assert.Equal(1, Open(30, name));
		Assert.Equal("MyProj", sessionMap[30]);
		// The bridge lower-cases the host's name buffer in place, yet sessionMap keeps the
		// original MyProj.
		Assert.Equal("myproj", new string(name));
		Assert.Equal(Userarea + "\\myproj", userareaMap[30]);
		Assert.Equal(0, Open(31, server: Path.Join(Server, "missing")));
		Assert.False(sessionMap.ContainsKey(31));
		Assert.False(userareaMap.ContainsKey(31));
		// A second CreateSession for an id still in use is expected to throw rather than return 0.
		Assert.Throws<ArgumentException>(() => Open(30));
	}

	[Fact]
	public void LogoutForgetsEveryPerIdEntry()
	{
		Open(32);
		CqBridge.IsCustomPackageInstalled(32);
		CqBridge.LogoutSession(32);
		Assert.False(sessionMap.ContainsKey(32));
		Assert.False(userareaMap.ContainsKey(32));
		Assert.False(customPackageInstalledCache.ContainsKey(32));
		CqBridge.LogoutSession(32);
	}

	[Fact]
	public void CustomPackageAnswerIsCachedUntilLogout()
	{
		Open(33);
		Assert.False(CqBridge.IsCustomPackageInstalled(33));
		Directory.CreateDirectory(Path.Join(Server, "etc", "packages", "tools"));
		// Still false because the first answer is cached, and only logout drops it.
		Assert.False(CqBridge.IsCustomPackageInstalled(33));
		CqBridge.LogoutSession(33);
		Open(33);
		Assert.True(CqBridge.IsCustomPackageInstalled(33));
	}

	[Fact]
	public void ReviewMethodsRefuseAnUnknownId()
	{
		Open(34);
		string file = LocalFile("text");
		CqBridge.StartReviewComments(34, W(file));
		CqBridge.AddReviewComment(34, W(file), W("Too long."));
		Assert.False(CqBridge.StartReviewComments(35, W(file)));
		Assert.False(CqBridge.AddReviewComment(35, W(file), W("Again.")));
		Assert.False(CqBridge.AddReviewReply(35, W(file), W("1"), W("No.")));
		Assert.False(CqBridge.ChangeCommentStatus(35, W(file), W("1"), W("closed")));
		Assert.Equal(0, CqBridge.IsUnderReview(35, W(file)));
	}

	[Fact]
	public void CheckNodeVersionIsAlwaysFalse()
	{
		Open(36);
		Checkin(36, Node, "v1");
		Assert.False(CqBridge.CheckNodeVersion(36, W(Node), W("1.0")));
	}
}
