/*
 * Holds a named boot step: the delegate to run and a RunInThread flag, which starts false and can
 * only be set after construction.
 */
using System.Threading;

namespace RenroNix.Instances.Implementations
{
    public class BootStep
    {
        public BootStep(string name, ThreadStart stepMethod)
        {
            this.name = name;
            this.stepMethod = stepMethod;
        }

        private string name;
        public string Name { get { return name; } }

        private ThreadStart stepMethod;
        public ThreadStart StepMethod { get { return stepMethod; } }

        private bool runInThread; public bool RunInThread { get => runInThread; set => runInThread = value; }
    }
}
