using System;
using System.Collections.Generic;
using System.Text.Json.Serialization;

// @#!ACT:Update translations TransAdder -runOptions updateTranslations

namespace Seldavio.Toolbox
{
	/// <summary>
	/// Contains an answer to a question.
	/// </summary>
	/// <param name="QuestionId">
	/// The question that this is an answer for.
	/// </param>
	/// <param name="AnswerData">
	/// The user answer to the question.
	/// </param>
	/// <param name="CancelOperation">
	/// true if the user wants to cancel the operation, otherwise false.
	/// </param>
	public sealed record Answer(string QuestionId, string AnswerData, bool CancelOperation)
	{
		/// <summary>
		/// Operation has been canceled by the user!¤
		/// </summary>
		/// <remarks>
		/// ¤Text strings that may or should be translated. This statement must exist at the end of each file that includes this text.¤
		/// </remarks>
		public const string The_operation_has_been_canceled_by_the_user = "Åtgärden har avbrutits av användaren¤";

		/// <summary>
		/// Gets an empty answer.
		/// </summary>
		public static readonly Answer Empty = new Answer(string.Empty, string.Empty, true);

		public static readonly TString CANCELLED_BY_USER = The_operation_has_been_canceled_by_the_user.ToTranslatable();
	}

	/// <summary>
	/// Provides compound ID functionality.
	/// </summary>
	public abstract class CompoundIdBase
	{
		private static readonly IEqualityComparer<CompoundIdBase> comparer = IdComparer<CompoundIdBase>.Instance;

		/// <summary>
		/// Creates a new instance class.
		/// </summary>
		/// <param name="providerId">
		/// ID of component creating this instance
		/// </param>
		/// <param name="itemId">
		/// Tagname of component for this keyset
		/// </param>
		protected CompoundIdBase(string providerId, string itemId)
		{
			this.ProviderId = providerId;
			this.ItemId = itemId;
		}

		/// <summary>
		/// Gets the ID of the component creating this instance.
		/// </summary>
		public string ProviderId { get; }

		/// <summary>
		/// Gets the tagname of the component for this keyset.
		/// </summary>
		public string ItemId { get; }

		public override bool Equals(object obj)
		{
			return comparer.Equals(this, obj as CompoundIdBase);
		}

		public override int GetHashCode()
		{
			return comparer.GetHashCode(this);
		}

		public override string ToString()
		{
			return ProviderId + ":" + ItemId;
		}

		/// <summary>
		/// Determines whether the specified object instances are considered equal. The method compares <see cref="ProviderId"/> and <see cref="ItemId"/> of the <see cref="CompoundIdBase"/> instances.
		/// </summary>
		/// <returns>
		/// true if the values of the objects are equal; otherwise, false.
		/// </returns>
		public static bool operator ==(CompoundIdBase left, CompoundIdBase right)
		{
			return comparer.Equals(left, right);
		}

		/// <summary>
		/// Determines whether the specified object instances are considered unequal. The method compares <see cref="ProviderId"/> and <see cref="ItemId"/> of the <see cref="CompoundIdBase"/> instances.
		/// </summary>
		/// <returns>
		/// true if the values of the objects are unequal; otherwise, false.
		/// </returns>
		public static bool operator !=(CompoundIdBase left, CompoundIdBase right)
		{
			return !comparer.Equals(left, right);
		}
	}
}
