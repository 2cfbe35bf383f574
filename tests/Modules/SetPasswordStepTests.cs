/*
 * Runs SetPasswordStep against the local directory described in the comment below, registered as
 * an Active Directory server. Success is checked two ways: by the step's exit point and by a real
 * bind with the new password through the ldapwhoami command. xUnit builds a new instance per test,
 * so the constructor stores the same registration again before every test. A user that matches no
 * registered server must end on the Failed exit with an error message rather than throwing.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using ActiveDirectory;
using TorveNor.Data.ORMapper;
using TorveNor.Design.Flow;
using TorveNor.ServiceLayer.Services.Accounts.ActiveDirectory;
using Xunit;

namespace Tests.Modules
{
    // Needs slapd on 127.0.0.1 as scripts/setup-ldap.sh sets it up (scripts/setup.sh runs it) and the database of scripts/start-db.sh.
    public class SetPasswordStepTests
    {
        public SetPasswordStepTests()
        {
            // A fixed Id, so every run stores the one registration again instead of adding
            // another. Server, base DN and the elevated account must match the local directory's
            // setup.
            new ORM<ActiveDirectoryServerRegistation>().Store(new ActiveDirectoryServerRegistation
            {
                Id = "tests-corp", Server = "127.0.0.1:389", BaseDN = "ou=Users,dc=corp,dc=local", DomainName = "CORP", DomainLoginPrefix = "corp",
                DefaultEmailDomain = "corp.local", ElevatedUserName = "cn=admin,dc=corp,dc=local", ElevatedUserPassword = "admin"
            });
        }

        private static ResultData SetPassword(string userName, string password)
        {
            // Input keys are the step's input names, spaces included.
            return new SetPasswordStep().Run(new StepStartData(new Dictionary<string, object> { { "User Name", userName }, { "New Password", password } }));
        }

        [Fact]
        public void ThePasswordChangesInTheDirectory()
        {
            // A new 32-hex-digit password each run, so a successful bind can only come from this
            // change.
            string password = Guid.NewGuid().ToString("N");
            Assert.Equal("Done", SetPassword(@"CORP\jdoe", password).ExitPointName);
            // ldapwhoami exits with 0 only if a simple bind as the user's DN with the new password
            // succeeds.
            Process bind = Process.Start(new ProcessStartInfo("ldapwhoami", "-x -H ldap://127.0.0.1 -D \"cn=Jane Doe,ou=Users,dc=corp,dc=local\" -w " + password) { UseShellExecute = false, RedirectStandardOutput = true });
            bind.WaitForExit();
            Assert.Equal(0, bind.ExitCode);
        }

        [Fact]
        public void AMissingUserEndsInFailed()
        {
            // An address under no registered server reaches the Failed exit, and the step puts its
            // message in "Error Message".
            ResultData result = SetPassword("nobody@corp.local", "x");
            Assert.Equal("Failed", result.ExitPointName);
            Assert.Equal("Server could not be found for this user.", result.Data["Error Message"]);
        }
    }
}
