/*
 * Tests the Active Directory authentication manager as SecurityAutofacModule wires it, with a fake
 * directory client registered after the module. Autofac resolves the last registration by default,
 * so the manager gets the fake. The fake records the arguments of any bind and returns a preset
 * entry for any email. The tests cover a successful bind, refusal of blocked account states, an
 * unknown email, null arguments, and the real client's check of empty input.
 */
using System;
using Autofac;
using DRAVEVIO.DS.ActiveDirectory.Client;
using DRAVEVIO.DS.Security;
using DRAVEVIO.DS.Security.Api.Authentication.ActiveDirectory;
using DRAVEVIO.DS.Security.Api.Authentication.ActiveDirectory.Client;
using Xunit;

public class AdAuthenticationTests
{
    /// <summary>
    /// Bound stays null until Authenticate is called, so a null Bound proves no bind happened.
    /// </summary>
    class Directory : IActiveDirectoryClient
    {
        public ActiveDirectoryEntry Entry;
        public string Bound;
        public bool Authenticate(string fqdn, string login, string password) { Bound = $"{fqdn}|{login}|{password}"; return true; }
        public ActiveDirectoryEntry GetEntryByEmail(string email) => Entry;
    }

    // The manager as the security module registers it, with the directory in place of the server.
    static IAdAuthenticationManager Manager(Directory directory)
    {
        var builder = new ContainerBuilder();
        builder.RegisterModule(new SecurityAutofacModule());
        builder.RegisterInstance(directory).As<IActiveDirectoryClient>();
        // Each call builds a new container, so tests share no manager.
        return builder.Build().Resolve<IAdAuthenticationManager>();
    }

    [Fact]
    public void Authenticate_binds_with_the_login_and_domain_found_for_the_email()
    {
        var directory = new Directory { Entry = new ActiveDirectoryEntry { Domain = "corp.local", Login = "jd@corp.local" } };
        Assert.True(Manager(directory).Authenticate("john@corp.com", "pw"));
        Assert.Equal("corp.local|jd@corp.local|pw", directory.Bound);
    }

    [Theory]
    [InlineData(UserAccountState.ACCOUNT_DISABLE)]
    [InlineData(UserAccountState.LOCKOUT)]
    [InlineData(UserAccountState.PASSWORD_EXPIRED)]
    public void Authenticate_refuses_a_blocked_account_without_binding(UserAccountState state)
    {
        // An extra flag is OR'd in, so the blocking bit must be found among other bits.
        var directory = new Directory { Entry = new ActiveDirectoryEntry { State = state | (UserAccountState)0x200 } };
        Assert.False(Manager(directory).Authenticate("john@corp.com", "pw"));
        Assert.Null(directory.Bound);
    }

    [Fact]
    public void Authenticate_of_an_unknown_email_throws_account_not_found()
    {
        // With no Entry the lookup returns null, and the exception names the email searched for.
        var ex = Assert.Throws<ActiveDirectoryAccountNotFoundException>(() => Manager(new Directory()).Authenticate("nobody@corp.com", "pw"));
        Assert.Contains("nobody@corp.com", ex.Message);
    }

    [Theory]
    [InlineData(null, "pw")]
    [InlineData("john@corp.com", null)]
    public void Authenticate_without_email_or_password_throws(string email, string password)
    {
        Assert.Throws<ArgumentNullException>(() => Manager(new Directory()).Authenticate(email, password));
    }

    [Theory]
    [InlineData("", "pw")]
    [InlineData("jd", "")]
    [InlineData(null, "pw")]
    public void Client_refuses_an_empty_login_or_password_before_binding(string login, string password)
    {
        // The client is built with null, and an empty or null login or password returns false.
        Assert.False(new ActiveDirectoryClient(null).Authenticate("corp.local", login, password));
    }
}
