// Stand-in for GalaSoft.MvvmLight.Messaging.Messenger (MvvmLight, not served by any registry here):
// delivers each sent message to every action registered for the message's type.
using System;
using System.Collections.Generic;
using System.Linq;

namespace GalaSoft.MvvmLight.Messaging
{
    public class Messenger
    {
        private readonly Dictionary<Type, List<Delegate>> _Recipients = new Dictionary<Type, List<Delegate>>();

        public static Messenger Default { get; } = new Messenger();

        /// <summary>
        /// This stub ignores recipient; MvvmLight stores each action with its recipient, so it can
        /// be unregistered later.
        /// </summary>
        public void Register<TMessage>(object recipient, Action<TMessage> action)
        {
            lock (_Recipients)
            {
                if (!_Recipients.TryGetValue(typeof(TMessage), out var actions))
                    _Recipients[typeof(TMessage)] = actions = new List<Delegate>();
                actions.Add(action);
            }
        }

        public void Send<TMessage>(TMessage message)
        {
            List<Delegate> actions;
            lock (_Recipients)
            {
                if (!_Recipients.TryGetValue(typeof(TMessage), out var registered))
                    return;
                actions = registered.ToList();
            }

            foreach (Action<TMessage> action in actions)
                action(message);
        }
    }
}
