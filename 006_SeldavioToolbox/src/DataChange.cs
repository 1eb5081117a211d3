using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;

namespace Seldavio.Toolbox
{
	public interface IDataValueMapper : IDisposable
	{
		bool IsDisposed { get; }
		/// <summary>
		/// valueExist is reported apart from the return value, so a null result alone does not tell
		/// whether a value is stored.
		/// </summary>
		object GetUntyped(DataId dataId, Type type, out bool valueExist);
		void SetUntyped(IReadOnlyList<DataValue> values);
		void RegisterCallback(IDataChangedCallback callback);
		void UnregisterCallback(IDataChangedCallback callback);
		void SendEvent(IDataChangeArgument arguments);
		DataId GetFullDataPath(DataId dataId);
	}

	public interface IDataValueMapperSubset
	{
		IReadOnlyList<DataId> HandledData { get; }
		object Get(DataId dataId, Type type);
		DataId GetFullPropertyPath(DataId dataId);
		void Set(DataId dataId, Type type, object value);
		System.Collections.IEqualityComparer GetComparer(Type type);
	}

	public interface IDataValueDelta
	{
		DataId Id { get; }
		Type Type { get; }
		object Previous { get; }
		object Next { get; }
	}

	public interface IDataChangedCallback
	{
		void DataChanged(IDataChangeArgument arguments);
	}

	public enum ChangeSourceEnum
	{
		Internal,
		Local,
		Remote,
		External,
	}

	public interface IDataChangeArgument
	{
		IReadOnlyList<IDataValueDelta> Changes { get; }
		string ChangedBy { get; }
		ChangeSourceEnum Source { get; }
	}

	/// <summary>
	/// Being a record, equality compares Changes with the list's own Equals, so for ordinary lists
	/// two arguments with equal content but different list instances are not equal.
	/// </summary>
	public sealed record DataChangeArgument(IReadOnlyList<IDataValueDelta> Changes, string ChangedBy, ChangeSourceEnum Source) : IDataChangeArgument;

	public interface IObservableCollection<T> : IList<T>, INotifyCollectionChanged, INotifyPropertyChanged
	{
		T New();
		void MoveToIndex(T item, int index);
	}
}
