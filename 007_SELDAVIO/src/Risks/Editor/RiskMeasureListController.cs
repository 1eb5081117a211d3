/*
 * Keeps a flat list of risk measures gathered from several list editor controllers and tracks
 * which one is selected. Each Add or Clear rebuilds RiskMeasures and the AllRiskMeasures backing
 * list from the stored controllers and then repairs the selection. SelectedRiskMeasureChanged
 * fires only when the selected reference actually changes.
 */
using Seldavio.Document.Model;
using Seldavio.Globalization.Translations;
using Seldavio.Toolbox;
using Seldavio.UI.Wpf;

namespace Seldavio.Risks.Editor;

public sealed record RiskMeasureListController : ISelectableRiskMeasures
{
	public RiskMeasureListController(bool IsSelectionMandatory)
	{
		_isSelectionMandatory = IsSelectionMandatory;
	}

	public event Action<RiskMeasureListController>?         SelectedRiskMeasureChanged;
	private readonly bool                                                          _isSelectionMandatory;

	/// <summary>
	/// Keys are the controllers themselves, so their comparer fixes measure order. Add throws for a
	/// controller that compares equal to one already stored.
	/// </summary>
	private readonly SortedDictionary<RiskMeasureListEditorController, int>        _controllers    = [ ];

	private readonly List<IRiskMeasureEditorController> _riskMeasures   = [ ];

	public IReadOnlyList<IRiskMeasureEditorController> AllRiskMeasures => _riskMeasures;

	public IReadOnlyList<IRiskMeasureEditorController> RiskMeasures { get; private set; } = Array.Empty<IRiskMeasureEditorController>();

	public IRiskMeasureEditorController? SelectedRiskMeasure {
		get => field;
		private set {
			if (!ReferenceEquals(field, value)) {
				field = value;
				SelectedRiskMeasureChanged?.Invoke(this);
			}
		}
	}

	public void Add(IEnumerable<RiskMeasureListEditorController> controllers)
	{
		foreach (RiskMeasureListEditorController controller in controllers)
		{
			// Controllers without measures are flagged as dummies but still stored. They add
			// nothing to the flattened list.
			if (controller.Measures.Count == 0)
				controller.IsDummyEntry = true;

			_controllers.Add(controller, controller.OriginalMeasureIndex);
		}

		UpdateMeasureArray();
	}

	public void Clear()
	{
		_controllers.Clear();
		UpdateMeasureArray();
	}

	public void AlignRiskMeasureSelectionAndUserSettings(UserSettings.UserSettingsCollectionRiskMeasuresGroup riskMeasuresGroup)
	{
		var tempRiskMeasures = RiskMeasures;
		// Only RiskMeasures is reordered. AllRiskMeasures keeps controller order and the selection
		// is untouched. OrderBy is stable, so ties keep their previous order.
		tempRiskMeasures = tempRiskMeasures.OrderBy(x => riskMeasuresGroup.GetMeasureOrder(x)).ToList();

		RiskMeasures = tempRiskMeasures;
	}

	public void AddRiskMeasures(MeasureType[] measures, ValidationErrorHandler validationErrorHandler)
	{
		// Without a selected measure that has a parent, nothing is added.
		if (SelectedRiskMeasure?.Parent is not null)
			SelectedRiskMeasure.Parent.AddSiblingRiskMeasure(measures, SelectedRiskMeasure, validationErrorHandler);
	}

	private void UpdateMeasureArray()
	{
		RiskMeasures = _controllers.Keys.SelectMany(x => x.Measures).ToList();
		_riskMeasures.Clear();
		_riskMeasures.AddRange(RiskMeasures);

		// If the list is empty and selection is mandatory, the old selection stays even though it
		// is no longer listed. If the list is non-empty and the current selection is missing, the
		// first measure becomes selected.
		if (RiskMeasures.Count == 0 && !_isSelectionMandatory)
			SelectedRiskMeasure = null;
		
		else if (RiskMeasures.Count > 0 && (SelectedRiskMeasure is null || !RiskMeasures.Contains(SelectedRiskMeasure)))
			SelectedRiskMeasure = RiskMeasures[0];
	}
}
