using System;
using System.Collections.Generic;
using System.Windows;
using Seldavio.Document.Model.Schema;
using Seldavio.Services.Printing;
using Seldavio.Toolbox;
using Seldavio.Toolbox.Threads;
using Seldavio.UI.Wpf;
using Seldavio.UI.Wpf.Controls;

namespace Seldavio
{
	public interface IConstructionAidWindowService
	{
		IDeferred<ZenonEmpty> Open(Window parentWindow);
	}

	public interface IDirectiveViewerService
	{
		IDeferred<ZenonEmpty> Close();
		void Update(ISchemaRiskItem riskItem);
	}

	public interface IRiskItemDescriptionViewerService
	{
		IDeferred<ZenonEmpty> Close();
		void Update(ISchemaRiskItem riskItem);
	}

	public interface IDirectiveUILanguagePackManager
	{
		DirectiveUILanguagePack GetLanguagePack(IRiskItemsSchemaId schemaId);
	}

	public interface IDirectiveUILanguagePackProvider
	{
		string ProviderId { get; }
		DirectiveUILanguagePack GetLanguagePack(IRiskItemsSchemaId schemaId);
	}

	public interface ISuspendableInformationService
	{
		IDeferred<ZenonEmpty> ShowInformation(Window parent, string messageKey, TString message, TimeSpan suspendTimeOut);
		IDeferred<ZenonEmpty> ShowInformation(Window? parent, Window Main, string messageKey, TimeSpan suspendTimeOut);
	}

	public interface ISuspendableInformationWindow
	{
		bool DontShowAgainChecked { get; }
	}

	public interface IWpfApplciationActivationChangeCallback
	{
		void ApplicationActiveChanged(bool isActive);
	}

	public interface IWpfApplicationActivationService
	{
		bool GetApplicationIsActive();
		void RegisterCallback(IWpfApplciationActivationChangeCallback callback);
		void UnRegisterCallback(IWpfApplciationActivationChangeCallback callback);
	}

	public interface IWpfContextMenuSource<T>
	{
		IReadOnlyList<T> GetMenuItems();
	}

	public interface IContextMenuActionCallback<T>
		where T : IWpfContextMenuItem
	{
		bool CloseOnClick { get; }
		void Execute(ContextMenuCallbackData<T> callbackData);
	}

	public interface IWpfContextMenuService<T>
		where T : IWpfContextMenuItem
	{
		IWpfContextMenu AttatchContextMenu(FrameworkElement element, IWpfContextMenuSource<T> source, IContextMenuActionCallback<T> callback);
	}

	public interface IContextMenuLinkSourceFactory
	{
		IWpfContextMenuSource<UserDataLink> GetAllLinksSource();
	}

	public interface ILegacyWpfContextMenuTextItemService
	{
		IWpfContextMenuSource<ContextMenuTextElement> GetContextMenuSource(ContextMenuId id);
	}

	public interface IRiskViewUISettings
	{
		bool DetailedViewAvailable { get; }
		RiskViewMeasureTypeEnum GetRiskViewMeasureType();
		void SetRiskViewMeasureType(RiskViewMeasureTypeEnum value);
	}

	public interface IRiskViewUISettingsChangeListner
	{
		void RiskViewMeasureTypeChanged(RiskViewMeasureTypeEnum newvalue);
	}

	public interface IImageViewSettings
	{
		ImageSizeSettingEnum GetImageSizeSetting();
		void SetImageSizeSetting(ImageSizeSettingEnum value);
	}

	public interface IPersistenceModeSettings
	{
		Seldavio.Data.Contract.PersistenceModeEnum GetSettings();
		void SaveSettings(Seldavio.Data.Contract.PersistenceModeEnum value);
	}

	public enum RiskViewMeasureTypeEnum
	{
		TitleOnly,
		MeasureDetails
	}

	public enum ImageSizeSettingEnum
	{
		Small,
		Medium,
		Large
	}
}
