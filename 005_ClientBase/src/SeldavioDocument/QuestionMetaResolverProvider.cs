/*
 * Describes answers to schema questions for change tracking: each question data id is parsed into
 * a provider and question id, looked up in that provider's current risk-item schema, and turned
 * into translatable names and change texts. Lookups go through a cache shared by every caller and
 * guarded by a lock, so each schema is scanned only for ids not seen before.
 */
using Seldavio.Data.Meta;
using Seldavio.Document.Model.Schema;
using Seldavio.Toolbox;
using Seldavio.Toolbox.IOC;
using Seldavio.Toolbox.Objects;
using System.Collections.Generic;

namespace Seldavio.Document.Model.SeldavioDocument
{
	/// <summary>
	/// Tolkar frågor
	/// </summary>
	[AutoRegister]
	public sealed class QuestionMetaResolverProvider : DataMetaResolverProviderBase
	{
		/// <summary>
		/// Resolved through Instance only when a question is first looked up, not in the
		/// constructor.
		/// </summary>
		private readonly IC<IRiskItemsSchemaManager> riskSchemaManager;

		/// <summary>
		/// Keeps a schema question together with the risk item, risk item type and schema it was
		/// found in, so metadata can name both question and type.
		/// </summary>
		private sealed record SchemaQuestionContainer(ISchemaQuestion Question, ISchemaRiskItem SchemaRiskItem, IRiskItemType RiskItemType, IRiskItemsSchema Schema);

		/// <summary>
		/// Hanterar komparationerna för <see cref="RiskItemCollectionFactory.QuestionIdParts"/>.
		/// </summary>
		private sealed class QuestionIdPartsComparer : EqualityComparerBase<RiskItemCollectionFactory.QuestionIdParts>
		{
			public QuestionIdPartsComparer() : base(null)
			{
			}

			/// <inheritdoc/>
			protected override bool AreNonNullEqual(RiskItemCollectionFactory.QuestionIdParts x, RiskItemCollectionFactory.QuestionIdParts y)
			{
				// Two ids are equal only when both the question id and the schema provider id
				// match, so equal question ids from different providers get separate cache
				// entries.
				return x.QuestionID == y.QuestionID && x.SchemaProviderId == y.SchemaProviderId;
			}

			/// <inheritdoc/>
			protected override int GetNonNullHashCode(RiskItemCollectionFactory.QuestionIdParts obj)
			{
				return obj.QuestionID.GetHashCode() ^ obj.SchemaProviderId.GetHashCode();
			}
		}

		/// <summary>
		/// Maps each question id to its schema info, or to null when the id was not found, so a
		/// failed lookup is not rescanned on every call.
		/// </summary>
		private readonly Dictionary<RiskItemCollectionFactory.QuestionIdParts, SchemaQuestionContainer> questionInfoByQuestionId;

		/// <summary>
		/// Skapar en ny instans av <see cref="QuestionMetaResolverProvider"/>.
		/// </summary>
		/// <param name="riskSchemaManager">Det nuvarande schemat för risker och åtgärder.</param>
		public QuestionMetaResolverProvider(IC<IRiskItemsSchemaManager> riskSchemaManager)
		{
			this.riskSchemaManager = riskSchemaManager;
			questionInfoByQuestionId = new Dictionary<RiskItemCollectionFactory.QuestionIdParts, SchemaQuestionContainer>(new QuestionIdPartsComparer());
		}

		/// <inheritdoc/>
		public override int SortOrder => 9000;

		/// <summary>
		/// On a cache miss this walks every risk type, risk item and question of the provider's
		/// current schema and caches each question it visits, keyed by the schema's own provider
		/// id.
		/// </summary>
		private SchemaQuestionContainer GetQuestionInfo(RiskItemCollectionFactory.QuestionIdParts question)
		{
			lock (questionInfoByQuestionId)
			{
				if (!questionInfoByQuestionId.TryGetValue(question, out var info))
				{
					var schemaResult = riskSchemaManager.Instance.GetCurrentSchema(question.SchemaProviderId);

					if (schemaResult)
					{
						foreach (var risktype in schemaResult.Value.RiskItemTypes)
						{
							foreach (var schemaRi in schemaResult.Value.GetRiskSchemaOfType(risktype.Id).RiskItems)
							{
								foreach (var schemaQuestion in schemaRi.GetRealQuestions())
								{
									var container = new SchemaQuestionContainer(schemaQuestion, schemaRi, risktype, schemaResult.Value);

									questionInfoByQuestionId[new RiskItemCollectionFactory.QuestionIdParts(schemaResult.Value.Id.ProviderId, schemaQuestion.Id)] = container;

									if (schemaQuestion.Id == question.QuestionID)
									{
										info = container;
										// Leaves only the question loop; the remaining risk items
										// and types are still scanned and cached.
										break;
									}
								}
							}
						}
					}

					// Caches null when the schema could not be fetched or did not contain the
					// question, so later calls return null straight from the cache.
					if (!questionInfoByQuestionId.ContainsKey(question))
					{
						questionInfoByQuestionId[question] = null;
					}
				}

				return info;
			}
		}

		/// <inheritdoc/>
		protected override bool IsHandledData(DataId dataId)
		{
			return RiskItemCollectionFactory.IsQuestionData(dataId);
		}

		/// <inheritdoc/>
		protected override IDataDeltaMetadata ResolveDelta(DataId dataid, object previous, object next)
		{
			var meta = GetMetadata(dataid, out var info, out var qid);

			// Any value that is not an AnswerState, such as null, counts as no answer.
			var oldstate = previous is AnswerState ? (AnswerState)previous : AnswerState.NoAnswerGiven;
			var state = next is AnswerState ? (AnswerState)next : AnswerState.NoAnswerGiven;

			// Without schema info, meta.Name is just the question id.
			TString question = info == null ? meta.Name : info.Question.Text;

			// A first answer, or one replacing NA, is reported with an empty old value and a text
			// naming only the new answer.
			if (oldstate == AnswerState.NoAnswerGiven || oldstate == AnswerState.NA)
			{
				return new DataDeltaMetadata(meta,
					TString.Empty,
					state.GetName(),
					"Svar \"[ARG0]\" på frågan \"[ARG1]\" ([ARG2])¤".ToTranslatable(state.GetName(), question, qid.QuestionID.DontTranslate()));
			}

			return new DataDeltaMetadata(meta,
					oldstate.GetName(),
					state.GetName(),
					"Svaret ändrades från \"[ARG0]\" till \"[ARG1]\" på fråga \"[ARG2]\" ([ARG3])¤".ToTranslatable(oldstate.GetName(), state.GetName(), question, qid.QuestionID.DontTranslate()));
		}

		/// <summary>
		/// With schema info the name holds the risk type and question id and the description adds
		/// the question text; otherwise the name is the bare question id and the description is
		/// empty.
		/// </summary>
		private IDataMetadata GetMetadata(DataId dataid, out SchemaQuestionContainer info, out RiskItemCollectionFactory.QuestionIdParts qid)
		{
			qid = RiskItemCollectionFactory.GetQuestionId(dataid);
			info = GetQuestionInfo(qid);

			if (info != null)
			{
				return new DataMetadata(dataid,
					"Fråga \"[ARG0]\" [ARG1]¤".ToTranslatable(info.RiskItemType.Name, qid.QuestionID.DontTranslate()),
					"\"[ARG0]\" i \"[ARG1]\" [ARG2]¤".ToTranslatable(info.Question.Text, info.RiskItemType.Name, qid.QuestionID.DontTranslate()));
			}

			return new DataMetadata(dataid, qid.QuestionID.DontTranslate(), TString.Empty);
		}

		/// <inheritdoc/>
		protected override IDataMetadata ResolveMeta(DataId dataid)
		{
			return GetMetadata(dataid, out _, out _);
		}
	}
}
