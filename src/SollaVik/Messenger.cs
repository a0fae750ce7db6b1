/*
 * Acts as a process-wide static message bus. Handlers register against an exact message type, and
 * Dispatch finds them through msg.GetType(). Each typed handler is wrapped in an untyped
 * MessageDelegate that casts the message and applies an optional filter and condition. A lookup
 * from the caller's delegate to its wrapper is what lets removal find the wrapper again. On
 * dispatch, mutators run first, then non-persistent listeners, then persistent ones, and each list
 * runs from the most recently added handler back to the first.
 */
using System;
using System.Collections.Generic;
using SollaVik;
using PitchInvaders.Shared;
using UnityEngine;


namespace SollaVik
{
    public class Messenger
    {
        /// <summary>
        /// Untyped wrapper kept in the lists; its second argument is the filter value passed to
        /// Dispatch.
        /// </summary>
        private delegate void MessageDelegate(Message msg, object filter);

        public delegate void MessageDelegate<T>(T msg) where T : Message;

        private static Dictionary<Type, List<MessageDelegate>> delegatesNonPersistent =
            new Dictionary<Type, List<MessageDelegate>>();

        private static Dictionary<Type, List<MessageDelegate>> delegatesPersistent =
            new Dictionary<Type, List<MessageDelegate>>();

        private static Dictionary<Delegate, MessageDelegate> delegateNonPersistentLookup =
            new Dictionary<Delegate, MessageDelegate>();

        private static Dictionary<Delegate, MessageDelegate> delegatePersistentLookup =
            new Dictionary<Delegate, MessageDelegate>();

        ////// NEW MUTATOR FUNCTION ///////
        private static Dictionary<Type, List<MessageDelegate>> delegateMutator =
            new Dictionary<Type, List<MessageDelegate>>();

        private static Dictionary<Delegate, MessageDelegate> delegateMutatorLookup =
            new Dictionary<Delegate, MessageDelegate>();

        /// <summary>
        /// Mutators receive the message object before any listener of the same type, and they take
        /// no filter or condition, so they run on every dispatch of T.
        /// </summary>
        public static void AddMutator<T>(MessageDelegate<T> del) where T : Message
        {
            List<MessageDelegate> messageDelegates;
            if (!delegateMutator.TryGetValue(typeof(T), out messageDelegates))
            {
                messageDelegates = new List<MessageDelegate>();
                delegateMutator[typeof(T)] = messageDelegates;
            }

            MessageDelegate internalDelegate = new MessageDelegate((msg, filter) =>
            {
                del((T) msg);
            });
            messageDelegates.Add(internalDelegate);
            // This uses Add, so registering the same delegate as a mutator twice throws
            // ArgumentException.
            delegateMutatorLookup.Add(del, internalDelegate);
        }

        /// <summary>
        /// Unknown delegates are ignored; the type's list stays in delegateMutator even when it
        /// becomes empty.
        /// </summary>
        public static void RemoveMutator<T>(MessageDelegate<T> del) where T : Message
        {
            MessageDelegate internalDelegate;
            if (delegateMutatorLookup.TryGetValue(del, out internalDelegate))
            {
                List<MessageDelegate> tDelegates;
                if (delegateMutator.TryGetValue(typeof(T), out tDelegates))
                {
                    tDelegates.Remove(internalDelegate);
                }

                delegateMutatorLookup.Remove(del);
            }
        }

        /// <summary>
        /// A delegate that is already a non-persistent listener is ignored even if a different
        /// filter or condition is given, so the first registration wins. The same delegate can
        /// still be added separately as a persistent listener.
        /// </summary>
        public static void AddListener<T>(MessageDelegate<T> del, object filter = null, Func<bool> condition = null)
            where T : Message
        {
            if (delegateNonPersistentLookup.ContainsKey(del))
            {
                return;
            }

            MessageDelegate internalDelegate;
            // Four wrapper shapes spare each dispatch from testing a null filter or condition. The
            // filter comparison is reference equality on object, so for example a boxed int given
            // here never matches a separately boxed int of the same value given to Dispatch.
            if (filter == null)
            {
                if (condition == null)
                {
                    internalDelegate = new MessageDelegate((msg, fltr) => { del((T) msg); });
                }
                else
                {
                    internalDelegate = new MessageDelegate((msg, fltr) =>
                    {
                        // The condition is checked at dispatch time rather than at registration,
                        // so a listener can be silenced without removing it.
                        if (condition.Invoke())
                        {
                            del((T) msg);
                        }
                    });
                }
            }
            else
            {
                if (condition == null)
                {
                    internalDelegate = new MessageDelegate((msg, fltr) =>
                    {
                        if (fltr == filter)
                        {
                            del((T) msg);
                        }
                    });
                }
                else
                {
                    internalDelegate = new MessageDelegate((msg, fltr) =>
                    {
                        if (fltr == filter && condition.Invoke())
                        {
                            del((T) msg);
                        }
                    });
                }
            }

            // KEEPING DICTIONARY OF WHERE WE RELATE
            delegateNonPersistentLookup[del] = internalDelegate;

            // STORING THE MESSAGE DELEGATES ALREADY EXISTING
            List<MessageDelegate> tDelegates;
            if (delegatesNonPersistent.TryGetValue(typeof(T), out tDelegates))
            {
                tDelegates.Add(internalDelegate);
            }
            else
            {
                delegatesNonPersistent[typeof(T)] = new List<MessageDelegate>() {internalDelegate};
            }
        }

        /// <summary>
        /// Wraps handlers the same way as AddListener but keeps them in separate dictionaries that
        /// ResetAllListeners leaves untouched, so they stay until RemoveListener is called.
        /// </summary>
        public static void AddPersistentListener<T>(MessageDelegate<T> del, object filter = null,
            Func<bool> condition = null) where T : Message
        {
            if (delegatePersistentLookup.ContainsKey(del))
            {
                return;
            }

            MessageDelegate internalDelegate;

            if (filter == null)
            {
                if (condition == null)
                {
                    internalDelegate = new MessageDelegate((msg, fltr) => { del((T) msg); });
                }
                else
                {
                    internalDelegate = new MessageDelegate((msg, fltr) =>
                    {
                        if (condition.Invoke())
                        {
                            del((T) msg);
                        }
                    });
                }
            }
            else
            {
                if (condition == null)
                {
                    internalDelegate = new MessageDelegate((msg, fltr) =>
                    {
                        if (fltr == filter)
                        {
                            del((T) msg);
                        }
                    });
                }
                else
                {
                    internalDelegate = new MessageDelegate((msg, fltr) =>
                    {
                        if (fltr == filter && condition.Invoke())
                        {
                            del((T) msg);
                        }
                    });
                }
            }

            // KEEPING A DICTIONARY OF WHERE WE RELATE
            delegatePersistentLookup[del] = internalDelegate;

            List<MessageDelegate> tDelegates;

            // STORING THE MESSAGE DELEGATES ALREADY EXISTING
            if (delegatesPersistent.TryGetValue(typeof(T), out tDelegates))
            {
                tDelegates.Add(internalDelegate);
            }
            else
            {
                delegatesPersistent[typeof(T)] = new List<MessageDelegate>() {internalDelegate};
            }
        }

        /// <summary>
        /// Drops every non-persistent listener of every type; mutators and persistent listeners
        /// remain registered.
        /// </summary>
        public static void ResetAllListeners()
        {
            Debug.Log("Messenger: Clear Messages");
            delegatesNonPersistent.Clear();
            delegateNonPersistentLookup.Clear();
        }

        /// <summary>
        /// Checks both groups, so one call undoes AddListener and AddPersistentListener alike; a
        /// delegate found in neither is ignored. Delegates match as dictionary keys when their
        /// target and method are equal.
        /// </summary>
        public static void RemoveListener<T>(MessageDelegate<T> del) where T : Message
        {
            MessageDelegate internalDelegate;
            if (delegateNonPersistentLookup.TryGetValue(del, out internalDelegate))
            {
                List<MessageDelegate> tDelegates;
                if (delegatesNonPersistent.TryGetValue(typeof(T), out tDelegates))
                {
                    tDelegates.Remove(internalDelegate);
                }

                delegateNonPersistentLookup.Remove(del);
            }

            if (delegatePersistentLookup.TryGetValue(del, out internalDelegate))
            {
                List<MessageDelegate> tDelegates;
                if (delegatesPersistent.TryGetValue(typeof(T), out tDelegates))
                {
                    tDelegates.Remove(internalDelegate);
                }

                delegatePersistentLookup.Remove(del);
            }
        }

        /// <summary>
        /// Matching uses the runtime type only, so a listener registered for a base message type
        /// does not receive derived messages. msg must not be null, because GetType is called on
        /// it.
        /// </summary>
        public static void Dispatch(Message msg, object filter = null)
        {
            // ////////////////MUTATOR/////////////////////////
            List<MessageDelegate> lDelegates;
            if (delegateMutator.TryGetValue(msg.GetType(), out lDelegates))
            {
                // Iterating backwards means a handler that removes itself during the loop does not
                // cause any other handler to be skipped, and a handler added during dispatch is
                // not called this time. Mutators are not inside try/catch, so an exception here
                // ends the dispatch before any listener runs.
                for (int i = lDelegates.Count - 1; i >= 0; i--)
                {
                    MessageDelegate del = lDelegates[i];
                    del(msg, filter);
                }
            }

            if (delegatesNonPersistent.TryGetValue(msg.GetType(), out lDelegates))
            {
                for (int i = lDelegates.Count - 1; i >= 0; i--)
                {
                    // Each listener's exception is logged and the loop goes on, so one failing
                    // listener does not stop the rest or the persistent group.
                    try
                    {
                        lDelegates[i](msg, filter);
                    }
                    catch (Exception e)
                    {
                        DebugLogger.LogError(e);
                    }
                }
            }

            if (delegatesPersistent.TryGetValue(msg.GetType(), out lDelegates))
            {
                for (int i = lDelegates.Count - 1; i >= 0; i--)
                {
                    try
                    {
                        lDelegates[i](msg, filter);
                    }
                    catch (Exception e)
                    {
                        DebugLogger.LogError(e);
                    }
                }
            }
        }
    }
}
