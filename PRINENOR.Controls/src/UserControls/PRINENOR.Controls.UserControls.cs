// Types of part 002 (PRINENOR.Controls.UserControls) that its files use and none of them declares; members as the callers use them.
//
namespace PRINENOR.Controls.UserControls
{
    // The data set's notes: a description and a note, and the button that saves their edits.
    public partial class NotesView : global::System.Windows.Controls.UserControl
    {
        public NotesView()
        {
            txtDatasetDescription.TextChanged += OnDescriptionTextChanged;
            txtNote.TextChanged += OnNoteTextchanged;
        }
        public virtual global::System.Windows.Controls.Button btnSaveChanges { get; } = new global::System.Windows.Controls.Button();
        // An edit leaves something to save.
        public virtual void OnDescriptionTextChanged(object sender, global::System.Windows.Controls.TextChangedEventArgs e) { btnSaveChanges.IsEnabled = true; }
        public virtual void OnNoteTextchanged(object sender, global::System.Windows.Controls.TextChangedEventArgs e) { btnSaveChanges.IsEnabled = true; }
        public virtual global::System.Windows.Controls.TextBox txtDatasetDescription { get; } = new global::System.Windows.Controls.TextBox();
        public virtual global::System.Windows.Controls.TextBox txtNote { get; } = new global::System.Windows.Controls.TextBox();
    }
}
