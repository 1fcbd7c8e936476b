using System;
using System.IO;

namespace WelvaTia.Tests
{
    /// <summary>
    /// Makes the test domain look like the program's own process: the program's code reads its
    /// settings through the entry assembly and keeps its files beside it (Application.StartupPath),
    /// which the test host leaves unset. Executing this assembly once makes it the entry
    /// assembly, with the program's App.config as its config and the test output as its folder.
    /// </summary>
    public static class ProgramProcess
    {
        static ProgramProcess()
        {
            AppDomain.CurrentDomain.ExecuteAssembly(typeof(ProgramProcess).Assembly.Location);
        }

        public static void Start()
        {
        }

        public static int Main()
        {
            return 0;
        }
    }
}
