// Types of part 002 (PRINENOR.Controls.UserControls) that its files use and none of them declares; members as the callers use them.
//
namespace PRINENOR.Controls.UserControls
{
    public partial class NotesView : System.Windows.Controls.UserControl
    {
        public NotesView() { }
        public virtual System.Windows.Controls.Button btnSaveChanges { get; set; } = new System.Windows.Controls.Button();
        // Editing the description or the note makes the changes savable.
        public virtual void OnDescriptionTextChanged(object sender, System.Windows.Controls.TextChangedEventArgs e) { btnSaveChanges.IsEnabled = true; }
        public virtual void OnNoteTextchanged(object sender, System.Windows.Controls.TextChangedEventArgs e) { btnSaveChanges.IsEnabled = true; }
        public virtual System.Windows.Controls.TextBox txtDatasetDescription { get; set; } = new System.Windows.Controls.TextBox();
        public virtual System.Windows.Controls.TextBox txtNote { get; set; } = new System.Windows.Controls.TextBox();
    }
}
