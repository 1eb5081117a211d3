/*
 * Resolves configuration keys across providers sorted by ascending SortOrder; the first provider
 * holding a key wins. It also pushes changed values to registered actions. Until a manager is
 * constructed, Instance returns a file-only manager that records its registrations, and
 * InitBackgroundService moves them over. Every two seconds, on a single thread, the background
 * service sums the providers' generation numbers. Only when that sum changes does it reread every
 * registered key and call Set where the success flag or text differs from the last result sent.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Seldavio.Toolbox.Collections;
using Seldavio.Toolbox.IOC;
using Seldavio.Toolbox.Objects;
using Seldavio.Toolbox.Threads;

namespace Seldavio.Toolbox.Configuration;

[AutoRegister]
public class RuntimeConfigurationManager : IRuntimeConfigurationManager, IBackgroundService
{
	/// <summary>
	/// Pairs an action with the result last sent to it, so an unchanged value is not pushed again.
	/// </summary>
	private sealed record ActionContainer(ITryResult<string> LastValue, IRuntimeConfigurationAction Action);

	private sealed class FileOnlyConfigurationManager : IRuntimeConfigurationManager
	{
		/// <summary>
		/// Actions are keyed by instance, not by key, so two actions on the same key are both kept.
		/// </summary>
		public Dictionary<IRuntimeConfigurationAction, ActionContainer> pendingRegistrations = new Dictionary<IRuntimeConfigurationAction, ActionContainer>(InstanceComparer<IRuntimeConfigurationAction>.Instance);

		public ITryResult<string> TryGet(string key)
		{
			if (FileRuntimeConfigurationProvider.Instance.TryGet(key, out var value))
			{
				return TryResult<string>.GetSuccess(value);
			}
			return TryResult<string>.Fail;
		}

		void IRuntimeConfigurationManager.RegisterAndSet(IRuntimeConfigurationAction action)
		{
			ITryResult<string> tryResult = TryGet(action.Key);
			action.Set(tryResult);
			pendingRegistrations[action] = new ActionContainer(tryResult, action);
		}

		void IRuntimeConfigurationManager.Unregister(IRuntimeConfigurationAction action)
		{
			pendingRegistrations.TryRemove(action);
		}
	}

	public static IRuntimeConfigurationManager Instance
	{
		get
		{
			// instance is set in the constructor. Until then, callers get the file-only manager,
			// whose registrations InitBackgroundService later adopts.
			if (!(instance == null))
			{
				return instance;
			}
			return untilInstance;
		}
	}

	private static RuntimeConfigurationManager.FileOnlyConfigurationManager untilInstance = new FileOnlyConfigurationManager();

	private static RuntimeConfigurationManager instance;

	private static readonly TimeSpan INTERVAL = TimeSpan.FromSeconds(2.0);

	private readonly IRuntimeConfigurationProvider[] providersInOrder;
	private readonly Dictionary<IRuntimeConfigurationAction, ActionContainer> actionContainers = new Dictionary<IRuntimeConfigurationAction, ActionContainer>(InstanceComparer<IRuntimeConfigurationAction>.Instance);

	/// <summary>
	/// Holds the generation sum seen last. A reload by any provider, for example the file one going
	/// from 1 to 2, changes the sum and starts a rescan.
	/// </summary>
	private int lastGeneration;

	public RuntimeConfigurationManager(IReadOnlyList<IRuntimeConfigurationProvider> providers)
	{
		providersInOrder = providers.OrderBy((IRuntimeConfigurationProvider x) => x.SortOrder).ToArray();
		instance = this;
	}

	WorkThreadHandling IBackgroundService.ThreadHandling => WorkThreadHandling.SingleThread;

	TimeSpan IBackgroundService.Interval => INTERVAL;

	void IBackgroundService.ExecuteBackgroundService()
	{
		int generation = providersInOrder.Sum((IRuntimeConfigurationProvider x) => x.Generation);
		if (lastGeneration != generation)
		{
			lastGeneration = generation;
			ActionContainer[] containers;
			lock (actionContainers)
			{
				// The loop iterates a copy, so it can store new LastValue entries in the
				// dictionary while looping and call Set without holding the lock.
				containers = actionContainers.Values.ToArray();
			}
			foreach (ActionContainer actionContainer in containers)
			{
				ITryResult<string> tryResult = TryGet(actionContainer.Action.Key);
				// An example: removing a key from config.txt turns Success from true to false, so
				// Set receives the failed result once.
				if (actionContainer.LastValue.Success != tryResult.Success || actionContainer.LastValue.Value != tryResult.Value)
				{
					lock (actionContainers)
					{
						actionContainers[actionContainer.Action] = actionContainer with { LastValue = tryResult };
					}
					actionContainer.Action.Set(tryResult);
				}
			}
		}
	}

	void IBackgroundService.InitBackgroundService()
	{
		// Actions registered early saw only the file provider. Each is re-read against the full
		// provider chain, and Set is called again only if that result differs.
		foreach (var keyValuePair in untilInstance.pendingRegistrations.ToArray())
		{
			ActionContainer value = keyValuePair.Value;
			ITryResult<string> tryResult = TryGet(keyValuePair.Key.Key);
			if (value.LastValue.Success != tryResult.Success || value.LastValue.Value != tryResult.Value)
			{
				value = value with { LastValue = tryResult };
				keyValuePair.Key.Set(tryResult);
			}
			actionContainers[keyValuePair.Key] = value;
		}
		untilInstance.pendingRegistrations.Clear();
		// Recording the current sum here keeps the first background pass from rescanning values
		// that were just read.
		lastGeneration = providersInOrder.Sum((IRuntimeConfigurationProvider x) => x.Generation);
	}

	public ITryResult<string> TryGet(string key)
	{
		foreach (IRuntimeConfigurationProvider runtimeConfigurationProvider in providersInOrder)
		{
			if (runtimeConfigurationProvider.TryGet(key, out var value))
			{
				return TryResult<string>.GetSuccess(value);
			}
		}
		return TryResult<string>.Fail;
	}

	void IRuntimeConfigurationManager.RegisterAndSet(IRuntimeConfigurationAction action)
	{
		ITryResult<string> tryResult = TryGet(action.Key);
		action.Set(tryResult);
		lock (actionContainers)
		{
			actionContainers[action] = new ActionContainer(tryResult, action);
		}
	}

	void IRuntimeConfigurationManager.Unregister(IRuntimeConfigurationAction action)
	{
		lock (actionContainers)
		{
			actionContainers.TryRemove(action);
		}
	}
}
