/*
 * Runs the SQL date-time check in the Pre phase at ordinal 5000 and turns any failure into a
 * DecisionsConfigurationException.
 */
using System;
using TorveNor.ServiceLayer;
using TorveNor.ServiceLayer.Services.ScheduledJob;
using TorveNor;

namespace RenroNix.BootInitializers
{
    /// <summary>
    /// Declared without an access modifier, so it is internal to its assembly.
    /// </summary>
    class IsAppTimeEqualToDBTime : IBootInitializable
    {

        public string Name
        {
            get
            {
                return "Check if SQLServer Time is Other Than Application Time";
            }
        }

        public InitializablePhase Phase
        {
            get { return InitializablePhase.Pre;  }
        }

        public void Initialize()
        {
            try
            {
                SQLDatetimeController.Check();
            }
            catch(Exception e)
            {
                // Only the caught exception's Message is kept in the new exception, not its type
                // or stack trace; the \r\n puts that message on its own line.
                throw new DecisionsConfigurationException(String.Format("There is an error during SQL Time Check.\r\nThe error is: {0}", e.Message));
            }
        }

        public int Ordinal
        {
            get { return 5000; }
        }

        // The interface asks for it: the hosts of the other database checks (EnforceDBExists).
        public InitializableHost[] Environments => new InitializableHost[] { InitializableHost.WindowsService, InitializableHost.IIS, InitializableHost.Console };
    }
}
