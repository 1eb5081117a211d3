/*
 * Holds the record of one lifting equipment test as nullable text fields, two nullable inspection
 * flags and three image collections. Implementers report changes through INotifyPropertyChanged.
 */
using System.ComponentModel;
using Seldavio.Services.Meta.Attributes;
using Seldavio.Toolbox;
using Seldavio.Toolbox.WorkInProgress;

namespace Seldavio.Document.Model.SeldavioDocument;

/// <summary>
/// Special record about the lifting equipment tested
/// </summary>
public interface ILiftingEquipmentTestReport:
	INotifyPropertyChanged
{
	[PropertyName("Testobjekt: (Typ, nr., material, användnings- område)")]
	string? TestObject { get; set; }
	
	/// <summary>
	/// A nullable bool has three values, so an unanswered inspection stays distinct from false.
	/// </summary>
	[PropertyName("Okulärbesiktning före test")]
	bool? DefectsDetectableBeforeTest { get; set; }
	
	[PropertyName("Okulärbesiktning efter test")]
	bool? DefectsDetectableAfterTest { get; set; }
	
	[PropertyName("Testfaktor")]
	string? TestFactor { get; set; }
	
	[PropertyName("Övriga noteringar")]
	string? OtherNotes { get; set; }
	
	[PropertyName("Ort/Datum")]
	string? PlaceDate { get; set; }

	/// <summary>
	/// MaximumLoad and TestWeight are free text, with no unit or numeric check.
	/// </summary>
	[PropertyName("Maxlast")]
	string? MaximumLoad { get; set; }
	
	[PropertyName("Ansvarig för test")]
	string? PersonResponsible { get; set; }
	
	[PropertyName("Testföretag"), PropertyDescription("företag som utför testet")]
	string? ResponsibleTestCompany { get; set; }
	
	[PropertyName("Testutrustning")]
	string? TestEquipment { get; set; }
	
	[PropertyName("Använd provningsvikt")]
	string? TestWeight { get; set; }

	[FixLater("not used?")]
	string? OcularExaminationAfterTest { get; set; }

	[FixLater("not used?")]
	string? OcularExaminationBeforeTest { get; set; }

	/// <summary>
	/// The image collections have no setter: callers change their contents rather than replace
	/// them. IImageService.RemoveImage takes both the image and the collection it belongs to.
	/// </summary>
	IObservableCollection<IImageView> TestEquipmentImages { get; }
	
	IObservableCollection<IImageView> TestObjectImages { get; }

	IObservableCollection<IImageView> OtherNotesImages { get; }
}
