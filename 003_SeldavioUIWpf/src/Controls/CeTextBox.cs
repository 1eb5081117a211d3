using Seldavio.Globalization;
using Seldavio.Toolbox;
using Seldavio.Toolbox.IOC;
using System.ComponentModel;
using System.Windows.Controls;
using Wpf = Seldavio.UI.Wpf;
using System.Windows;


namespace Seldavio.UI.Wpf.Controls
{
    ///<summary>
    ///CeTextBox is intended to be used just about anywhere a textbox is needed
    ///</summary>
    public class CeTextBox : TextBox, ICeUndoControl, ICeDataboundControl, Globalization.ITranslatableContent
    {
        public CeTextBox()
        {
            // The translator lookup and context menu are skipped in the designer, so design mode
            // does not depend on the service locator.
            if (!DesignerProperties.GetIsInDesignMode(this))
            {
                IUITranslator translator = SeldavioServices.Get<IUITranslator>();
                ContextMenu = new CeTextboxContextMenu(translator);
            }
        }

        //We need to reset the undostacks in some controlled situations
        //(When packing a new SHD, for example.)
        public void ResetUndoStack()
        {
            // Switching IsUndoEnabled off clears the undo and redo stacks; switching it back on
            // starts an empty history.
            IsUndoEnabled = false;
            IsUndoEnabled = true;
        }

        public void UpdateData()
        {
            this.CommitChangesToSoure();
        }

        protected override void OnLostFocus(RoutedEventArgs e)
        {
            // Undo history is dropped whenever focus leaves, so Ctrl+Z only reverts edits made
            // since the box last gained focus.
            ResetUndoStack();
            base.OnLostFocus(e);
        }

        protected override void OnGotFocus(RoutedEventArgs e)
        {
            // The caret goes to the end of the existing text on focus.
            SelectionStart = Text.Length;
            base.OnGotFocus(e);
        }

        public void UpdateLanguage()
        {
            IUITranslator translator = SeldavioServices.Get<IUITranslator>();
            // The menu is rebuilt so its items use the current language.
            ContextMenu = new CeTextboxContextMenu(translator);
        }
    }
}
