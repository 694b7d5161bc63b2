// Stand-in for Prism 4 (Microsoft.Practices.Prism) events: written for this project, only the members ZenreVex calls.
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;

namespace Microsoft.Practices.Prism.Events
{
    /// <summary>
    /// Where a subscriber is called when the event is published.
    /// </summary>
    public enum ThreadOption
    {
        PublisherThread,
        UIThread,
        BackgroundThread
    }

    /// <summary>
    /// Identifies one subscription; returned by Subscribe and accepted by Unsubscribe and Contains.
    /// </summary>
    public sealed class SubscriptionToken : IEquatable<SubscriptionToken>
    {
        private readonly Guid token = Guid.NewGuid();

        public bool Equals(SubscriptionToken other)
        {
            return other != null && token == other.token;
        }

        public override bool Equals(object obj)
        {
            return Equals(obj as SubscriptionToken);
        }

        public override int GetHashCode()
        {
            return token.GetHashCode();
        }
    }

    public interface IEventAggregator
    {
        TEventType GetEvent<TEventType>() where TEventType : EventBase, new();
    }

    /// <summary>
    /// Keeps one instance per event type; safe to call from any thread.
    /// </summary>
    public class EventAggregator : IEventAggregator
    {
        private readonly Dictionary<Type, EventBase> events = new Dictionary<Type, EventBase>();

        public TEventType GetEvent<TEventType>() where TEventType : EventBase, new()
        {
            lock (events)
            {
                if (!events.TryGetValue(typeof(TEventType), out var existing))
                {
                    existing = new TEventType();
                    events[typeof(TEventType)] = existing;
                }
                return (TEventType)existing;
            }
        }
    }

    /// <summary>
    /// Holds the subscriptions of one event. A subscription whose target has been collected is
    /// dropped the next time the event is published.
    /// </summary>
    public abstract class EventBase
    {
        internal interface ISubscription
        {
            SubscriptionToken Token { get; }

            /// <summary>Returns null when the subscriber is gone.</summary>
            Action<object[]> GetExecution();
        }

        private readonly List<ISubscription> subscriptions = new List<ISubscription>();

        internal SubscriptionToken InternalSubscribe(ISubscription subscription)
        {
            lock (subscriptions)
            {
                subscriptions.Add(subscription);
            }
            return subscription.Token;
        }

        internal void InternalPublish(params object[] arguments)
        {
            var executions = new List<Action<object[]>>();
            lock (subscriptions)
            {
                for (int i = subscriptions.Count - 1; i >= 0; i--)
                {
                    var execution = subscriptions[i].GetExecution();
                    if (execution == null)
                    {
                        subscriptions.RemoveAt(i);
                    }
                    else
                    {
                        // Inserting at the front keeps subscription order, so the oldest
                        // subscriber runs first; Prism 4 adds each one while walking the list
                        // backwards, so it calls the newest subscriber first.
                        executions.Insert(0, execution);
                    }
                }
            }
            foreach (var execution in executions)
            {
                execution(arguments);
            }
        }

        internal ISubscription Find(Predicate<ISubscription> match)
        {
            lock (subscriptions)
            {
                return subscriptions.Find(match);
            }
        }

        internal void Remove(ISubscription subscription)
        {
            lock (subscriptions)
            {
                subscriptions.Remove(subscription);
            }
        }

        public virtual bool Contains(SubscriptionToken token)
        {
            return Find(s => s.Token.Equals(token)) != null;
        }

        public virtual void Unsubscribe(SubscriptionToken token)
        {
            lock (subscriptions)
            {
                subscriptions.RemoveAll(s => s.Token.Equals(token));
            }
        }
    }

    /// <summary>
    /// Holds a delegate strongly, or only its target weakly so the subscriber can be collected.
    /// </summary>
    internal sealed class DelegateReference
    {
        private readonly Delegate strong;
        private readonly WeakReference weakTarget;
        private readonly MethodInfo method;
        private readonly Type delegateType;

        public DelegateReference(Delegate target, bool keepAlive)
        {
            // A static method has no target to lose, so it is always held directly.
            if (keepAlive || target.Target == null)
            {
                strong = target;
            }
            else
            {
                weakTarget = new WeakReference(target.Target);
                method = target.Method;
                delegateType = target.GetType();
            }
        }

        public Delegate Target
        {
            get
            {
                if (strong != null)
                {
                    return strong;
                }
                var target = weakTarget.Target;
                return target == null ? null : method.CreateDelegate(delegateType, target);
            }
        }
    }

    public class CompositePresentationEvent<TPayload> : EventBase
    {
        private sealed class Subscription : ISubscription
        {
            public DelegateReference Action;
            public DelegateReference Filter;
            public ThreadOption Option;
            public object UiContext;
            public SubscriptionToken Token { get; } = new SubscriptionToken();

            public Action<object[]> GetExecution()
            {
                var action = (Action<TPayload>)Action.Target;
                var filter = Filter == null ? null : (Predicate<TPayload>)Filter.Target;
                if (action == null || (Filter != null && filter == null))
                {
                    return null;
                }
                return arguments =>
                {
                    var payload = arguments != null && arguments.Length > 0 && arguments[0] != null ? (TPayload)arguments[0] : default(TPayload);
                    if (filter != null && !filter(payload))
                    {
                        return;
                    }
                    Deliver(action, payload);
                };
            }

            private void Deliver(Action<TPayload> action, TPayload payload)
            {
                switch (Option)
                {
                    case ThreadOption.BackgroundThread:
                        Task.Run(() => action(payload));
                        break;
                    case ThreadOption.UIThread when UiContext is SynchronizationContext context:
                        context.Post(_ => action(payload), null);
                        break;
                    case ThreadOption.UIThread when UiContext != null:
                        UiDispatcher.BeginInvoke(UiContext, action, payload);
                        break;
                    default:
                        action(payload);
                        break;
                }
            }
        }

        public SubscriptionToken Subscribe(Action<TPayload> action)
        {
            return Subscribe(action, ThreadOption.PublisherThread);
        }

        public SubscriptionToken Subscribe(Action<TPayload> action, ThreadOption threadOption)
        {
            return Subscribe(action, threadOption, false);
        }

        public SubscriptionToken Subscribe(Action<TPayload> action, bool keepSubscriberReferenceAlive)
        {
            return Subscribe(action, ThreadOption.PublisherThread, keepSubscriberReferenceAlive);
        }

        public SubscriptionToken Subscribe(Action<TPayload> action, ThreadOption threadOption, bool keepSubscriberReferenceAlive)
        {
            return Subscribe(action, threadOption, keepSubscriberReferenceAlive, null);
        }

        public virtual SubscriptionToken Subscribe(Action<TPayload> action, ThreadOption threadOption, bool keepSubscriberReferenceAlive, Predicate<TPayload> filter)
        {
            if (action == null)
            {
                throw new ArgumentNullException(nameof(action));
            }
            // For UIThread the target is fixed here at Subscribe: the application's Dispatcher, or
            // else the current SynchronizationContext, or else nothing, and then the subscriber
            // runs on the publisher thread. Prism 4 instead looks up Application.Current's
            // Dispatcher at each publish and calls directly when there is none.
            var subscription = new Subscription
            {
                Action = new DelegateReference(action, keepSubscriberReferenceAlive),
                Filter = filter == null ? null : new DelegateReference(filter, keepSubscriberReferenceAlive),
                Option = threadOption,
                UiContext = threadOption == ThreadOption.UIThread ? UiDispatcher.Capture() : null
            };
            return InternalSubscribe(subscription);
        }

        public virtual void Publish(TPayload payload)
        {
            InternalPublish(payload);
        }

        public virtual void Unsubscribe(Action<TPayload> subscriber)
        {
            var found = Find(s => Equals(((Subscription)s).Action.Target, subscriber));
            if (found != null)
            {
                Remove(found);
            }
        }

        public virtual bool Contains(Action<TPayload> subscriber)
        {
            return Find(s => Equals(((Subscription)s).Action.Target, subscriber)) != null;
        }
    }

    /// <summary>
    /// The WPF parts are kept in their own methods so that, where WPF is not available, capturing
    /// falls back to the SynchronizationContext or to calling on the publisher thread.
    /// </summary>
    internal static class UiDispatcher
    {
        public static object Capture()
        {
            try
            {
                var dispatcher = CurrentApplicationDispatcher();
                if (dispatcher != null)
                {
                    return dispatcher;
                }
            }
            catch (Exception)
            {
            }
            return SynchronizationContext.Current;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static object CurrentApplicationDispatcher()
        {
            return System.Windows.Application.Current?.Dispatcher;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void BeginInvoke<TPayload>(object dispatcher, Action<TPayload> action, TPayload payload)
        {
            ((System.Windows.Threading.Dispatcher)dispatcher).BeginInvoke(action, payload);
        }
    }
}
