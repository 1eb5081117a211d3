/*
 * Shared ApplicationMenuContextId values for the start page, its recent-projects list, risk
 * assessment and measures, so callers can refer to the same ids.
 */
using Seldavio.Toolbox;

namespace Seldavio.UI.Wpf.UserFunctions;

public static class CommonApplicationContext
{
	public static readonly ApplicationMenuContextId START_PAGE = new("startPage");
	public static readonly ApplicationMenuContextId START_PAGE_RECENT_PROJECTS = new("startPageRecentProjects");
	public static readonly ApplicationMenuContextId RISK_ASSESSMENT = new("riskAssessment");
	public static readonly ApplicationMenuContextId RISK_MEASURES = new("measures");
}
