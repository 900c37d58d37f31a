using System;

namespace DorlaTia.BlackfinCore
{
    /// <summary>
    /// The command and subcommand of a reply that a request waits for; the key of the reply-wait
    /// dictionaries, so two instances with the same pair are equal.
    /// </summary>
    public class PacketWaitData
    {
        private readonly byte m_command;
        private readonly byte m_subCommand;

        public PacketWaitData(byte command, byte subCommand)
        {
            m_command = command;
            m_subCommand = subCommand;
        }

        public override bool Equals(object obj)
        {
            PacketWaitData other = obj as PacketWaitData;
            return other != null && other.m_command == m_command && other.m_subCommand == m_subCommand;
        }

        public override int GetHashCode()
        {
            return (m_command << 8) | m_subCommand;
        }
    }
}
