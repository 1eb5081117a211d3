namespace Seldavio.Toolbox
{
	/// <summary>
	/// Contains an option, with its ID and text, that can be chosen as an answer.
	/// </summary>
	public sealed record AnswerOption(string Id, TString Text) { }
}
