/*
 * Resets a directory user's password as a workflow step. Run reads the user name and new password
 * and finds the registered server for that user. It strips a domain prefix or an email suffix from
 * the name, then calls SetUserPassword. The outcome and input names that OutcomeScenarios and
 * InputData declare must match the strings Run uses.
 */
using System;
using System.Collections.Generic;
using TorveNor;
using TorveNor.Design.Flow;
using TorveNor.Design.Flow.Mapping;
using TorveNor.ServiceLayer;
using TorveNor.ServiceLayer.Services.Accounts;
using TorveNor.ServiceLayer.Services.Accounts.ActiveDirectory;

namespace ActiveDirectory
{
    [AutoRegisterStep("Set New Password", "Integration/Active Directory/Users")]
    [AutoRegisterAgentFlowElementStep("Set New Password", "Integration/Active Directory/Users")]
    public class SetPasswordStep : ISyncStep
    {
        private static Log log = new Log("Active Directory");
        public ResultData Run(StepStartData data)
        {
            // Both casts throw if a value is not a string, and these keys must match those
            // declared in InputData.
            string userName = (string)data.Data["User Name"];
            string password = (string)data.Data["New Password"];

            string errorMessage = "";

            ActiveDirectoryUtilities util = new ActiveDirectoryUtilities();
            // A null result means no registered server matches this user, which leads to Failed
            // without a reset attempt.
            ActiveDirectoryServerRegistation serverObj = util.GetServerByUserName(userName);

            if (serverObj != null)
            {
                string reloginName = userName;

                // See if we need to strip the domain or domain login prefix from the username
                if (userName.StartsWith(serverObj.DomainName, StringComparison.OrdinalIgnoreCase) || userName.StartsWith(serverObj.DomainLoginPrefix, StringComparison.OrdinalIgnoreCase))
                {
                    // Keeps the text after the first backslash, so CORP\jdoe becomes jdoe; with no
                    // backslash, IndexOf gives -1 and Substring(0) keeps the whole name.
                    reloginName = userName.Substring(userName.IndexOf("\\") + 1);
                }
                // See if we need to strip the default email portion from the username
                if (userName.Contains(serverObj.DefaultEmailDomain))
                {
                    int atIndex = userName.IndexOf('@');
                    reloginName = atIndex >= 0 ? userName.Substring(0, atIndex) : userName;
                }

                log.LogDebug("Resetting password for user: {0}", reloginName);
                // Reports "Done" only when this call returns; an exception it throws is reported
                // as the Failed outcome.
                try
                {
                    serverObj.SetUserPassword(reloginName, password);
                }
                catch (Exception ex)
                {
                    log.LogWarn("AD password reset failed for user: {0}", reloginName);
                    errorMessage = ex.Message;
                    // The exception message becomes the Error Message output that the Failed
                    // scenario declares.
                    return new ResultData("Failed", new Dictionary<string, object>() { { "Error Message", errorMessage } });
                }
            }
            else
            {
                log.LogWarn("Trying to do an AD password reset for a user but no matching AD server could be found.");
                errorMessage = "Server could not be found for this user.";
                return new ResultData("Failed", new Dictionary<string, object>() { { "Error Message", errorMessage } });
            }
        
            return new ResultData("Done");
        }

        public OutcomeScenarioData[] OutcomeScenarios
        {
            get
            {
                // A new array is built on each read, and its names must match the ResultData
                // values that Run returns.
                return new OutcomeScenarioData[] 
                { 
                    new OutcomeScenarioData("Done"),
                    new OutcomeScenarioData("Failed", new DataDescription(typeof(string), "Error Message"))
                };
            }
        }

        public DataDescription[] InputData
        {
            get
            {
                // Renaming either input here needs the same change to the lookups at the top of
                // Run.
                return new DataDescription[]
                {
                    new DataDescription(typeof (string), "User Name"),
                    new DataDescription(typeof (string), "New Password")
                };
            }
        }
    }
}
