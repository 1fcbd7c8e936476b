/*
 * Stand-in for the TWAIN scanner library TwLib, which is not part of this source and can't be had
 * here (a scanner is a device). It holds only what WelvaTia calls: listing the scan sources and
 * testing a connection to one, and the transfer event type. Its sources are the names listed in
 * the environment variable TWLIB_SOURCES, separated by ';' (none when it is unset); connecting to
 * a listed source succeeds. It transfers no images.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

namespace TwLib.Froms
{
    /// <summary>
    /// The window whose messages the TWAIN session would hook.
    /// </summary>
    public class WinFormsWindowMessageHook
    {
        public WinFormsWindowMessageHook(Form window)
        {
        }
    }
}

namespace TwLib
{
    public class Diagnostics
    {
        public Diagnostics(Froms.WinFormsWindowMessageHook messageHook)
        {
        }

        public List<string> GetSourceNames()
        {
            return (Environment.GetEnvironmentVariable("TWLIB_SOURCES") ?? "")
                .Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries)
                .Select(x => x.Trim()).ToList();
        }

        public bool TestConnectDataSource(string sourceName)
        {
            return GetSourceNames().Contains(sourceName);
        }
    }

    /// <summary>
    /// One transferred image.
    /// </summary>
    public class TransferImageEventArgs : EventArgs
    {
    }
}
