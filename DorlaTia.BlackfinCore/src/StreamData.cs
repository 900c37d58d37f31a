/*
 * Holds the settings for one request entry as public mutable fields: a stream flag, a description,
 * command and subcommand codes, trigger, priority, period and timeout. It also holds a lastreq
 * value that the constructor starts at zero.
 */
using System.Windows;

namespace DorlaTia.BlackfinCore
{
    public class StreamData
    {
        public bool stream;
        public string desc;
        public byte commandcode;
        public byte subcommand;
        public byte trigger;
        public byte priority;
        public byte period;
        public ushort timeout;
        public long lastreq;

        public StreamData(bool _stream, string _desc, byte _commandcode, byte _subcommand, byte _trigger, byte _priority, byte _period, ushort _timeout)
        {
            stream = _stream;
            desc = _desc;
            commandcode = _commandcode;
            subcommand = _subcommand;
            trigger = _trigger;
            priority = _priority;
            period = _period;
            timeout = _timeout;
            lastreq = 0;
        }
    }
}
