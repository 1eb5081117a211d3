using Seldavio.Toolbox;

namespace Seldavio.Globalization.Tools;

/// <summary>
/// Håndteres åbenbart bedst ved at lade et objekt implementerer et interface 
/// og så bruge den extension för att kunna echo($"Hejsa! {Translate("Hej!")}"). 
/// </summary>
public static class UITranslatorExtensions
{
	public static string Translate(this ITranslator translator, string phrase)
	{
		// The translator must also implement ITStringPhraseLookup; otherwise this cast throws
		// InvalidCastException.
		ITStringPhraseLookup lookup = (ITStringPhraseLookup)translator;
		TString tstring = TString.Create(phrase);
		string translated = tstring.Translate(lookup);
		return translated;
	}
}
