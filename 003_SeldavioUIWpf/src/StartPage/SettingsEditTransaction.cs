/*
 * Collects keyed values and commit actions for one settings edit, then runs the actions as a unit
 * with rollback on failure.
 */
using Seldavio.Toolbox.Collections;
using System;
using System.Collections.Generic;

namespace Seldavio.UI.Wpf.StartPage
{
    public sealed class SettingsEditTransaction : ISettingsEditTransaction
    {
        private readonly Dictionary<string, object> values = new();
        private readonly List<ISettingsCommitAction> actions = new();

        /// <summary>
        /// Overwrites any existing value for the key and returns the value, so a call can be used
        /// inline.
        /// </summary>
        public object Set(string key, object value)
        {
            values[key] = value;
            return value;
        }

        public object GetOrAdd(string key, Func<object> func) => values.GetOrAdd(key, func);

        public bool Contains(string key)
        {
            return values.ContainsKey(key);
        }

        public void Remove(string key)
        {
            values.Remove(key);
        }

        public bool TryGet(string key, out object value)
        {
            return values.TryGetValue(key, out value);
        }

        public void AddCommitAction(ISettingsCommitAction action)
        {
            actions.Add(action);
        }

        /// <summary>
        /// Commits the actions in the order they were added. At the first false, only the actions
        /// that already succeeded are rolled back, and it returns false with no PostCommit.
        /// Example: A true, then B false gives A.Rollback and a false result. PostCommit runs only
        /// once all succeed. With no actions the result is true.
        /// </summary>
        public bool Commit()
        {
            var actualized = new List<ISettingsCommitAction>();
            foreach (var action in actions)
            {
                if (!action.Commit())
                {
                    foreach (var ac in actualized)
                    {
                        ac.Rollback();
                    }
                    return false;
                }
                actualized.Add(action);
            }
            foreach (var action in actualized)
            {
                action.PostCommit();
            }
            return true;
        }
    }
}
