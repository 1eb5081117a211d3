/*
 * Holds one risk assessment as nullable integers and two flags, and raises PropertyChanged on each
 * property assignment so bound views can refresh. Each property setter stores the value in its
 * backing field and then calls OnPropertyChanged, whose CallerMemberName parameter supplies the
 * property name. Method is an auto-property and raises no notification.
 */
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace Seldavio.Document.Model.Wizard
{
    public sealed class RiskAssessmentGuide : SeldavioDocument.IRiskAssessment, INotifyPropertyChanged
    {
        // Fields.
        public int?                  _severity;
        /// <summary>
        /// These fields are public, so assigning them directly changes the value without raising
        /// PropertyChanged.
        /// </summary>
        public int?                  _exposure;
        public int?                  _exposurePLr;
        public bool                  _lessThan10MinExposure;
        public int?                  _occurance;
        public int?                  _avoidance;
        public int?                  _avoidancePLr;
        public bool                  _pLrReduce;

        // SeldavioDocument.IRiskAssessment implementation.
        public SeldavioDocument.RiskAssessmentMethod Method { get; set; }
        /// <summary>
        /// The setter notifies even when the new value equals the old one.
        /// </summary>
        public int? Severity
        {
            get => _severity;
            set
            {
                _severity = value;
                OnPropertyChanged();
            }
        }
        public int? Exposure
        {
            get => _exposure;
            set
            {
                _exposure = value;
                OnPropertyChanged();
            }
        }
        public int? ExposurePLr
        {
            get => _exposurePLr;
            set
            {
                _exposurePLr = value;
                OnPropertyChanged();
            }
        }
        public bool LessThan10MinExposure
        {
            get => _lessThan10MinExposure;
            set
            {
                _lessThan10MinExposure = value;
                OnPropertyChanged();
            }
        }
        public int? Occurance
        {
            get => _occurance;
            set
            {
                _occurance = value;
                OnPropertyChanged();
            }
        }
        public int? Avoidance
        {
            get => _avoidance;
            set
            {
                _avoidance = value;
                OnPropertyChanged();
            }
        }
        public int? AvoidancePLr
        {
            get => _avoidancePLr;
            set
            {
                _avoidancePLr = value;
                OnPropertyChanged();
            }
        }
        public bool PLrReduce
        {
            get => _pLrReduce;
            set
            {
                _pLrReduce = value;
                OnPropertyChanged();
            }
        }

        // INotifyPropertyChanged implementation.
        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Without an explicit argument the name is the calling property's, e.g. "Severity" when
        /// called from that setter.
        /// </summary>
        public void OnPropertyChanged([CallerMemberName] string propertyName = "")
        {
            // Copying the delegate to a local keeps the null check and the call on the same list
            // of subscribers, even if one unsubscribes in between.
            var handler = PropertyChanged;
            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs(propertyName));
            }
        }
    }
}
