using BririDex.Shared.Core.Diagnostics;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace BririDex.Shared.Core.Messenger
{
    /// <summary>
    /// Base of the app's messenger messages: a subscriber registers a handler and a filter for one
    /// message type, and a published message reaches each subscriber whose filter accepts it.
    /// </summary>
    public abstract class BaseMessage
    {
        private static readonly List<KeyValuePair<Type, Action<BaseMessage>>> s_oSubscriptions = new List<KeyValuePair<Type, Action<BaseMessage>>>();

        /// <summary>
        /// Delivers messages of type T that pass the filter (all when it is null) to the handler.
        /// Returns the subscription token.
        /// </summary>
        public static object Subscribe<T>(Action<T> fnHandler, Func<T, bool> fnFilter = null) where T : BaseMessage
        {
            Action<BaseMessage> fnDeliver = oMessage =>
            {
                T oTyped = (T)oMessage;
                if (fnFilter == null || fnFilter(oTyped))
                {
                    fnHandler(oTyped);
                }
            };
            lock (s_oSubscriptions)
            {
                s_oSubscriptions.Add(new KeyValuePair<Type, Action<BaseMessage>>(typeof(T), fnDeliver));
            }
            return fnDeliver;
        }

        /// <summary>
        /// Delivers this message to its subscribers off the caller's thread.
        /// </summary>
        public Task PublishAsync()
        {
            List<Action<BaseMessage>> oHandlers;
            lock (s_oSubscriptions)
            {
                oHandlers = s_oSubscriptions.Where(s => s.Key.IsAssignableFrom(GetType())).Select(s => s.Value).ToList();
            }
            return Task.Run(() =>
            {
                foreach (Action<BaseMessage> fnHandler in oHandlers)
                {
                    try
                    {
                        fnHandler(this);
                    }
                    catch (Exception e)
                    {
                        Logger.Trace("[BaseMessage:PublishAsync] EXCEPTION e=" + e);
                    }
                }
            });
        }
    }
}
