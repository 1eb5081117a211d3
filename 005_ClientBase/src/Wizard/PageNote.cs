/*
 * Holds the data for one wizard page note: question, description, note text, images, and before
 * and after risk assessments. It is tied to a reflected property and an immutable data manager
 * given at construction. Only the two assessment setters raise PropertyChanged; the other setters
 * store the value without notifying.
 */
using System.ComponentModel;
using System.Reflection;
using Seldavio.Data.Contract;
using Seldavio.Toolbox;
using System.Runtime.CompilerServices;
using SeldavioDocument=Seldavio.Document.Model.SeldavioDocument;

namespace Seldavio.Document.Model.Wizard
{
    public record PageNote : INotifyPropertyChanged, IPageNote
    {
        private SeldavioDocument.IRiskAssessment _assessmentAfter;
        private SeldavioDocument.IRiskAssessment _assessmentBefore;
        private readonly IImmutableDataManager _immutableDataManager;
        /// <summary>
        /// Unlike the string fields, this stays null until Images is set.
        /// </summary>
        private IObservableCollection<SeldavioDocument.IImageView> _images;
        /// <summary>
        /// The text fields start empty rather than null.
        /// </summary>
        private string _noteText = string.Empty;
        private readonly PropertyInfo _mappedProperty;
        private string _question = string.Empty;
        private string _description = string.Empty;

        public PageNote(PropertyInfo propertyInfo, IImmutableDataManager immutableDataManager)
        {
            _mappedProperty = propertyInfo;
            _immutableDataManager = immutableDataManager;
        }

        public IImmutableDataManager ImmutableDataManager => _immutableDataManager;

        public IObservableCollection<SeldavioDocument.IImageView> Images
        {
            get { return _images; }
            set
            {
                _images = value;
            }
        }


        public string NoteText
        {
            get { return _noteText; }
            set
            {
                _noteText = value;
            }
        }

        public PropertyInfo MappedProperty => _mappedProperty;

        public string Question
        {
            get { return _question; }
            set
            {
                _question = value;
            }
        }

        public string Description
        {
            get { return _description; }
            set
            {
                _description = value;
            }
        }

        public SeldavioDocument.IRiskAssessment AssessmentBefore
        {
            get => _assessmentBefore;
            set
            {
                _assessmentBefore = value; 
                OnPropertyChanged();
            }
        }

        public SeldavioDocument.IRiskAssessment AssessmentAfter
        { 
            get => _assessmentAfter;
            set
            {
                _assessmentAfter = value; 
                OnPropertyChanged();
            }
        }

        public event PropertyChangedEventHandler? PropertyChanged;

        /// <summary>
        /// CallerMemberName supplies the caller's name, so a call from the AssessmentBefore setter
        /// raises "AssessmentBefore". The method is public, so other code can raise a change under
        /// any name.
        /// </summary>
        public void OnPropertyChanged([CallerMemberName] string propertyName = "")
        {
            // The null-conditional call means nothing happens when there are no subscribers.
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
