using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Practices.Prism.Events;

namespace ZenreVex.Common
{
    /// <summary>
    /// The program's service locator and its event aggregator.
    /// </summary>
    public static class Workflow
    {
        private static readonly Dictionary<Type, object> Instances = new Dictionary<Type, object>();

        public static IEventAggregator EventAggregator => global::Common.Workflow.EventAggregator.Instance;

        /// <summary>
        /// Registers the instance under its type; a second registration replaces the first.
        /// </summary>
        public static T RegisterInstance<T>(T instance)
        {
            lock (Instances)
                Instances[typeof(T)] = instance;
            return instance;
        }

        /// <summary>
        /// The instance registered under the type or, failing that, one registered under a type
        /// that implements it; default when there is none.
        /// </summary>
        public static T Get<T>()
        {
            lock (Instances)
            {
                if (Instances.TryGetValue(typeof(T), out var instance))
                    return (T)instance;
                return Instances.Values.OfType<T>().FirstOrDefault();
            }
        }
    }
}
