/*
 * Pairs a numeric command id with the delegate to run for it. Both are set only by the
 * constructor, which stores them as given.
 */
using System;

namespace OneApi.Core.Contracts
{
    public class CommandHandlerPair
    {
        public int Id { get; private set; }
        public Action Action { get; private set; }

        public CommandHandlerPair(int id, Action action)
        {
            Id = id;
            Action = action;
        }
    }
}
