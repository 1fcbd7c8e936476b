/*
 * Holds a Thread together with an untyped parameter object and a start time.
 */
using System;
using System.Threading;

namespace WelvaTia.V3.Domain
{
    public class ThreadObject
    {
        public Thread Thread { get; set; }
        public object ThreadParameter { get; set; }
        public DateTime StartTime { get; set; }
    }
}
