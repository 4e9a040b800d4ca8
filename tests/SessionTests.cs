/*
 * Checks that a session refreshes after creation and no longer refreshes after logout.
 */
using Xunit;

public unsafe class SessionTests : BridgeTest
{
	[Fact]
	public void CreateRefreshAndLogOut()
	{
		Assert.Equal(1, Open(1));
		Assert.True(CqBridge.RefreshSession(1));
		CqBridge.LogoutSession(1);
		Assert.False(CqBridge.RefreshSession(1));
	}
}
