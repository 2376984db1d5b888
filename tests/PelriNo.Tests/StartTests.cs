using PelriNo.Views;
using Xunit;

namespace PelriNo.Tests;

public class StartTests
{
    [Fact]
    public async Task Login_opens_the_shell_with_the_session_set()
    {
        await using var s = await AppSession.StartAsync();
        var dashboard = await s.LoginAsync();
        Assert.Equal("1001", App.PATNO);
        Assert.IsType<MasterPage>(s.Host.App.MainPage);
    }
}
