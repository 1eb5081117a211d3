using System;
using System.Collections.Generic;
using System.ComponentModel;
using Seldavio.Document.Model.Schema;
using Seldavio.Toolbox;

namespace Seldavio.Document.Model.SeldavioDocument
{
    /// <summary>
    /// Svar på en fråga. Standardvärdet är att inget svar är givet.
    /// </summary>
    public enum AnswerState
    {
        /// <summary>
        /// This is listed first so it is the default (0), meaning an unset AnswerState reads as no
        /// answer.
        /// </summary>
        NoAnswerGiven,
        Yes,
        No,
        NA,
    }

    /// <summary>
    /// Markeringar (flaggor) på riskposter och åtgärder, sparas som en mask.
    /// </summary>
    [Flags]
    public enum AlertFlagEnum
    {
        /// <summary>
        /// Each flag is a separate bit that can be combined into the stored mask. Changing a value
        /// changes the meaning of masks already saved.
        /// </summary>
        None = 0,
        Red = 1 << 0,
        Yellow = 1 << 1,
        Green = 1 << 2,
        Orange = 1 << 3,
        Gray = 1 << 4,
        Critical = 1 << 5,
        StarMark = 1 << 6,
        RiskMeasure = 1 << 7,
        Question = 1 << 8,
        Exclaimation = 1 << 9,
        More = 1 << 10,
        HealthProtectiveWorker = 1 << 11,
        SecurityProtectiveWorker = 1 << 12,
        HotAssetOrIP = 1 << 13,
        Work = 1 << 14,
        Motor = 1 << 15,
        /// <summary>
        /// The highest bit in use is 16, which fits well within the int range.
        /// </summary>
        Hand = 1 << 16,
    }

    public interface IAlertFlagReader
    {
        AlertFlagEnum AlertFlagMask { get; }
    }

    public interface IAlertFlagOwner : IAlertFlagReader
    {
        /// <summary>
        /// The new modifier redeclares the property with a setter and hides the read-only one
        /// inherited from IAlertFlagReader.
        /// </summary>
        new AlertFlagEnum AlertFlagMask { get; set; }
    }

    /// <summary>
    /// Sorteringsordning för åtgärdsplanen.
    /// </summary>
    public enum MeasureSortOrder
    {
        /// <summary>
        /// This is listed first so the default order is unsorted.
        /// </summary>
        None,
        RiskBefore,
        RiskAfter,
        ImplementedDate,
        VerifiedDate,
        ResponsibleForImplementation,
        ResponsibleForVerifiation,
    }

    /// <summary>
    /// Datumformat som används vid sortering på datum.
    /// </summary>
    public enum SortingDateFormat
    {
        /// <summary>
        /// This is listed first, so it is the default format.
        /// </summary>
        YearMonthDay,
        DayMonthYear,
        MonthDayYear,
    }

    public interface IControlReport : INotifyPropertyChanged
    {
        /// <summary>
        /// Each question answer has a matching *Comment string below.
        /// </summary>
        AnswerState TestFunction { get; set; }
        AnswerState SelectionOfOperatingMode { get; set; }
        AnswerState EmergencyStop { get; set; }
        AnswerState InterlockingMovableGuards { get; set; }
        AnswerState SensitiveProtectiveDevices { get; set; }
        AnswerState ProgrammedSafety { get; set; }
        AnswerState ProtectiveGuards { get; set; }
        AnswerState DisconnectionOfEnergySources { get; set; }
        AnswerState Documentation { get; set; }
        AnswerState OperatorTraining { get; set; }
        AnswerState Maintenance { get; set; }
        string TestFunctionComment { get; set; }
        string SelectionOfOperatingModeComment { get; set; }
        string EmergencyStopComment { get; set; }
        string InterlockingMovableGuardsComment { get; set; }
        string SensitiveProtectiveDevicesComment { get; set; }
        string ProgrammedSafetyComment { get; set; }
        string ProtectiveGuardsComment { get; set; }
        string DisconnectionOfEnergySourcesComment { get; set; }
        string DocumentationComment { get; set; }
        string OperatorTrainingComment { get; set; }
        string MaintenanceComment { get; set; }
        string ControlledBy { get; set; }
        string Comments { get; set; }
        string PlaceDate { get; set; }
        string Name { get; set; }
    }

    public interface IControlReportElement : INotifyPropertyChanged
    {
        TString Question { get; }

        AnswerState AnswerState { get; set; }

        string Comment { get; set; }
    }

    public interface IControlReportTextElement : INotifyPropertyChanged
    {
        TString Title { get; }

        string Text { get; set; }

        bool IsReadonly { get; }
    }

    public interface IControlReportComment : INotifyPropertyChanged
    {
        TString Title { get; }

        string Comment { get; set; }
    }

    /// <summary>
    /// Uppgifter om ett refererat dokument (ritning, rapport, ...).
    /// </summary>
    public interface IDocumentInfo : INotifyPropertyChanged
    {
        string PersonInCharge { get; set; }
        string Signature { get; set; }
        string EnclosureOrFilingPlace { get; set; }
        string Designation { get; set; }
        bool ToCustomer { get; set; }
    }

    public interface IDocumentPreviewDetails
    {
        bool IsAvailable { get; }
        TString UnavailableMessage { get; }
        TString ContentSchemaType { get; }
        IRiskItemsSchemaId SchemaId { get; }
        DateTime? LastEdit { get; }
        string LastEditBy { get; }
        string Url { get; }
        double? PercentDone { get; }
    }
}
