// Types of part 002 (PRINENOR.Controls.UserControls) that its files use and none of them declares; members as the callers use them.
//
namespace PRINENOR.Controls.UserControls
{
    public partial class NotesView
    {
        public NotesView() { }
        public virtual object btnSaveChanges { get; set; }
        public virtual object OnDescriptionTextChanged { get; set; }
        public virtual object OnNoteTextchanged { get; set; }
        public virtual string txtDatasetDescription { get; set; }
        public virtual object txtNote { get; set; }
    }
}
