namespace Seldavio.Toolbox
{
	public interface ITryResult<out T>
	{
		bool Success { get; }
		T Value { get; }
	}

	/// <summary>
	/// IsSuccess is true only for Success; Question and Fail both count as unsuccessful.
	/// </summary>
	public enum ResultTypeEnum
	{
		Success,
		Fail,
		Question,
	}

	public interface IOperationResultWithValue
	{
		object GetValue();
	}

	/// <summary>
	/// The "no value" of an operation that returns nothing but its success (OperationResult&lt;ZenonEmpty&gt;).
	/// </summary>
	public sealed class ZenonEmpty
	{
		public static readonly ZenonEmpty Empty = new ZenonEmpty();

		private ZenonEmpty() { }
	}
}
