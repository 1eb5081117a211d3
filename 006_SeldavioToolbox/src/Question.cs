
// @#!ACT:Update translations TransTxtLoader -runOptions prepare&generateCsv

namespace Seldavio.Toolbox
{
	/// <summary>
	/// Contains a question to the user and/or configuration data.
	/// </summary>
	/// <param name="Id">
	/// Id of the question.
	/// </param>
	/// <param name="ProviderId">
	/// The providerid associated with this instance.
	/// </param>
	/// <param name="ProviderData">
	/// Data specific to the provider specified in <paramref name="ProviderId"/>.
	/// </param>
	public sealed record Question(string Id, string ProviderId, string ProviderData)
	{

		/// <summary>
		/// Gets an empty question.
		/// </summary>
		public static readonly Question Empty = new Question(string.Empty, string.Empty, string.Empty);
	}
}
